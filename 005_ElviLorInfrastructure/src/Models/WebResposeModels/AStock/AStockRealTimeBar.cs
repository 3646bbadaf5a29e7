using System;
using ElviLor.Infrastructure.Interfaces;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    /// <summary>
    /// One intraday point for the price chart; volume and turnover are held both for the interval
    /// and as running daily totals.
    /// </summary>
    public class AStockRealTimeBar : IRealTimeBar
    {
        /// <summary>
        /// 交易量
        /// </summary>
        public double Volume { get; set; }
        /// <summary>
        /// 交易额
        /// </summary>
        public double Value { get; set; }
        /// <summary>
        /// 当日总成交量
        /// </summary>
        public double CurrentTotalVolume { get; set; }
        /// <summary>
        /// 当日总成交额
        /// </summary>
        public double CurrentTotalValue { get; set; }
        /// <summary>
        /// 平均成交价
        /// </summary>
        private double? _averagePrice;

        /// <summary>
        /// Nullable, so a missing average price is left unset rather than shown as zero.
        /// </summary>
        public double? AveragePrice
        {
            get
            {
                return _averagePrice;
            }
            set
            {
                _averagePrice = value;
            }
        }
        /// <summary>
        /// 时间戳索引
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 时间点
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public string TimeStamp { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string UpDownRate { get; set; }
        /// <summary>
        /// 昨日收盘价
        /// </summary>
        public double PreClose { get; set; }
    }
}
