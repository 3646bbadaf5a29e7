/*
 * Message carrying a type code, text content, and broker type and account.
 */
namespace ElviLor.DataManager.Msg
{
    public class ConOrderTriggerMsg : IMsg
    {
        public int MsgType { get; set; }
        public string Content { get; set; }
        public int BrokerType { get; set; }
        public string BrokerAccount { get; set; }
    }
}
