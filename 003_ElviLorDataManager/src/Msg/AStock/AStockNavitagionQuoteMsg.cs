using ElviLor.Infrastructure.Enums;

namespace ElviLor.DataManager.Msg.AStock
{
    /// <summary>
    /// A reduced quote with only the last price and the change rate. Both are strings and need
    /// parsing before any arithmetic.
    /// </summary>
    public class AStockNavitagionQuoteMsg: IAStockMsg
    {
        /// <summary>
        /// 返回消息类型
        /// </summary>
        public AStockPushMsgType ResponseType { get; set; }
        /// <summary>
        /// 市场代码
        /// </summary>
        public Market Market { get; set; }
        /// <summary>
        /// 股票代码
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// 最新价
        /// </summary>
        public string LastPx { get; set; }
        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string UpdownRate { get; set; }
    }
}
