/*
 * Chooses the template for each chart pane above the stock chart from the pane view model's type.
 * Unlike the other selectors, it uses FindResource, which throws if the key is missing. A missing
 * key therefore fails loudly instead of producing an empty pane.
 */
using System.Windows;
using System.Windows.Controls;
using ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart;

namespace ElviLor.Presentation.Controls.DataTemplateSelector
{
    /// <summary>
    /// 附图区域DataTemplateSelector
    /// </summary>
    public class StockTopTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item != null)
            {
                if (item is PricePaneViewModel)
                {
                    // FindResource throws ResourceReferenceKeyNotFoundException when no resource
                    // has this key.
                    return System.Windows.Application.Current.FindResource("StockPriceTopTemplate") as System.Windows.DataTemplate;
                }
                if(item is VolumePaneViewModel)
                {
                    return System.Windows.Application.Current.FindResource("StockVolTemplate") as System.Windows.DataTemplate;
                }
                // Price and volume panes are tested first, so if either derives from
                // BaseIndicatorPaneViewModel, it still gets its own template; moving this test
                // earlier would change that.
                if (item is BaseIndicatorPaneViewModel)
                {
                    return System.Windows.Application.Current.FindResource("StockIndicatorTemplate") as System.Windows.DataTemplate;
                }
                // Basis and price panes of an arbitrage chart share one template.
                if (item is ArbitrageBasisPanViewModel || item is ArbitragePricePaneViewModel)
                {
                    return System.Windows.Application.Current.FindResource("ArbitragePriceChartTopTemplate") as System.Windows.DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
