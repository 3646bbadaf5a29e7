using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 止损方式类型
    /// </summary>
    public enum StopOrderType
    {
        /// <summary>
        /// 全仓
        /// </summary>
        [Description("全仓")]
        All = -1,
        /// <summary>
        /// 手数
        /// </summary>
        [Description("手数")]
        HandSum = 0,
    }
}
