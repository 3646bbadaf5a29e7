using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 交易环境，真实交易还是模拟交易
    /// </summary>
    public enum TradeRealOrVir
    {
        /// <summary>
        /// 真实交易
        /// </summary>
        Real=1,
        /// <summary>
        /// 模拟交易
        /// </summary>
        [Description("期货模拟交易")]
        CyneVioVirtual=99
    }
}
