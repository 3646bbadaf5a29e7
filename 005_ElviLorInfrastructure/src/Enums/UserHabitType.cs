using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 用户配置类型
    /// </summary>
    public enum  UserHabitType
    {
        /// <summary>
        /// 交易主窗口设置
        /// </summary>
        [Description("交易主窗口信息")]
        TradeWindowInfo = 1,
        /// <summary>
        /// 皮肤选择
        /// </summary>
        [Description("皮肤信息")]
        SkinInfo = 2,
        /// <summary>
        /// 是否显示持仓线
        /// </summary>
        IsShowPositionLine = 4,

        /// <summary>
        /// 默认代理host
        /// </summary>
        [Description("默认代理host")]
        DefaultProxyHost
    }
}
