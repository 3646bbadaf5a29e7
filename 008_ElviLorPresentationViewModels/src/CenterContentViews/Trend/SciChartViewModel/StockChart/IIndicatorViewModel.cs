using ElviLor.Infrastructure.Interfaces;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart
{
    /// <summary>
    /// An indicator pane: tagged with its indicator type like every indicator setting, and shown
    /// only while enabled.
    /// </summary>
    public interface IIndicatorViewModel : IIndicatorSettingAware
    {
        /// <summary>
        /// 指标图是否启用并显示
        /// </summary>
        bool IsEnable { get; set; }
    }
}
