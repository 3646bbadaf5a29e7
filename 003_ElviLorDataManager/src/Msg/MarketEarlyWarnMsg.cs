namespace ElviLor.DataManager.Msg
{
    /// <summary>
    /// 市场预警信息
    /// </summary>
    public class MarketEarlyWarnMsg : IMsg
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 标的Id
        /// </summary>
        public int ContractId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
    }
}
