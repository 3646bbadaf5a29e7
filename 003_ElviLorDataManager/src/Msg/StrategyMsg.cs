using ElviLor.DataManager.TCP;

namespace ElviLor.DataManager.Msg
{
    /// <summary>
    /// Unlike the quote messages, it carries no PageID, and it names its instrument by string
    /// StrategyId and Symbol rather than an int ContractId.
    /// </summary>
    public class StrategyMsg : IMsg
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 策略Id
        /// </summary>
        public string StrategyId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 独立交易标的
        /// </summary>
        public string Symbol { get; set; }
    }
}
