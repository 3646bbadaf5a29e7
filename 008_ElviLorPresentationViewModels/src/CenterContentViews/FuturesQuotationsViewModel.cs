using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Quotations;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage;
using ElviLor.Presentation.ViewModels.CenterContentViews.PosBill;
using ElviLor.Presentation.ViewModels.CenterContentViews.PosRanking;
using ElviLor.Presentation.ViewModels.CenterContentViews.Synthesis;
using ElviLor.Presentation.ViewModels.Common;
using Timer = System.Timers.Timer;

namespace ElviLor.Presentation.ViewModels.CenterContentViews
{
    /// <summary>
    /// 期货行情视图模型。
    /// One grid for all exchange and industry tabs: every tab command loads its contract list from
    /// the server (a cached copy is shown first), pushed quotes update the rows, and the list can be
    /// sorted by any column. The synthesis and position-ranking tabs show their own view models
    /// instead of the grid.
    /// </summary>
    public class FuturesQuotationsViewModel : DataGridContainerViewModel<ContractInfoModel>
    {
        #region 字段

        /// <summary>
        /// The whole list is fetched again every 25 seconds; prices change in between through the
        /// push subscription.
        /// </summary>
        private const int RefreshInterval = 25000;

        /// <summary>
        /// Inner key of the command that shows a whole exchange rather than one variety or
        /// industry of it (the request then carries no variety filter).
        /// </summary>
        public const int AllCategory = (int)IndustryCategory.All;

        /// <summary>
        /// The exchange tabs, in the order they are shown. "All" is the list the login fetches;
        /// tab 0 is the industry board, whose sub-tabs are the industry categories; the real
        /// exchanges get their varieties as sub-tabs.
        /// </summary>
        private static readonly ExchangeTabs[] ExchangeTabOrder =
        {
            ExchangeTabs.All, ExchangeTabs.Dominant, ExchangeTabs.Industy, ExchangeTabs.CFFEX, ExchangeTabs.SHFE, ExchangeTabs.DCE,
            ExchangeTabs.CZCE, ExchangeTabs.INE, ExchangeTabs.Index, ExchangeTabs.NightPlate, ExchangeTabs.Synthesis,
            ExchangeTabs.PosBill, ExchangeTabs.PosRanking, ExchangeTabs.Arbitrage
        };

        private static readonly ExchangeTabs[] VarietyExchanges =
        {
            ExchangeTabs.CFFEX, ExchangeTabs.SHFE, ExchangeTabs.DCE, ExchangeTabs.CZCE, ExchangeTabs.INE
        };

        private readonly IUiService _uiService;
        private readonly Timer _timer;

        /// <summary>
        /// Contract lists by tab, key (exchange, industry or variety). App.InitDataOnLoginCompleted
        /// fills the default tab before the window opens, so the first page shows without waiting.
        /// </summary>
        private readonly Dictionary<Tuple<int, int>, List<ContractInfoModel>> _cachedContracts =
            new Dictionary<Tuple<int, int>, List<ContractInfoModel>>();

        private readonly object _cacheLock = new object();

        private ObservableCollection<ContractInfoModel> _currentDisplayQuotationList =
            new ObservableCollection<ContractInfoModel>();

        private bool _rowCommandEnabled = true;
        private bool _isSynthesisShow;
        private bool _isPosRankingShow;
        private bool _isArbitrageShow;
        private bool _isPosBillShow;

        /// <summary>
        /// Property the list is sorted by; null keeps the server order.
        /// </summary>
        private string _sortMemberName;
        private bool _isSortDescending;

        /// <summary>
        /// Contracts subscribed for the current tab; they are released when the tab changes.
        /// </summary>
        private long[] _subscribedIds = new long[0];

        /// <summary>
        /// 当前交易所页签，-1 表示没有选中的页签，50 为综合
        /// </summary>
        public static int CurrentExchangeTab = -1;

