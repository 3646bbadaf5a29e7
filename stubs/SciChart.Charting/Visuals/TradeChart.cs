// Stand-in for SciChart's trading chart types (SciChart is not served here): a chart group keeps
// one pane per item for real; the stock chart is a surface that draws nothing.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SciChart.Charting.Visuals.TradeChart
{
    /// <summary>
    /// A pane's view model, as a chart group shows it.
    /// </summary>
    public interface IChildPane
    {
        string Title { get; set; }

        ICommand ClosePaneCommand { get; set; }

        /// <summary>
        /// Zooms the pane to show all its data.
        /// </summary>
        void ZoomExtents();
    }

    /// <summary>
    /// A chart for price data.
    /// </summary>
    public class SciStockChart : SciChartSurface
    {
    }

    /// <summary>
    /// The element hosting one pane of a chart group.
    /// </summary>
    public class SciChartGroupPane : ContentControl
    {
    }

    /// <summary>
    /// One pane of a chart group: the element showing an item.
    /// </summary>
    public class ItemPane
    {
        public ItemPane(FrameworkElement paneElement)
        {
            this.PaneElement = paneElement;
        }

        public FrameworkElement PaneElement { get; private set; }
    }

    /// <summary>
    /// Charts stacked one above the other, one pane per item of ItemsSource, each shown with
    /// ItemTemplate; Panes lists them in order.
    /// </summary>
    public class SciChartGroup : ItemsControl
    {
        public SciChartGroup()
        {
            this.Panes = new List<ItemPane>();
        }

        public List<ItemPane> Panes { get; private set; }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SciChartGroupPane();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SciChartGroupPane;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            int index = this.ItemContainerGenerator.IndexFromContainer(element);
            var pane = new ItemPane((FrameworkElement)element);
            if (index < 0 || index > this.Panes.Count)
            {
                this.Panes.Add(pane);
            }
            else
            {
                this.Panes.Insert(index, pane);
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            this.Panes.RemoveAll(p => ReferenceEquals(p.PaneElement, element));
        }
    }
}
