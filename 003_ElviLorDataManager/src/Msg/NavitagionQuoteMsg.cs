using ElviLor.DataManager.TCP;

namespace ElviLor.DataManager.Msg
{
    /// <summary>
    /// The smallest quote message carries only LastPx, UpdownRate and Updown, as strings, keyed by
    /// ContractId, with PageID naming the page it goes to.
    /// </summary>
    public class NavitagionQuoteMsg : IQuoteMsg
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 分发页面
        /// </summary>
        public PageID PageID { get; set; }

        /// <summary>
        /// 标的Id
        /// </summary>
        public int ContractId { get; set; }

        /// <summary>
        /// 最新价
        /// </summary>
        public string LastPx { get; set; }

        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string UpdownRate { get; set; }

        /// <summary>
        /// 跌涨
        /// </summary>
        public string Updown { get; set; }
    }
}
