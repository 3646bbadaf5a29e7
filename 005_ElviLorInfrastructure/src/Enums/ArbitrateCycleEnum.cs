namespace  ElviLor.Infrastructure.Enums
{
    using System.ComponentModel;
    /// <summary>
    /// 跨期套利周期枚举类
    /// </summary>
    public enum ArbitrateCycleEnum
    {

        /// <summary>
        /// 1年
        /// </summary>
        [Description("1年")]
        OneYear=5,
        /// <summary>
        /// 6月
        /// </summary>
        [Description("6月")]
        HalfYear=4,
        /// <summary>
        /// 3月
        /// </summary>
        [Description("3月")]
        ThreeMonths=3,
        /// <summary>
        /// 1月
        /// </summary>
        [Description("1月")]
        OneMonth=2,
        /// <summary>
        /// 日内
        /// </summary>
        [Description("日内")]
        OneDay=1,
    }
}
