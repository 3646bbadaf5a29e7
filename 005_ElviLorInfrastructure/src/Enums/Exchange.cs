using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 交易所；名称与数值即服务器的交易所代码（与 ExchangeTabs 相同）
    /// </summary>
    public enum Exchange
    {
        /// <summary>
        /// 未知
        /// </summary>
        [Description("未知")]
        NONE = 0,
        /// <summary>
        /// 中金所
        /// </summary>
        [Description("中金所")]
        CFFEX = 3,
        /// <summary>
        /// 上期所
        /// </summary>
        [Description("上期所")]
        SHFE = 4,
        /// <summary>
        /// 大商所
        /// </summary>
        [Description("大商所")]
        DCE = 5,
        /// <summary>
        /// 郑商所
        /// </summary>
        [Description("郑商所")]
        CZCE = 6,
        /// <summary>
        /// 上能所
        /// </summary>
        [Description("上能所")]
        INE = 15,
    }
}
