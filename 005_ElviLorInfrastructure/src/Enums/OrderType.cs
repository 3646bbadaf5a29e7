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
        PDT = 3,
        /// <summary>
        /// 涨停价
        /// </summary>
        [Description("涨停价")]
        UpLimit = 4,
        /// <summary>
        /// 盘口价
        /// </summary>
        [Description("盘口价")]
        BoardPrice = 5,
        /// <summary>
        /// 全部成交否则撤销
        /// </summary>
        [Description("全部成交否则撤销")]
        FullyOrKill = 6,
        /// <summary>
        /// 全额委托
        /// </summary>
        [Description("全额委托")]
        FullyCommission = 7,
        /// <summary>
        /// 无效
        /// </summary>
        [Description("无效")]
        Invalid = 8,
        /// <summary>
        /// 止损
        /// </summary>
        [Description("止损")]
        Stop = 9,
    }
}
