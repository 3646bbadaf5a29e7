/*
 * Drives the trend view: it holds the current contract, switches between a single chart (real-time
 * or K-line) and a grid of four or six chart cells, and starts or stops their data polling as the
 * view or the layout changes. Contract changes arrive through event aggregator subscriptions and
 * flow into CurrentContract. OpenRealTime or OpenKLinePage then reload the charts, and
 * OpenTransAndNews reloads the side panels. Three radio tab commands are paired with their view
 * models in _unDoTabMap, so clicking one tab sets the others to the opposite state, and the
 * real-time and K-line view models also switch each other off. Position lines on the chart follow
 * IsPosContract, the trade window's position list and a saved user habit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Events.CustomEventAgrs;
using ElviLor.Infrastructure.LocalConfig;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.MultiMap;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.Transaction;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Functions;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.Position;
using Newtonsoft.Json;
using ElviLor.Presentation.ViewModels.Interfaces;
using ElviLor.Core;
using System.Windows;
using ElviLor.Infrastructure.Commands;
using SciChart.Charting.Visuals.Annotations;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    /// <summary>
    /// Inherits IsActive from ActivableViewModel; both an IsActiveChanged handler and the
    /// OnIsActiveChanged override react when the trend view is shown or hidden.
    /// </summary>
    public class TrendViewModel : ActivableViewModel
    {

        #region other viewmodel

        /// <summary>
        /// Owning quotations view model, used only by OnSearchBoxItemTrigger to switch its tab;
        /// that handler tolerates null here.
        /// </summary>
        private readonly QuotationsViewModel _parent;

        #endregion

        public TrendViewModel(QuotationsViewModel parent)
        {
            _parent = parent;
            // Indicator settings are loaded before any of the chart view models below is
            // constructed.
            IndicatorSettingManager.LoadSetting();
            F10TabCommand = new UnDoRadioCommand("F10Tab", OnF10TabExcute);
            RealTimeTabCommand = new UnDoRadioCommand("RealTimeTab", OnRealTimeExcute);
            StockChartTabCommand = new UnDoRadioCommand("StockChartTab", OnStockChartExcute);
            NavigationViewModel = new TrendNavigationViewModel(this);
            TopFunctionBarViewModel = new TopFunctionBarViewModel(this);
            RealTimeViewModel = new RealTimeViewModel(this);
            StockChartViewModel = new StockChartViewModel(this);
            FTenViewModel = new FTenViewModel(this);

            // These two handlers keep the real-time and K-line view models mutually exclusive and
            // mirror their state into the tab commands.
            RealTimeViewModel.IsActiveChanged += OnRealTimeActiveChanged;
            StockChartViewModel.IsActiveChanged += OnStockChartActiveChanged;
            IsActiveChanged += TrendViewModel_IsActiveChanged;

            // Each radio tab is paired with the view model it activates; UpdateTabStatus walks
            // this map, so every tab command must be registered here.
            _unDoTabMap.Add(RealTimeTabCommand,RealTimeViewModel);
            _unDoTabMap.Add(StockChartTabCommand,StockChartViewModel);
            _unDoTabMap.Add(F10TabCommand,FTenViewModel);

            TransactionInfoViewModel = new TransactionInfoViewModel(this);
            AStockTransactionViewModel = new AStockTransactionViewModel(this);
            #region Contract Menu command

            AddToUseSelectionCommand = new Command("添加自选", OnAddToUserSelectionExcute);
            CallOrderCommand = new Command("下单", OnCallOrderExcute);
            CallConOrderCommand = new Command("条件单", OnCallConOrderCommand);
            SetEarlyWarnCommand = new Command("设置预警", OnSetEarlyWarnCommand);
            OpenDrawLineViewCommand = new Command("画线", OnOpenDrawLineViewCommand);
            PositionLineCommand = new Command("持仓线命令", OnPositionLineCommand);
            DealDetailCommand = new Command("成交明细分析", OnDealDetailCommand);
            StatisticsCommand = new Command("逐笔数据统计", OnStatisticsCommand);
           
            #endregion

            #region multiMap

           _obsMapData = new System.Collections.ObjectModel.ObservableCollection<MultiMapViewModel>();
           MultiMapValue = Utility.GetMultiEnumList<MultiMapEnum>().ToList();
           // The first layout choice becomes the starting layout; it is written to the field
           // rather than CurrentMap, so no grid is built or chart opened during construction.
           if (MultiMapValue.Count>0) _currentMap = MultiMapValue.FirstOrDefault();
           // LstMapTypeEnum supplies the chart type for each grid cell, indexed by cell position
           // in InitMapMode and MapManager.
           LstMapTypeEnum = Utility.GetEnumTypeListExcept<MapTypeEnum>();

           MultiMapEmptyIcon = IconRepository.GetIconImage(IconEnum.Default_MultiMapIcon);
           #endregion

           // Both contract-selection events share one handler that only replaces CurrentContract;
           // the navigation and search events also reload charts.
           EventAggregator.Instance.GetEvent<ContractSelectedChangedEvent>().Subscribe(OnContractSelectedChanged);
           EventAggregator.Instance.GetEvent<QuoteContractSelectedChangedEvent>().Subscribe(OnContractSelectedChanged);
           EventAggregator.Instance.GetEvent<SearchBoxItemSelectedEvent>().Subscribe(OnSearchBoxItemTrigger);
           EventAggregator.Instance.GetEvent<TrendNavigationContractSelectChangedEvent>().Subscribe(OnTrendNavigationContractSelectChanged);
           // A failed login result clears the position flag through OnTradeLoginOut.
           EventAggregator.Instance.GetEvent<TradeLoginResultEvent>().Subscribe(OnTradeLoginOut);
        }

        #region public properties

        private bool _isShowCross = true;
        /// <summary>
        /// IsShowCross raises no change itself; the view sees the toggle through CrossText, whose
        /// label names the opposite action (cross shown → the "hide" label).
        /// </summary>
        public bool IsShowCross
        {
            get { return _isShowCross; }
            set
            {
                _isShowCross = value;
                if (value)
                    CrossText = "隐藏十字线";
                else
                    CrossText = "显示十字线";
            }
        }

        private string _crossText = "隐藏十字线";

        public string CrossText
        {
            get { return _crossText; }
            set
            {
                _crossText = value;
                AutoRaisePropertyChanged();
            }
        }

        private bool _isShowMultiMap;

        /// <summary>
        /// Turning the grid on stops the single chart's polling and turning it off restarts it;
        /// this runs on every set, even when the value is unchanged.
        /// </summary>
        public bool IsShowMultiMap
        {
            get { return _isShowMultiMap; }
            set
            {
                _isShowMultiMap = value;
                if (value)
                {
                    SingleMapStopRefresh();
                }
                else
                {
                    SingleMagStartRefresh();
                }
                AutoRaisePropertyChanged();
            }
        }

        private ObservableCollection<MultiMapViewModel> _obsMapData;
        public ObservableCollection<MultiMapViewModel> ObsMapData
        {
            get { return _obsMapData; }
            set
            {
                _obsMapData = value;
                AutoRaisePropertyChanged();
            }
        }

        /// <summary>
        /// The grid cell consulted by GetPosLineEnum when the layout is not single-chart; with no
        /// cell set, that method yields Hide.
        /// </summary>
        public MultiMapViewModel CurrentMapViewModel { get; set; }

        private bool _rightCommandEnabled = true;
        public bool RightCommandEnabled
        {
            get { return _rightCommandEnabled; }
            set
            {
                _rightCommandEnabled = value;
                AutoRaisePropertyChanged();
            }
        }

        private bool _isAStock;
        public bool IsAStock
        {
            get { return _isAStock; }
            set
            {
                _isAStock = value; 
                RaisePropertyChanged(()=>IsAStock);
            }
        }
        public RealTimeViewModel RealTimeViewModel { get; set; }
        public StockChartViewModel StockChartViewModel { get; set; }
        public FTenViewModel FTenViewModel { get; set; }

        private bool _isPosContract;
        public bool IsPosContract
        {
            get { return _isPosContract; }
            set
            {
                _isPosContract = value;
                AutoRaisePropertyChanged();
            }
        }

        public TransactionInfoViewModel TransactionInfoViewModel { get; set; }

        public AStockTransactionViewModel AStockTransactionViewModel { get; set; }
        public TopFunctionBarViewModel TopFunctionBarViewModel { get; set; }

        public TrendNavigationViewModel NavigationViewModel { get; set; }

        

        private IContent _currentContract;
        /// <summary>
        /// Null assignments are ignored, so the previous contract stays. Category rules apply only
        /// while the view is active; OnIsActiveChanged applies them on activation. Contracts that
        /// are neither AStock nor Future keep the old IsPosContract. PositionLineEnum is derived
        /// from the charts' annotations before the new contract is stored, so it reflects the lines
        /// currently drawn.
        /// </summary>
        public IContent CurrentContract
        {
            get { return _currentContract; }
            set
            {
                if (value == null) return;
                if (IsActive)
                {
                    if (value.BoardCategory == BoardCategory.AStock)
                    {
                        TopFunctionBarViewModel.CanldeStickPerYearCommand.IsVisible = false;
                        IsPosContract = false;
                    }
                    else if (value.BoardCategory == BoardCategory.Future)
                    {
                        TopFunctionBarViewModel.CanldeStickPerYearCommand.IsVisible = true;
                        IsPosContract = IsPosContractById(value.ContractId);
                    }
                    PositionLineEnum = IsPosContract ? GetPosLineEnum() : IsShowPositionLineEnum.Hide;
                }
                _currentContract = value;
                RaisePropertyChanged(() => CurrentContract);
            }
        }

        /// <summary>
        /// Answers whether position lines are drawn right now by inspecting the chart on screen
        /// rather than the saved habit.
        /// </summary>
        private IsShowPositionLineEnum GetPosLineEnum()
        {
            // Without a chosen layout, position lines default to Show.
            if (CurrentMap == null) return IsShowPositionLineEnum.Show;
            // In single-chart mode, the top bar's real-time button decides which of the two
            // multi-pane charts is inspected.
            if (CurrentMap.Value == 1)
            {
                var isRealChart = TopFunctionBarViewModel.RealTimeCommand.IsChecked;
                var realChartsVm = RealTimeViewModel.MultiPaneChartsViewModel;
                var stockChartsVm = StockChartViewModel.MultiPaneChartsViewModel;
                var multiChartVm = isRealChart ? (IMultiPaneChartViewModel) realChartsVm : stockChartsVm;
                return HavePosLine(multiChartVm) ? IsShowPositionLineEnum.Show : IsShowPositionLineEnum.Hide;
            }
            // In the grid, the focused cell's real-time chart is checked when it exists; otherwise
            // its K-line chart is checked.
            if (CurrentMapViewModel != null)
            {
                var vm = CurrentMapViewModel;
                if (vm.RealTimeChartViewModel!= null)
                {
                    return HavePosLine(vm.RealTimeChartViewModel.MultiPaneChartsViewModel) ? IsShowPositionLineEnum.Show : IsShowPositionLineEnum.Hide;
                }
                return HavePosLine(vm.StockChartViewModel.MultiPaneChartsViewModel) ? IsShowPositionLineEnum.Show : IsShowPositionLineEnum.Hide;
            }
            
            return IsShowPositionLineEnum.Hide;
        }

        /// <summary>
        /// Only the first pane is searched, so a position line in a lower pane is not detected; a
        /// null view model and a missing or empty pane list all count as no line.
        /// </summary>
        private static bool HavePosLine(IMultiPaneChartViewModel vm)
        {
            if (vm == null || vm.ChartPaneViewModels == null) return false;
            if (vm.ChartPaneViewModels.Count <= 0) return false;
            var pane = vm.ChartPaneViewModels[0];
            return pane.Annotations.Any(IsPosLine);
        }

        /// <summary>
        /// A position line is a horizontal line annotation whose Tag equals the string "PosLine";
        /// any other annotation type or tag, including a null tag, is rejected.
        /// </summary>
        private static bool IsPosLine(IAnnotation x)
        {
            var line = x as HorizontalLineAnnotation;
            if (line == null) return false;
            return "PosLine".Equals(line.Tag);
        }

        /// <summary>
        /// Returns true only when a real or virtual trade account exists, the trade main window's
        /// view model is a TradeViewModel, and its position list holds an entry with this contract
        /// id. Every other path returns false.
        /// </summary>
        private bool IsPosContractById(int contractId)
        {
            if (TradeApi.VirtualTradeAccount == null && TradeApi.TradeAccount == null) { return false; }
            var tradeWin = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName, null);
            var tradevm = tradeWin.ViewModel as TradeViewModel;
            if (tradevm == null) { return false; }
            var posVm = tradevm.TotalAccountViewModel.RightViewModel.PositionViewModel;
            if (posVm.ObsPosition == null || posVm.ObsPosition.Count <= 0) { return false; }
            var pos = posVm.ObsPosition.FirstOrDefault(x => x.ContractId == contractId);
            if (pos == null) { return false; }
            return true;
        }

        private bool _isTransactionInfoShow = true;
        /// <summary>
        /// Changes apply only when the value differs. Hiding the futures transaction panel
        /// activates the AStock transaction view model; showing the panel again does not deactivate
        /// it.
        /// </summary>
        public bool IsTransactionInfoShow
        {
            get { return _isTransactionInfoShow; }
            set
            {
                if (_isTransactionInfoShow != value)
                {
                    _isTransactionInfoShow = value;
                    if(!value)
                    {
                        AStockTransactionViewModel.IsActive = true;
                    }
                    RaisePropertyChanged(()=>IsTransactionInfoShow);
                }
            }
        }

        /// <summary>
        /// A false login result clears the position flag, but only while the trend view is active.
        /// </summary>
        private void OnTradeLoginOut(bool result)
        {
            if(!result)
            {
                if (IsActive)
                {
                    IsPosContract = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Activation starts polling through StartRefresh. Deactivation disposes the grid and
        /// writes _currentMap directly to the Value 1 entry, bypassing the CurrentMap setter that
        /// would reopen charts. FromMultiMapTypeEnum is cleared so a later return does not reuse a
        /// stale cell type.
        /// </summary>
        private void TrendViewModel_IsActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                StartRefresh();
            }
            else
            {
                ClearMuliMap();
                // Setting this to false restarts the single-chart refresh, and SingleMapStopRefresh
                // right after then stops it again (StopRefresh does nothing once inactive).
                IsShowMultiMap = false;
                _currentMap = MultiMapValue.FirstOrDefault(x=>x.Value == 1);
                FromMultiMapTypeEnum = null;
                RaisePropertyChanged(()=>CurrentMap);
                SingleMapStopRefresh();
            }
        }

        #region CommandRegion
        /// <summary>
        /// Reloads the saved position-line habit from ClientConfig into PositionLineEnum.
        /// </summary>
        private void GetUserHabit()
        {
            var mapSet = ClientConfig.GetBoolMapSet(UserHabitType.IsShowPositionLine);
            // A missing saved habit means position lines are hidden. The else branch can only ever
            // produce Show.
            if (mapSet == null || !mapSet.IsOn)
            {
                PositionLineEnum = IsShowPositionLineEnum.Hide;
            }
            else
            {
                PositionLineEnum = mapSet.IsOn ? IsShowPositionLineEnum.Show : IsShowPositionLineEnum.Hide;
            }
        }
        private void OnOpenDrawLineViewCommand(object obj)
        {
            UserCommon.OpenDrawLineView();
        }

        /// <summary>
        /// Starts as Show until a saved habit or the chart state overrides it.
        /// </summary>
        private IsShowPositionLineEnum _positionLineEnum = IsShowPositionLineEnum.Show;

        public IsShowPositionLineEnum PositionLineEnum
        {
            get { return _positionLineEnum; }
            set { _positionLineEnum = value;
            AutoRaisePropertyChanged();
            }
        }

        private void OnCallConOrderCommand(object obj)
        {
            UserCommon.OpenConOrderWindow(CurrentContract.ContractId);
        }

        /// <summary>
        /// Toggles the position lines and saves the new on/off state as JSON under the
        /// IsShowPositionLine habit key. Any exception is logged and swallowed; if the toggle
        /// throws, nothing is saved.
        /// </summary>
        private void OnPositionLineCommand(object obj)
        {
            try
            {
                bool isOn = DoPositionLine();
                var mapSet = new UserUsualMapSet(UserHabitType.IsShowPositionLine, isOn);
                var json = JsonConvert.SerializeObject(mapSet);
                UserHabitMap.AddOrUpdate(UserHabitType.IsShowPositionLine, json);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the new on state. From Hide it tries to draw lines for all positions and ends in
        /// Show, returning true. From Show it clears the current contract's lines and ends in Hide,
        /// returning false.
        /// </summary>
        public bool DoPositionLine()
        {
            if (PositionLineEnum == IsShowPositionLineEnum.Hide)
            {
                List<PositionInfo> posList;
                string message;
                // Even if opening the lines fails, the message is only logged and the state still
                // flips to Show.
                if (!UserCommon.CanOpenPosLine(out posList, out message) || !UserCommon.OpenAllPosLine(CurrentContract, posList, out message))
                {
                    // When CanOpenPosLine fails, short-circuiting skips OpenAllPosLine, so the
                    // logged message is the one CanOpenPosLine set.
                    Logger.WriteLineError(message);
                }
                PositionLineEnum = IsShowPositionLineEnum.Show;
                return true;
            }

            UserCommon.ClearPosLine(CurrentContract);
            PositionLineEnum = IsShowPositionLineEnum.Hide;
            return false;
        }

        /// <summary>
        /// The popup takes the contract id through GetCurrentContractId and the name from
        /// CurrentContract.
        /// </summary>
        private void OnDealDetailCommand(object obj)
        {
            var vm = new DealDetailAnalyzeViewModel(GetCurrentContractId(), CurrentContract.ContractName);
            UserCommon.CreatePopWindow(vm);
        }

        /// <summary>
        /// The statistics popup works on the live TransactionInfoViewModel passed to it.
        /// </summary>
        private void OnStatisticsCommand(object obj)
        {
            var vm = new CountViewModel(TransactionInfoViewModel);
            UserCommon.CreatePopWindow(vm);
        }

        private void OnSetEarlyWarnCommand(object obj)
        {
            UserCommon.OpenMarketEarlyDetailWarnWin(CurrentContract.ContractId);
        }

        private void OnCallOrderExcute(object obj)
        {
            TradeLeftViewModel.MainOrderCommand(CurrentContract.Symbol);
        }

        /// <summary>
        /// Future contracts go to the futures transaction view model and AStock contracts to the
        /// AStock one; other board categories add nothing.
        /// </summary>
        private void OnAddToUserSelectionExcute(object obj)
        {
            if (CurrentContract.BoardCategory == BoardCategory.Future)
            {
                TransactionInfoViewModel.AddUserSelection(CurrentContract);
            }
            else if (CurrentContract.BoardCategory == BoardCategory.AStock)
            {
                AStockTransactionViewModel.AddAStockUserSelection(CurrentContract);
            }
        }

        /// <summary>
        /// Reloads only when the contract id actually changes, and keeps the chart kind already
        /// shown: K-line if the stock chart is active, otherwise real-time.
        /// </summary>
        private void OnTrendNavigationContractSelectChanged(IContent obj)
        {
            if (CurrentContract == null || CurrentContract.ContractId != obj.ContractId)
            {
                CurrentContract = obj;
                if (StockChartViewModel.IsActive)
                {
                    OpenKLinePage();
                }
                else
                {
                    OpenRealTime();
                }
            }
        }

        private void OnContractSelectedChanged(IContent obj)
        {
            CurrentContract = obj;
        }

        /// <summary>
        /// A search pick sets the contract, records the parent's user-selection tab as the tab to
        /// return to, and switches the parent to its individual-contract tab. It then always opens
        /// the real-time chart.
        /// </summary>
        private void OnSearchBoxItemTrigger(IContent obj)
        {
            CurrentContract = obj;

            if (_parent != null)
            {
                QuotationsViewModel.LastTimeCommmand = _parent.UserSelectionTabCommand;
                _parent.OnIndividualTabCommand(null);
            }
            OpenRealTime();
        }

        /// <summary>
        /// Returns -1 when no contract is selected.
        /// </summary>
        public int GetCurrentContractId()
        {
            if (CurrentContract != null)
            {
                return CurrentContract.ContractId;
            }
            return -1;
        }

        #endregion

        #region ViewAction

        /// <summary>
        /// Refreshes the side panels; CurrentContract must be set. AStock updates its transaction
        /// list, hides the futures panel (activating the AStock view via IsTransactionInfoShow) and
        /// shows F10 unless the type is BLOCK. Other contracts start the transaction fetch and show
        /// the futures panel and F10. F10 receives the contract id last in both cases.
        /// </summary>
        private void OpenTransAndNews()
        {
            if (CurrentContract.BoardCategory == BoardCategory.AStock)
            {
                AStockTransactionViewModel.Update();
                IsTransactionInfoShow = false;
                SetFTenIsShow();
            }
            else
            {
                TransactionInfoViewModel.RunTaskGetTransaction();
                IsTransactionInfoShow = true;
                FTenViewModel.IsShow = true;
            }
            FTenViewModel.ContractId = CurrentContract.ContractId;
        }

        /// <summary>
        /// Requests K-line data first, then refreshes the side panels.
        /// </summary>
        public void OpenKLinePage()
        {
            StockChartViewModel.RequestDataExcute();
            OpenTransAndNews();
        }

        /// <summary>
        /// In grid mode the switch goes through the CurrentMap setter. Selecting the Value 1 layout
        /// disposes the grid and calls OpenMapFromMultiMap. When the target type is None, that
        /// method calls back here with IsShowMultiMap already false, so the real-time chart loads
        /// on the second pass.
        /// </summary>
        public void OpenRealTime()
        {

            if (IsShowMultiMap)
            {
                CurrentMap = MultiMapValue.FirstOrDefault(x => x.Value == 1);
                RaisePropertyChanged(() => CurrentMap);
                return;
            }
            RealTimeViewModel.OnCurrentContractSelectedChanged();
            OpenTransAndNews();
        }

        /// <summary>
        /// BLOCK contracts get no F10 page; every other type, including None, shows it.
        /// </summary>
        private void SetFTenIsShow()
        {
            ContractTypeEnum type = GetContractType();
            if (type == ContractTypeEnum.BLOCK)
            {
                FTenViewModel.IsShow = false;
            }
            else
            {
                FTenViewModel.IsShow = true;
            }
        }

        /// <summary>
        /// The type cached on a NavigationContract is used first. When it is None, the contract
        /// info is looked up and, for a NavigationContract, written back so later calls skip the
        /// lookup. Returns None when neither source knows the type.
        /// </summary>
        public ContractTypeEnum GetContractType()
        {
            ContractTypeEnum type = ContractTypeEnum.None;
            var navi = CurrentContract as NavigationContract;
            if (navi != null)
            {
                type = navi.ContractType;
            }

            if (type == ContractTypeEnum.None)
            {
                var info = UserCommon.GetContractInfo(CurrentContract.ContractId, CurrentContract.BoardCategory);
                if (info != null)
                {
                    type = info.ContractType;
                    if (navi != null)
                    {
                        navi.ContractType = type;
                    }
                }
            }
            return type;
        }

        /// <summary>
        /// Mirrors the K-line view model's state onto its tab. Activating it deactivates real-time,
        /// whose handler below then unchecks the real-time tab; the reverse works the same way.
        /// </summary>
        private void OnStockChartActiveChanged(object sender, EventArgs e)
        {
            StockChartTabCommand.IsChecked = StockChartViewModel.IsActive;
            if (StockChartViewModel.IsActive)
            {
                RealTimeViewModel.IsActive = false;
            }
        }

        private void OnRealTimeActiveChanged(object sender, EventArgs e)
        {
            RealTimeTabCommand.IsChecked = RealTimeViewModel.IsActive;
            if (RealTimeViewModel.IsActive)
            {
                StockChartViewModel.IsActive = false;
            }
        }
        #endregion

        #region IndiIndicatorTab
        public UnDoRadioCommand F10TabCommand { get; set; }
        public UnDoRadioCommand StockChartTabCommand { get; set; }
        public UnDoRadioCommand RealTimeTabCommand { get; set; }

        public Command AddToUseSelectionCommand { get; private set; }
        public Command CallOrderCommand { get; set; }
        public Command CallConOrderCommand { get; set; }
        public Command SetEarlyWarnCommand { get; private set; }
        public Command OpenDrawLineViewCommand { get; private set; }
        public Command PositionLineCommand { get; private set; }
        public Command DealDetailCommand { get; private set; }
        public Command StatisticsCommand { get; private set; }

        /// <summary>
        /// Keyed by tab command; the constructor fills it with all three tabs.
        /// </summary>
        private Dictionary<UnDoRadioCommand, ActivableViewModel> _unDoTabMap = new Dictionary<UnDoRadioCommand, ActivableViewModel>();
        /// <summary>
        /// The clicked tab's view model takes the tab's checked state, and every other tab and its
        /// view model take the opposite. Example: RealTime checked → RealTime active, K-line and
        /// F10 unchecked and inactive. If the clicked tab ends unchecked, the other two are both
        /// checked and activated.
        /// </summary>
        private void UpdateTabStatus(UnDoRadioCommand unDoRadio)
        {
            var selectCommand = _unDoTabMap.FirstOrDefault(x => x.Key == unDoRadio);
            selectCommand.Value.IsActive = unDoRadio.IsChecked;
            foreach (var itvm in _unDoTabMap)
            {
                if (itvm.Key == unDoRadio) continue;
                itvm.Key.IsChecked = !unDoRadio.IsChecked;
                itvm.Value.IsActive = !unDoRadio.IsChecked;
            }
        }

        private void OnStockChartExcute(object obj)
        {
            UpdateTabStatus(StockChartTabCommand);
        }

        private void OnRealTimeExcute(object obj)
        {
            UpdateTabStatus(RealTimeTabCommand);
        }

        private void OnF10TabExcute(object obj)
        {
            UpdateTabStatus(F10TabCommand);
        }
        #endregion

        /// <summary>
        /// Activation requires CurrentContract to be set. It applies the category rules the
        /// CurrentContract setter skips while inactive, tells other views the trend view is now
        /// current, and opens the real-time chart. Deactivation switches off both chart view
        /// models.
        /// </summary>
        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            if (IsActive)
            {
                if (CurrentContract.BoardCategory == BoardCategory.AStock)
                {
                    TopFunctionBarViewModel.CanldeStickPerYearCommand.IsVisible = false;
                    IsPosContract = false;
                }
                else if (CurrentContract.BoardCategory == BoardCategory.Future)
                {
                    TopFunctionBarViewModel.CanldeStickPerYearCommand.IsVisible = true;
                    IsPosContract = IsPosContractById(CurrentContract.ContractId);
                }
                EventAggregator.Instance.GetEvent<CurrentViewActiveChangedEvent>()
                    .Publish(new CurrentActiveViewChangedArgs { ViewType = ActiveViewType.TrendView });
                OpenRealTime();
            }
            else
            {
                // The shown chart's poll is stopped while it is still the active one.
                SingleMapStopRefresh();
                RealTimeViewModel.IsActive = false;
                StockChartViewModel.IsActive = false;
            }
        }

        /// <summary>
        /// A null or empty position list changes nothing. If the current contract holds a position,
        /// the flag is set, the saved habit is reloaded, and lines are drawn when the habit says
        /// Show. Otherwise the flag is cleared and the contract's lines are removed.
        /// </summary>
        public void OnQryPosBack(ObservableCollection<PositionInfo> obsPos)
        {
            if (obsPos != null && obsPos.Count > 0)
            {
                var info = obsPos.FirstOrDefault(x => x.ContractId == CurrentContract.ContractId);
                if (info != null)
                {
                    IsPosContract = true;
                    GetUserHabit();
                    string message;
                    if (PositionLineEnum == IsShowPositionLineEnum.Show)
                    {
                        List<PositionInfo> posList;
                        if (!UserCommon.CanOpenPosLine(out posList, out message) || !UserCommon.OpenAllPosLine(CurrentContract, posList, out message))
                        {
                            Logger.WriteLineError(message);
                        }
                    }
                }
                else
                {
                    IsPosContract = false;
                    UserCommon.ClearPosLine(CurrentContract);
                }
            }
        }

        #region multimap

        /// <summary>
        /// Appends grid cells, so MapManager calls it only on an empty ObsMapData. Cell i takes
        /// LstMapTypeEnum[i], except cell 1, which takes the entry whose Value is 6. Example:
        /// FourMap → entry 0, the Value 6 entry, entry 2, entry 3. Any exception is logged, and
        /// cells already added stay.
        /// </summary>
        public void InitMapMode(EnumCombox value)
        {
            try
            {
                var multiMode = (MultiMapEnum) value.Value;
                ushort num = 0;

                // Any mode other than FourMap or SixMap leaves num at 0, so no cells are created.
                // MultiMapEnum.FourMap builds four cells.
                switch (multiMode)
                {
                        case MultiMapEnum.FourMap:
                            num = 4;
                            break;
                        case MultiMapEnum.SixMap:
                            num = 6;
                            break;
                }
                
                for (int i = 0; i < num; i++)
                {
                    var enumData = LstMapTypeEnum[i];
                    if( i == 1)
                    {
                        enumData = LstMapTypeEnum.FirstOrDefault(x => x.Value == 6);
                    }

                    if (i > 4 && i!=5)
                    {
                        enumData = LstMapTypeEnum[i+1];
                    }

                    var multiVM = new MultiMapViewModel(this, enumData);
                    ObsMapData.Add(multiVM);
                }
            }
            catch (Exception ex)
            {
                 Logger.WriteLineError(ex.ToString());
            }
        }



        /// <summary>
        /// An empty grid is built from scratch. Otherwise Value 2 trims the grid to four cells,
        /// Value 3 grows it to six, and any other value leaves it as is. Example: six cells with
        /// Value 2 → cells 5 then 4 are cleared and removed, back to front so indices stay valid.
        /// </summary>
        public void MapManager(EnumCombox mode)
        {
            if (ObsMapData.Count == 0)
            {
                InitMapMode(mode);
                return;
            }
            if (mode.Value == 2 )
            {
                if (ObsMapData.Count > 4)
                {
                    for (var i = ObsMapData.Count - 1; i >= 4; i--)
                    {
                        var mapVm = ObsMapData[i];
                        mapVm.ClearSelf();
                        ObsMapData.RemoveAt(i);
                    }
                }    
            }
            else if (mode.Value == 3)
            {
                if (ObsMapData.Count < 6)
                {
                    for (var i = ObsMapData.Count; i < 6; i++)
                    {
                        // Cells added when growing take LstMapTypeEnum at their own index, without
                        // the cell-1 substitution that InitMapMode makes.
                        var enumData = LstMapTypeEnum[i];
                        var multiVM = new MultiMapViewModel(this, enumData);
                        ObsMapData.Add(multiVM);
                    }
                }
            }

            
        }

        public List<EnumCombox> MultiMapValue { get; set; }

        private EnumCombox _currentMap;

        /// <summary>
        /// A null value is stored without touching the grid. Any value other than 1 turns grid mode
        /// on, which stops single-chart polling, and then MapManager builds or resizes the grid.
        /// </summary>
        public EnumCombox CurrentMap
        {
            get { return _currentMap; }
            // Value 1 is the single-chart mode. Its branch tears down the grid and reopens the
            // single chart (OpenMapFromMultiMap).
            set
            {
                if (value != null)
                {
                    if (value.Value == 1)
                    {
                        IsShowMultiMap = false;
                        ClearMuliMap();
                        OpenMapFromMultiMap();
                    }
                    else
                    {
                        IsShowMultiMap = true;
                        MapManager(value);
                    }
                }
                _currentMap = value;
                AutoRaisePropertyChanged();
            }
        }

        /// <summary>
        /// Chart type a grid cell hands over when going back to the single chart;
        /// OpenMapFromMultiMap reads it and then clears it.
        /// </summary>
        public EnumCombox FromMultiMapTypeEnum;

        /// <summary>
        /// Disposes every cell before clearing the collection. If the current layout's Value is not
        /// 0, the field is reset to LstMapTypeEnum's Value 1 entry without raising a change.
        /// </summary>
        private void ClearMuliMap()
        {
            if ( ObsMapData.Count != 0)
            {
                foreach (var itemVm in ObsMapData)
                {
                    itemVm.Dispose();
                }
                ObsMapData.Clear();
            }
            if (_currentMap.Value != 0)
            {
                _currentMap = LstMapTypeEnum.FirstOrDefault(x => x.Value == 1);
            }
        }

        public List<EnumCombox> LstMapTypeEnum { get; set; }

        private void OpenMapFromMultiMap()
        {
            // FromMultiMapTypeEnum is set by a focused cell and used once; with no cell focused the
            // single chart reopens on the type it last showed.
            var type = FromMultiMapTypeEnum != null ? (MapTypeEnum)(FromMultiMapTypeEnum.Value)
                : RealTimeViewModel.IsActive ? MapTypeEnum.None : StockChartViewModel.CurrentKLineType;
            FromMultiMapTypeEnum = null;

            // None means the real-time chart. Any other type opens the K-line page on that type:
            // data is reloaded directly if the stock chart is already active, or through the top
            // bar otherwise.
            if (type == MapTypeEnum.None)
            {
                OpenRealTime();
            }
            else
            {
                StockChartViewModel.CurrentKLineType = type;
                TopFunctionBarViewModel.SetStockChartCommandChecked((int)type);
                if (StockChartViewModel.IsActive)
                {
                    OpenKLinePage();
                }
                else
                {
                    OpenTransAndNews();
                    TopFunctionBarViewModel.BaseExecuteKLine(type);
                }
            }
            //====================== 选中历史合约列表===========
            var navCtt =
                NavigationViewModel.ObsCategoryContract.FirstOrDefault(
                    x => x.ContractId == CurrentContract.ContractId && x.Symbol == CurrentContract.Symbol);

            // When the contract is not in the navigation's category list, the navigation switches
            // to its history list; otherwise the category list is shown and the matching entry is
            // selected.
            if (navCtt == null)
            {
                NavigationViewModel.IsShowCategory = false;
                NavigationViewModel.IsHistorySelected = true;
            }
            else
            {
                NavigationViewModel.IsShowCategory = true;
                NavigationViewModel.SetSelectItemFromExternal(navCtt);
            }
        }

        private string _multiMapEmptyIcon;
        /// <summary>
        /// Raises a change only when the icon actually differs.
        /// </summary>
        public string MultiMapEmptyIcon
        {
            get { return _multiMapEmptyIcon; }
            set
            {
                if (value != _multiMapEmptyIcon)
                {
                    _multiMapEmptyIcon = value;
                    AutoRaisePropertyChanged();
                }
            }
        }

        #endregion

        /// <summary>
        /// Redraws position lines only for a position contract whose line state is Show; failures
        /// are logged.
        /// </summary>
        public void SetPosLine()
        {
            if (!IsPosContract) return;
            if (PositionLineEnum != IsShowPositionLineEnum.Show) return;
            string message;
            List<PositionInfo> posList;
            if (!UserCommon.CanOpenPosLine(out posList, out message) || !UserCommon.OpenAllPosLine(CurrentContract, posList, out message))
            {
                Logger.WriteLineError(message);
            }
        }

        /// <summary>
        /// Polling starts only while the trend view is active: every grid cell in grid mode,
        /// otherwise the single chart.
        /// </summary>
        public void StartRefresh()
        {
            if (IsActive)
            {
                if (IsShowMultiMap)
                {
                    foreach (var itemVm in ObsMapData)
                    {
                        itemVm.StartRefresh();
                    }
                }
                else
                {
                    SingleMagStartRefresh();
                }
            }

        }

        /// <summary>
        /// Mirrors StartRefresh, with the same active and grid-mode checks.
        /// </summary>
        public void StopRefresh()
        {
            if (IsActive)
            {
                if (IsShowMultiMap)
                {
                    foreach (var itemVm in ObsMapData)
                    {
                        itemVm.StopRefresh();
                    }
                }
                else
                {
                    SingleMapStopRefresh();
                }
            }
        }

        /// <summary>
        /// The stock chart is polled whenever real-time is not active, even if the stock chart is
        /// inactive too; the transaction panel is always polled.
        /// </summary>
        public void SingleMagStartRefresh()
        {
            if (RealTimeViewModel.IsActive)
            {
                RealTimeViewModel.StartRefresh();
            }
            else
            {
                StockChartViewModel.StartRefresh();
            }
            TransactionInfoViewModel.StartRefresh();
        }

        /// <summary>
        /// Mirrors SingleMagStartRefresh and picks the chart by the same real-time check.
        /// </summary>
        public void SingleMapStopRefresh()
        {
            if (RealTimeViewModel.IsActive)
            {
                RealTimeViewModel.StopRefresh();
            }
            else
            {
                StockChartViewModel.StopRefresh();
            }
            TransactionInfoViewModel.StopRefresh();
        }
    }

}
