using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 交易密码类型
    /// </summary>
    public enum PwdType
    {
        /// <summary>
        /// 交易密码
        /// </summary>
        [Description("交易密码")]
        Trade=1,
        /// <summary>
        /// 资金密码
        /// </summary>
        [Description("资金密码")]
        Fund=2,

    }
}
