using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.ViewModels;
using Timer = System.Timers.Timer;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel
{
    /// <summary>
    /// K线图: loads the bars of the contract and period, hands them to the multi-pane chart, polls
    /// for the newest bars while refreshing, and puts older bars in front when the chart zooms out.
    /// The reply is taken apart on the thread it arrives on; the panes are built on the dispatcher
    /// of the thread that created this view model.
    /// </summary>
    public class StockChartViewModel : ActivableViewModel
    {
        #region 字段

        /// <summary>
        /// 首次请求的K线根数
        /// </summary>
        private const int FirstBarCount = 200;

        /// <summary>
        /// 刷新间隔（毫秒）
        /// </summary>
        private const double RefreshInterval = 3000;

        /// <summary>
        /// Request time format of the bar service (the sqs stamps of the bars).
        /// </summary>
        private const string BarTimeFormat = "yyyyMMddHHmmss";

        private readonly Timer _timer;

        /// <summary>
        /// Every full load counts up; replies of an older load or refresh are dropped.
        /// </summary>
        private int _loadVersion;

        private int _isRequestingFront;

        private MapTypeEnum _currentKLineType = MapTypeEnum.Day;

        private BaseKLineModel _currentKLineModel;

        #endregion

        public StockChartViewModel(TrendViewModel parent)
        {
            Parent = parent;
            MultiPaneChartsViewModel = new MultiPaneStockChartsViewModel(this);
            _timer = new Timer(RefreshInterval);
            _timer.Elapsed += (s, e) => RequestNewBars();
            EventAggregator.Instance.GetEvent<MapIndicatorParameterChangedEvent>().Subscribe(OnMapIndicatorParameterChanged);
        }

        #region 属性

        public TrendViewModel Parent { get; private set; }

        /// <summary>
        /// 当前图表的合约
        /// </summary>
        public IContent Content { get; private set; }

        /// <summary>
        /// K线周期
        /// </summary>
        public MapTypeEnum CurrentKLineType
        {
            get { return _currentKLineType; }
            set
            {
                _currentKLineType = value;
                RaisePropertyChanged(() => CurrentKLineType);
            }
        }

        /// <summary>
        /// 当前K线数据
        /// </summary>
        public BaseKLineModel CurrentKLineModel
        {
            get { return _currentKLineModel; }
            private set
            {
                _currentKLineModel = value;
                RaisePropertyChanged(() => CurrentKLineModel);
            }
        }

        public MultiPaneStockChartsViewModel MultiPaneChartsViewModel { get; private set; }

        #endregion

        #region 公共方法

        /// <summary>
        /// Loads the chart of the trend page's current contract.
        /// </summary>
        public void RequestDataExcute()
        {
            RequestData(Parent == null ? null : Parent.CurrentContract);
        }

        /// <summary>
        /// Loads the newest bars of the contract for CurrentKLineType, replacing what is shown.
        /// </summary>
        public void RequestData(IContent content)
        {
            if (content == null) return;
            Content = content;
            var version = Interlocked.Increment(ref _loadVersion);
            var type = CurrentKLineType;
            if (content.BoardCategory == BoardCategory.AStock)
            {
                AStockApi.GetKLineData(content.ContractId, type, m => OnKLineDataBack(m, content, type, version), FirstBarCount);
            }
            else
            {
                CommunicationFactory.GetStockChartBar(content.ContractId, FirstBarCount, type, null, m => OnKLineDataBack(m, content, type, version), 0);
            }
        }

        /// <summary>
        /// Asks for count bars before the first one shown (zooming out past the loaded history).
        /// One request at a time.
        /// </summary>
        public void RequestFrontData(int count)
        {
            var model = CurrentKLineModel;
            var content = Content;
            if (model == null || content == null || model.PriceSeries == null || model.PriceSeries.Time.Count == 0) return;
            // Every bar is already here.
            if (model.TotalCount > 0 && model.PriceSeries.Time.Count >= model.TotalCount) return;
            if (Interlocked.Exchange(ref _isRequestingFront, 1) == 1) return;

            var version = _loadVersion;
            var first = model.PriceSeries.Time[0];
            bool sent;
            if (content.BoardCategory == BoardCategory.AStock)
            {
                sent = AStockApi.GetKLineData(content.ContractId, CurrentKLineType, m => OnFrontDataBack(m, version), count, first.ToString(BarTimeFormat));
            }
            else
            {
                sent = CommunicationFactory.GetStockChartBar(content.ContractId, count, CurrentKLineType, first.ToString(BarTimeFormat), m => OnFrontDataBack(m, version), 0);
            }
            if (!sent) Interlocked.Exchange(ref _isRequestingFront, 0);
        }

        public void StartRefresh()
        {
            _timer.Start();
        }

        public void StopRefresh()
        {
            _timer.Stop();
        }

        /// <summary>
        /// Stops the polling and the parameter subscription (a multi-map cell that goes away).
        /// </summary>
        public void Dispose()
        {
            StopRefresh();
            EventAggregator.Instance.GetEvent<MapIndicatorParameterChangedEvent>().Unsubscribe(OnMapIndicatorParameterChanged);
        }

        #endregion

        #region 数据回调

        /// <summary>
        /// A full load: the model becomes the current one and the panes are rebuilt from its
        /// series; the position lines are redrawn afterwards.
        /// </summary>
        private void OnKLineDataBack(BaseKLineModel model, IContent content, MapTypeEnum type, int version)
        {
            if (model == null || version != _loadVersion) return;
            if (model.ErrorNo != 0 || model.PriceSeries == null)
            {
                Logger.WriteLineError(string.Format("StockChartViewModel: no bars for {0} {1}: {2}", content.ContractId, type, model.ErrorInfo));
                return;
            }
            CurrentKLineModel = model;
            RunOnDispatcher(() =>
            {
                if (version != _loadVersion) return;
                MultiPaneChartsViewModel.LoadSeries(model.PriceSeries, model.DecimalPlace);
                if (Parent != null) Parent.SetPosLine();
            });
        }

        /// <summary>
        /// Polls the bars from the last one shown on: the last bar is updated, newer ones are
        /// appended.
        /// </summary>
        private void RequestNewBars()
        {
            var model = CurrentKLineModel;
            var content = Content;
            if (model == null || content == null || model.PriceSeries == null || model.PriceSeries.Time.Count == 0) return;
            var version = _loadVersion;
            var last = model.PriceSeries.Time[model.PriceSeries.Time.Count - 1];
            if (content.BoardCategory == BoardCategory.AStock)
            {
                AStockApi.GetKLineData(content.ContractId, CurrentKLineType, m => OnNewBarsBack(m, version), FirstBarCount, last.ToString(BarTimeFormat));
            }
            else
            {
                CommunicationFactory.GetStockChartBar(content.ContractId, FirstBarCount, CurrentKLineType, last.ToString(BarTimeFormat), m => OnNewBarsBack(m, version), 1);
            }
        }

        private void OnNewBarsBack(BaseKLineModel model, int version)
        {
            if (model == null || model.ErrorNo != 0 || model.PriceSeries == null || version != _loadVersion) return;
            RunOnDispatcher(() =>
            {
                var current = CurrentKLineModel;
                if (version != _loadVersion || current == null) return;
                var series = current.PriceSeries;
                var known = new HashSet<DateTime>(series.Time);
                var bars = series.UpdateOrAppend(model.PriceSeries);
                MultiPaneChartsViewModel.UpdateBars(bars.Where(x => known.Contains(x.Time)).ToList(), bars.Where(x => !known.Contains(x.Time)).ToList());
            });
        }

        private void OnFrontDataBack(BaseKLineModel model, int version)
        {
            if (model == null || model.ErrorNo != 0 || model.PriceSeries == null || version != _loadVersion)
            {
                Interlocked.Exchange(ref _isRequestingFront, 0);
                return;
            }
            RunOnDispatcher(() =>
            {
                try
                {
                    var current = CurrentKLineModel;
                    if (version != _loadVersion || current == null || current.PriceSeries.Time.Count == 0) return;
                    var first = current.PriceSeries.Time[0];
                    // Only the bars before the first one shown go in front.
                    var older = (BasePriceSeries)Activator.CreateInstance(model.PriceSeries.GetType());
                    foreach (var time in model.PriceSeries.Time.Where(x => x < first).Distinct().OrderBy(x => x))
                    {
                        older.Add(model.PriceSeries.GetKLineBarByTime(time));
                    }
                    if (older.Time.Count == 0) return;
                    current.PriceSeries.InsertData(older);
                    MultiPaneChartsViewModel.InsertFront(older);
                }
                finally
                {
                    Interlocked.Exchange(ref _isRequestingFront, 0);
                }
            });
        }

        /// <summary>
        /// A changed indicator parameter rebuilds the indicator series of every pane.
        /// </summary>
        private void OnMapIndicatorParameterChanged(IndicatorSettingModel setting)
        {
            if (CurrentKLineModel == null) return;
            RunOnDispatcher(() => MultiPaneChartsViewModel.RefreshIndicators());
        }

        private void RunOnDispatcher(Action action)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("StockChartViewModel: " + ex);
                }
            }));
        }

        #endregion
    }
}
