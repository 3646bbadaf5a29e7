namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// A股K线类型
    /// </summary>
    public enum AStockKLineTypeEnum
    {
        /// <summary>
        /// Values are not contiguous: 7, 8 and 10 are unused, and OneMinute and Year follow Month,
        /// so the number gives neither period length nor order.
        /// </summary>
        None = 0,

        /// <summary>
        /// 五分钟
        /// </summary>
        FiveMinute = 1,
        /// <summary>
        /// 十五分钟
        /// </summary>
        FifteenMinute = 2,
        /// <summary>
        /// 三十分钟
        /// </summary>
        ThirtyMinute = 3,
        /// <summary>
        /// 一小时
        /// </summary>
        OneHour = 4,
        /// <summary>
        /// 日
        /// </summary>
        Day = 5,
        /// <summary>
        /// 周
        /// </summary>
        Week = 6,
        /// <summary>
        /// 月
        /// </summary>
        Month = 9,

        /// <summary>
        /// 1分钟
        /// </summary>
        OneMinute = 11,

        /// <summary>
        /// 年
        /// </summary>
        Year = 12,
    }
}
