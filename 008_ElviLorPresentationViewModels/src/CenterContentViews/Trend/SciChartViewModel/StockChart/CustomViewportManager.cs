using SciChart.Charting.ViewportManagers;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart
{
    /// <summary>
    /// Viewport of the K-line price pane: the Y range follows the candles in view (the default
    /// auto-range), the X range is left to the zoom and pan modifiers.
    /// </summary>
    public class CustomViewportManager : DefaultViewportManager
    {
    }
}
