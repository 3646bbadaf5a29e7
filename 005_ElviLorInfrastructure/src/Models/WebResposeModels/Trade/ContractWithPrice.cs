using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// Prices are doubles and carry binary rounding (0.1 + 0.2 != 0.3), so checks against PriceStep
    /// multiples or limit prices need a tolerance rather than ==. UpDown, UpDownRate and
    /// ContractFlag are strings and must be parsed before any arithmetic. None of these properties
    /// raise change notifications.
    /// </summary>
    public class ContractWithPrice : IWithPriceEntity
    {
        /// <summary>
        /// 合约ID
        /// </summary>
        public int ContractId { get; set; }

        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// 合约名称
        /// </summary>
        public string ContractName { get; set; }

        /// <summary>
        /// 最新价
        /// </summary>
        public double LastPrice { get; set; }

        /// <summary>
        /// 今开
        /// </summary>
        public double OpenPrice { get; set; }

        /// <summary>
        /// 最高
        /// </summary>
        public double HighPrice { get; set; }

        /// <summary>
        /// 最低
        /// </summary>
        public double LowPrice { get; set; }

        /// <summary>
        /// 昨收
        /// </summary>
        public double PreClosePrice { get; set; }

        /// <summary>
        /// 涨停价格
        /// </summary>
        public double UpBoardPrice { get; set; }

        /// <summary>
        /// 跌停价格
        /// </summary>
        public double DownBoardPrice { get; set; }

        /// <summary>
        /// 均价
        /// </summary>
        public double AveragePrice { get; set; }

        /// <summary>
        /// 申买价
        /// </summary>
        public double BidPrice1 { get; set; }

        /// <summary>
        /// 申卖价
        /// </summary>
        public double AskPrice1 { get; set; }

        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string UpDownRate { get; set; }

        /// <summary>
        /// 涨跌额
        /// </summary>
        public string UpDown { get; set; }

        /// <summary>
        /// 合约类型
        /// </summary>
        public ContractTypeEnum ContractType { get; set; }

        /// <summary>
        /// 合约品种类型 equity = 1,stockindex = 2,soy = 3,baniron = 4,coal = 5等
        /// </summary>
        public string ContractFlag { get; set; }

        /// <summary>
        /// 最小价格波动
        /// </summary>
        public double PriceStep { get; set; }

        /// <summary>
        /// 交易所代码
        /// </summary>
        public Exchange Exchange { get; set; }

        /// <summary>
        /// 昨结算价
        /// </summary>
        public double SettlementPx { get; set; }

        /// <summary>
        /// 合约单位
        /// </summary>
        public int Lots { get; set; }

    }
}
