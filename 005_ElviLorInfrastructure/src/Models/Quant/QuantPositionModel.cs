using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;
using System;

namespace ElviLor.Infrastructure.Models.Quant
{
    /// <summary>
    /// 量化策略模型
    /// </summary>
    public class QuantStrategyPosition
    {
        /// <summary>
        /// 合约id
        /// </summary>
        [ColumnGenerator("合约编号", enabled: true, isReadOnly: true, visible: true)]
        public int ContractId { get; set; }
        /// <summary>
        /// 合约代码
        /// </summary>
        [ColumnGenerator("合约代码", enabled: true, isReadOnly: true, visible: true)]
        public string Symbol { get; set; }
        /// <summary>
        /// 合约名称
        /// </summary>
        [ColumnGenerator("合约名称", enabled: true, isReadOnly: true, visible: true)]
        public string Name { get; set; }
        /// <summary>
        /// 持仓方向 买/卖
        /// </summary>
        public PosSide PosSide { get; set; }
        /// <summary>
        /// 持仓方向 买/卖
        /// </summary>
        [ColumnGenerator("持仓方向", enabled: true, isReadOnly: true, visible: true)]
        public string PosSideStr { get; set; }
        /// <summary>
        /// 开仓价
        /// </summary>
        [ColumnGenerator("开仓价格", enabled: true, isReadOnly: true, visible: true)]
        public string OpenPrice { get; set; }

        /// <summary>
        /// 仓位
        /// </summary>
        [ColumnGenerator("仓位", enabled: true, isReadOnly: true, visible: true)]
        public string Pos { get; set; }
        /// <summary>
        /// 盈亏
        /// </summary>
        [ColumnGenerator("盈亏", enabled: true, isReadOnly: true, visible: true)]
        public string Profit { get; set; }
    }

    /// <summary>
    /// One point of a strategy's net value series, keyed by trading day. Nothing here enforces one
    /// entry per date or any ordering. Sort a list of these by TradeDate before treating it as a
    /// series.
    /// </summary>
    public class StrategyNet
    {
        /// <summary>
        /// 交易日
        /// </summary>
        public DateTime TradeDate { get; set; }
        /// <summary>
        /// 净值
        /// </summary>
        public double NetValue { get; set; }
    }

    /// <summary>
    /// Holds one trading day's profit, not a running total. Summing DayProfit in date order gives
    /// the cumulative figure: days of 120 and -30 give 90. Dates are not checked for duplicates.
    /// </summary>
    public class StrategyProfit
    {
        /// <summary>
        /// 交易日
        /// </summary>
        public DateTime TradeDate { get; set; }
        /// <summary>
        /// 盈亏
        /// </summary>
        public double DayProfit { get; set; }
    }
}
