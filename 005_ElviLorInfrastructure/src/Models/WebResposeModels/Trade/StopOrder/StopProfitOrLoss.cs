/*
 * Carries one take-profit/stop-loss order from a web response: price step, lot count, and for each
 * side a flag, a trigger price and an order-type code, plus the order id. The properties are plain
 * wrappers with no change notification or validation. As a result, the flags are not tied to
 * whether the matching price is filled.
 */
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder
{
    /// <summary>
    /// 止盈止损单
    /// </summary>
    public class StopProfitOrLoss : WebResposeBaseModel
    {
        private double _priceStep;
        private int _lots;
        private bool _isStopProfit;
        /// <summary>
        /// Prices are kept as strings while PriceStep is a double, so any rounding of a price to
        /// the step has to parse the text first.
        /// </summary>
        private string _stopProfitPx;
        /// <summary>
        /// A new instance starts at 0, which is outside the codes listed on the property.
        /// </summary>
        private int _stopProfitType;
        private bool _isStopLoss;
        private string _stopLossPx;
        /// <summary>
        /// Starts at 0 as well, the same default as the take-profit code.
        /// </summary>
        private int _stopLossType;
        private string _statement;

        /// <summary>
        /// 最小变动单位
        /// </summary>
        public double PriceStep
        {
            get { return _priceStep; }
            set { _priceStep = value; }
        }

        /// <summary>
        /// 手数
        /// </summary>
        public int Lots
        {
            get { return _lots; }
            set { _lots = value; }
        }

        /// <summary>
        /// 是否设置了止盈
        /// </summary>
        public bool IsStopProfit
        {
            get { return _isStopProfit; }
            set { _isStopProfit = value; }
        }

        /// <summary>
        /// 止盈价
        /// </summary>
        public string StopProfitPx
        {
            get { return _stopProfitPx; }
            set { _stopProfitPx = value; }
        }

        /// <summary>
        /// 止盈方式(2停 3限 4停限)
        /// </summary>
        public int StopProfitType
        {
            get { return _stopProfitType; }
            set { _stopProfitType = value; }
        }

        /// <summary>
        /// 是否设置了止损
        /// </summary>
        public bool IsStopLoss
        {
            get { return _isStopLoss; }
            set { _isStopLoss = value; }
        }

        /// <summary>
        /// 止损价
        /// </summary>
        public string StopLossPx
        {
            get { return _stopLossPx; }
            set { _stopLossPx = value; }
        }

        /// <summary>
        /// 止损方式(2停 3限 4停限)
        /// </summary>
        public int StopLossType
        {
            get { return _stopLossType; }
            set { _stopLossType = value; }
        }

        /// <summary>
        /// 订单Id
        /// </summary>
        public string Statement
        {
            get { return _statement; }
            set { _statement = value; }
        }
    }
}
