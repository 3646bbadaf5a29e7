/*
 * Plain data holder for one point of a futures intraday chart, implementing IRealTimeBar with
 * public setters on every field.
 */
using System;
using ElviLor.Infrastructure.Interfaces;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trend
{
    /// <summary>
    /// 期货分时柱
    /// </summary>
    public class RealTimeBar : IRealTimeBar
    {
        public double Volume { get; set; }
        public double Value { get; set; }
        public double CurrentTotalVolume { get; set; }
        public double CurrentTotalValue { get; set; }
        /// <summary>
        /// Nullable, so a missing average price stays distinct from 0.
        /// </summary>
        public double? AveragePrice { get; set; }
        public int Index { get; set; }
        public DateTime Time { get; set; }
        public string TimeStamp { get; set; }
        public double Price { get; set; }
        /// <summary>
        /// Rate and change amount are kept as text, not as numbers.
        /// </summary>
        public string UpDownRate { get; set; }

        /// <summary>
        /// 涨（true）、跌（false）或平（null）
        /// </summary>
        public bool? IsUpOrDown { get; set; }

        /// <summary>
        /// 涨跌额
        /// </summary>
        public string UpDown { get; set; }

        /// <summary>
        /// 持仓量
        /// </summary>
        public int Position { get; set; }
    }
}
