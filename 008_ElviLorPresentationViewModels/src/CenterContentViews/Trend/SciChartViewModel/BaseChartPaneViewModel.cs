/*
 * Abstract base for one pane of a multi-pane chart: it holds the pane's renderable series,
 * annotations, axis formatting strings, tick and label providers, and the time under the X-axis
 * cursor. Setting that time, directly or through SetCurrentDateTimeAxisX, fires the protected
 * CurrentAxisXDateTimeChanged event only when the value changes, and derived panes subscribe to it
 * to refresh their own displays. Opening or closing the pane through IsOpen selects or clears an
 * indicator on TopViewModel once one has been assigned. The data update methods and
 * ExistYValueInXValue do nothing by default, and derived panes may override them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Numerics.TickProviders;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Charting.Visuals.TradeChart;
using SciChart.Charting.ViewportManagers;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool;


namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel
{
    /// <summary>
    /// 基础图表窗格ViewModel
    /// </summary>
    public abstract class BaseChartPaneViewModel : ViewModel, IChildPane, IStockUpdate
    {
        /// <summary>
        /// Abstract, so every concrete pane must supply its own FilePath property.
        /// </summary>
        public abstract string FilePath { get; set; }

        #region Private Properties

        /// <summary>
        /// Keyed by int with string values; the arbitrage pane assigns its parent's dictionary here
        /// by reference, so edits made through either are visible to both.
        /// </summary>
        public Dictionary<int, string> AxisXCollection { get; set; }

        /// <summary>
        /// 主图表父ViewModel
        /// </summary>
        private readonly ViewModel _parentViewModel;


        /// <summary>
        /// 图表数据序列 ViewModel
        /// </summary>
        private ObservableCollection<IRenderableSeriesViewModel> _chartSeriesViewModels;


        /// <summary>
        /// 标题
        /// </summary>
        private string _title;

        /// <summary>
        /// Y坐标标签的格式
        /// </summary>
        private string _yAxisTextFormatting;


        /// <summary>
        /// X坐标
        /// </summary>
        private string _xAxisTextFormatting;


        /// <summary>
        /// X坐标虚线
        /// </summary>
        private string _xAixCursorFormatting;

        /// <summary>
        /// 是否显示X坐标标签
        /// </summary>
        private bool _isShowXAxis;


        /// <summary>
        /// 是否是收益交易量图表面板
        /// </summary>
        private bool _isVolumeChartPane;


        /// <summary>
        /// 数据窗口数据类型
        /// </summary>
        private StockChartPaneType _StockChartPaneType;


        /// <summary>
        /// 当前坐标上的时间
        /// </summary>
        private DateTime _currentOnDateTime;

        /// <summary>
        /// X轴指示工具
        /// </summary>
        private NumericTickProvider axisXTickProvider;


        /// <summary>
        /// Y轴指示工具
        /// </summary>
        private NumericTickProvider axisYTickProvider;


        #endregion

        /// <summary>
        /// 当前Axis X显示日期格式
        /// </summary>
        protected event EventHandler CurrentAxisXDateTimeChanged;

        /// <summary>
        /// X坐标标签标签显示
        /// </summary>
        private ILabelProvider axisXLabelProvider;


        public IViewportManager ViewportManager { get; set; }

        public BasePriceSeries PriceSeries { get; set; }


        /// <summary>
        /// Only derived panes can assign this; until they do, IsOpen changes the flag but touches
        /// no indicator.
        /// </summary>
        public BaseChartTopStatusViewModel TopViewModel { get; protected set; }


        /// <summary>
        /// 注释集合
        /// </summary>
        private AnnotationCollection annotaions = new AnnotationCollection();


        /// <summary>
        /// Creates an empty series collection and a DefaultViewportManager, and stores the parent,
        /// which ParentViewModel exposes read-only.
        /// </summary>
        protected BaseChartPaneViewModel(ViewModel parentViewModel)
        {
            this._chartSeriesViewModels = new ObservableCollection<IRenderableSeriesViewModel>();
            this.ViewportManager = new DefaultViewportManager();

            this._parentViewModel = parentViewModel;


            // Default tick providers, built with the arguments 6/true for X and 4/false for Y;
            // derived panes such as the arbitrage pane may replace them afterwards.
            axisXTickProvider = new CommonTickProvider(6, true);
            axisYTickProvider = new CommonTickProvider(4, false);


        }

        /// <summary>
        /// Leaves the series collection, viewport manager and both tick providers null; only the
        /// annotation collection, created by its field initializer, exists after this constructor.
        /// </summary>
        protected BaseChartPaneViewModel()
        {
        }

        /// <summary>
        /// X坐标标签格式
        /// </summary>
        public string XAxisTextFormatting
        {
            get { return _xAxisTextFormatting; }
            set
            {
                _xAxisTextFormatting = value;
                RaisePropertyChanged(() => XAxisTextFormatting);
            }
        }


        public string XAixCursorFormatting
        {
            get { return _xAixCursorFormatting; }
            // Like the X-axis text setter, this raises a notification on every assignment, even
            // when the string is unchanged.
            set
            {
                _xAixCursorFormatting = value;
                RaisePropertyChanged(() => XAixCursorFormatting);
            }
        }


        public string YAxisTextFormatting
        {
            get { return _yAxisTextFormatting; }
            set
            {
                // Unlike the X-axis setters, this one skips the notification when the new format
                // equals the current one.
                if (_yAxisTextFormatting == value)
                    return;
                _yAxisTextFormatting = value;
                RaisePropertyChanged(() => YAxisTextFormatting);
            }
        }



        public ViewModel ParentViewModel
        {
            get { return _parentViewModel; }
        }

        /// <summary>
        /// 数据序列
        /// </summary>
        public ObservableCollection<IRenderableSeriesViewModel> ChartSeriesViewModels
        {
            get { return _chartSeriesViewModels; }
            // Replacing the collection raises a notification, but any object already holding the
            // old instance, such as a header given it by reference, keeps the old one.
            set
            {
                _chartSeriesViewModels = value;
                RaisePropertyChanged(() => ChartSeriesViewModels);
            }
        }

        /// <summary>
        /// 注释集合
        /// </summary>
        public AnnotationCollection Annotations
        {
            get { return annotaions; }
            // Replacing the collection notifies bindings; the default instance comes from the
            // field initializer, so it exists under both constructors.
            set
            {
                annotaions = value;
                RaisePropertyChanged(() => Annotations);
            }
        }


        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                // Equal titles return early so bindings are not notified for a no-op assignment.
                if (_title == value)
                    return;
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// 是否显示X坐标标签
        /// </summary>
        public bool IsShowXAxis
        {
            get { return _isShowXAxis; }
            set
            {
                if (_isShowXAxis == value)
                    return;
                _isShowXAxis = value;
                RaisePropertyChanged(() => IsShowXAxis);
            }
        }

        /// <summary>
        /// X轴的指示工具
        /// </summary>
        public NumericTickProvider AxisXTickProvider
        {
            get { return axisXTickProvider; }
            set
            {
                axisXTickProvider = value;
                AutoRaisePropertyChanged();
            }
        }

        /// <summary>
        /// X坐标标签标签显示
        /// </summary>
        public ILabelProvider AxisXLabelProvider
        {
            get { return axisXLabelProvider; }
            set
            {
                axisXLabelProvider = value;
                AutoRaisePropertyChanged();
            }
        }

        /// <summary>
        /// Y轴的指示工具
        /// </summary>
        public NumericTickProvider AxisYTickProvider
        {
            get { return axisYTickProvider; }
            set
            {
                axisYTickProvider = value;
                AutoRaisePropertyChanged();
            }
        }

        /// <summary>
        /// 是否是收益交易量图表面板
        /// </summary>
        public bool IsVolumeChartPane
        {
            get { return _isVolumeChartPane; }
            // Raises a notification on every assignment, with no equality check.
            set
            {
                _isVolumeChartPane = value;
                RaisePropertyChanged(() => IsVolumeChartPane);
            }
        }


        /// <summary>
        /// 数据窗口数据类型
        /// </summary>
        public StockChartPaneType StockChartPaneType
        {
            get { return _StockChartPaneType; }
            set
            {
                _StockChartPaneType = value;
                RaisePropertyChanged(() => StockChartPaneType);
            }
        }

        /// <summary>
        /// 当前坐标上时间
        /// </summary>
        public DateTime CurrentOnDateTime
        {
            get { return _currentOnDateTime; }
            // The event fires only on a real change; since the field starts at default(DateTime),
            // setting DateTime.MinValue first raises nothing. Handlers run synchronously inside
            // this setter, before it returns.
            set
            {
                if (CurrentOnDateTime != value)
                {
                    this._currentOnDateTime = value;
                    this.OnCurrentAxisXDateTimeChanged(null, null);
                }
            }
        }

        private bool _isOpen;

        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                // The old value is kept so indicator selection changes only on a real transition:
                // false to true picks the first of SupportedIndicators, or null when that list is
                // empty, if none is selected yet; true to false clears it. The notification at the
                // end is raised even when the value is unchanged.
                var oldValue = _isOpen;
                _isOpen = value;
                if (TopViewModel != null && oldValue != value)
                {
                    if (value)
                    {
                        if (TopViewModel.SelectedIndicator == null)
                            TopViewModel.SelectedIndicator = TopViewModel.SupportedIndicators.FirstOrDefault();

                    }
                    else
                    {
                        TopViewModel.SelectedIndicator = null;
                    }
                }
                RaisePropertyChanged(() => IsOpen);
            }
        }


        /// <summary>
        /// 触发通知Axis X改变的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnCurrentAxisXDateTimeChanged(object sender, EventArgs args)
        {
            // Invokes the protected event with a null sender and null args, so handlers must not
            // rely on either; with no subscribers nothing happens. A derived class's method with
            // the same name is a separate member, because this one is private.
            if (CurrentAxisXDateTimeChanged != null)
                CurrentAxisXDateTimeChanged(null, null);
        }



        /// <summary>
        /// 设置当前显示时间
        /// </summary>
        /// <param name="dateTime"></param>
        public void SetCurrentDateTimeAxisX(DateTime dateTime)
        {
            // Goes through the property setter, so passing the date already held raises no event.
            CurrentOnDateTime = dateTime;

        }


        /// <summary>
        /// 关闭图表操作
        /// </summary>
        public ICommand ClosePaneCommand { get; set; }

        /// <summary>
        /// Has an empty body and is not virtual, so calling it leaves the pane unchanged.
        /// </summary>
        public void ZoomExtents()
        {

        }







        /// <summary>
        /// 更新BaseKline柱
        /// </summary>
        /// <param name="priceBar">The price bar.</param>
        public virtual void UpdateData(BaseKLineBar priceBar)
        {

        }

        /// <summary>
        /// Appends the data.
        /// </summary>
        /// <param name="priceBar">The price bar.</param>
        public virtual void AppendData(BaseKLineBar priceBar)
        {

        }

        /// <summary>
        /// Inserts the data.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="priceBar">The price bar.</param>
        public virtual void InsertData(int index, BaseKLineBar priceBar)
        {

        }


        /// <summary>
        /// Returns false for any input; panes that hold data override it to report whether a point
        /// exists at the given X value, as the arbitrage pane does with its basis series.
        /// </summary>
        public virtual bool ExistYValueInXValue(object xValue)
        {
            return false;
        }


    }
}
