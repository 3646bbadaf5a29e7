using ElviLor.DataManager.TCP;

namespace ElviLor.DataManager.Msg
{
    /// <summary>
    /// 交易详情页行情
    /// </summary>
    public class ContractDetailQuoteMsg : IQuoteMsg
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; set; }
        /// <summary>
        /// 分发页面
        /// </summary>
        public PageID PageID { get; set; }
        /*=====================获取页面的基础信息==========================*/
        /// <summary>
        /// 标的Id
        /// </summary>
        public int ContractId { get; set; }

        /// <summary>
        /// 最新价
        /// </summary>
        public string LastPx { get; set; }

        /// <summary>
        /// 跌涨
        /// </summary>
        public string Updown { get; set; }

        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string UpdownRate { get; set; }

        /// <summary>
        /// 持仓量
        /// </summary>
        public long OpenInterest { get; set; }

        /// <summary>
        /// 昨持
        /// </summary>
        public long Masukura { get; set; }

        /// <summary>
        /// 买1价
        /// </summary>
        public string BidPx1 { get; set; }

        /// <summary>
        /// 买1量
        /// </summary>
        public int BidVol1 { get; set; }

        /// <summary>
        /// 买1量比
        /// </summary>
        public string BidVol1Rate { get; set; }

        /// <summary>
        /// 卖1价
        /// </summary>
        public string AskPx1 { get; set; }

        /// <summary>
        /// 卖1量
        /// </summary>
        public int AskVol1 { get; set; }

        /// <summary>
        /// 卖1量比
        /// </summary>
        public string AskVol1Rate { get; set; }

        /// <summary>
        /// 行情时间
        /// </summary>
        public string QuoteTime { get; set; }

        /// <summary>
        /// 现手
        /// </summary>
        public string CurrHands { get; set; }

        /// <summary>
        /// 增仓
        /// </summary>
        public string AddPos { get; set; }

        /// <summary>
        /// 开仓平仓
        /// </summary>
        public string Offset { get; set; }
        /// <summary>
        /// 累计成交量
        /// </summary>
        public long TotalVolume { get; set; }

        /// <summary>
        /// 累计成交金额
        /// </summary>
        public double TotalValue { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public string TimeStamp { get; set; }

        /// <summary>
        /// 当前实时价格
        /// </summary>
        public string TimeShareLastPx { get; set; }

        /// <summary>
        /// 最高价
        /// </summary>
        public string HighPx { get; set; }

        /// <summary>
        /// 最低价
        /// </summary>
        public string LowPx { get; set; }

        /// <summary>
        /// 均价
        /// </summary>
        public string AvgPx { get; set; }

        /// <summary>
        /// 结算价
        /// </summary>
        public string SettlementPx { get; set; }
        /*=====================获取页面的基础信息==========================*/

        /// <summary>
        /// 内盘
        /// </summary>
        public long InSize { get; set; }

        /// <summary>
        /// 外盘
        /// </summary>
        public long OutSize { get; set; }
    }
}
