/*
 * Abstract base for the status strip above an indicator chart. It holds the supported indicators,
 * the selected one, the display text and the latest price series, and drives the indicator switch.
 * Assigning SelectedIndicator checks permission and then runs UpdateDataByIndicatorChanged. That
 * raises BeforeIndicatorSelectedChanged, calls the subclass's UpdateSeriesData, then raises
 * IndicatorSelectedChanged. When permission is denied, it queues an error message and a revert to
 * the previous indicator. Subclasses supply UpdateSeriesData and UpdateChartTopDisplay and may
 * override the empty refresh and append hooks. MovingAverageAt computes a moving average from the
 * bars stored in PriceSeries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Functions;
using ElviLor.Presentation.ViewModels.IndicatorSetting;
using ElviLor.DataManager.Apis;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.RenderableSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool
{
    /// <summary>
    /// 支持图表顶部状态栏viewmodel
    /// </summary>
    public abstract class BaseChartTopStatusViewModel : ViewModel
    {
        #region 字段

        private List<ChartTopDisplayModel> _displayTextList;
        private string _indicatorDisplayText;
        private bool _isIndicatorPopupOpen;
        /// <summary>
        /// Stored by RefreshSeries and read by MovingAverageAt.
        /// </summary>
        private BasePriceSeries _priceSeries;
        private IndicatorSettingModel _selectedIndicator;
        private List<IndicatorSettingModel> _supportedIndicators;

        /// <summary>
        /// 价格柱子
        /// </summary>
        private BaseKLineBar _lastPrice;

        /// <summary>
        /// chart中的所有序列
        /// </summary>
        private List<BaseRenderableSeriesViewModel> _indicatorSeriesViewModel;

        /// <summary>
        /// 切换指标命令
        /// </summary>
        private ButtonCommand _indicatorSelectCommand;

        /// <summary>
        /// 当前指标命令
        /// </summary>
        private Command _currentIndicatorCommand;

        /// <summary>
        /// 关闭图表命令
        /// </summary>
        private Command _closeChartPanelCommand;

        #endregion

        #region 抽象方法

        /// <summary>
        /// 指标切换行情图表变更后，更新图表数据
        /// </summary>
        /// <returns></returns>
        public abstract List<BaseRenderableSeriesViewModel> UpdateSeriesData();

        /// <summary>
        /// 变更图表顶部指标切换展示内容
        /// </summary>
        /// <param name="currentOnDateTime"></param>
        /// <param name="formatting"></param>
        /// <param name="indicatorType"></param>
        /// <returns></returns>
        public abstract void UpdateChartTopDisplay(DateTime currentOnDateTime, string formatting, int indicatorType = -1);

        #endregion

        #region 构造函数

        /// <summary>
        /// Both lists start empty rather than null; SupportedIndicators and SelectedIndicator start
        /// null.
        /// </summary>
        protected BaseChartTopStatusViewModel()
        {
            DisplayTextList = new List<ChartTopDisplayModel>();
            IndicatorSeriesViewModel = new List<BaseRenderableSeriesViewModel>();
        }
        #endregion

        #region 属性

        /// <summary>
        /// 当前周期最新价格
        /// </summary>
        public BaseKLineBar LastPrice { get => _lastPrice; set => _lastPrice = value; }

        /// <summary>
        /// chart中的所有序列
        /// </summary>
        public List<BaseRenderableSeriesViewModel> IndicatorSeriesViewModel { get => _indicatorSeriesViewModel; set => _indicatorSeriesViewModel = value; }


        /// <summary>
        /// 指标图表展示数据集合
        /// </summary>
        public List<ChartTopDisplayModel> DisplayTextList
        {
            get { return _displayTextList; }
            set
            {
                // Notifies even when the same list instance is assigned again, so reassigning a
                // list that was changed in place refreshes bindings.
                _displayTextList = value;
                this.RaisePropertyChanged(() => DisplayTextList);
            }
        }

        /// <summary>
        /// 切换指标命令
        /// </summary>
        public ButtonCommand IndicatorSelectCommand { get => _indicatorSelectCommand; set => _indicatorSelectCommand = value; }

        /// <summary>
        /// 当前指标命令
        /// </summary>
        public Command CurrentIndicatorCommand { get => _currentIndicatorCommand; set => _currentIndicatorCommand = value; }

        /// <summary>
        /// 关闭图表命令
        /// </summary>
        public Command CloseChartPanelCommand { get => _closeChartPanelCommand; set => _closeChartPanelCommand = value; }


        /// <summary>
        /// 指标图表展示内容
        /// </summary>
        public string IndicatorDisplayText
        {
            get { return _indicatorDisplayText; }
            set
            {
                // Notifies only on an actual text change.
                if (_indicatorDisplayText != value)
                {
                    _indicatorDisplayText = value;
                    this.RaisePropertyChanged(() => IndicatorDisplayText);
                }
            }
        }

        /// <summary>
        /// 是否展开指标切换框
        /// </summary>
        public bool IsIndicatorPopupOpen
        {
            get { return _isIndicatorPopupOpen; }
            set
            {
                _isIndicatorPopupOpen = value;
                this.RaisePropertyChanged(() => IsIndicatorPopupOpen);
            }
        }

        /// <summary>
        /// 支持的指标集合
        /// </summary>
        public List<IndicatorSettingModel> SupportedIndicators
        {
            get { return _supportedIndicators; }
            set
            {
                _supportedIndicators = value;
                this.RaisePropertyChanged(() => SupportedIndicators);
            }
        }

        /// <summary>
        /// 当前选中指标
        /// </summary>
        public IndicatorSettingModel SelectedIndicator
        {
            get { return _selectedIndicator; }
            set
            {
                // The previous selection is kept so its check mark can be cleared and so a denied
                // choice can be rolled back.
                var old = _selectedIndicator;

                // Clearing the selection only unchecks the old item and notifies; no chart data is
                // rebuilt.
                if (value == null)
                {
                    if (old != null && old.IsChecked)
                    {
                        old.IsChecked = false;
                    }
                    _selectedIndicator = null;
                    RaisePropertyChanged(() => SelectedIndicator);
                }
                else if (value != old)
                {
                    // Closes the popup and moves the IsChecked mark so only the new item stays
                    // checked.
                    IsIndicatorPopupOpen = false;
                    _selectedIndicator = value;
                    if (old != null && old.IsChecked)
                    {
                        old.IsChecked = false;
                    }
                    if (!value.IsChecked)
                    {
                        value.IsChecked = true;
                    }
                    string errorInfo;
                    // With permission, the chart is rebuilt before the property change is raised,
                    // so bindings see the finished data.
                    if (CheckIndicatorPermission(value, out errorInfo))
                    {
                        UpdateDataByIndicatorChanged();
                        RaisePropertyChanged(() => SelectedIndicator);
                    }
                    else
                    {
                        // The field already holds the denied value and it is checked. At
                        // Background priority the message is shown and old is assigned back
                        // through this setter, which unchecks the denied item and rechecks old. If
                        // old passes the check, the chart is rebuilt for it; if old is null, the
                        // null branch runs instead.
                        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                        {
                            TradeApi.uiService.ShowEx(errorInfo, CyneVioMessageBoxButton.OK);
                            SelectedIndicator = old;
                        }), DispatcherPriority.Background);
                    }

                }
                // Fires for every change, including a denied choice, its later revert and clearing
                // to null.
                if (value != old) OnSelectedIndicatorChanged(old, value);
            }
        }

        /// <summary>
        /// 需要串联的数据集合
        /// </summary>
        public BasePriceSeries PriceSeries
        {
            get { return _priceSeries; }
            set
            {
                // Stores without raising a change notification.
                if (_priceSeries != value) _priceSeries = value;
            }
        }


        #endregion

        #region 事件

        /// <summary>
        /// 切换指标后图表变更完毕事件
        /// </summary>
        public event EventHandler IndicatorSelectedChanged;

        /// <summary>
        /// 切换指标后图表变更前事件
        /// </summary>
        public event EventHandler BeforeIndicatorSelectedChanged;


        #endregion

        #region 方法

        /// <summary>
        /// 检测权限
        /// </summary>
        /// <param name="selectedIndicator"></param>
        /// <param name="errorInfo"></param>
        public bool CheckIndicatorPermission(IndicatorSettingModel selectedIndicator, out string errorInfo)
        {
            errorInfo = string.Empty;
            // The permission rule and the error text come from UserCommon; errorInfo receives
            // whatever it sets.
            return UserCommon.CheckIndicatorPermission(selectedIndicator, out errorInfo);
        }

        /// <summary>
        /// 根据选中指标更新data
        /// </summary>
        public void UpdateDataByIndicatorChanged()
        {
            // Runs the before event, closes the popup, rebuilds through the subclass and then runs
            // the after event; the list UpdateSeriesData returns is not used here.
            OnBeforeIndicatorSelectedChanged(null, null);
            IsIndicatorPopupOpen = false;
            UpdateSeriesData();
            OnIndicatorSelectedChanged(null, null);
        }

        /// <summary>
        /// 刷新表图数据
        /// </summary>
        /// <param name="priceSeries"></param>
        public virtual void RefreshSeries(BasePriceSeries priceSeries)
        {
            // When permission is denied, the previous PriceSeries is kept and the setting hook is
            // not called.
            string errorInfo;
            if (CheckIndicatorPermission(this.SelectedIndicator, out errorInfo))
            {
                PriceSeries = priceSeries;
                UpdateFromSettingChanged();
            }
        }
        /// <summary>
        /// 用最新价格追加图表数据
        /// </summary>
        /// <param name="bar"></param>
        public virtual void AppendSeriesData(BaseKLineBar bar)
        {
        }

        /// <summary>
        /// 指标切换
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void OnIndicatorSelectExcute(object obj)
        {
            // Only opens the popup; the chart changes later, when an indicator is assigned to
            // SelectedIndicator.
            IsIndicatorPopupOpen = true;
        }

        /// <summary>
        /// 点击当前指标
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void OnCurrentIndicatorExcute(object obj)
        {
            // 只有存在参数时，才展示参数设置
            if (!string.IsNullOrEmpty(SelectedIndicator.Description))
            {
                // The window gets this view model and the indicator type. SelectedIndicator is
                // dereferenced above without a null check, so this command expects an indicator to
                // be selected.
                UserCommon.CreatePopWindow(new IndicatorParamterSettingViewModel(this, SelectedIndicator.IndicatorType));
            }
        }

        /// <summary>
        /// 指标参数更新回调
        /// </summary>
        public virtual void UpdateFromSettingChanged()
        {
        }

        /// <summary>
        /// 重新绘制
        /// </summary>
        /// <param name="bar"></param>
        public virtual void UpdateData(BaseKLineBar bar)
        {
        }

        /// <summary>
        /// 追加点
        /// </summary>
        /// <param name="bar"></param>
        public virtual void AppendData(BaseKLineBar bar)
        {
        }

        /// <summary>
        /// Moving average over <paramref name="period"/> closes (or volumes) that ends with the bar's
        /// own: the bars before it in PriceSeries come first.
        /// </summary>
        protected double MovingAverageAt(BaseKLineBar bar, bool ofVolume, int period)
        {
            // earlier counts stored bars strictly before bar.Time. That count matches their
            // positions only when Time is in ascending order, and a stored bar at the same time is
            // not counted twice. With period 5 and earlier 10, indices 6 to 9 are pushed and then
            // the bar, five values in all. With a null PriceSeries only the bar itself is pushed.
            var ma = new MovingAverage(period);
            var earlier = PriceSeries == null ? 0 : PriceSeries.Time.Count(t => t < bar.Time);
            for (var k = Math.Max(0, earlier - period + 1); k < earlier; k++)
            {
                ma.Push(ofVolume ? PriceSeries.Volume[k] : PriceSeries.Close[k]);
            }
            // Push returns the average, so Current already includes the bar's own close or volume.
            return ma.Push(ofVolume ? bar.Volume : bar.Close).Current;
        }

        /// <summary>
        /// 添加指标图表
        /// </summary>
        /// <param name="contract"></param>
        public virtual void AddIndicatorChart(string contract = "")
        {
            // With nothing selected, the first supported indicator goes through the setter, which
            // checks permission and rebuilds. First throws if SupportedIndicators is empty or
            // null.
            if (SelectedIndicator == null)
            {
                SelectedIndicator = SupportedIndicators.First();
            }
            else
            {
                // An existing selection is rebuilt with the same event order as
                // UpdateDataByIndicatorChanged, without a new permission check, and then
                // re-announced.
                OnBeforeIndicatorSelectedChanged(null, null);
                UpdateSeriesData();
                OnIndicatorSelectedChanged(null, null);
                RaisePropertyChanged(() => SelectedIndicator);
            }
        }

        /// <summary>
        /// 切换指标前数据刷新
        /// </summary>
        protected void OnBeforeIndicatorSelectedChanged(object sender, EventArgs args)
        {
            // Handlers get a null sender and null arguments; this method's own parameters are
            // ignored.
            this.BeforeIndicatorSelectedChanged?.Invoke(null, null);
        }

        /// <summary>
        /// 切换指标,图表切换完毕后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void OnIndicatorSelectedChanged(object sender, EventArgs args)
        {
            // Like the before event, raised with null sender and arguments once the subclass has
            // rebuilt the series.
            this.IndicatorSelectedChanged?.Invoke(null, null);
        }

        /// <summary>
        /// 重写此方法用于处理指标信号
        /// </summary>
        /// <param name="old"></param>
        /// <param name="new"></param>
        protected virtual void OnSelectedIndicatorChanged(IndicatorSettingModel old, IndicatorSettingModel @new)
        {
        }

        #endregion
    }
}
