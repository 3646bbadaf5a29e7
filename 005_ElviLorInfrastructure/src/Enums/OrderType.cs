using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 报单类型
    /// </summary>
///委托价格类型
    public enum OrderType
    {
        /// <summary>
        /// 限价
        /// </summary>
        [Description("限价")]
        LMT = 0,

        /// <summary>
        /// 市价
        /// </summary>
        [Description("市价")]
        MKT = 1,

        /// <summary>
        /// 对手价
        /// </summary>
        [Description("对手价")]
        DST = 2,

        /// <summary>
        /// 排队价
        /// </summary>
        [Description("排队价")]
        PDT = 3
    }
}
