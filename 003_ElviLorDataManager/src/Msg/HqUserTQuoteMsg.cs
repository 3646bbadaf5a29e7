/*
 * Carries one quote update for a contract, tagged with a message type and a target page through
 * IQuoteMsg, with prices held as strings and volumes as integers.
 */
using ElviLor.DataManager.TCP;

namespace ElviLor.DataManager.Msg
{
    public class HqUserTQuoteMsg : IQuoteMsg
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 分发页面
        /// </summary>
        public PageID PageID { get; set; }

        public int ContractId { get; set; }
        public string LastPx { get; set; }
        public long CurrHands { get; set; }
        public string BidPx1 { get; set; }
        public int BidVol1 { get; set; }
        public string AskPx1 { get; set; }
        public int AskVol1 { get; set; }
        public long TotalVolume { get; set; }
        public string Updown { get; set; }
        public string UpdownRate { get; set; }
        public long Masukura { get; set; }
        public string OpenPx { get; set; }
        public string HighPx { get; set; }
        public string LowPx { get; set; }
        public string PrecipitationFunds { get; set; }
        public string FundFlow { get; set; }
        /// <summary>
        /// OpenInterest is a string here, whereas ContractDetailQuoteMsg and DefaultQuoteMsg hold
        /// it as a long.
        /// </summary>
        public string OpenInterest { get; set; }
    }
}
