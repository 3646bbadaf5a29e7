using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 跨品种套利周期枚举
    /// </summary>
    public enum KuapinzhongCycleEnum
    {
        /// <summary>
        /// 1年
        /// </summary>
        [Description("1年")]
        OneYear=6,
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
        /// 日内
        /// </summary>
        [Description("日内")]
        OneDay = 1,
    }
}
