using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 设置是否显示持仓线
    /// </summary>
    public enum IsShowPositionLineEnum
    {
        /// <summary>
        /// 显示持仓线
        /// </summary>
        [Description("显示持仓线")]
        Show = 1,
        /// <summary>
        /// 隐藏持仓线
        /// </summary>
        [Description("隐藏持仓线")]
        Hide = 2,
    }
}
