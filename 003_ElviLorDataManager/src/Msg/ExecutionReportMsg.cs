namespace ElviLor.DataManager.Msg
{
    /// <summary>
    /// 成交回报
    /// </summary>
    public class ExecutionReportMsg : IMsg
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 交易账号TradeToken
        /// </summary>
        public string TradeToken { get; set; }

        /// <summary>
        /// 成交消息内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// OrderId
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 查询到的成交类型,0:查询到历史成交;1:查询到当日成交
        /// </summary>
        public int Category { get; set; }

        /// <summary>
        /// 交易账号
        /// </summary>
        public string BrokerAccount { get; set; }

        /// <summary>
        /// 交易账号类型
        /// </summary>
        public int BrokerType { get; set; }
    }
}
