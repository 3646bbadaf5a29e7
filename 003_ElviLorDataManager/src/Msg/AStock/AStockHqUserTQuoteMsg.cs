using ElviLor.Infrastructure.Enums;

namespace ElviLor.DataManager.Msg.AStock
{
    /// <summary>
    /// 个股快照
    /// </summary>
    public class AStockHqUserTQuoteMsg: IAStockMsg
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
        /// 涨跌额
        /// </summary>
        public string Updown { get; set; }
        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string UpdownRate { get; set; }
        /// <summary>
        /// 卖一价
        /// </summary>
        public string Ask1P { get; set; }
        /// <summary>
        /// 买一价
        /// </summary>
        public string Bid1P { get; set; }
        /// <summary>
        /// 总手
        /// </summary>
        public string LiTotalVolume { get; set; }
        /// <summary>
        /// 总额
        /// </summary>
        public string LiTotalValue { get; set; }
        /// <summary>
        /// 最高价
        /// </summary>
        public string HighP { get; set; }
        /// <summary>
        /// 最低价
        /// </summary>
        public string LowP { get; set; }
        /// <summary>
        /// 开盘价
        /// </summary>
        public string OpenP { get; set; }
        /// <summary>
        /// 收盘价
        /// </summary>
        public string PreClose { get; set; }
        /// <summary>
        /// 换手率
        /// </summary>
        public string TurnOverRate { get; set; }
        /// <summary>
        /// 委比
        /// </summary>
        public string Qratio { get; set; }
        /// <summary>
        /// 内盘
        /// </summary>
        public string InnerVol { get; set; }
        /// <summary>
        /// 外盘
        /// </summary>
        public string OuterVol { get; set; }
    }
}
