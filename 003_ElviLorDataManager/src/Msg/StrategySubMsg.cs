/*
 * Plain IMsg data holder pairing a request id with an error number and text; no logic.
 */
namespace ElviLor.DataManager.Msg
{
    public class StrategySubMsg : IMsg
    {
        public int MsgType { get; set; }
        public string ReqID { get; set; }
        public string LiveToken { get; set; }
        public int ErrorNo { get; set; }
        public string ErrorInfo { get; set; }
    }
}
