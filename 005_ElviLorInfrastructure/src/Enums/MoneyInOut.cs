using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 转入转出枚举类型
    /// </summary>
    public enum MoneyInOut
    {
        /// <summary>
        /// 转入
        /// </summary>
        [Description("转入")]
        In =1,
        /// <summary>
        /// 转出
        /// </summary>
        [Description("转出")]
        Out =2,
    }
}
