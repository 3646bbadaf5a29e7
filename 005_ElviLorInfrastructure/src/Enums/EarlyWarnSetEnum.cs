namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 预警类型枚举
    /// </summary>
    public enum EarlyWarnSetEnum
    {
        /// <summary>
        /// 预警价格上限
        /// </summary>
        PriceMoreThan=1,
        /// <summary>
        /// 预警价格下限
        /// </summary>
        PriceLessThan=2,
        /// <summary>
        /// 预警涨幅达到
        /// </summary>
        UpRateReach=3,
        /// <summary>
        /// 预警跌幅达到
        /// </summary>
        DownRateReach=4,
        /// <summary>
        /// 异动预警
        /// </summary>
        QuantWarn=5,
    }
}
