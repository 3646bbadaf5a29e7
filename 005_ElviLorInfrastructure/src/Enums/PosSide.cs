using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 成交方向
    /// </summary>
///成交方向
    public enum PosSide
    {
        /// <summary>
        /// 双边持仓
        /// </summary>
        [Description("净持仓")]
        Net = 0,

        /// <summary>
        /// 多头
        /// </summary>
        [Description("多")]
        Long = 1,

        /// <summary>
        /// 空头
        /// </summary>
        [Description("空")]
        Short = 2
    }
}
