namespace ElviLor.Infrastructure.Enums
{
    using System.ComponentModel;
    /// <summary>
    /// 现货中的期货周期枚举
    /// </summary>
    public enum XianhuoCycleEnum
    {
        /// <summary>
        /// 1年
        /// </summary>
        [Description("1年")]
        OneYear = 6,
        /// <summary>
        /// 6月
        /// </summary>
        [Description("6月")]
        HalfYear = 5,
        /// <summary>
        /// 3月
        /// </summary>
        [Description("3月")]
        ThreeMonths = 4,
        /// <summary>
        /// 1月
        /// </summary>
        [Description("1月")]
        OneMonth = 3,
        /// <summary>
        /// 3周
        /// </summary>
        [Description("3周")]
        ThreeWeek = 2,
        /// <summary>
        /// 1周
        /// </summary>
        [Description("1周")]
        OneDay = 1,
    }
}
