using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 反手下单，限价下单时的类型枚举
    /// </summary>
    public enum StopProfitOrLossOrderType
    {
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
    }
}
