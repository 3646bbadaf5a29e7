/*
 * Plain IMsg data holder with public setters and no checks; OrderID is an int here, so it defaults
 * to zero when unset.
 */
namespace ElviLor.DataManager.Msg
{
    public class StopOrderPushMsg: IMsg
    {
        public int MsgType { get; set; }
        public string TradeToken { get; set; }
        public string Content { get; set; }

        public string BrokerAccount { get; set; }
        public int BrokerType { get; set; }
        public int OrderID { get; set; }
    }
}
