namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 条件单关联值枚举
    /// </summary>
    public enum ConOrderKeyEnum
    {
        /// <summary>
        /// 时间
        /// </summary>
        Time = 1,
        /// <summary>
        /// ">"
        /// </summary>
        PriceMoreThan = 2,
        /// <summary>
        /// ">="
        /// </summary>
        PriceMoreThanOrEqual = 3,
        /// <summary>
        /// "<"
        /// </summary>
        PriceLessThan = 4,
        /// <summary>
        /// "<="
        /// </summary>
        PriceLessThanOrEqual = 5,
    }
}