        /// <summary>
        /// 当前行业（或品种）页签，0 表示整个交易所
        /// </summary>
        public static int CurrentIndustryCategory = AllCategory;

        #endregion

        #region 属性

        public ActivableViewModel Parent { get; private set; }

        /// <summary>
        /// 综合页签视图模型
        /// </summary>
        public SynthesisViewModel SynthesisViewModel { get; private set; }

        /// <summary>
        /// 持仓排行页签视图模型
        /// </summary>
        public PosRankingViewModel PosRankingViewModel { get; private set; }

        /// <summary>
        /// 仓单页签视图模型
        /// </summary>
        public PosBillViewModel PosBillViewModel { get; private set; }

        /// <summary>
        /// 套利页签视图模型
        /// </summary>
        public ArbitrageViewModel ArbitrageViewModel { get; private set; }

        /// <summary>
        /// Exchange tab → (industry or variety → command). Each exchange has an AllCategory command
        /// for the exchange itself; its Description is the text shown on the tab.
        /// </summary>
        public Dictionary<int, Dictionary<int, RadioButtonCommand>> FuturesTabItemsContainer { get; private set; }

        /// <summary>
        /// The exchange-level commands, in display order.
        /// </summary>
        public ObservableCollection<RadioButtonCommand> ExchangeTabCommands { get; private set; }

        /// <summary>
        /// The sub-tabs (industries or varieties) of the current exchange, from
        /// FuturesTabItemsContainer; empty for a tab that has none.
        /// </summary>
        public List<RadioButtonCommand> CurrentSubTabCommands
        {
            get
            {
                Dictionary<int, RadioButtonCommand> tabs;
                return FuturesTabItemsContainer.TryGetValue(CurrentExchangeTab, out tabs)
                    ? tabs.Where(x => x.Key != AllCategory).Select(x => x.Value).ToList()
                    : new List<RadioButtonCommand>();
            }
        }

        public ObservableCollection<ContractInfoModel> CurrentDisplayQuotationList
        {
            get { return _currentDisplayQuotationList; }
            set
            {
                _currentDisplayQuotationList = value;
                RaisePropertyChanged(() => CurrentDisplayQuotationList);
            }
        }

        public bool RowCommandEnabled
        {
            get { return _rowCommandEnabled; }
            set
            {
                _rowCommandEnabled = value;
                RaisePropertyChanged(() => RowCommandEnabled);
            }
        }

        public bool IsSynthesisShow
        {
            get { return _isSynthesisShow; }
            set
            {
                _isSynthesisShow = value;
                RaisePropertyChanged(() => IsSynthesisShow);
            }
        }

        public bool IsPosRankingShow
        {
            get { return _isPosRankingShow; }
            set
            {
                _isPosRankingShow = value;
                RaisePropertyChanged(() => IsPosRankingShow);
            }
        }

        public bool IsPosBillShow
        {
            get { return _isPosBillShow; }
            set
            {
                _isPosBillShow = value;
                RaisePropertyChanged(() => IsPosBillShow);
            }
        }

        public bool IsArbitrageShow
        {
            get { return _isArbitrageShow; }
            set
            {
                _isArbitrageShow = value;
                RaisePropertyChanged(() => IsArbitrageShow);
            }
        }

        public Command MouseDoubleClickCommand { get; private set; }

        /// <summary>
        /// 表头排序，参数为属性名
        /// </summary>
        public Command SortCommand { get; private set; }

        #endregion

        #region 构造函数

        public FuturesQuotationsViewModel(ActivableViewModel parent)
        {
            Parent = parent;
            _uiService = ServiceManager.Instance.GetService<IUiService>();

            _timer = new Timer(RefreshInterval) { AutoReset = true };
            _timer.Elapsed += (sender, e) => RequestCurrentTab();

            LoadDisplayMemberList();
            MouseDoubleClickCommand = new Command("MouseDoubleClick", OnMouseDoubleClick);
            SortCommand = new Command("Sort", OnSortCommand);
            InitializeTabCommands();

            SynthesisViewModel = new SynthesisViewModel(this);
            PosRankingViewModel = new PosRankingViewModel();
            ArbitrageViewModel = new ArbitrageViewModel();
            PosBillViewModel = new PosBillViewModel();
        }

