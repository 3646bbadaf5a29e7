/*
 * Drives the quotation area's tab strip and its trade menu. The constructor builds a radio command
 * for each tab and a plain command for each trade-menu entry, creates one child view model per
 * tab, and records which child each tab command activates. When a tab handler runs, UpdateAcitved
 * sets IsActive so that only the child mapped to the checked command is active. OnIsActiveChanged
 * picks a default child when this view becomes active and switches three children off when it
 * leaves. Most trade-menu handlers check for a real-trade login, open a popup through UserCommon,
 * and then close the menu. The header icon, account and company name follow the login results
 * delivered by TradeLoginResultEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.SQLiteMap;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events.CustomEventAgrs;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Utilities;
using System.Windows;
using ElviLor.Core;
using ElviLor.Infrastructure.Events;
using ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.Base;
using ElviLor.Presentation.ViewModels.Trade.ConditionOrder;
using ElviLor.Presentation.ViewModels.Trade.Done;
using ElviLor.Presentation.ViewModels.Trade.Entrust;
using ElviLor.Presentation.ViewModels.Trade.StopOrder;
using ElviLor.Presentation.ViewModels.Trade.TradeMenu;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews
{
    /// <summary>
    /// Owns the tab children and the trade-menu commands for the quotations view, and raises
    /// property changes for everything the view binds to.
    /// </summary>
    public class QuotationsViewModel: ActivableViewModel
    {
        /// <summary>
        /// Assigned once in the constructor. Each child view model receives this instance, not
        /// Parent, as its owner.
        /// </summary>
        public MainWindowLayoutRootViewModel Parent { get; set; }
        /// <summary>
        /// Static, so every instance shares it. Only the futures, stocks and user-selection
        /// handlers write it; the other tabs leave the last of those three in place.
        /// </summary>
        public static UnDoRadioCommand LastTimeCommmand;
        private FuturesQuotationsViewModel _futuresQuotationViewModel;
        private AStockQuotationsViewModel _aStockQuotationViewModel;
        private bool _industryCategoryChecked;
        private LiveTabViewModel _liveTabViewModel;
        private NewsTabViewModel _newsTabViewModel;
        private GroupTabViewModel _groupTabViewModel;
        private bool _isTradeLogin;
        private UserSelectionTabViewModel _userSelectionTabViewModel;
        private TrendViewModel _trendViewModle;
        /// <summary>
        /// Icon source for the header. It holds the default icon until a login result replaces it,
        /// and it goes back to the default on logout.
        /// </summary>
        private string _companyHead;
        private bool _isOpenTradeMenu;
        private string _strAccount;
        private string _companyName;
        /// <summary>
        /// Filled only in the constructor and never changed afterwards. Keys are the tab command
        /// instances and values are the child view models they activate.
        /// </summary>
        private readonly Dictionary<ICommand, ActivableViewModel> _tabCommandViewModelMaps = new Dictionary<ICommand, ActivableViewModel>();
        /// <summary>
        /// Starts true. No code in this class changes it, so only outside code can hide the bound
        /// element.
        /// </summary>
        private bool _tradeLogIsShow = true;

        public string CompanHead
        {
            get { return _companyHead; }
            set
            {
                _companyHead = value;
                RaisePropertyChanged(() => CompanHead);
            }
        }

        /// <summary>
        /// Setting IsOpenTradeMenu to false raises PropertyChanged, which closes the bound menu
        /// popup. Most trade-menu handlers call this as their last step.
        /// </summary>
        public void CloseTradeMenuPop()
        {
            IsOpenTradeMenu = false;
        }


        /// <summary>
        /// The order of steps matters. The commands must exist before SetVisible and the map fill
        /// touch them. The child view models must be created before the map is filled, because the
        /// map reads the properties that return those fields. If the children came later, the map
        /// would hold nulls and UpdateAcitved would throw when it sets IsActive.
        /// </summary>
        public QuotationsViewModel(MainWindowLayoutRootViewModel parent)
        {
            Parent = parent;
            FuturesTabCommand = new UnDoRadioCommand(ActiveViewType.FuturesQuotations.ToString(), OnFuturesTabExcute, true);
            UserSelectionTabCommand = new UnDoRadioCommand(ActiveViewType.UserSelection.ToString(), OnUserSelectionTab, true);
            IndividualTabCommand = new UnDoRadioCommand(ActiveViewType.Individual.ToString(), OnIndividualTabCommand, true);
            LiveTabCommand = new UnDoRadioCommand(ActiveViewType.LivePage.ToString(), OnLiveTabExcute, true);
            // Unlike the other tabs, it is named with a literal string rather than an
            // ActiveViewType name, and its third argument is false. The constructor hides it again
            // below, after SetVisible has run.
            StocksTabCommand = new UnDoRadioCommand("沪深股票", OnStocksTabExcute, false);
            StrategyTabCommand = new UnDoRadioCommand(ActiveViewType.StrategyListPage.ToString(), OnStrategyTabCommand,
                true);
            NewsTabCommand = new UnDoRadioCommand(ActiveViewType.News.ToString(), OnNewTabExcute, true);
            GroupCommand = new UnDoRadioCommand(ActiveViewType.Group.ToString(), OnGroupExcute, true);

            AlterTradePwdCommand = new Command("修改交易密码", OnAlterTradePwdCommand);
            AlterFundPwdCommand = new Command("修改资金密码", OnAlterFundPwdCommand);
            BankTransferCommand = new Command("银期转账", OnBankTransferCommand);
            MarginMonitorCommand = new Command("保证金监控中心", OnMarginMonitorCommand);
            TradeLoginCommand = new Command("交易登录", OnTradeLoginCommand);
            TradeQuitLogin = new Command("退出交易登录", OnTradeQuitLogin);
            TradeCommand = new Command("交易菜单", OnTradeCommand);
            TradeMainCommand = new Command("交易主界面", OnTradeMainCommand);
            TradeLoginTimeOutCommand = new Command("交易登录有效时间", OnTradeLoginTimeOutCommand);
            EntrustSetCommand = new Command("委托设置", OnEntrustSetCommand);
            HisDoneCommand = new Command("历史成交", OnHisDoneCommand);
            HisEntrustCommand = new Command("历史委托", OnHisEntrustCommand);
            HisConOrderCommand = new Command("历史条件单", OnHisConOrderCommand);
            HisStopOrderCommand = new Command("历史止盈/损", OnHisStopOrderCommand);

            _userSelectionTabViewModel = new UserSelectionTabViewModel(this);
            _futuresQuotationViewModel = new FuturesQuotationsViewModel(this);
            _aStockQuotationViewModel = new AStockQuotationsViewModel(this);
            _trendViewModle = new TrendViewModel(this);
            _liveTabViewModel = new LiveTabViewModel(this);
            _newsTabViewModel = new NewsTabViewModel(this);
            _groupTabViewModel = new GroupTabViewModel(this);
            //模块选择按钮是否显示
            SetVisible();

            // Each tab command maps to the view model it activates; UpdateAcitved uses this map to
            // make exactly one mapped view model active. StrategyTabCommand is not in the map, so
            // selecting it deactivates nothing and activates nothing.
            _tabCommandViewModelMaps.Add(FuturesTabCommand, FuturesQuotationViewModel);
            _tabCommandViewModelMaps.Add(StocksTabCommand, AStockQuotationViewModel);
            _tabCommandViewModelMaps.Add(UserSelectionTabCommand, UserSelectionTabViewModel);
            _tabCommandViewModelMaps.Add(IndividualTabCommand, TrendViewModel);
            _tabCommandViewModelMaps.Add(LiveTabCommand, LiveTabViewModel);
            _tabCommandViewModelMaps.Add(NewsTabCommand, NewsTabViewModel);
            _tabCommandViewModelMaps.Add(GroupCommand, GroupTabViewModel);
            // OnTradeLoginResult is the only path in this class that updates IsTradeLogin,
            // StrAccount and CompanyName.
            EventAggregator.Instance.GetEvent<TradeLoginResultEvent>().Subscribe(OnTradeLoginResult);
            IsCyneVioFuture = false;
            IsCyneVioGeneral = false;
            // SetVisible does not touch this command, so it is hidden here. GroupCommand is hidden
            // inside SetVisible. LiveTabCommand and StrategyTabCommand get no visibility setting
            // from this class.
            StocksTabCommand.IsVisible = false;
            // 获得默认运营图标地址
            CompanHead = IconRepository.GetIconImage(IconEnum.ic_lendan);
        }
        #region 买卖约定界面中的保证金监控中心等按钮的响应事件

        /// <summary>
        /// The menu closes whether or not the real-trade check passes.
        /// </summary>
        private void OnBankTransferCommand(object obj)
        {
            if (UserCommon.IsLoginRealTrade())
            {
                DoBankTransfer();
            }
            CloseTradeMenuPop();
        }

        /// <summary>
        /// Queries bank information synchronously. A non-zero ErrorNo goes to DoTradeError, tagged
        /// with this method's name. Otherwise the whole response is passed to BankTransferViewModel
        /// and shown in a popup.
        /// </summary>
        private void DoBankTransfer()
        {
            // 执行查询
            var baseModel = CommunicationFactory.TradeBankInfo();
            // 判断是否失败
            if (baseModel.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(baseModel.ErrorNo, baseModel.ErrorInfo, "DoBankTransfer():");
            }
            else
            {
                var vm = new BankTransferViewModel(baseModel);
                UserCommon.CreatePopWindow(vm);
            }
        }
        /// <summary>
        /// Shares AlterPwdViewModel with the trade-password handler below. Only the PwdType
        /// argument differs, Fund here and Trade there.
        /// </summary>
        private void OnAlterFundPwdCommand(object obj)
        {
            if (UserCommon.IsLoginRealTrade())
            {
                var vm = new AlterPwdViewModel(PwdType.Fund);
                UserCommon.CreatePopWindow(vm);
            }
            CloseTradeMenuPop();
        }
        private void OnAlterTradePwdCommand(object obj)
        {
            if (UserCommon.IsLoginRealTrade())
            {
                var vm = new AlterPwdViewModel(PwdType.Trade);
                UserCommon.CreatePopWindow(vm);
            }
            CloseTradeMenuPop();
        }
        /// <summary>
        /// If the margin query returns an error, the method returns before CloseTradeMenuPop, so
        /// the menu stays open after the error is reported.
        /// </summary>
        private void OnMarginMonitorCommand(object obj)
        {
            if (UserCommon.IsLoginRealTrade())
            {
                var baseModel = CommunicationFactory.QueryMarginMonitor();
                if (baseModel.ErrorNo != 0)
                {
                    TradeErrorBaseModel.DoTradeError(baseModel.ErrorNo, baseModel.ErrorInfo, "BtnMarginMonitor_Click():");
                    return;
                }
                // Item1 of the response's Data2 is used as the page address for the web popup.
                UserCommon.CreatePopWebPageWindow("保证金监控中心", baseModel.Data2.Item1);
            }
            CloseTradeMenuPop();
        }

        /// <summary>
        /// Handles TradeLoginResultEvent. On a real-trade login, IsTradeLogin becomes true even
        /// when GetCurrentCompay returns null; in that case the icon, account and company name keep
        /// their old values. A virtual login takes its icon from VirLoginPageModel. On logout, only
        /// the icon and IsTradeLogin are reset, and StrAccount and CompanyName keep their last
        /// values.
        /// </summary>
        public void OnTradeLoginResult(bool isLogin)
        {
            if (isLogin)
            {                
                IsTradeLogin = true;
                if (TradeApi.IsRealTrade)
                {
                    CompanyInfo company = TradeApi.GetCurrentCompay();

                    if (company != null)
                    {
                        CompanHead = company.Icon;
                        StrAccount = TradeApi.TradeAccount.AccountID;
                        CompanyName = company.CompanyName;
                    }
                }
                else
                {
                    CompanHead = TradeApi.VirLoginPageModel.IconUrl;
                    StrAccount = TradeApi.VirtualTradeAccount.AccountID;
                    CompanyName = "模拟交易";
                }
                
            } else
            {
                CompanHead = IconRepository.GetIconImage(IconEnum.ic_lendan);
                IsTradeLogin = false;
            }
        }

        /// <summary>
        /// Toggles the menu: an open menu closes and a closed one opens.
        /// </summary>
        private void OnTradeCommand(object obj)
        {
            if (IsOpenTradeMenu)
            {
                IsOpenTradeMenu = false;
            }
            else
            {
                IsOpenTradeMenu = true;
            }
        }

        /// <summary>
        /// Unlike the other menu entries, this one opens the trade main window without checking for
        /// a real-trade login.
        /// </summary>
        private void OnTradeMainCommand(object obj)
        {
            TradeApi.ShowTradeMainWidow();
            CloseTradeMenuPop();
        }

        private void OnTradeLoginTimeOutCommand(object obj)
        {
            if (UserCommon.IsLoginRealTrade())
            {
                var vm = new LoginTimeOutViewModel();
                UserCommon.CreatePopWindow(vm);
            }
            CloseTradeMenuPop();
        }

        /// <summary>
        /// Does nothing if no IUiService is registered. If BeforeWindowShow returns false, the
        /// window is not shown and the menu stays open.
        /// </summary>
        private void OnTradeLoginCommand(object obj)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService != null)
            {
                // OnTradeQuitLogin looks up the window under the same TradeApi.tradeLoginName, so
                // both handlers reach the same login window.
                var window = uiService.CreateOrGetWindow(TradeApi.tradeLoginName, null);
                if (window.BeforeWindowShow())
                {
                    window.Show();
                    CloseTradeMenuPop();
                }
            }
        }

        /// <summary>
        /// Runs only while IsTradeLogin is true. It finds the login window, reads its DataContext
        /// as TradeLoginViewModel, and calls that view model's quit command. A real login is
        /// checked first, so VirQuitCommand runs only when HasLogin is false. Each cast failure or
        /// null service ends the method silently, and the menu is not closed here.
        /// </summary>
        private void OnTradeQuitLogin(object obj)
        {
            if (IsTradeLogin)
            {
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                if (uiService != null)
                {
                    var win = uiService.CreateOrGetWindow(TradeApi.tradeLoginName, null) as FrameworkElement;
                    if (win != null)
                    {
                        var viewModel = win.DataContext as TradeLoginViewModel;
                        if (viewModel != null)
                        {
                            if (viewModel.HasLogin)
                            {
                                viewModel.QuitCommand.Execute(null);
                            }
                            else if (viewModel.VirHasLogin)
                            {
                                viewModel.VirQuitCommand.Execute(null);
                            }
                        }
                    }
                }
            }
        }
        #endregion


       
        /// <summary>
        /// Tab commands. Each one is mapped in the constructor to its child view model, except
        /// StrategyTabCommand.
        /// </summary>
        public UnDoRadioCommand FuturesTabCommand { get; set; }
        public UnDoRadioCommand UserSelectionTabCommand { get; set; }
        public UnDoRadioCommand StocksTabCommand { get; set; }
        public UnDoRadioCommand IndividualTabCommand { get; set; }
        public UnDoRadioCommand LiveTabCommand { get; set; }
        public UnDoRadioCommand StrategyTabCommand { get; set; }
        public UnDoRadioCommand NewsTabCommand { get; set; }
        public UnDoRadioCommand GroupCommand { get; set; }

        /// <summary>
        /// Menu commands with public setters, unlike the private-set commands below, so outside
        /// code can replace them.
        /// </summary>
        public Command AlterTradePwdCommand { get; set; }
        public Command AlterFundPwdCommand { get; set; }
        public Command BankTransferCommand { get; set; }
        public Command MarginMonitorCommand { get; set; }

        public Command TradeLoginCommand { get; private set; }
        public Command TradeQuitLogin { get; private set; }

        public Command TradeCommand { get; private set; }

        public Command TradeMainCommand { get; private set; }

        public Command TradeLoginTimeOutCommand { get; private set; }

        public Command EntrustSetCommand { get; private set; }

        public Command HisDoneCommand { get; private set; }

        public Command HisEntrustCommand { get; private set; }

        public Command HisConOrderCommand { get; private set; }

        public Command HisStopOrderCommand { get; private set; }

        public Command StateMentCommand { get; private set; }

        /// <summary>
        /// 期货行情视图模型
        /// </summary>
        public FuturesQuotationsViewModel FuturesQuotationViewModel
        {
            get { return _futuresQuotationViewModel; }
            set
            {
                _futuresQuotationViewModel = value;
                RaisePropertyChanged(() => FuturesQuotationViewModel);
            }
        }
        /// <summary>
        /// 沪深股票行情视图模型
        /// </summary>
        public AStockQuotationsViewModel AStockQuotationViewModel
        {
            get { return _aStockQuotationViewModel; }
            set
            {
                _aStockQuotationViewModel = value;
                RaisePropertyChanged(() => AStockQuotationViewModel);
            }
        }

        /// <summary>
        /// 我的自选的视图模型
        /// </summary>
        public UserSelectionTabViewModel UserSelectionTabViewModel
        {
            get { return _userSelectionTabViewModel; }
            set
            {
                _userSelectionTabViewModel = value;
                RaisePropertyChanged(()=>UserSelectionTabViewModel);
            }
        }

        /// <summary>
        /// 个人的视图模型
        /// </summary>
        public TrendViewModel TrendViewModel
        {
            get { return _trendViewModle; }
            set
            {
                _trendViewModle = value;
                RaisePropertyChanged(() => TrendViewModel);
            }
        }
        public bool IndustryCategoryChecked
        {
            get { return _industryCategoryChecked; }
            set
            {
                _industryCategoryChecked = value;
                RaisePropertyChanged(() => IndustryCategoryChecked);
            }
        }

        public LiveTabViewModel LiveTabViewModel
        {
            get { return _liveTabViewModel; }
            set
            {
                _liveTabViewModel = value;
                RaisePropertyChanged(() => LiveTabViewModel);
            }
        }

        public NewsTabViewModel NewsTabViewModel
        {
            get { return _newsTabViewModel; }
            set
            {
                _newsTabViewModel = value;
                RaisePropertyChanged(()=>NewsTabViewModel);
            }
        }

        public GroupTabViewModel GroupTabViewModel
        {
            get { return _groupTabViewModel; }
            set
            {
                // Unlike the other child properties, this setter passes the field by reference to
                // RaisePropertyIfChanged instead of assigning it and raising unconditionally.
                RaisePropertyIfChanged(ref _groupTabViewModel, value, "GroupTabViewModel");
            }
        }
        /// <summary>
        /// Bound open state of the trade-menu popup. OnTradeCommand toggles it and
        /// CloseTradeMenuPop clears it.
        /// </summary>
        public bool IsOpenTradeMenu
        {
            get { return _isOpenTradeMenu; }
            set
            {
                _isOpenTradeMenu = value;
                RaisePropertyChanged(() => IsOpenTradeMenu);
            }
        }

        /// <summary>
        /// Besides driving bindings, this value gates OnTradeQuitLogin, which does nothing while it
        /// is false.
        /// </summary>
        public bool IsTradeLogin
        {
            get
            {
                return _isTradeLogin;
            }
            set
            {
                _isTradeLogin = value;
                RaisePropertyChanged(() => IsTradeLogin);
            }
        }

        public string StrAccount
        {
            get
            {
                return _strAccount;
            }
            set
            {
                _strAccount = value;
                RaisePropertyChanged(() => StrAccount);
            }
        }

        public string CompanyName
        {
            get
            {
                return _companyName;
            }
            set
            {
                _companyName = value;
                RaisePropertyChanged(() => CompanyName);
            }
        }

        public bool TradeLogIsShow
        {
            get
            {
                return _tradeLogIsShow;
            }
            set
            {
                _tradeLogIsShow = value;
                RaisePropertyChanged(() => TradeLogIsShow);
            }
        }

        /// <summary>
        /// Sets visibility only for the tabs listed here. StocksTabCommand is handled in the
        /// constructor, and Live and Strategy are left untouched.
        /// </summary>
        private void SetVisible()
        {
            FuturesTabCommand.IsVisible = true;
            UserSelectionTabCommand.IsVisible = true;
            IndividualTabCommand.IsVisible = true;
            NewsTabCommand.IsVisible = true;
            GroupCommand.IsVisible = false;
        }



        /// <summary>
        /// Does nothing when the command is unchecked or has no entry in the map. For a mapped,
        /// checked command, every mapped child is visited. For example, with LiveTabCommand
        /// checked, LiveTabViewModel gets IsActive true and the other six mapped children get
        /// false.
        /// </summary>
        private void UpdateAcitved(RadioButtonCommand currentRadioButtonCommand)
        {
            if (currentRadioButtonCommand.IsChecked)
            {
                if (_tabCommandViewModelMaps.ContainsKey(currentRadioButtonCommand))
                {
                    var modelToActive = _tabCommandViewModelMaps[currentRadioButtonCommand];
                    foreach (var item in _tabCommandViewModelMaps.Values)
                    {
                        item.IsActive = Equals(item, modelToActive);
                    }
                }
            }
        }

        /// <summary>
        /// StrategyTabCommand has no map entry, so UpdateAcitved leaves every child's IsActive as
        /// it was.
        /// </summary>
        private void OnStrategyTabCommand(object obj)
        {
            UpdateAcitved(StrategyTabCommand);
            StartOrEntHealthCheck(false);
        }
        /// <summary>
        /// Picks the account for the live-token request. If a live token is already stored and a
        /// current trade account exists, that account is used. Otherwise the first stored account
        /// is used. With no accounts at all, the live page just refreshes its URL from whatever is
        /// already stored. The service returned here is used without a null check.
        /// </summary>
        private void GetLiveToken()
        {
            var service = ServiceManager.Instance.GetService<IUiService>();
            var accounts = TradeAccountMap.GetAllAccount();
            if (!string.IsNullOrEmpty(service.LiveToken) && TradeApi.TradeAccount != null)
            {
                CommunicationFactory.GetLiveToken(service.LoginToken, OnGetLiveTokenCallBack, TradeApi.TradeAccount.AccountID, TradeApi.TradeAccount.BrokerType);
            }
            else if (accounts != null && accounts.Count > 0)
            {
                CommunicationFactory.GetLiveToken(service.LoginToken, OnGetLiveTokenCallBack, accounts.First().AccountID, accounts.First().BrokerType);
            }
            else
            {
                LiveTabViewModel.UpdateUrl();
            }
        }

        /// <summary>
        /// Only a response with ErrorNo 0 stores the token, type and agent ID on the UI service and
        /// refreshes the live URL. On failure nothing is stored and the URL is left as it was.
        /// </summary>
        private void OnGetLiveTokenCallBack(LiveLoginModel baseModel)
        {
            if (baseModel.ErrorNo == 0)
            {
                var service = ServiceManager.Instance.GetService<IUiService>();
                service.LiveToken = baseModel.LiveToken;
                service.LiveType = baseModel.LiveType;
                service.AgentID = baseModel.AgentID;
                LiveTabViewModel.UpdateUrl();
            }
        }

        /// <summary>
        /// Requests the token before activating the live child, so the URL refresh can follow the
        /// new token once the callback runs.
        /// </summary>
        private void OnLiveTabExcute(object obj)
        {
            GetLiveToken();
            UpdateAcitved(LiveTabCommand);
            StartOrEntHealthCheck(false);
        }
        //自选模块
        private void OnUserSelectionTab(object obj)
        {
            // Remembered in the shared static so outside code can tell which market tab was last
            // chosen.
            LastTimeCommmand = UserSelectionTabCommand;
            UpdateAcitved(UserSelectionTabCommand);
            StartOrEntHealthCheck(true);
        }
        /// <summary>
        /// 个人按钮
        /// </summary>
        /// <param name="obj"></param>
        public void OnIndividualTabCommand(object obj)
        {
            // Public, so it can be called without a click. It forces IsChecked to true because
            // UpdateAcitved ignores unchecked commands; without this, a direct call would leave
            // TrendViewModel inactive.
            if (!IndividualTabCommand.IsChecked)
            {
                IndividualTabCommand.IsChecked = true;
            }
            UpdateAcitved(IndividualTabCommand);
            StartOrEntHealthCheck(true);
        }
        /// <summary>
        /// 期货行情
        /// </summary>
        /// <param name="obj"></param>
        private void OnFuturesTabExcute(object obj)
        {
            // Also the default tab, chosen by Initialize.
            LastTimeCommmand = FuturesTabCommand;
            UpdateAcitved(FuturesTabCommand);
            StartOrEntHealthCheck(true);
        }
        private void OnStocksTabExcute(object obj)
        {
            LastTimeCommmand = StocksTabCommand;
            UpdateAcitved(StocksTabCommand);
            StartOrEntHealthCheck(true);
        }
        /// <summary>
        /// 新闻
        /// </summary>
        /// <param name="obj"></param>
        private void OnNewTabExcute(object obj)
        {
            UpdateAcitved(NewsTabCommand);
            StartOrEntHealthCheck(false);
        }

        /// <summary>
        /// 策略交流
        /// </summary>
        /// <param name="obj"></param>
        private void OnGroupExcute(object obj)
        {
            // The group URL is opened before the group child is activated.
            StartOrEntHealthCheck(false);
            GroupTabViewModel.OpenGroupUrl();
            UpdateAcitved(GroupCommand);
        }
        /// <summary>
        /// 初始化默认显示页面
        /// </summary>
        public void Initialize()
        {
            // IsChecked is set before Execute because the handler's UpdateAcitved call skips
            // unchecked commands, which would leave every child inactive.
            FuturesTabCommand.IsChecked = true;
            FuturesTabCommand.Execute(null);
        }
        /// <summary>
        ///     Called when [is active changed].
        /// </summary>
        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            // On activation, publishes the view-type change first, then checks the children.
            if (IsActive)
            {
                //此处是为了策略中创建合约跳转使用
                EventAggregator.Instance.GetEvent<CurrentViewActiveChangedEvent>().Publish(new CurrentActiveViewChangedArgs() { ViewType = ActiveViewType.QuotationsView });
                // Sets the futures child's flag directly, not through UpdateAcitved. Any other
                // child that is already active, such as the live child, keeps its flag.
                if (!FuturesQuotationViewModel.IsActive && !UserSelectionTabViewModel.IsActive)
                {
                    FuturesQuotationViewModel.IsActive = true;
                }
            }
            else
            {
                // Only these three children are switched off. The stock, live, news and group
                // children keep whatever IsActive they had.
                _futuresQuotationViewModel.IsActive = false;
                _userSelectionTabViewModel.IsActive = false;
                _trendViewModle.IsActive = false;
            }
        }

        /// <summary>
        /// Like the other history and setting handlers below, this one closes the menu only when
        /// the real-trade check passes. When the check fails, the menu stays open.
        /// </summary>
        private void OnHisStopOrderCommand(object obj)
        {
            if (UserCommon.IsLoginRealTrade())
            {
                HisBaseViewModel vm;
                vm = new StopOrderHasTriggerViewModel();
                UserCommon.CreatePopWindow(vm);
                CloseTradeMenuPop();
            }
        }

        private void OnHisConOrderCommand(object obj)
        {
            if (UserCommon.IsLoginRealTrade())
            {
                // Each call builds a new view model and popup window.
                var vm = new HisConOrderViewModel();
                UserCommon.CreatePopWindow(vm);
                CloseTradeMenuPop();
            }
        }

        private void OnHisEntrustCommand(object obj)
        {
            if (UserCommon.IsLoginRealTrade())
            {
                var vm = new HisEntrustViewModel();
                UserCommon.CreatePopWindow(vm);
                CloseTradeMenuPop();
            }

        }

        private void OnHisDoneCommand(object obj)
        {
            if (UserCommon.IsLoginRealTrade())
            {
                var vm = new HisDoneViewModel();
                UserCommon.CreatePopWindow(vm);
                CloseTradeMenuPop();
            }

        }

        private void OnEntrustSetCommand(object obj)
        {
            if (UserCommon.IsLoginRealTrade())
            {
                // Opens order configuration under the same login gate and menu-closing rule as the
                // history entries.
                var vm = new OrderConfigViewModel();
                UserCommon.CreatePopWindow(vm);
                CloseTradeMenuPop();
            }
        }

        private void StartOrEntHealthCheck(bool isStart)
        {
        }
        /// <summary>
        /// Plain auto-properties with no change notification. The constructor sets both to false,
        /// and no code in this class changes them afterwards.
        /// </summary>
        public bool IsCyneVioFuture { get; set; }
        public bool IsCyneVioGeneral { get; set; }
    }
}
