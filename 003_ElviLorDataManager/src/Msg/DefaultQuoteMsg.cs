using ElviLor.DataManager.TCP;
using System;

namespace ElviLor.DataManager.Msg
{
    /// <summary>
    /// 实时行情消息
    /// </summary>
    public class DefaultQuoteMsg: IQuoteMsg
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 分发页面
        /// </summary>
        public PageID PageID { get; set; }

        /// <summary>
        /// 合约ID
        /// </summary>
        public int ContractId { get; set; }

        /// <summary>
        /// 代码
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// 交易所
        /// </summary>
        public string Exchange { get; set; }

        /// <summary>
        /// 本地时间
        /// </summary>
        public DateTime LocalTime { get; set; }

        /// <summary>
        /// 最新成交价
        /// </summary>
        public double LastPx { get; set; }

        /// <summary>
        /// 开盘价
        /// </summary>
        public double OpenPx { get; set; }

        /// <summary>
        /// 最高价
        /// </summary>
        public double HighPx { get; set; }

        /// <summary>
        /// 最低价
        /// </summary>
        public double LowPx { get; set; }

        /// <summary>
        /// 累计成交量
        /// </summary>
        public long TotalVolume { get; set; }

        /// <summary>
        /// 累计成交金额
        /// </summary>
        public double TotalValue { get; set; }

        /// <summary>
        /// 申买价1
        /// </summary>
        public double BidPx1 { get; set; }

        /// <summary>
        /// 申买量1
        /// </summary>
        public int BidVol1 { get; set; }

        /// <summary>
        /// 申卖价1
        /// </summary>
        public double AskPx1 { get; set; }

        /// <summary>
        /// 申卖量1
        /// </summary>
        public int AskVol1 { get; set; }

        /// <summary>
        /// 收盘价
        /// </summary>
        public double ClosePx { get; set; }

        /// <summary>
        /// 结算价(期货)
        /// </summary>
        public double SettlementPx { get; set; }

        /// <summary>
        /// 持仓量(期货)
        /// </summary>
        public long OpenInterest { get; set; }

        /// <summary>
        /// 昨收价
        /// </summary>
        public double PreClosePx { get; set; }

        /// <summary>
        /// 昨结算价(期货)
        /// </summary>
        public double PreSettlementPx { get; set; }

        /// <summary>
        /// 昨持仓量(期货)
        /// </summary>
        public long PreOpenInterest { get; set; }

        /// <summary>
        /// 涨停价
        /// </summary>
        public double UpLimitPx { get; set; }

        /// <summary>
        /// 跌停价
        /// </summary>
        public double DownLimitPx { get; set; }

        /// <summary>
        /// 增仓
        /// </summary>
        public long AddPos { get; set; }

        /// <summary>
        /// 当前交易日合约成交数量
        /// </summary>
        public long CurrHands { get; set; }
    }
}