        #endregion

        #region 页签

        private void InitializeTabCommands()
        {
            FuturesTabItemsContainer = new Dictionary<int, Dictionary<int, RadioButtonCommand>>();
            ExchangeTabCommands = new ObservableCollection<RadioButtonCommand>();
            foreach (var tab in ExchangeTabOrder)
            {
                var exchange = (int)tab;
                var command = CreateTabCommand(exchange, AllCategory, tab.Description());
                FuturesTabItemsContainer.Add(exchange, new Dictionary<int, RadioButtonCommand> { { AllCategory, command } });
                ExchangeTabCommands.Add(command);
            }

            // The industry board lists every industry category as a sub-tab.
            var industryTab = FuturesTabItemsContainer[(int)ExchangeTabs.Industy];
            foreach (IndustryCategory category in Enum.GetValues(typeof(IndustryCategory)))
            {
                if (category == IndustryCategory.None || category == IndustryCategory.All)
                    continue;
                industryTab.Add((int)category, CreateTabCommand((int)ExchangeTabs.Industy, (int)category, category.Description()));
            }
        }

        private RadioButtonCommand CreateTabCommand(int exchange, int category, string description)
        {
            return new RadioButtonCommand(exchange + "_" + category, obj => OnTabCommand(exchange, category), null, null,
                description, IconEnum.None, "FuturesTab_" + (category == AllCategory ? "Exchange" : exchange.ToString()));
        }

        /// <summary>
        /// The variety sub-tabs of an exchange, built once from the variety list of the server
        /// (cached in CommunicationFactory.VarietyTypeCache).
        /// </summary>
        private void LoadVarietyTabs(ExchangeTabs tab)
        {
            var exchange = (int)tab;
            var tabs = FuturesTabItemsContainer[exchange];
            if (tabs.Count > 1 || !VarietyExchanges.Contains(tab))
                return;

            List<VarietyTypeInfo> varieties;
            if (!CommunicationFactory.VarietyTypeCache.TryGetValue(tab, out varieties))
            {
                var model = CommunicationFactory.GetVarietyInfos(exchange);
                if (model == null || model.ErrorNo != 0 || model.VarietyTypeInfos == null)
                {
                    Logger.WriteLineError("LoadVarietyTabs():" + (model == null ? "<null>" : model.ErrorInfo));
                    return;
                }
                varieties = model.VarietyTypeInfos;
                CommunicationFactory.VarietyTypeCache[tab] = varieties;
            }

            foreach (var variety in varieties)
            {
                if (!tabs.ContainsKey(variety.VarietyID))
                {
                    tabs.Add(variety.VarietyID, CreateTabCommand(exchange, variety.VarietyID, variety.VarietyName));
                }
            }
            RaisePropertyChanged(() => CurrentSubTabCommands);
        }

