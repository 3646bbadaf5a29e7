/*
 * Price series for k-line and minute data, held column by column as parallel lists of time, open,
 * high, low, close, volume, change, change rate and up/down color. The constructor gives every
 * list an empty List, but nothing here keeps the lists the same length or in time order; that
 * falls to the code that fills them. The update, add, insert and lookup methods are virtual and do
 * nothing in this class, so any real behaviour comes from overriding types.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using System;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.SciData
{
    /// <summary>
    /// 基础的价格序列
    /// 用于k线和mink数据
    /// </summary>
    public class BasePriceSeries
    {
        /// <summary>
        /// Starting with empty lists lets callers add items without null checks. The setters below
        /// accept any IList, including null, which would undo that.
        /// </summary>
        public BasePriceSeries()
        {
            Time = new List<DateTime>();
            High = new List<double>();
            Open = new List<double>();
            Close = new List<double>();
            Low = new List<double>();
            Volume = new List<double>();
            UpDown = new List<string>();
            UpDownRate = new List<string>();
            IsUpOrDown = new List<QuotaColorEnum>();
        }
        
        private IList<DateTime> _Time;
        public IList<DateTime> Time
        {
            get { return _Time; }
            set { _Time = value; }
        }
        private IList<Double> _High;
        public IList<Double> High
        {
            get { return _High; }
            set { _High = value; }
        }
        private IList<Double> _Open;
        public IList<Double> Open
        {
            get { return _Open; }
            set { _Open = value; }
        }
        private IList<Double> _Low;
        public IList<Double> Low
        {
            get { return _Low; }
            set { _Low = value; }
        }
        private IList<Double> _Close;
        public IList<Double> Close
        {
            get { return _Close; }
            set { _Close = value; }
        }
        /// <summary>
        /// Change and change rate are kept as text, unlike the numeric price columns.
        /// </summary>
        private IList<string> _UpDown;
        public IList<string> UpDown
        {
            get { return _UpDown; }
            set { _UpDown = value; }
        }
        private IList<string> _UpDownRate;
        public IList<string> UpDownRate
        {
            get { return _UpDownRate; }
            set { _UpDownRate = value; }
        }

        private IList<double> _volume;
        public IList<double> Volume
        {
            get { return _volume; }
            set { _volume = value; }
        }
        /// <summary>
        /// Holds one QuotaColorEnum value per entry, used to color the display.
        /// </summary>
        private IList<QuotaColorEnum> _isUpOrDown;
        public IList<QuotaColorEnum> IsUpOrDown 
        {
            get { return _isUpOrDown; }
            set { _isUpOrDown = value; }
        }


        /// <summary>
        /// 当前日期series的数据更新到sicedata中
        /// </summary>
        /// <param name="baseSeries"></param>
        public virtual List<BaseKLineBar> UpdateOrAppend(BasePriceSeries baseSeries)
        {
            // The base version returns null and does not read baseSeries, so a caller on a plain
            // BasePriceSeries gets null instead of a bar list. Add and InsertData likewise do
            // nothing here and leave the lists unchanged.
            return null;
        }
        /// <summary>
        /// 将数据增加到序列末尾
        /// </summary>
        /// <param name="bar"></param>
        public virtual void Add(BaseKLineBar bar)
        { }
        /// <summary>
        /// 将数据插入到序列最头部
        /// </summary>
        /// <param name="newSeries"></param>
        public virtual void InsertData(BasePriceSeries newSeries)
        { }
        /// <summary>
        /// 根据时间获取Kline数据
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public virtual BaseKLineBar GetKLineBarByTime(DateTime time)
        {
            // The base version returns null for any time.
            return null;
        }
    }
}
