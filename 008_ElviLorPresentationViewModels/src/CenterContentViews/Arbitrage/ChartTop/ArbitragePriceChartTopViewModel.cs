/*
 * Picks the caption title of the price sub-chart from the arbitrage type.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage.ChartTop
{
    /// <summary>
    /// 价格顶部显示
    /// </summary>
    public class ArbitragePriceChartTopViewModel : ArbitrageBaseChartTopViewModel
    {
        public ArbitragePriceChartTopViewModel(ArbitrageFutureTypeEnum futureType)
        {
            // None of these titles starts with 基差图, so price captions always take each series'
            // stroke color. Types other than Qixian and Kuapinzhong get 现货:.
            if (futureType == ArbitrageFutureTypeEnum.Qixian)
            {
                this.ChartTitleName = "期现价格图:";
            }
            else if (futureType == ArbitrageFutureTypeEnum.Kuapinzhong)
            {
                this.ChartTitleName = "价格图:";
            }
            else
            {
                this.ChartTitleName = "现货:";
            }
        }
    }
}