        /// <summary>
        /// Switches to a tab: the synthesis and ranking tabs show their own pages; every other tab
        /// shows its cached list at once and asks the server for a fresh one.
        /// </summary>
        private void OnTabCommand(int exchange, int category)
        {
            var changed = CurrentExchangeTab != exchange || CurrentIndustryCategory != category;
            CurrentExchangeTab = exchange;
            CurrentIndustryCategory = category;
            SetTabChecked(exchange, category);

            IsSynthesisShow = exchange == (int)ExchangeTabs.Synthesis;
            IsPosRankingShow = exchange == (int)ExchangeTabs.PosRanking;
            IsArbitrageShow = exchange == (int)ExchangeTabs.Arbitrage;
            IsPosBillShow = exchange == (int)ExchangeTabs.PosBill;
            if (IsSynthesisShow || IsPosRankingShow || IsArbitrageShow || IsPosBillShow)
            {
                StopGridRefresh();
                if (IsSynthesisShow)
                {
                    if (!SynthesisViewModel.HasInitData)
                    {
                        SynthesisViewModel.InitData();
                    }
                    SynthesisViewModel.StartRefreshData();
                }
                else
                {
                    PosRankingViewModel.IsActive = IsPosRankingShow;
                    ArbitrageViewModel.IsActive = IsArbitrageShow;
                    PosBillViewModel.IsActive = IsPosBillShow;
                }
                return;
            }
            SynthesisViewModel.StopRefreshData();
            PosRankingViewModel.IsActive = false;
            ArbitrageViewModel.IsActive = false;
            PosBillViewModel.IsActive = false;

            if (category == AllCategory)
            {
                LoadVarietyTabs((ExchangeTabs)exchange);
            }

            if (changed)
            {
                UnsubscribeCurrent();
                List<ContractInfoModel> cached;
                lock (_cacheLock)
                {
                    _cachedContracts.TryGetValue(Tuple.Create(exchange, category), out cached);
                }
                SetData(cached ?? new List<ContractInfoModel>(), true);
            }
            RequestCurrentTab();
            if (IsActive)
            {
                // Coming back from the synthesis or ranking page, which stopped the grid's pushes.
                PushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
                PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
                _timer.Start();
            }
        }

        /// <summary>
        /// Checks the exchange command and the sub-tab command of the current tab; all others are
        /// unchecked.
        /// </summary>
        private void SetTabChecked(int exchange, int category)
        {
            foreach (var pair in FuturesTabItemsContainer)
            {
                foreach (var item in pair.Value)
                {
                    var isCurrent = pair.Key == exchange && (item.Key == AllCategory || item.Key == category);
                    item.Value.IsChecked = isCurrent;
                }
            }
            RaisePropertyChanged(() => CurrentSubTabCommands);
        }

        /// <summary>
        /// 激活默认页签：上次的页签，或者登录时缓存的全部合约
        /// </summary>
        public void SetActiveDefaultCommand()
        {
            var exchange = CurrentExchangeTab == -1 ? (int)ExchangeTabs.All : CurrentExchangeTab;
            var category = CurrentExchangeTab == -1 ? AllCategory : CurrentIndustryCategory;
            Dictionary<int, RadioButtonCommand> tabs;
            RadioButtonCommand command;
            if (!FuturesTabItemsContainer.TryGetValue(exchange, out tabs) || !tabs.TryGetValue(category, out command))
            {
                command = FuturesTabItemsContainer[(int)ExchangeTabs.All][AllCategory];
            }
            // Forces the list to be shown again even when the tab is the current one.
            CurrentExchangeTab = -1;
            command.Execute(null);
        }

        #endregion

        #region 数据

        /// <summary>
        /// Caches a contract list under its tab, which shows it at once when it is opened.
        /// </summary>
        public void AddContractInfoToCached(int exchange, int industry, List<ContractInfoModel> contracts)
        {
            if (contracts == null)
                return;
            lock (_cacheLock)
            {
                _cachedContracts[Tuple.Create(exchange, industry)] = contracts;
            }
        }

        private void RequestCurrentTab()
        {
            var exchange = CurrentExchangeTab;
            var category = CurrentIndustryCategory;
            if (exchange == -1 || exchange == (int)ExchangeTabs.Synthesis || exchange == (int)ExchangeTabs.PosRanking)
                return;

            Action<ContractInfoList> callback = model => OnGetContractsBack(exchange, category, model);
            if (exchange == (int)ExchangeTabs.Index)
            {
                CommunicationFactory.GetIndexFutures(callback);
            }
            else
            {
                // An industry or variety sub-tab goes out as the variety filter of its exchange.
                CommunicationFactory.GetFuturesQuotationsWithPrice(exchange, category, callback);
            }
        }

