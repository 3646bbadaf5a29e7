using System.ComponentModel;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel
{
    /// <summary>
    /// 成交量单位，Description 是坐标轴和信息框上显示的单位
    /// </summary>
    public enum VolumeUnit
    {
        /// <summary>
        /// 个
        /// </summary>
        [Description("")]
        One,

        /// <summary>
        /// 手
        /// </summary>
        [Description("手")]
        Hand,

        /// <summary>
        /// 万
        /// </summary>
        [Description("万")]
        TenThousand,

        /// <summary>
        /// 亿
        /// </summary>
        [Description("亿")]
        Billion,
    }
}
