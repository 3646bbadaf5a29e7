using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 报单开平标志
    /// </summary>
///委托开平标识
    public enum OffSet
    {
        /// <summary>
        /// 未知
        /// </summary>
        [Description("未知")]
        UnKnown = 0b_0000_0000,

        /// <summary>
        /// 开仓
        /// </summary>
        [Description("开仓")]
        Open = 0b_0000_0001,

        /// <summary>
        /// 平仓
        /// </summary>
        [Description("平仓")]
        Close = 0b_0000_0010,

        /// <summary>
        /// 平今
        /// </summary>
        [Description("平今")]
        CloseToday = 0b_0000_0011,

        /// <summary>
        /// 平昨
        /// </summary>
        [Description("平昨")]
        CloseYesterday = 0b_0000_0100,

        /// <summary>
        /// 快平
        /// </summary>
        [Description("快平")]
        QuickClose = 0b_0000_0101
    }
}
