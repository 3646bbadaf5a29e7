/*
 * Declares response models for arbitrage data. FutureSpotData holds one futures and spot sample
 * with its timestamp, three chart models each wrap a single ArbitrateChartData, and three table
 * models each wrap a list of QixianData. None of these classes has a constructor, so Data stays
 * null until it is set, unlike the A-share models, which create their lists up front.
 */
using System;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate
{
    /// <summary>
    /// 期现套利数据
    /// </summary>
    public class FutureSpotData
    {
        /// <summary>
        /// Plain fields behind pass-through properties; no value is checked or derived here.
        /// </summary>
        private double _futureNowV;
        private double _spotNowV;
        private DateTime _timeStamp;
        private double _basicNowV;

        public double FutureNowV
        {
            get { return _futureNowV; }
            set { _futureNowV = value; }
        }

        public double SpotNowV
        {
            get { return _spotNowV; }
            set { _spotNowV = value; }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        public double BasicNowV
        {
            get { return _basicNowV; }
            set { _basicNowV = value; }
        }
    }

    /// <summary>
    /// This model has the same shape as KuapinzhongChartDataModel and XianhuoChartDataModel, and
    /// the three differ only in their type name.
    /// </summary>
    public class ArbitrateChartDataModel : WebResposeBaseModel
    {
        private ArbitrateChartData _data;

        public ArbitrateChartData Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// 跨品种套利的最后返回数据
    /// </summary>
    public class KuapinzhongChartDataModel : WebResposeBaseModel
    {
        private ArbitrateChartData _data;

        public ArbitrateChartData Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// 现货套利的分时图的数据模型
    /// </summary>
    public class XianhuoChartDataModel : WebResposeBaseModel
    {
        private ArbitrateChartData _data;

        public ArbitrateChartData Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// 期现套利的表格数据
    /// </summary>
    public class QixianDataModel : WebResposeBaseModel
    {
        /// <summary>
        /// QixianDataModel, XianhuoDataModel and KuapinzhongDataModel all hold QixianData items,
        /// and they differ only in their type name.
        /// </summary>
        private List<QixianData> _data;

        public List<QixianData> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// 现货套利的表格数据
    /// </summary>
    public class XianhuoDataModel : WebResposeBaseModel
    {
        private List<QixianData> _data;

        public List<QixianData> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    
    /// <summary>
    /// 跨品种套利的表格数据
    /// </summary>
    public class KuapinzhongDataModel : WebResposeBaseModel
    {
        private List<QixianData> _data;

        public List<QixianData> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
