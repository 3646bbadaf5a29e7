/*
 * Names the price pane and the volume pane of a stock chart.
 */
namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 走势图层Pane类型
    /// </summary>
    public enum StockChartPaneType
    {
        PricePane = 1,

        VolumePane = 2
    }
}
