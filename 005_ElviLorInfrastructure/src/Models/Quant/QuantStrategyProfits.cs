/*
 * Carries a strategy's net-value and daily-profit series from a web response, together with their
 * extremes. The properties are plain get/set wrappers with no change notification. The max and min
 * values are stored as given, not computed from the lists, so nothing here keeps them consistent
 * with the list contents.
 */
using System.Collections.Generic;
using ElviLor.Infrastructure.Models.WebResposeModels;

namespace ElviLor.Infrastructure.Models.Quant
{
    public class QuantStrategyProfits : WebResposeBaseModel
    {
        private double _maxNetValue;
        private double _minNetVaule;
        private double _maxProfit;
        private double _minProfit;
        /// <summary>
        /// No constructor creates either list, so both stay null until assigned and callers must
        /// check before iterating.
        /// </summary>
        private List<StrategyNet> _netValues;
        private List<StrategyProfit> _dayProfits;


        /// <summary>
        /// 最大单位净值
        /// </summary>
        public double MaxNetValue
        {
            get { return _maxNetValue; }
            set { _maxNetValue = value; }
        }

        /// <summary>
        /// 最小单位净值
        /// </summary>
        public double MinNetVaule
        {
            get { return _minNetVaule; }
            set { _minNetVaule = value; }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public double MaxProfit
        {
            get { return _maxProfit; }
            set { _maxProfit = value; }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public double MinProfit
        {
            get { return _minProfit; }
            set { _minProfit = value; }
        }

        /// <summary>
        /// 净值信息列表
        /// </summary>
        public List<StrategyNet> NetValues
        {
            get { return _netValues; }
            set { _netValues = value; }
        }

        /// <summary>
        /// 每日收益
        /// </summary>
        public List<StrategyProfit> DayProfits
        {
            get { return _dayProfits; }
            set { _dayProfits = value; }
        }
    }
}
