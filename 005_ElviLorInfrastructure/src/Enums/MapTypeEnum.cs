using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// K线界面下栏右侧按钮的枚举
    /// </summary>
    public enum MapTypeEnum
    {
        /// <summary>
        /// 分时图
        /// </summary>
        [Description("分时")]
        None = 0,
        /// <summary>
        /// 1分钟
        /// </summary>
        [Description("1分钟")]
        OneMinute = 1,

        /// <summary>
        /// 5分钟
        /// </summary>
        [Description("5分钟")]
        FiveMinutes = 2,

        /// <summary>
        ///  15分钟
        /// </summary>
        [Description("15分钟")]
        FifteenMinutes = 3,

        /// <summary>
        /// 30分钟
        /// </summary>
        [Description("30分钟")]
        ThirtyMinutes = 4,
        /// <summary>
        /// 60分钟
        /// </summary>
        [Description("60分钟")]
        SixtyMinutes = 5,

        /// <summary>
        /// 日k
        /// </summary>
        [Description("日K")]
        Day = 6,

        /// <summary>
        /// 周k
        /// </summary>
        [Description("周K")]
        Week = 7,

        /// <summary>
        /// 月k
        /// </summary>
        [Description("月K")]
        Month = 8,

        /// <summary>
        /// 年k
        /// </summary>
        [Description("年K")]
        Year = 9,
        /// <summary>
        /// 无类型
        /// </summary>
        [Description("无类型")]
        wuleixing = -1,
    }
}
