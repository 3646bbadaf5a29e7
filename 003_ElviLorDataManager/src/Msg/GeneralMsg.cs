namespace ElviLor.DataManager.Msg
{
    /// <summary>
    /// 消息体类型
    /// </summary>
    public class GeneralMsg: IMsg
    { 
        /// <summary>
        /// MsgType, PackType and ErrorNo are ints that stay 0 when unset, so a zero cannot be told
        /// apart from a missing value.
        /// </summary>
        public int MsgType { get; set; }
        /// <summary>
        /// 消息号
        /// </summary>
        public string ReqID { get; set; }
        /// <summary>
        /// UserToken
        /// </summary>
        public string UserToken { get; set; }
        /// <summary>
        /// 包类型
        /// </summary>
        public int PackType { get; set; }
        /// <summary>
        /// 错误类型
        /// </summary>
        public int ErrorNo { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo { get; set; }
    }
}
