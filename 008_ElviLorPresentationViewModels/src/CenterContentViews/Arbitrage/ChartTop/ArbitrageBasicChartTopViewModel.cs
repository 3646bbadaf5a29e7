/*
 * Sets the caption title of the basis or spread sub-chart from the arbitrage type, and that title
 * also decides how the base class colors the captions.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage.ChartTop
{
    /// <summary>
    /// 基差顶部显示
    /// </summary>
    public class ArbitrageBasicChartTopViewModel : ArbitrageBaseChartTopViewModel
    {
        public ArbitrageBasicChartTopViewModel(ElviLor.Infrastructure.Enums.ArbitrageFutureTypeEnum futureType)
        {
            // Only Qixian gets the 基差图 prefix and therefore sign-based red/green captions.
            // Kuapinzhong gets stroke colors, and any other type leaves the title null.
            if (futureType == ElviLor.Infrastructure.Enums.ArbitrageFutureTypeEnum.Qixian)
            {
                this.ChartTitleName = "基差图:";
            }
            else if (futureType == ElviLor.Infrastructure.Enums.ArbitrageFutureTypeEnum.Kuapinzhong)
            {
                this.ChartTitleName = "价差图:";
            }
        }
    }
}
