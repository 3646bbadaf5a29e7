/*
 * Builds the price pane of a real-time intraday chart. The constructor reads axis data from the
 * parent's own ParentViewModel to set up the label providers, tick providers, Y text format and
 * starting Y range. Add is called afterwards with an IRealTimeSerices and turns its bars into a
 * filled price series and an average-price line, both on the left Y axis. Each call to Add appends
 * two more entries to ChartSeriesViewModels rather than replacing earlier ones. FilePath works out
 * a per-contract storage folder from the owner chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common.SciChartCommon;
using Newtonsoft.Json;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Data.Model;
using System.IO;
using System.Windows.Threading;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    /// <summary>
    /// Price pane view model; its series are only filled when Add is called after construction.
    /// </summary>
    public class RealTimePaneViewModel : BaseChartPaneViewModel
    {
        #region 字段

        /// <summary>
        /// Y轴可视范围
        /// </summary>
        private DoubleRange _yVisibleRange;

        /// <summary>
        /// 父ViewModel
        /// </summary>
        private MultiPaneRealTimeChartsViewModel _parentViewModel;

        /// <summary>
        /// Y左轴标签类
        /// </summary>
        private NumericLabelProvider _leftAxisYLabelProvider;

        /// <summary>
        /// Y右轴标签类
        /// </summary>
        private RealTimeChartRightAxisYLabelProvider _rightAxisYLabelProvider;

        /// <summary>
        /// 实时分时成交价曲线（铺面+折线）
        /// </summary>
        private XyDataSeries<DateTime, double> _realTimeLineSeries;

        /// <summary>
        /// 实时分时均线
        /// </summary>
        private XyDataSeries<DateTime, double> _realTimeAverageLineSeries;

        /// <summary>
        /// 实时服务类
        /// </summary>
        private IRealTimeSerices _realTimeSerices;

        /// <summary>
        /// Axis ids that series match through YAxisId; Add binds both of its series to LeftYAxisID.
        /// </summary>
        private string _leftYAxisID;
        private string _rightYAxisID;

        #endregion 字段

        #region 属性

        /// <summary>
        /// 父ViewModel
        /// </summary>
        public MultiPaneRealTimeChartsViewModel ParentViewModel { get => _parentViewModel; set => _parentViewModel = value; }

        /// <summary>
        /// Y轴可视范围
        /// </summary>
        public DoubleRange YVisibleRange
        {
            get { return _yVisibleRange; }
            set
            {
                // Skips the change notification when the assigned range equals the current one.
                if (Equals(this._yVisibleRange, value))
                    return;
                this._yVisibleRange = value;
                this.RaisePropertyChanged(() => YVisibleRange);
            }
        }

        /// <summary>
        /// Y左轴标签类
        /// </summary>
        public NumericLabelProvider LeftAxisYLabelProvider { get => _leftAxisYLabelProvider; set => _leftAxisYLabelProvider = value; }

        /// <summary>
        /// Y右轴标签类
        /// </summary>
        public RealTimeChartRightAxisYLabelProvider RightAxisYLabelProvider { get => _rightAxisYLabelProvider; set => _rightAxisYLabelProvider = value; }

        /// <summary>
        /// 实时分时成交价曲线（铺面+折线）
        /// </summary>
        public XyDataSeries<DateTime, double> RealTimeLineSeries { get => _realTimeLineSeries; private set => _realTimeLineSeries = value; }

        /// <summary>
        /// 实时分时均线
        /// </summary>
        public XyDataSeries<DateTime, double> RealTimeAverageLineSeries { get => _realTimeAverageLineSeries; private set => _realTimeAverageLineSeries = value; }

        /// <summary>
        /// 实时服务类
        /// </summary>
        public IRealTimeSerices RealTimeSerices { get => _realTimeSerices; set => _realTimeSerices = value; }

        public string LeftYAxisID { get => _leftYAxisID; set => _leftYAxisID = value; }

        public string RightYAxisID { get => _rightYAxisID; set => _rightYAxisID = value; }

        /// <summary>
        /// Walks ParentViewModel, then its ParentViewModel as RealTimeViewModel, then
        /// Parent.CurrentContract, and returns null if any of the first links is missing.
        /// Non-future boards get an extra folder for the board category: for a category B, contract
        /// 600000 and PricePane the result is Root/B/600000/FenShi/PricePane, while a future gives
        /// Root/600000/FenShi/PricePane.
        /// </summary>
        public override string FilePath
        {
            get
            {
                var localParentViewModel = ParentViewModel;
                if (localParentViewModel == null) return null;
                var localOwner = localParentViewModel.ParentViewModel as RealTimeViewModel;
                if (localOwner == null || localOwner.Parent == null) return null;
                var contractId = localOwner.Parent.CurrentContract.ContractId;
                var boradCate = localOwner.Parent.CurrentContract.BoardCategory;
                if (boradCate != BoardCategory.Future)
                {
                    return Path.Combine(ServiceManager.UserDataRootPath, boradCate.ToString(), contractId.ToString(), "FenShi", this.StockChartPaneType.ToString());
                }
                return Path.Combine(ServiceManager.UserDataRootPath, contractId.ToString(), "FenShi", this.StockChartPaneType.ToString());
            }

            // Assignments are discarded, so the path is always recomputed from the current
            // contract.
            set
            {
            } 
        }

        #endregion 属性

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public RealTimePaneViewModel(MultiPaneRealTimeChartsViewModel parentViewModel)
            : base(parentViewModel)
        {
            // Fixed as the price pane; this value also becomes the last folder name in FilePath.
            this.StockChartPaneType = StockChartPaneType.PricePane;

            LeftYAxisID = "PriceLeftYAxisID";
            RightYAxisID = "PriceRightYAxisID";
            ParentViewModel = parentViewModel;
            // The parent's ParentViewModel supplies PriceRightAxisY and CurrentRealTimeData and is
            // used below without null checks, so both must be ready before this constructor runs.
            var viewModel = parentViewModel.ParentViewModel;
            //设置左轴Y标签格式化
            this.LeftAxisYLabelProvider = new NumericLabelProvider();

            //设置右侧Y轴标签的格式化
            RightAxisYLabelProvider = new RealTimeChartRightAxisYLabelProvider()
            {
                RightAxisY = viewModel.PriceRightAxisY,
                DecimalPlace = viewModel.CurrentRealTimeData.DecimalPlace
            };

            //设置X轴刻度起始点
            var axisXCollection = viewModel.CurrentRealTimeData.AxisXCollection;
            // X ticks follow the AxisXCollection of the current real-time data.
            this.AxisXTickProvider = new RealTimeAxisXTickProvider() { AxisXCollection = axisXCollection };

            //设置Y轴的刻度起始点
            this.AxisYTickProvider = new RealTimeAxisYTickProvider()
            {
                PriceRightAxisY = viewModel.PriceRightAxisY
            };

            // The Y label format follows the instrument's decimal places, as the right axis label
            // provider does.
            this.YAxisTextFormatting = ChartCommon.GetDoubleFormat(viewModel.CurrentRealTimeData.DecimalPlace);

            // The starting range spans the smallest to the largest key of PriceRightAxisY; Min and
            // Max throw on an empty collection, so it must hold at least one key.
            this.YVisibleRange = new DoubleRange(viewModel.PriceRightAxisY.Keys.Min(),
                                                 viewModel.PriceRightAxisY.Keys.Max());
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="realTimeSerices"></param>
        public void Add(IRealTimeSerices realTimeSerices)
        {
            // Any failure is logged and swallowed, so RealTimeLineSeries can already be replaced
            // while no chart series was added.
            try
            {
                this.RealTimeSerices = realTimeSerices;
                RealTimeLineSeries = new XyDataSeries<DateTime, double>();
                // Times and prices are taken in bar order, and Append pairs them index by index.
                var dates = realTimeSerices.RealTimeBars.Select(x => x.Time).ToList();
                var prices = realTimeSerices.RealTimeBars.Select(x => x.Price).ToList();
                RealTimeLineSeries.Append(dates, prices);
                // TryFindResource gives null for a missing key; the later .Color access then
                // throws into the catch below.
                var lineColor = (SolidColorBrush)Application.Current.TryFindResource("RealTimeDealLineColor");
                var lineBackground = (SolidColorBrush)Application.Current.TryFindResource("RealTimeDealLineBackground");
                var averageLineColor = (SolidColorBrush)Application.Current.TryFindResource("RealTimeAverageLineColor");
                int thickness = 2;
                // The line is drawn thicker when every price equals the maximum. For prices 10.0,
                // 10.0, 10.0 it is 3, and for 9.9, 10.0 it is 2. An empty bar list makes Max throw
                // before any series is added.
                if (IsLimitUp(prices))
                {
                    thickness = 3;
                }
                // A stacked mountain draws the price as a line with a filled area below it.
                ChartSeriesViewModels.Add(new StackedMountainRenderableSeriesViewModel()
                {
                    Stroke = lineColor.Color,
                    Fill = lineBackground,
                    DataSeries = RealTimeLineSeries,
                    StrokeThickness = thickness,
                    AntiAliasing = true,
                    YAxisId = LeftYAxisID
                });

                RealTimeAverageLineSeries = new XyDataSeries<DateTime, double>();
                // Bars without an AveragePrice are plotted at 0 so the average series keeps one
                // point per date.
                RealTimeAverageLineSeries.Append(dates, realTimeSerices.RealTimeBars.Select(x => x.AveragePrice.HasValue ? (double)x.AveragePrice.Value : 0));
                this.ChartSeriesViewModels.Add(new LineRenderableSeriesViewModel()
                {
                    DataSeries = RealTimeAverageLineSeries,
                    Stroke = averageLineColor.Color,
                    StrokeThickness = 1,
                    AntiAliasing = true,
                    YAxisId = LeftYAxisID
                });
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// True when every price lies within 0.001 of the highest price; throws on an empty list.
        /// </summary>
        private bool IsLimitUp(List<double> prices)
        {
            double maxPrice = prices.Max();
            return prices.All(price => Math.Abs(price - maxPrice) < 0.001);
        }

        #endregion 方法
    }
}
