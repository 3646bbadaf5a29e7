/*
 * Builds the volume pane's column series from the Time and Volume arrays of a BasePriceSeries,
 * with each bar coloured by VolumePaletteProvier, and keeps it current through UpdateData,
 * AppendData, InsertData and InsertRange. The pane's VolChartTopStatusViewModel owns the indicator
 * series. The pane handles that object's before- and after-selection events to remove the old
 * indicator series from ChartSeriesViewModels and add the new ones. It handles its own axis-date
 * event to refresh the values shown at the top. Dispose removes those handlers, and FilePath gives
 * a folder for the pane's user data per contract and K-line type.
 */
using System;
using System.IO;
using System.Linq;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart
{
    public class VolumePaneViewModel : BaseChartPaneViewModel
    {
        #region 构建

        public VolumePaneViewModel(MultiPaneStockChartsViewModel parentViewModel, BasePriceSeries prices, bool isOpen)
    : base(parentViewModel)
        {
            // Must be set before the event subscriptions at the end, since VolChartTop just
            // returns TopViewModel. The status view model's constructor reads
            // Parent.VolSupportedIndicator, which works because base(parentViewModel) has already
            // run.
            TopViewModel = new VolChartTopStatusViewModel(this) { PriceSeries = prices };
            StockChartPaneType = StockChartPaneType.VolumePane;
            IsOpen = isOpen;
            IsVolumeChartPane = true;
            PriceSeries = prices;


            VolumePrices = new XyDataSeries<DateTime, double>();
            var volumePrices = prices.Volume.Select(x => x);

            // Appends the whole history in one call, so index i of this series matches index i of
            // prices, which the palette provider relies on.
            VolumePrices.Append(prices.Time, volumePrices);
            var palettProvider = new VolumePaletteProvier(prices);
            // A DataPointWidth of 0.72 makes each column fill 72% of the space per point, leaving
            // gaps between bars.
            ChartSeriesViewModels.Add(new ColumnRenderableSeriesViewModel
            { DataSeries = VolumePrices, PaletteProvider = palettProvider, DataPointWidth = 0.72, AntiAliasing = false });
            // Whole-number axis labels; the same string is passed to the top display on each
            // axis-date change.
            YAxisTextFormatting = "0";
            CurrentAxisXDateTimeChanged += OnAxisXDateTimeChanged;
            VolChartTop.IndicatorSelectedChanged += OnIndicatorSelectedChanged;
            VolChartTop.BeforeIndicatorSelectedChanged += OnBeforeIndicatorSelectedChanged;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 成交量数据
        /// </summary>
        public XyDataSeries<DateTime, double> VolumePrices;

        #endregion
        #region 属性

        public MultiPaneStockChartsViewModel Parent
        {
            get { return ParentViewModel as MultiPaneStockChartsViewModel; }
        }

        /// <summary>
        /// 状态指标
        /// </summary>
        public BaseChartTopStatusViewModel VolChartTop => TopViewModel;

        #endregion

        #region 公共方法
        /// <summary>
        /// Removes the three handlers attached in the constructor and disposes the top status view
        /// model; the cast expects the VolChartTopStatusViewModel the constructor created.
        /// </summary>
        public void Dispose()
        {
            VolChartTop.BeforeIndicatorSelectedChanged -= OnBeforeIndicatorSelectedChanged;
            CurrentAxisXDateTimeChanged -= OnAxisXDateTimeChanged;
            VolChartTop.IndicatorSelectedChanged -= OnIndicatorSelectedChanged;
            if (TopViewModel != null)
            {
                ((VolChartTopStatusViewModel)TopViewModel).Dispose();
            }
        }

        #endregion
        #region 私有方法

        /// <summary>
        /// 选中的指标改变之前，移除原有的指标序列
        /// </summary>
        private void OnBeforeIndicatorSelectedChanged(object sender, EventArgs e)
        {
            // Removes the indicator series that are about to be replaced, so the add in the next
            // handler doesn't leave two sets on the chart.
            foreach (var item in VolChartTop.IndicatorSeriesViewModel)
            {
                ChartSeriesViewModels.Remove(item);
            }
        }
        private void OnIndicatorSelectedChanged(object sender, EventArgs e)
        {
            ChartSeriesViewModels.AddRange(VolChartTop.IndicatorSeriesViewModel);
        }
        private void OnAxisXDateTimeChanged(object sender, EventArgs e)
        {
            VolChartTop.UpdateChartTopDisplay(CurrentOnDateTime, YAxisTextFormatting);
        }

        public override void UpdateData(BaseKLineBar price)
        {
            // Rewrites the Y value of the point whose X equals price.Time, for a bar still being
            // formed; AppendData instead adds a new point.
            VolumePrices.Update(price.Time, price.Volume);
        }
        public override void AppendData(BaseKLineBar price)
        {
            VolumePrices.Append(price.Time, price.Volume);
        }
        public void InsertRange(int index, BasePriceSeries priceSeries)
        {
            // Time and Volume go in as parallel arrays starting at index; an index of 0 puts the
            // whole block before the existing first point.
            VolumePrices.InsertRange(index, priceSeries.Time, priceSeries.Volume);
        }
        public override void InsertData(int index, BaseKLineBar priceBar)
        {
            VolumePrices.Insert(index, priceBar.Time, priceBar.Volume);
        }

        #endregion

        public override string FilePath
        {
            get
            {
                // Returns null when the parent chain or its content is missing, so callers must
                // handle a null path.
                if (Parent == null || Parent.ParentViewModel == null || Parent.ParentViewModel.Content == null)
                {
                    return null;
                }
                IContent content = Parent.ParentViewModel.Content;
                var id = content.ContractId;
                var type = content.BoardCategory;
                switch (type)
                {
                    // Futures leave the board category out of the path, as the price pane does:
                    // root/id/kline/pane; all others use root/category/id/kline/pane.
                    case BoardCategory.Future:
                        {
                            return Path.Combine(ServiceManager.UserDataRootPath, id.ToString(), Parent.KLineType.ToString(), StockChartPaneType.ToString());
                        }
                    default:
                        return Path.Combine(ServiceManager.UserDataRootPath, type.ToString(), id.ToString(),Parent.KLineType.ToString(), StockChartPaneType.ToString());

                }
            }
            // Writes are ignored; the getter always derives the path from the content, the K-line
            // type and the pane type, whose last segment here is VolumePane.
            set { }
        }
    }
}
