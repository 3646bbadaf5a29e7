/*
 * Futures K-line bar that adds open interest, settlement price, raw timestamp, trading date and
 * turnover to the shared bar fields of BaseKLineBar.
 */
using System;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trend
{
    /// <summary>
    /// 期货K线柱
    /// </summary>
    public class FutureKLineBar : BaseKLineBar
    {
        /// <summary>
        /// 持仓量
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// 结算价
        /// </summary>
        public double SettlementPrice { get; set; }

        /// <summary>
        /// 时间戳（服务器原文）
        /// </summary>
        public string TimeStamp { get; set; }

        /// <summary>
        /// 交易日
        /// </summary>
        public string TradeDate { get; set; }

        /// <summary>
        /// 成交额
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Leaves every value at its default so the properties can be filled one by one afterwards.
        /// </summary>
        public FutureKLineBar()
        {

        }

        /// <summary>
        /// The shared fields go to the base constructor; TimeStamp, TradeDate and Value are not set
        /// here and stay null or 0.
        /// </summary>
        public FutureKLineBar(DateTime time, double high, double open, double low, double close, double volume, string upDown, string upDownRate, int position, double settlementPrice)
            : base(time, high, open, low, close, volume, upDown, upDownRate)
        {
            Position = position;
            SettlementPrice = settlementPrice;
        }
    }
}
