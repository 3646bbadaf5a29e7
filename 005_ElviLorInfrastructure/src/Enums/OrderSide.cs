using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 买卖标志
    /// </summary>
///委托方向
    public enum OrderSide
    {
        /// <summary>
        /// 买入
        /// </summary>
        [Description("买入")]
        Buy = 'B',

        /// <summary>
        /// 卖出
        /// </summary>
        [Description("卖出")]
        Sell = 'S'
    }
}
