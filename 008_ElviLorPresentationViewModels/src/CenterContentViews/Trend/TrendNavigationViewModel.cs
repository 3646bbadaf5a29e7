/*
 * Keeps a side navigation list next to a trend chart, filled from one of three sources: the
 * category list last shown on the quotations page, the user's watchlist (futures or A-share), or
 * recently viewed contracts. When the parent view becomes active, it hooks live quote pushes and
 * fills either the category list or the watchlist, depending on which quotations tab was used
 * last. When the parent goes inactive, it unhooks those handlers. Push handlers update price and
 * change rate on the matching entry of whichever list's tab flag is set. Picking an entry, or a
 * previous/next-contract event, publishes the contract so the chart can follow it. A-share
 * categories can grow page by page through LoadAStockDataNextPage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.Msg.AStock;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Collections;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Core;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Enums;
using ElviLor.Presentation.ViewModels.Common;
using Application = System.Windows.Application;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    /// <summary>
    /// 走势分时导航viewModel，用于导航走势分时model
    /// </summary>
    public class TrendNavigationViewModel : ActivableViewModel
    {
        #region Private Fields

        //走势
        private readonly ActivableViewModel Parent;

        //UI服务
        private readonly IUiService uiService;

        /// <summary>
        /// Tab flags bound to the three navigation tabs. The push handlers check them in the order
        /// category, watchlist, then history, so if more than one is set, the first one wins.
        /// </summary>
        private bool _isCategorySelected;
        private bool _isUserSelectionSelected;
        private bool _isHistorySelected;

        /// <summary>
        /// Besides being shown, this text is mapped back to an AStockCategory by GetAStockCategory,
        /// which compares it with each value's Description. A-share paging only works while it
        /// holds exactly one of those descriptions.
        /// </summary>
        private string _categoryName;

        /// <summary>
        /// Lists are usually swapped for a new collection, which raises PropertyChanged once. The
        /// A-share watchlist callback instead clears and refills its list, and paging appends to
        /// the category list.
        /// </summary>
        private ObservableCollection<INavigationContract> _obsCategoryContract;
        private ObservableCollection<INavigationContract> _obsUserSelectionContract;
        private ObservableCollection<INavigationContract> _obsHisContract;

        /// <summary>
        /// Backing fields for the selected items. The setters publish only on a real change, while
        /// some paths write these fields directly to highlight an item without publishing it.
        /// </summary>
        private INavigationContract _categorySelectedItem;
        private INavigationContract _userSelectionSelectedItem;
        /// <summary>
        /// Starts true, but the constructor sets it to false. While it is false, activation does
        /// not hook the A-share push handler.
        /// </summary>
        private bool _isCyneVioGeneral = true;
        private bool _isShowCategory = true;
        /// <summary>
        /// Chooses which watchlist GetObsUserSelectionContract loads. IsUserSelectionSelected sets
        /// one of these to true from the board of the shown contract.
        /// </summary>
        private bool _navigationUserSelectionFuture;
        private bool _navigationUserSelectionAStock;

        private INavigationContract _historySelectedItem;
        /// <summary>
        /// Allows only one next-page request at a time. It is set before the request and cleared in
        /// the callback, or right away when no request is sent.
        /// </summary>
        private bool _loadNextPage;

        #endregion

        /// <summary>
        /// Tag passed when subscribing and unsubscribing A-share quotes. OnQuoteSubscribedAStock
        /// drops any push whose ResponseType differs from it.
        /// </summary>
        public AStockPushMsgType ResponseType = AStockPushMsgType.TrendNavigation;

        #region Ctor

        /// <summary>
        /// The parent's IsActive drives every subscription and list load. The three lists start
        /// empty rather than null, so the push handlers and OnPreNextContractChanged can call
        /// FirstOrDefault and Any on them before anything has loaded.
        /// </summary>
        public TrendNavigationViewModel(ActivableViewModel parent)
        {
            this.uiService = ServiceManager.Instance.GetService<IUiService>();
            Parent = parent;
            _obsCategoryContract = new ObservableCollection<INavigationContract>();
            _obsUserSelectionContract = new ObservableCollection<INavigationContract>();
            _obsHisContract = new ObservableCollection<INavigationContract>();
            // Activation is the only trigger that loads the category list or switches to the
            // watchlist tab on its own; everything else waits for the user or for events.
            Parent.IsActiveChanged += Trend_IsActiveChanged;

            EventAggregator.Instance.GetEvent<UserSelectionResultEvent>().Subscribe(OnUserSelectionResultChanged);
            EventAggregator.Instance.GetEvent<PreNextContractChangedEvent>().Subscribe(OnPreNextContractChanged);

            // Set through the property so bindings see false. Because of this,
            // Trend_IsActiveChanged skips the A-share push hook unless something sets the flag
            // again.
            IsCyneVioGeneral = false;
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Reloads the watchlist when a watchlist change is broadcast with flag true. This happens
        /// only while the parent is active and the watchlist tab is selected; any other case is
        /// ignored.
        /// </summary>
        private void OnUserSelectionResultChanged(bool flag)
        {
            if (Parent.IsActive && IsUserSelectionSelected)
            {
                if (flag)
                {
                    // Picks the A-share or futures loader from NavigationUserSelectionAStock. The
                    // flag was set earlier by IsUserSelectionSelected.
                    GetObsUserSelectionContract();
                }
            }
        }
        #endregion

        public bool IsCyneVioGeneral
        {
            get { return _isCyneVioGeneral; }
            set 
            { 
                _isCyneVioGeneral = value;
                AutoRaisePropertyChanged();
            }
        }

        /// <summary>
        /// 是否显示分类栏
        /// </summary>
        public bool IsShowCategory
        {
            get { return _isShowCategory; }
            set 
            { 
                _isShowCategory = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 行情分类是否被选中
        /// </summary>
        public bool IsCategorySelected
        {
            get { return _isCategorySelected; }
            set 
            { 
                _isCategorySelected = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 用户自选是否被选中
        /// </summary>
        public bool IsUserSelectionSelected
        {
            get { return _isUserSelectionSelected; }
            set 
            { 
                _isUserSelectionSelected = value;
                // Turning on the watchlist picks futures or stock watchlists by the board of the
                // shown contract; those setters start the fetch, and the other flag is turned off.
                // With no contract shown yet, neither is picked.
                if (value)
                {
                    // The flag being switched off is set false first. Setting a flag to false only
                    // stores it, while setting one to true starts a fetch every time, even if it
                    // was already true, so selecting the tab again refetches the list.
                    TrendViewModel vm = Parent as TrendViewModel;
                    if (vm != null && vm.CurrentContract != null)
                    {
                        if (vm.CurrentContract.BoardCategory == BoardCategory.Future)
                        {
                            NavigationUserSelectionAStock = false;
                            NavigationUserSelectionFutrue = true;
                        }
                        else if (vm.CurrentContract.BoardCategory == BoardCategory.AStock)
                        {
                            NavigationUserSelectionFutrue = false;
                            NavigationUserSelectionAStock = true;
                        }
                    }
                }
                // Raised right after the fetch starts. The fetch callbacks are queued through
                // Dispatcher.BeginInvoke, so the list arrives later than this notification.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 最近浏览是否被选中
        /// </summary>
        public bool IsHistorySelected
        {
            get { return _isHistorySelected; }
            set 
            { 
                _isHistorySelected = value;
                // The history list is rebuilt from UserCommon.DicHisContract each time the tab is
                // turned on, even if it was already on. Turning it off leaves the list as it is.
                if (value)
                {
                    GetObsHistoryContract();
                }
                RaisePropertyChanged();
            }
        }

        #region Query Field

        //universal subscribes / unscribes
        private void Trend_IsActiveChanged(object sender, EventArgs e)
        {
            // Activation adds the push handlers, and the else branch removes the same ones, so
            // pushes stop reaching these lists while the trend view is inactive.
            if (Parent.IsActive)
            {
                PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
                if (IsCyneVioGeneral)
                {
                    AStockPushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribedAStock;
                }

                // The last-used quotations tab is found by comparing the static LastTimeCommmand,
                // by reference, with the tab commands of the top view's QuotationsViewModel. If
                // the top DataContext is some other type, no list is loaded.
                QuotationsViewModel vm = uiService.Top.DataContext as QuotationsViewModel;
                if (vm != null)
                {
                    if (ReferenceEquals(QuotationsViewModel.LastTimeCommmand, vm.UserSelectionTabCommand))
                    {
                        // Coming from the watchlist tab hides the category bar and selects the
                        // watchlist. That setter starts the asynchronous watchlist fetch.
                        IsShowCategory = false;
                        IsUserSelectionSelected = true;
                    }
                    else
                    {
                        // Otherwise the category tab is selected and filled straight away from
                        // data already held by the quotations page.
                        IsShowCategory = true;
                        IsCategorySelected = true;
                        GetObsCategoryContract(vm);
                    }
                }
            }
            else
            {
                //should be deactivated
                PushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
                if (IsCyneVioGeneral)
                {
                    AStockPushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribedAStock;
                }

            }
        }

        #region Get Category Contracts Method
        /// <summary>
        /// Builds the category list from the quotations page, then highlights the shown contract.
        /// If the last tab is neither the futures tab nor the stocks tab, the list keeps its old
        /// contents, but the highlight is still attempted on it.
        /// </summary>
        private void GetObsCategoryContract(QuotationsViewModel vm)
        {
            if (uiService == null)
            {
                return;
            }

            if (vm != null)
            {
                TrendViewModel trend = Parent as TrendViewModel;
                // When the shown contract's board differs from the tab's board (an A-share
                // contract under the futures tab, or the reverse), the list for the contract's
                // board is built instead, so navigation stays on the same market.
                if (ReferenceEquals(vm.FuturesTabCommand, QuotationsViewModel.LastTimeCommmand))
                {
                    //在交易所列表里
                    if (trend != null && trend.CurrentContract != null && trend.CurrentContract.BoardCategory != BoardCategory.Future)
                    {
                        AStockCategorySelected(vm, trend.CurrentContract); //解决期货tab下A股行情场景下，导航出现期货行情错误场景
                    }
                    else
                    {
                        FutureCategorySelected(vm);
                    }
                }
                else if (ReferenceEquals(vm.StocksTabCommand, QuotationsViewModel.LastTimeCommmand))
                {
                    //在A股分类列表里
                    if (trend != null && trend.CurrentContract != null && trend.CurrentContract.BoardCategory != BoardCategory.AStock)
                    {
                        FutureCategorySelected(vm);//解决A股tab下期货行情场景下，导航出现A股行情错误场景
                    }
                    else
                    {
                        // With no current contract, AStockCategorySelected lists the current category.
                        AStockCategorySelected(vm, trend.CurrentContract);
                    }
                }

                // Going through CategorySelectedItem means a new match is also published as a
                // selection event. If there is no match, FirstOrDefault gives null, and the setter
                // keeps the previous item.
                if (ObsCategoryContract != null && ObsCategoryContract.Count > 0)
                {
                    if (trend != null && trend.CurrentContract != null)
                    {
                        int contractId = trend.CurrentContract.ContractId;
                        CategorySelectedItem = ObsCategoryContract.FirstOrDefault(x => x.ContractId == contractId);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the category list from the futures quotations page. When CurrentExchangeTab is -1,
        /// neither CategoryName nor the list changes.
        /// </summary>
        private void FutureCategorySelected(QuotationsViewModel vm)
        {
            ObservableCollection<ContractInfoModel> datas = null;
            int currentTab = FuturesQuotationsViewModel.CurrentExchangeTab;
            if (currentTab != -1)
            {
                // Tab 50 takes its rows from SynthesisViewModel.MainViewModel.ObsData and is
                // renumbered to 11 before its name is looked up. Every other tab uses
                // CurrentDisplayQuotationList.
                if (currentTab == 50)
                {
                    currentTab = 11;
                    datas = vm.FuturesQuotationViewModel.SynthesisViewModel.MainViewModel.ObsData;
                }
                else
                {
                    datas = vm.FuturesQuotationViewModel.CurrentDisplayQuotationList;
                }
                // For tab 0, the name is the Description of the RadioButtonCommand stored under
                // tab, then industry category, in FuturesTabItemsContainer. If either key is
                // missing, CategoryName keeps its previous text. Other tabs take the ExchangeTabs
                // description.
                if (currentTab == 0)
                {
                    //展示自定义板块
                    int category = FuturesQuotationsViewModel.CurrentIndustryCategory;
                    var dic = vm.FuturesQuotationViewModel.FuturesTabItemsContainer;
                    if (dic.ContainsKey(currentTab) && dic[currentTab].ContainsKey(category))
                    {
                        RadioButtonCommand command = dic[currentTab][category];
                        CategoryName = command.Description;
                    }
                }
                else
                {
                    //展示交易所
                    CategoryName = ((ExchangeTabs)currentTab).Description();
                }
            }

            // Each row is converted through GetNavigationContractFromFuture into a fresh
            // collection. The property is assigned once at the end, so the view gets a single
            // change.
            if (datas != null)
            {
                ObservableCollection<INavigationContract> newDatas = new ObservableCollection<INavigationContract>();
                long[] ids = new long[datas.Count];
                for (int i = 0; i < datas.Count; i++)
                {
                    ContractInfoModel item = datas[i];
                    ids[i] = item.ContractId;
                    NavigationContract navData = UserCommon.GetNavigationContractFromFuture(item);
                    newDatas.Add(navData);
                }
                ObsCategoryContract = newDatas;
            }
        }

        /// <summary>
        /// Fills the A-share category list. It looks for the first TabDatas key whose rows contain
        /// the shown contract, matched by board and id. If one is found, that key names the
        /// category and supplies the rows; if none is found, the current category and ObsAStock are
        /// used.
        /// </summary>
        private void AStockCategorySelected(QuotationsViewModel vm, IContent content)
        {
            // A null content makes this predicate false for every key, so the fallback branch
            // runs.
            Func<int, bool> predicateResult = x => content != null && vm.AStockQuotationViewModel.TabDatas.ContainsKey(x) && vm.AStockQuotationViewModel.TabDatas[x].Any(y => y.BoardCategory == content.BoardCategory && y.ContractId == content.ContractId);
            ObservableCollection<INavigationContract> collection = new ObservableCollection<INavigationContract>();
            if (vm.AStockQuotationViewModel.TabDatas.Keys.Any(predicateResult))
            {
                int category = vm.AStockQuotationViewModel.TabDatas.Keys.First(predicateResult);
                ObservableCollection<AStockEntity> datas = vm.AStockQuotationViewModel.TabDatas[category];
                CategoryName = ((AStockCategory)category).Description();
                foreach (var data in datas)
                {
                    var entity = data;
                    // OldLastPrice is NowV parsed after stripping leading signs, for example
                    // "+12.34" gives 12.34 and "-5" gives 5. Text that does not parse gives 0.
                    // LastPrice keeps the raw NowV text.
                    NavigationContract item = new NavigationContract(entity.ContractId, entity.BoardCategory)
                    {
                        ContractName = entity.ContractName,
                        Symbol = entity.Symbol,
                        ContractType = entity.IsIndex ? ContractTypeEnum.Index : ContractTypeEnum.Stock,
                        LastPrice = entity.NowV,
                        OldLastPrice = double.TryParse(entity.NowV.TrimStart('+', '-'), out var last) ? last : 0,
                        UpDownRate = entity.UpDownRate
                    };
                    collection.Add(item);
                }
            }
            else
            {
                //通过这种方式可以在Tab切换过程中快速响应导航栏数据
                CategoryName = AStockQuotationsViewModel.CurrentCategory.Description();

                // Fallback rows come from the stock list shown on the A-share page, converted the
                // same way as in the branch above.
                var datas = vm.AStockQuotationViewModel.ObsAStock;
                for (var i = 0; i < datas.Count; i++)
                {
                    var entity = datas[i];
                    NavigationContract item = new NavigationContract(entity.ContractId, entity.BoardCategory)
                    {
                        ContractName = entity.ContractName,
                        Symbol = entity.Symbol,
                        ContractType = entity.IsIndex ? ContractTypeEnum.Index : ContractTypeEnum.Stock,
                        LastPrice = entity.NowV,
                        OldLastPrice = double.TryParse(entity.NowV.TrimStart('+', '-'), out var last) ? last : 0,
                        UpDownRate = entity.UpDownRate
                    };
                    collection.Add(item);
                }
            }
            // Assigned on both branches, so the list is always replaced, and it ends up empty when
            // the source has no rows.
            ObsCategoryContract = collection;
        }
        #endregion

        #region Poll push

        /// <summary>
        /// 订阅指定合约
        /// 实时行情推送
        /// </summary>
        public void SubscribeManager(BoardCategory category, bool subscribe, params long[] ids)
        {
            //unscribe every single contract
            if (category == BoardCategory.Future)
            {
                //期货
                PushQuoteSubscriber.Unsubscribe(uiService.LoginToken, PageID.News_JinshiCategory, ids);
                // Unsubscribe always runs first for the same ids, so subscribe=false only cancels,
                // and true re-registers. Futures use the login token and
                // PageID.News_JinshiCategory, the page id that OnQuoteSubscribed filters on.
                if (subscribe)
                {
                    PushQuoteSubscriber.Subscribe(uiService.LoginToken, PageID.News_JinshiCategory, ids);
                }
            }
            else
            {
                // A-share subscriptions are tagged with ResponseType, which
                // OnQuoteSubscribedAStock checks on every push.
                AStockPushQuoteSubscriber.Unsubscribe(ResponseType, ids);
                if (subscribe)
                {
                    AStockPushQuoteSubscriber.Subscribe(ResponseType, ids);
                }
            }
        }
        #endregion

        #region User Selection && History Contracts

        //提取用户自选合约
        private void GetObsUserSelectionContract()
        {
            // Both loaders answer through callbacks that queue their work onto the UI dispatcher
            // before touching the bound lists.
            if (NavigationUserSelectionAStock)
            {
                UserCommon.GetUserAstockNavigationSelectionContracts(OnGetUserAStockSelectionBack);
            }
            else
            {
                UserCommon.GetUserSelectionContracts(OnGetUserSelectionContractsBack);
            }
        }
        /// <summary>
        /// A-share watchlist callback. On error it shows ErrorInfo and leaves the list untouched.
        /// Otherwise it refills the existing collection, subscribes every returned id for A-share
        /// pushes, and highlights the shown contract.
        /// </summary>
        private void OnGetUserAStockSelectionBack(AStockUserNavigationSelectionModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                if (model.ErrorNo != 0)
                {
                    uiService.ShowEx("OnGetUserAStockSelectionBack():" + model.ErrorInfo);
                    return;
                }
                ObsUserSelectionContract.Clear();
                ObsUserSelectionContract.AddRange(model.Data);
                if (ObsUserSelectionContract != null && ObsUserSelectionContract.Count > 0)
                {
                    // Each ContractId is cast to long because Subscribe takes a long array.
                    var tempContracts = model.Data.Select(stock => stock.ContractId).Select(dummy => (long)dummy).ToList();
                    AStockPushQuoteSubscriber.Subscribe(ResponseType, tempContracts.ToArray());
                    TrendViewModel trend = Parent as TrendViewModel;
                    if (trend != null)
                    {
                        // The entry is highlighted only when the shown contract is an A-share one.
                        // A new match goes through the setter and is therefore published.
                        if (trend.CurrentContract.BoardCategory == BoardCategory.AStock)
                        {
                            int contractId = trend.GetCurrentContractId();
                            UserSelectionSelectedItem = ObsUserSelectionContract.FirstOrDefault(x => x.ContractId == contractId);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Futures watchlist callback. On error it shows ErrorInfo. Otherwise each row is converted
        /// and the list replaced, and the shown contract is highlighted only when it is a futures
        /// contract. This path sends no subscription of its own.
        /// </summary>
        private void OnGetUserSelectionContractsBack(UserSelectionListModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                if (model.ErrorNo != 0)
                {
                    uiService.ShowEx(model.ErrorInfo);
                    return;
                }
                ObservableCollection<UserSelectionContract> collection = model.ContractInfoCollection;
                ObservableCollection<INavigationContract> newDatas = new ObservableCollection<INavigationContract>();
                long[] ids = new long[collection.Count];
                for (int i = 0; i < collection.Count; i++)
                {
                    UserSelectionContract item = collection[i];
                    ids[i] = item.ContractId;
                    NavigationContract navData = UserCommon.GetNavigationContractFromFuture(item);
                    newDatas.Add(navData);
                }
                ObsUserSelectionContract = newDatas;
                if (ObsUserSelectionContract != null && ObsUserSelectionContract.Count > 0)
                {
                    TrendViewModel trend = Parent as TrendViewModel;
                    if (trend != null && trend.CurrentContract.BoardCategory == BoardCategory.Future)
                    {
                        int contractId = trend.GetCurrentContractId();
                        UserSelectionSelectedItem = ObsUserSelectionContract.FirstOrDefault(x => x.ContractId == contractId);
                    }
                }
            }));
        }

        /// <summary>
        /// 提取最近浏览合约
        /// </summary>
        public  void GetObsHistoryContract()
        {
            // Takes a snapshot of DicHisContract and reverses it, so for example A, B, C in
            // enumeration order are listed as C, B, A.
            List<NavigationContract> temps = UserCommon.DicHisContract.ToList();
            temps.Reverse(0, temps.Count);
            ObservableCollection<INavigationContract> tempContracts = new ObservableCollection<INavigationContract>();
            long[] ids = new long[temps.Count];
            int i = 0;
            foreach (NavigationContract item in temps)
            {
                ids[i] = item.ContractId;
                tempContracts.Add(item);
            }
            ObsHisContract = tempContracts;
            if (ObsHisContract != null && ObsHisContract.Count > 0)
            {
                TrendViewModel trend = Parent as TrendViewModel;
                if (trend != null && trend.CurrentContract != null)
                {
                    IContent contract = trend.CurrentContract;
                    // Writes the field and raises the notification directly instead of using the
                    // setter, so highlighting the shown contract publishes no selection event.
                    _historySelectedItem = ObsHisContract.FirstOrDefault(x => x.ContractId == contract.ContractId && x.BoardCategory == contract.BoardCategory);
                    RaisePropertyChanged(() => HistorySelectedItem);
                }
            }
        }

        #endregion       
        #endregion

        #region Quote Field
        //小清新数据推送--统一方法
        private void OnQuoteSubscribedAStock(IAStockMsg obj)
        {
            // Drops anything that is not an AStockDetailMsg, has an empty Symbol, or carries a
            // different ResponseType. Entries are matched by symbol and by market through
            // IsAStockContract.
            AStockDetailMsg hq = obj as AStockDetailMsg;

            if (hq == null || string.IsNullOrEmpty(hq.Symbol) || hq.ResponseType != ResponseType) return;

            Func<INavigationContract, bool> func = x => hq.Symbol == x.Symbol && UserCommon.IsAStockContract(x,hq.Market);
            INavigationContract info;
            // Only the list of the tab whose flag is set is searched. History is the default when
            // neither the category flag nor the watchlist flag is set.
            if (IsCategorySelected)
            {
                info = ObsCategoryContract.FirstOrDefault(func);
            }
            else if (IsUserSelectionSelected)
            {
                info = ObsUserSelectionContract.FirstOrDefault(func);
            }
            else
            {
                info = ObsHisContract.FirstOrDefault(func);
            }

            if (info != null)
            {
                // Only the first matching entry is updated; duplicates of the same contract keep
                // their old values.
                info.LastPrice = hq.LastPx;
                info.UpDownRate = hq.UpdownRate;
            }
        }

        //期货行情推送
        private void OnQuoteSubscribed(IMsg obj)
        {
            var msg = obj as IQuoteMsg;
            // A futures push must be an IQuoteMsg with the page id used in SubscribeManager, and
            // also a NavitagionQuoteMsg. It is matched by ContractId on the Future board only.
            if (msg == null || msg.PageID != PageID.News_JinshiCategory) return;

            if (obj is NavitagionQuoteMsg hq)
            {
                // An A-share entry with the same id is never hit, because the board must be
                // Future.
                Func<INavigationContract, bool> func = x => x.ContractId == hq.ContractId && x.BoardCategory == BoardCategory.Future;
                INavigationContract contract;
                if (IsCategorySelected)
                {
                    contract = ObsCategoryContract.FirstOrDefault(func);
                }
                else if (IsUserSelectionSelected)
                {
                    contract = ObsUserSelectionContract.FirstOrDefault(func);
                }
                else
                {
                    contract = ObsHisContract.FirstOrDefault(func);
                }

                if (contract != null)
                {
                    contract.LastPrice = hq.LastPx;
                    contract.UpDownRate = hq.UpdownRate;
                }
            }
        }
        #endregion

        #region Bind Property
        /// <summary>
        /// 分类缓存类别
        /// </summary>
        public string CategoryName
        {
            get { return _categoryName; }
            set
            {
                _categoryName = value;
                RaisePropertyChanged(() => CategoryName);
            }
        }

        /// <summary>
        /// 板块分类合约
        /// </summary>
        public ObservableCollection<INavigationContract> ObsCategoryContract
        {
            get { return _obsCategoryContract; }
            set
            {
                _obsCategoryContract = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 用户自选合约
        /// </summary>
        public ObservableCollection<INavigationContract> ObsUserSelectionContract
        {
            get { return _obsUserSelectionContract; }
            set
            {
                _obsUserSelectionContract = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 最近浏览合约
        /// </summary>
        public ObservableCollection<INavigationContract> ObsHisContract
        {
            get { return _obsHisContract; }
            set
            {
                _obsHisContract = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 板块分类合约，选中项
        /// </summary>
        public INavigationContract CategorySelectedItem
        {
            get { return _categorySelectedItem; }
            set
            {
                // Null and the current item are ignored: nothing is stored or published.
                // PropertyChanged is still raised, so a binding that tried to clear the selection
                // reads back the kept item.
                if (value != null && value != _categorySelectedItem)
                {
                    _categorySelectedItem = value;
                    PublishContract(value);
                }
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 用户自选合约，选中项
        /// </summary>
        public INavigationContract UserSelectionSelectedItem
        {
            get { return _userSelectionSelectedItem; }
            set 
            {
                // Same rule for the watchlist: only a new, non-null item is stored and published.
                if (value != null && value != _userSelectionSelectedItem)
                {
                    _userSelectionSelectedItem = value;
                    PublishContract(value);
                }
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// 是否导航期货自选合约
        /// </summary>
        public bool NavigationUserSelectionFutrue
        {
            get { return _navigationUserSelectionFuture; }
            set
            {
                // Setting true starts a futures watchlist fetch every time, even when it was
                // already true. Setting false only stores the value.
                _navigationUserSelectionFuture = value;
                if (value)
                {
                    UserCommon.GetUserSelectionContracts(OnGetUserSelectionContractsBack);
                }
                RaisePropertyChanged(() => NavigationUserSelectionFutrue);
            }
        }

        public bool NavigationUserSelectionAStock
        {
            get { return _navigationUserSelectionAStock; }
            set
            {
                // Setting true starts an A-share watchlist fetch every time; setting false only
                // stores the value.
                _navigationUserSelectionAStock = value;
                if (value)
                {
                    UserCommon.GetUserAstockNavigationSelectionContracts(OnGetUserAStockSelectionBack);
                }
                RaisePropertyChanged(() => NavigationUserSelectionAStock);
            }
        }
        /// <summary>
        /// 最近浏览合约，选中项
        /// </summary>
        public INavigationContract HistorySelectedItem
        {
            get { return _historySelectedItem; }
            set 
            {
                // Same rule for history: only a new, non-null item is stored and published.
                if (value != null && value != _historySelectedItem)
                {
                    _historySelectedItem = value;
                    PublishContract(value);
                }
                RaisePropertyChanged();
            }
        }
        #endregion

        #region M31导航更新走势
        /// <summary>
        /// Lets another view move the category highlight without publishing. There is no null or
        /// equality check here, so passing null clears the highlight.
        /// </summary>
        public void SetSelectItemFromExternal(INavigationContract contract)
        {
            _categorySelectedItem = contract;
            RaisePropertyChanged(() => CategorySelectedItem);
        }
        #endregion

        #region Common Method
        /// <summary>
        /// Called by the three selected-item setters when their item changes. Listeners of
        /// TrendNavigationContractSelectChangedEvent receive the contract.
        /// </summary>
        private void PublishContract(INavigationContract contract)
        {
            if (contract != null)
            {
                EventAggregator.Instance.GetEvent<TrendNavigationContractSelectChangedEvent>().Publish(contract);
            }
        }
        /// <summary>
        /// Moves the highlight to the previous or next contract, matched by id and board, in the
        /// active tab's list. The category tab also needs IsShowCategory here, and history needs
        /// its own flag. With no match nothing changes; a match goes through the setter and so is
        /// published too.
        /// </summary>
        private void OnPreNextContractChanged(IContent info)
        {
            if (info == null) return;
            Func<INavigationContract, bool> func = x => x.ContractId == info.ContractId && x.BoardCategory == info.BoardCategory;
            if (IsShowCategory && IsCategorySelected)
            {
                if (ObsCategoryContract.Any(func)) { CategorySelectedItem = ObsCategoryContract.FirstOrDefault(func); }
            }
            else if (IsUserSelectionSelected)
            {
                if (ObsUserSelectionContract.Any(func)) { UserSelectionSelectedItem = ObsUserSelectionContract.FirstOrDefault(func); }
            }
            else if (IsHistorySelected)
            {
                if (ObsHisContract.Any(func)) { HistorySelectedItem = ObsHisContract.FirstOrDefault(func); }
            }
        }
        #endregion

        /// <summary>
        /// 按指定情况提取数据
        /// </summary>
        public void LoadAStockDataNextPage()
        {
            // Requests the next 50 A-share rows after the last listed ContractId. This only
            // happens while the category tab is visible and selected, the list is non-empty, and
            // CategoryName maps to a category above 0; otherwise the flag is released at once.
            if (!_loadNextPage)
            {
                _loadNextPage = true;
                int category = GetAStockCategory();
                if (IsShowCategory && IsCategorySelected && category > 0 && ObsCategoryContract != null && ObsCategoryContract.Count > 0)
                {
                    AStockApi.GetStocksByCategory(category, OnGetStocksBackNextPage, ObsCategoryContract.Last().ContractId, 50);
                }
                else
                {
                    _loadNextPage = false;
                }
            }
        }

        private int GetAStockCategory()
        {
            // Linear scan of AStockCategory values, where the first Description equal to
            // CategoryName wins. A futures exchange name matches none of them and gives -1.
            var temps = Enum.GetValues(typeof(AStockCategory));
            foreach (AStockCategory temp in temps)
            {
                if (temp.Description().Equals(CategoryName))
                {
                    return (int)temp;
                }
            }
            return -1;
        }

        /// <summary>
        /// Paging callback. Rows are appended at background dispatcher priority only if the
        /// category tab is still visible and selected. Errors are logged, and the paging flag is
        /// cleared in every case.
        /// </summary>
        private void OnGetStocksBackNextPage(AStockEntityModel model)
        {
            if (model.ErrorNo == 0)
            {
                if (IsShowCategory && IsCategorySelected)
                {
                    ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(delegate
                    {
                        double last;
                        // Rows are converted as in AStockCategorySelected and appended to the
                        // existing list, so the current selection and the earlier rows stay in
                        // place.
                        ObsCategoryContract.AddRange(model.Data.Select(x => new NavigationContract(x.ContractId, x.BoardCategory)
                        {
                            ContractName = x.ContractName,
                            Symbol = x.Symbol,
                            ContractType = x.IsIndex ? ContractTypeEnum.Index : ContractTypeEnum.Stock,
                            LastPrice = x.NowV,
                            OldLastPrice = (double.TryParse(x.NowV.TrimStart('+', '-'), out last)) ? last : 0,
                            UpDownRate = x.UpDownRate
                        }));
                    }));
                }
            }
            else
            {
                Logger.WriteLineError("TrendNavigationViewModel.OnGetStocksBackNextPage():" + model.ErrorInfo);
            }
            _loadNextPage = false;
        }
    }
}
