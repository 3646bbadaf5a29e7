/*
 * Runs an indicator pane whose series come from an IndicatorChartTopStatusViewModel built over the
 * shared price series. When the user switches indicators, the top view model's Before event
 * removes the current series from ChartSeriesViewModels. The following event then records the new
 * IndicatorType and adds the new series, so the pane holds the chosen indicator's lines. A change
 * of the crosshair's X time refreshes the header text. Dispose detaches all three handlers.
 */
using System.Windows;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.SciData;
using SciChart.Charting.Model.ChartSeries;
using System;
using System.Collections.Generic;
using SciChart.Data.Model;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart
{
    public class IndicatorPaneViewModel : BaseIndicatorPaneViewModel
    {
        public MultiPaneStockChartsViewModel Parent { get { return this.ParentViewModel as MultiPaneStockChartsViewModel; } }

        public BaseChartTopStatusViewModel IndicatorChartTop { get { return TopViewModel; } }
        /// <summary>
        /// Reads and writes the base IsOpen, so both names share one value.
        /// </summary>
        public new bool IsOpen { get { return base.IsOpen; } set { base.IsOpen = value; } }

        public IndicatorPaneViewModel(MultiPaneStockChartsViewModel parentViewModel, BasePriceSeries prices)
            : base(parentViewModel)
        {
             // IndicatorChartTop simply returns TopViewModel, so this assignment has to come
             // before the subscriptions below that go through it.
             TopViewModel = new IndicatorChartTopStatusViewModel(this)
            {
                PriceSeries = prices
            };
            this.CurrentAxisXDateTimeChanged += this.OnCurrentAxisXDateTimeChanged;
            this.IndicatorChartTop.IndicatorSelectedChanged += this.OnIndicatorSelectedChanged;
            this.IndicatorChartTop.BeforeIndicatorSelectedChanged += this.OnBeforeIndicatorSelectedChanged;
        }

        public void Dispose()
        {
            this.IndicatorChartTop.BeforeIndicatorSelectedChanged -= this.OnBeforeIndicatorSelectedChanged;
            this.CurrentAxisXDateTimeChanged -= this.OnCurrentAxisXDateTimeChanged;
            this.IndicatorChartTop.IndicatorSelectedChanged -= this.OnIndicatorSelectedChanged;
        }

        private void OnBeforeIndicatorSelectedChanged(object sender, EventArgs e)
        {
            foreach (var item in this.IndicatorChartTop.IndicatorSeriesViewModel)
            {
                // Removing the series listed at this moment keeps the earlier indicator's lines
                // from staying on the chart once OnIndicatorSelectedChanged adds the new list.
                this.ChartSeriesViewModels.Remove(item);
            }
        }

        private void OnIndicatorSelectedChanged(object sender, EventArgs e)
        {
            if (this.IndicatorChartTop != null && this.IndicatorChartTop.SelectedIndicator != null)
            {
                // IndicatorType feeds the inherited FilePath, so the storage folder follows the
                // selected indicator.
                IndicatorType = IndicatorChartTop.SelectedIndicator.IndicatorType;
            }

            this.ChartSeriesViewModels.AddRange(this.IndicatorChartTop.IndicatorSeriesViewModel);
        }

        private void OnCurrentAxisXDateTimeChanged(object sender, EventArgs e)
        {
            // Without a selected indicator there is no type to pass, so the header is left as it
            // is.
            if (this.TopViewModel.SelectedIndicator == null) return;

            this.IndicatorChartTop.UpdateChartTopDisplay(this.CurrentOnDateTime, this.YAxisTextFormatting, (int)this.TopViewModel.SelectedIndicator.IndicatorType);
        }

        public override void UpdateData(Infrastructure.Models.WebResposeModels.Trend.BaseKLineBar price)
        {
        }

        public override void AppendData(Infrastructure.Models.WebResposeModels.Trend.BaseKLineBar priceBar)
        {

        }
    }
}
