/*
 * Each grid cell holds either an intraday chart or a K-line chart, never both, decided once by the
 * map type given at construction. The constructor takes the parent's current contract and runs
 * Load. Picking another contract through CurrentSelectedItem sets CurrentContract and runs Load
 * again, reusing the chart view model already built. Load requests data and starts refreshing, and
 * StopRefresh, ClearSelf and Dispose stop the refresh and empty the panes when the cell leaves the
 * grid.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.MultiMap
{
    /// <summary>
    /// One cell of the four- or six-chart grid: an intraday chart (map type 分时) or a K-line chart
    /// of its own period, for a contract the cell's search box can change.
    /// </summary>
    public class MultiMapViewModel : ViewModel
    {
        private IContent _currentContract;

        private ContractInfo _currentSelectedItem;

        private BaseRealTimeViewModel _realTimeChartViewModel;

        private StockChartViewModel _stockChartViewModel;

        public MultiMapViewModel(TrendViewModel parent, EnumCombox mapType)
        {
            Parent = parent;
            CurrentMapTypeEnum = mapType;
            _currentContract = parent.CurrentContract;
            if (_currentContract != null)
            {
                // A contract that is not already a ContractInfo is looked up by id and board, so
                // the search box can show it.
                _currentSelectedItem = _currentContract as ContractInfo
                                       ?? UserCommon.GetContractInfo(_currentContract.ContractId, _currentContract.BoardCategory);
            }
            Load();
        }

        public TrendViewModel Parent { get; private set; }

        /// <summary>
        /// 图表类型（分时或K线周期）
        /// </summary>
        public EnumCombox CurrentMapTypeEnum { get; private set; }

        /// <summary>
        /// 当前合约
        /// </summary>
        public IContent CurrentContract
        {
            get { return _currentContract; }
            set
            {
                _currentContract = value;
                RaisePropertyChanged(() => CurrentContract);
            }
        }

        /// <summary>
        /// The contract picked in the cell's search box; the chart is loaded for it.
        /// </summary>
        public ContractInfo CurrentSelectedItem
        {
            get { return _currentSelectedItem; }
            set
            {
                _currentSelectedItem = value;
                RaisePropertyChanged(() => CurrentSelectedItem);
                // A null selection clears the search box but keeps the current contract and its
                // chart.
                if (value == null) return;
                CurrentContract = value;
                Load();
            }
        }

        /// <summary>
        /// 分时图（K线单元格时为空）
        /// </summary>
        public BaseRealTimeViewModel RealTimeChartViewModel
        {
            get { return _realTimeChartViewModel; }
            private set
            {
                _realTimeChartViewModel = value;
                RaisePropertyChanged(() => RealTimeChartViewModel);
            }
        }

        /// <summary>
        /// K线图（分时单元格时为空）
        /// </summary>
        public StockChartViewModel StockChartViewModel
        {
            get { return _stockChartViewModel; }
            private set
            {
                _stockChartViewModel = value;
                RaisePropertyChanged(() => StockChartViewModel);
            }
        }

        private bool IsRealTime
        {
            // A null map type or MapTypeEnum.None means an intraday cell. Any other value is taken
            // as a K-line period.
            get { return CurrentMapTypeEnum == null || CurrentMapTypeEnum.Value == (int)MapTypeEnum.None; }
        }

        public void StartRefresh()
        {
            // Refresh is driven only for a RealTimeViewModel. Other kinds of intraday chart are
            // left as they are.
            var realTime = RealTimeChartViewModel as RealTimeViewModel;
            if (realTime != null) realTime.StartRefresh();
            if (StockChartViewModel != null) StockChartViewModel.StartRefresh();
        }

        public void StopRefresh()
        {
            var realTime = RealTimeChartViewModel as RealTimeViewModel;
            if (realTime != null) realTime.StopRefresh();
            if (StockChartViewModel != null) StockChartViewModel.StopRefresh();
        }

        /// <summary>
        /// Stops the cell and empties its chart (the cell leaves the grid).
        /// </summary>
        public void ClearSelf()
        {
            StopRefresh();
            // The intraday chart's panes are only emptied. The K-line chart is disposed and then
            // has its panes removed.
            if (RealTimeChartViewModel != null) RealTimeChartViewModel.MultiPaneChartsViewModel.Clear();
            if (StockChartViewModel != null)
            {
                StockChartViewModel.Dispose();
                StockChartViewModel.MultiPaneChartsViewModel.ChartPaneViewModels.Clear();
            }
        }

        public void Dispose()
        {
            ClearSelf();
        }

        /// <summary>
        /// Loads the cell's chart for its contract and keeps it refreshing.
        /// </summary>
        private void Load()
        {
            // Nothing is loaded until a contract is known, so a parent without a current contract
            // leaves the cell blank.
            if (CurrentContract == null) return;
            if (IsRealTime)
            {
                // The existing chart is reused, so a new contract reloads it in place instead of
                // creating a second chart view model.
                var realTime = RealTimeChartViewModel as RealTimeViewModel ?? new RealTimeViewModel(Parent);
                RealTimeChartViewModel = realTime;
                realTime.Load(CurrentContract);
            }
            else
            {
                if (StockChartViewModel == null)
                {
                    // The K-line period is fixed here from the map type and is not changed by
                    // later loads.
                    StockChartViewModel = new StockChartViewModel(Parent) { CurrentKLineType = (MapTypeEnum)CurrentMapTypeEnum.Value };
                }
                StockChartViewModel.RequestData(CurrentContract);
            }
            // Refresh starts after every load, including reloads for a newly picked contract.
            StartRefresh();
        }
    }
}
