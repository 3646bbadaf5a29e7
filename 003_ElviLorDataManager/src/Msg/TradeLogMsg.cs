/*
 * Plain IMsg log-entry holder; AddTime stays a string, so its format is never parsed or checked
 * here.
 */
namespace ElviLor.DataManager.Msg
{
    public class TradeLogMsg : IMsg
    {
        public int MsgType { get; set; }
        public long UserId { get; set; }
        public int BrokerType { get; set; }
        public string BrokerAccount { get; set; }
        public string LogInfo { get; set; }
        public string AddTime { get; set; }
    }
}
