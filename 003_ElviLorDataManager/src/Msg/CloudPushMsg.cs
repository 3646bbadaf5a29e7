/*
 * Carries an IMsg message as plain settable properties with no logic or checks, so unset strings
 * stay null and numbers zero.
 */
namespace ElviLor.DataManager.Msg
{
    public class CloudPushMsg:IMsg
    {
        public int MsgType { get; set; }
        public string FollowAccount { get; set; }
        public int Category { get; set; }
        public int StrategyId { get; set; }
        public string Content { get; set; }

        public int BrokerType { get; set; }
        public string TradeToken { get; set; }
        public string BrokerAccount { get; set; }
    }
}
