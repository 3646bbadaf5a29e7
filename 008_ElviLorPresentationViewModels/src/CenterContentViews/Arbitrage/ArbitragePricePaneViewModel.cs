/*
 * Builds the price pane of the arbitrage multi-pane chart and keeps its SciChart series in step
 * with the data it is given. The constructor copies axis formatting, tick providers and the X-axis
 * collection from the parent and subscribes to the cursor date change so the top view can follow
 * it. AddData rebuilds every renderable series from ArbitrateChartData. When FutureType is Xianhuo
 * it draws one spot series as a filled mountain; otherwise it draws separate future and spot
 * lines. ExistYValueInXValue answers hit tests against whichever series is active, and Dispose
 * unsubscribes the handler and empties all series.
 */
using ElviLor.Core;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate;
using ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage.ChartTop;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;
using ElviLor.Presentation.ViewModels.Common;
using SciChart.Charting.Model.ChartDataSeries;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Framework;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ElviLor.Presentation.ViewModels.Common.SciChartCommon;
using SciChart.Charting.Model;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Data.Model.DataSeries;
using System.Windows.Shapes;
using SciChart.Charting.Visuals.SeriesSelection;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage
{
    public class ArbitragePricePaneViewModel : BaseChartPaneViewModel
    {
        private ArbitrageMultiPaneChartViewModel _parent;

        public ArbitrageMultiPaneChartViewModel Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        private ArbitrageBaseChartTopViewModel _chartTopViewModel;
        /// <summary>
        /// K线顶部线View数据
        /// </summary>
        public ArbitrageBaseChartTopViewModel ChartTopViewModel
        {
            get { return _chartTopViewModel; }
            set { _chartTopViewModel = value; }
        }

        public ArbitragePricePaneViewModel(ArbitrageMultiPaneChartViewModel parent,
            Dictionary<double, string> dicAxisY)
            : base(parent)
        {
            Parent = parent;

            //现货和合约的MACD图形不显示时间轴
            if (Parent.FutureType != ArbitrageFutureTypeEnum.Xianhuo)
            {
                IsShowXAxis = false;
            }
            else 
            {
                IsShowXAxis = true;
            }

            this.XAixCursorFormatting = parent.XAxisFormatting;

            this.XAxisTextFormatting = parent.XAxisFormatting;

            // The Y text format is derived from the parent's DecimalPlace, and the cursor handler
            // below passes this same format to the top view.
            this.YAxisTextFormatting = ChartCommon.GetDoubleFormat(parent.DecimalPlace);

            ChartTopViewModel = new ArbitragePriceChartTopViewModel(Parent.FutureType);

            // The right-axis labels and the Y tick provider below both get the same dicAxisY
            // dictionary, so labels and ticks read one source of values.
            RightAxisYLabelProvider = new RealTimeChartRightAxisYLabelProvider
            {
                RightAxisY = dicAxisY,
                DecimalPlace = parent.DecimalPlace
            };

            // The pane takes the parent's AxisXCollection, and the X tick provider is handed that
            // same value, so ticks follow the parent's time axis.
            this.AxisXCollection = parent.AxisXCollection;
            AxisXTickProvider = new RealTimeAxisXTickProvider
            {
                AxisXCollection = this.AxisXCollection
            };
            AxisYTickProvider = new RealTimeAxisYTickProvider
            {
                PriceRightAxisY = dicAxisY
            };
            // Dispose removes this subscription, so the event does not keep calling into a
            // disposed pane.
            this.CurrentAxisXDateTimeChanged += ArbitragePricePaneViewModel_CurrentAxisXDateTimeChanged;
        }

        /// <summary>
        /// Runs on each cursor date change and redraws the top view for CurrentOnDateTime, using
        /// the Y format so its numbers match the axis.
        /// </summary>
        private void ArbitragePricePaneViewModel_CurrentAxisXDateTimeChanged(object sender, EventArgs e)
        {
            ChartTopViewModel.UpdateChartTopDisplay(CurrentOnDateTime, YAxisTextFormatting);
        }
        /// <summary>
        /// 右标记Y 单位 万
        /// </summary>
        public NumericLabelProvider RightAxisYLabelProvider { get; set; }

        public XyDataSeries<DateTime, double> SpotLineSeries { get; private set; }

        public XyDataSeries<DateTime, double> FutureLineSeries { get; private set; }

        public XyyDataSeries<DateTime, double> LineSeries { get; private set; }


        /// <summary>
        /// add chart data
        /// </summary>
        /// <param name="dataSeries"></param>
        public void AddData(ArbitrateChartData dataSeries)
        {
            try
            {
                // Existing series view models are dropped first, so each call replaces the chart
                // instead of adding to it.
                this.ChartSeriesViewModels.Clear();
                // The X values are built once from each item's TimeStamp and shared by every
                // series. Because the values further down come from the same FutureSpotData list,
                // each Append gets lists of equal length that line up index by index.
                var dateDataList = dataSeries.FutureSpotData.Select(x => Convert.ToDateTime(x.TimeStamp)).ToList();

                if (Parent.FutureType != ArbitrageFutureTypeEnum.Xianhuo)
                {
                    //合约图表显示两条线
                    if (Parent.FutureType == ArbitrageFutureTypeEnum.Kuapinzhong)
                    {
                        // Kuapinzhong series get names, and Qixian series below are left unnamed.
                        FutureLineSeries = new XyDataSeries<DateTime, double> { SeriesName = "期货" };
                        SpotLineSeries = new XyDataSeries<DateTime, double> { SeriesName = "现货" };
                    }
                    //现货图表显示两条线
                    else if (Parent.FutureType == ArbitrageFutureTypeEnum.Qixian)
                    {
                        FutureLineSeries = new XyDataSeries<DateTime, double>();
                        SpotLineSeries = new XyDataSeries<DateTime, double>();
                    }

                    //期货
                    var dataListFuture = dataSeries.FutureSpotData.Select(x => x.FutureNowV).ToList();
                    //现货
                    var dataListSpot = dataSeries.FutureSpotData.Select(x => x.SpotNowV).ToList();

                    // Both appends pair the shared date list with values taken from the same
                    // items, so item i of FutureSpotData gives point i in both lines.
                    this.SpotLineSeries.Append(dateDataList, dataListSpot);
                    this.FutureLineSeries.Append(dateDataList, dataListFuture);

                    // TryFindResource gives null when a key is missing. The .Color read below
                    // would then throw, and the catch at the end logs the exception.
                    var futureBrush = (SolidColorBrush)Application.Current.TryFindResource("ArbitrageFutureLineColor");
                    var spotBrush = (SolidColorBrush)Application.Current.TryFindResource("ArbitrageSpotLineColor");

                    var lineRenderableSeries = new LineRenderableSeriesViewModel
                    {
                        Stroke = futureBrush.Color,
                        DataSeries = this.FutureLineSeries,
                        StrokeThickness = 1,
                        AntiAliasing = true
                    };

                    // The future line is added before the spot line, so it sits first in the
                    // collection.
                    this.ChartSeriesViewModels.Add(lineRenderableSeries);

                    this.ChartSeriesViewModels.Add(new LineRenderableSeriesViewModel
                    {
                        DataSeries = this.SpotLineSeries,
                        Stroke = spotBrush.Color,
                        StrokeThickness = 1,
                        AntiAliasing = true
                    });
                }
                else
                {
                    // Here the spot values are the only series and use the name 价格, while future
                    // values are ignored.
                    this.SpotLineSeries = new XyDataSeries<DateTime, double>() { SeriesName = "价格" };
                    var xianhuoColor = (SolidColorBrush)Application.Current.TryFindResource("XianhuoLineColor");
                    var xianhuoBackgroundColor = (SolidColorBrush)Application.Current.TryFindResource("XianhuoBackground");
                    var dataListSpot2 = dataSeries.FutureSpotData.Select(x => x.SpotNowV).ToList();
                    SpotLineSeries.Append(dateDataList, dataListSpot2);
                    var stackedMountainRenderableSeriesViewModel = new StackedMountainRenderableSeriesViewModel
                    {
                        Stroke = xianhuoColor.Color,
                        Fill = xianhuoBackgroundColor,
                        DataSeries = this.SpotLineSeries,
                        StrokeThickness = 1,
                        AntiAliasing = true
                    };
                    this.ChartSeriesViewModels.Add(stackedMountainRenderableSeriesViewModel);
                }

                // The top view gets the same collection object, so it reads the series that were
                // just built.
                ChartTopViewModel.SeriesViewModel = this.ChartSeriesViewModels;

            }
            catch (Exception ex)
            {
                // If an exception occurs, it is only logged. Because the collection was cleared at
                // the start, the chart may be left with no series or only some of them.
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// System.IO FileMap Path
        /// </summary>
        private String _filePath;
        /// <summary>
        /// The value is only stored in the backing field. Nothing in this class reads it.
        /// </summary>
        public override string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// Checks whether a point exists at xValue, using FutureLineSeries for non-Xianhuo types
        /// and SpotLineSeries for Xianhuo. xValue is converted with Convert.ToDateTime and must
        /// equal a stored X value exactly. For example, a cursor one second away from any stored
        /// timestamp returns false.
        /// </summary>
        public override bool ExistYValueInXValue(object xValue)
        {
            if (Parent.FutureType != ArbitrageFutureTypeEnum.Xianhuo)
            {
                if (FutureLineSeries != null && FutureLineSeries.Count >= 0 && xValue != null)
                {
                    return FutureLineSeries.XValues.Any(
                        x => x == Convert.ToDateTime(xValue));
                }
            }
            else 
            {
                if (SpotLineSeries != null && SpotLineSeries.Count >= 0 && xValue != null)
                {
                    return SpotLineSeries.XValues.Any(
                        x => x == Convert.ToDateTime(xValue));
                }
            }

            // Also reached when xValue is null or the active series has not been built yet.
            return false;
        }

        public void Dispose()
        {
            // The handler is removed first, so a late cursor change cannot reach ChartTopViewModel
            // while the series are being cleared.
            this.CurrentAxisXDateTimeChanged -= ArbitragePricePaneViewModel_CurrentAxisXDateTimeChanged;
            if (FutureLineSeries != null)
            {
                FutureLineSeries.Clear();
                FutureLineSeries.SuspendUpdates().Dispose();
                FutureLineSeries = null;
            }
            if (SpotLineSeries != null)
            {
                SpotLineSeries.Clear();
                SpotLineSeries.SuspendUpdates().Dispose();
                SpotLineSeries = null;
            }
            if (LineSeries != null)
            {
                LineSeries.SuspendUpdates().Dispose();
            }
            
            // The view models still hold the data series even after the properties above were set
            // to null, so each one is cleared again here before the collection itself is emptied.
            foreach (var chartSeriesViewModel in ChartSeriesViewModels)
            {
                var dataSeries = chartSeriesViewModel.DataSeries;
                if (dataSeries != null)
                {
                    dataSeries.Clear();
                    dataSeries.SuspendUpdates().Dispose();
                }
            }
            ChartSeriesViewModels.Clear();
        }
    }
}