        private void OnGetContractsBack(int exchange, int category, ContractInfoList model)
        {
            if (model == null || model.ErrorNo != 0 || model.ContractInfos == null)
            {
                // An error reply keeps the rows on screen; the next poll tries again.
                Logger.WriteLineError("FuturesQuotationsViewModel.OnGetContractsBack():" + (model == null ? "<null>" : model.ErrorInfo));
                return;
            }
            AddContractInfoToCached(exchange, category, model.ContractInfos);
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                // A reply for a tab the user has already left is only cached.
                if (exchange == CurrentExchangeTab && category == CurrentIndustryCategory)
                {
                    SetData(model.ContractInfos, false);
                }
            }));
        }

        /// <summary>
        /// Shows a list: it is sorted by the current sort column, subscribed for pushed quotes,
        /// and the selection is kept by contract id. A new tab scrolls back to the top.
        /// </summary>
        private void SetData(List<ContractInfoModel> contracts, bool isNewTab)
        {
            var selectedId = CurrentSelectItem == null ? (int?)null : CurrentSelectItem.ContractId;
            CurrentDisplayQuotationList = new ObservableCollection<ContractInfoModel>(Sort(contracts));
            Subscribe();

            var selected = selectedId.HasValue
                ? CurrentDisplayQuotationList.FirstOrDefault(x => x.ContractId == selectedId.Value)
                : null;
            if (selected == null)
            {
                selected = CurrentDisplayQuotationList.FirstOrDefault();
                if (selected != null)
                {
                    _currentSelectItem = selected;
                    RaisePropertyChanged(() => CurrentSelectItem);
                    EventAggregator.Instance.GetEvent<QuoteContractSelectedChangedEvent>().Publish(selected);
                }
            }
            else
            {
                _currentSelectItem = selected;
                RaisePropertyChanged(() => CurrentSelectItem);
            }

            if (isNewTab)
            {
                EventAggregator.Instance.GetEvent<ScrollIndexEvent>().Publish(0);
            }
        }

        public void StartRefreshData()
        {
            if (IsSynthesisShow)
            {
                SynthesisViewModel.StartRefreshData();
                return;
            }
            if (CurrentExchangeTab == -1 || IsPosRankingShow || IsArbitrageShow || IsPosBillShow)
                return;
            PushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
            PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
            Subscribe();
            RequestCurrentTab();
            _timer.Start();
        }

        public void StopRefreshData()
        {
            SynthesisViewModel.StopRefreshData();
            StopGridRefresh();
        }

        private void StopGridRefresh()
        {
            _timer.Stop();
            PushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
            UnsubscribeCurrent();
        }

        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            if (IsActive)
            {
                StartRefreshData();
            }
            else
            {
                StopRefreshData();
                PosRankingViewModel.IsActive = false;
                ArbitrageViewModel.IsActive = false;
                PosBillViewModel.IsActive = false;
            }
        }

        #endregion

        #region 推送

        private void Subscribe()
        {
            if (!IsActive)
                return;
            var ids = CurrentDisplayQuotationList.Select(x => (long)x.ContractId).ToArray();
            // A poll or a sort that brings the same contracts sends nothing.
            if (ids.Length == _subscribedIds.Length && !ids.Except(_subscribedIds).Any())
                return;
            PushQuoteSubscriber.Subscribe(LoginToken, PageID.PcHq, ids);
            _subscribedIds = ids;
        }

        private void UnsubscribeCurrent()
        {
            if (_subscribedIds.Length > 0)
            {
                PushQuoteSubscriber.UnsubscribeAllByPageId(LoginToken, PageID.PcHq);
                _subscribedIds = new long[0];
            }
        }

        private string LoginToken
        {
            get { return _uiService == null ? string.Empty : _uiService.LoginToken ?? string.Empty; }
        }

        /// <summary>
        /// Applies a pushed quote to the row of its contract; quotes of other contracts are
        /// ignored.
        /// </summary>
        private void OnQuoteSubscribed(IMsg obj)
        {
            var hq = obj as HqUserTQuoteMsg;
            if (hq == null)
                return;
            var list = CurrentDisplayQuotationList;
            var model = list.FirstOrDefault(x => x.ContractId == hq.ContractId);
            if (model == null)
                return;

            UserSelectionViewModel.SetQuote(model, hq);
        }

        #endregion

        #region 排序

        /// <summary>
        /// A click on the sorted column reverses it, a click on another column sorts it
        /// descending, and the sequence column ("Index") restores the server order.
        /// </summary>
        private void OnSortCommand(object obj)
        {
            var memberName = obj as string;
            if (string.IsNullOrEmpty(memberName) || typeof(ContractInfoModel).GetProperty(memberName) == null)
                return;

            if (memberName == "Index")
            {
                _sortMemberName = null;
                _isSortDescending = false;
            }
            else if (memberName == _sortMemberName)
            {
                _isSortDescending = !_isSortDescending;
            }
            else
            {
                _sortMemberName = memberName;
                _isSortDescending = true;
            }

            CurrentDisplayQuotationList = new ObservableCollection<ContractInfoModel>(Sort(CurrentDisplayQuotationList));
            EventAggregator.Instance.GetEvent<ScrollIndexEvent>().Publish(0);
        }

        /// <summary>
        /// Numbers (percent signs allowed) sort by value and text by ordinal; rows without a value
        /// ("--", empty) go to the end in both directions. Without a sort column the server order
        /// (Index) is kept.
        /// </summary>
        private IEnumerable<ContractInfoModel> Sort(IEnumerable<ContractInfoModel> contracts)
        {
            var list = contracts.ToList();
            if (_sortMemberName == null)
            {
                return list.OrderBy(x => x.Index ?? int.MaxValue);
            }

            var keyed = list.Select(x => new { Item = x, Value = x[_sortMemberName] }).ToList();
            var withValue = keyed.Where(x => SortValue(x.Value) != null).ToList();
            var withoutValue = keyed.Where(x => SortValue(x.Value) == null).Select(x => x.Item);

            var numeric = withValue.All(x => SortValue(x.Value) is double);
            IEnumerable<ContractInfoModel> sorted;
            if (numeric)
            {
                sorted = _isSortDescending
                    ? withValue.OrderByDescending(x => (double)SortValue(x.Value)).Select(x => x.Item)
                    : withValue.OrderBy(x => (double)SortValue(x.Value)).Select(x => x.Item);
            }
            else
            {
                sorted = _isSortDescending
                    ? withValue.OrderByDescending(x => SortValue(x.Value).ToString(), StringComparer.Ordinal).Select(x => x.Item)
                    : withValue.OrderBy(x => SortValue(x.Value).ToString(), StringComparer.Ordinal).Select(x => x.Item);
            }
            return sorted.Concat(withoutValue).ToList();
        }

        private static object SortValue(object value)
        {
            if (value == null)
                return null;
            var text = value.ToString().Trim().TrimEnd('%');
            if (text.Length == 0 || text == "--" || text == "-")
                return null;
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number;
            return text;
        }

        #endregion

        #region 命令

        private void OnMouseDoubleClick(object obj)
        {
            var currentItem = obj as IContent;
            if (currentItem == null)
                return;
            var parent = Parent as QuotationsViewModel;
            if (parent != null)
            {
                QuotationsViewModel.LastTimeCommmand = parent.FuturesTabCommand;
            }
            // Opened on a later dispatcher turn, after the double-click has been handled.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background,
                new Action(() => UserCommon.OpenRealTimePage(currentItem)));
        }

        #endregion

        public sealed override void LoadDisplayMemberList()
        {
            DisplayMemberList = UserCommon.MainGridDisplayMemberList;
        }
    }
}
