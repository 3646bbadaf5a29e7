/*
 * Drives the trade login window by offering company, counter and address choices, prefilling them
 * from the most recently saved account, and turning a login reply into the signed-in state.
 * Choosing a company clears the counters and queries them; the reply picks a counter, which pushes
 * its addresses into AddrSelectViewModel. Signing into the real or the simulated account first
 * logs the other one out. Server replies arrive through callbacks and are posted to the UI thread
 * before they change bound properties, while the follow-up registration runs on a thread pool
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.SQLiteMap;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Trade.TradeMenu;

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// 交易登录: the trade login window. The user picks a futures company (loaded at start-up into
    /// TradeApi.CompanysModel), one of its trade counters (queried per company) and an address of
    /// that counter (TradeAddrSelectViewModel), and signs in with the fund account and password,
    /// or opens the simulated account. A successful login opens the trade window, saves the
    /// account in TradeAccountMap (the password only when it is to be remembered) and publishes
    /// TradeLoginResultEvent(true); quitting publishes TradeLoginResultEvent(false).
    /// </summary>
    public class TradeLoginViewModel : ViewModel
    {
        /// <summary>
        /// Taken once from TradeApi.CompanysModel in the constructor, so a later reload of the
        /// companies is not seen here.
        /// </summary>
        private ObservableCollection<CompanyInfo> _obsCompany;
        private CompanyInfo _selectedCompany;
        /// <summary>
        /// Starts empty so the binding has a list before the first counter reply arrives.
        /// </summary>
        private ObservableCollection<TradeCounterEntity> _obsCounter = new ObservableCollection<TradeCounterEntity>();
        private TradeCounterEntity _selectedCounter;
        private string _accountId;
        private string _password;
        private bool _isRememberPwd;
        private string _errorInfo;
        /// <summary>
        /// HasLogin and VirHasLogin are never both true, because each login path clears the other
        /// flag before setting its own.
        /// </summary>
        private bool _hasLogin;
        private bool _virHasLogin;
        /// <summary>
        /// The most recently saved account, or null; it prefills the inputs and, while its company
        /// is chosen, its counter and address.
        /// </summary>
        private Account _savedAccount;
        /// <summary>
        /// The view model handed to the trade window by the last ShowTradeWindow; null before any
        /// login.
        /// </summary>
        private TradeViewModel _tradeViewModel;

        public TradeLoginViewModel()
        {
            // Must exist before SelectedCompany is set below, because that setter sets
            // SelectedCounter to null, which calls AddrSelectViewModel.SetAddrList.
            AddrSelectViewModel = new TradeAddrSelectViewModel();
            LoginCommand = new Command("交易登录", OnLoginCommand);
            QuitCommand = new Command("退出交易", OnQuitCommand);
            VirLoginCommand = new Command("模拟交易登录", OnVirLoginCommand);
            VirQuitCommand = new Command("退出模拟交易", OnVirQuitCommand);

            _obsCompany = new ObservableCollection<CompanyInfo>(TradeApi.CompanysModel.ComapyInfos);
            // The account saved last is filled in; its counter is chosen once the counters of its
            // company have arrived.
            _savedAccount = TradeAccountMap.GetFirstAccountByTime();
            if (_savedAccount != null)
            {
                AccountId = _savedAccount.AccountID;
                // RememberPwd is stored as 1 for true; any other value means not remembered, and
                // the password box is then left empty.
                IsRememberPwd = _savedAccount.RememberPwd == 1;
                Password = IsRememberPwd ? _savedAccount.PassWord : string.Empty;
                // Null when no company has the saved broker type, which falls through to the first
                // company below.
                SelectedCompany = ObsCompany.FirstOrDefault(x => x.BrokerType == _savedAccount.BrokerType);
            }
            if (SelectedCompany == null)
            {
                // With no saved account or no match the first company is taken; an empty list
                // leaves it null, and then no counter query runs.
                SelectedCompany = ObsCompany.FirstOrDefault();
            }
        }

        #region 属性
        /// <summary>
        /// 交易地址选择
        /// </summary>
        public TradeAddrSelectViewModel AddrSelectViewModel { get; private set; }

        public Command LoginCommand { get; set; }
        public Command QuitCommand { get; set; }
        public Command VirLoginCommand { get; set; }
        public Command VirQuitCommand { get; set; }

        /// <summary>
        /// 期货公司列表
        /// </summary>
        public ObservableCollection<CompanyInfo> ObsCompany
        {
            get { return _obsCompany; }
            set
            {
                _obsCompany = value;
                RaisePropertyChanged(() => ObsCompany);
            }
        }

        /// <summary>
        /// 选中的期货公司，选中后查询其交易柜台
        /// </summary>
        public CompanyInfo SelectedCompany
        {
            get { return _selectedCompany; }
            set
            {
                _selectedCompany = value;
                RaisePropertyChanged(() => SelectedCompany);
                // The previous company's counters and chosen counter are cleared before the query,
                // which also empties the address list, so nothing of the old company can be used
                // for login while the reply is pending.
                ObsCounter = new ObservableCollection<TradeCounterEntity>();
                SelectedCounter = null;
                if (value != null)
                {
                    // Asynchronous; OnQryCounterBack fills ObsCounter and picks the counter.
                    CommunicationFactory.QryCounter(value.BrokerType, OnQryCounterBack);
                }
            }
        }

        /// <summary>
        /// 交易柜台列表
        /// </summary>
        public ObservableCollection<TradeCounterEntity> ObsCounter
        {
            get { return _obsCounter; }
            set
            {
                _obsCounter = value;
                RaisePropertyChanged(() => ObsCounter);
            }
        }

        /// <summary>
        /// 选中的交易柜台，其交易地址进入地址选择
        /// </summary>
        public TradeCounterEntity SelectedCounter
        {
            get { return _selectedCounter; }
            set
            {
                _selectedCounter = value;
                RaisePropertyChanged(() => SelectedCounter);
                // A null counter gives SetAddrList an empty list, so CurrentAddr becomes null.
                AddrSelectViewModel.SetAddrList(value == null ? null : value.ApiList);
            }
        }

        /// <summary>
        /// 资金账号
        /// </summary>
        public string AccountId
        {
            get { return _accountId; }
            set
            {
                _accountId = value;
                RaisePropertyChanged(() => AccountId);
            }
        }

        /// <summary>
        /// 交易密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// 是否记住密码
        /// </summary>
        public bool IsRememberPwd
        {
            get { return _isRememberPwd; }
            set
            {
                _isRememberPwd = value;
                RaisePropertyChanged(() => IsRememberPwd);
            }
        }

        /// <summary>
        /// 错误提示
        /// </summary>
        public string ErrorInfo
        {
            get { return _errorInfo; }
            set
            {
                _errorInfo = value;
                RaisePropertyChanged(() => ErrorInfo);
            }
        }

        /// <summary>
        /// 实盘是否已登录
        /// </summary>
        public bool HasLogin
        {
            get { return _hasLogin; }
            set
            {
                _hasLogin = value;
                RaisePropertyChanged(() => HasLogin);
            }
        }

        /// <summary>
        /// 模拟盘是否已登录
        /// </summary>
        public bool VirHasLogin
        {
            get { return _virHasLogin; }
            set
            {
                _virHasLogin = value;
                RaisePropertyChanged(() => VirHasLogin);
            }
        }

        /// <summary>
        /// 是否显示模拟交易入口
        /// </summary>
        public bool IsShowVirtualTrade
        {
            // Read from TradeApi on every access; no change notification is raised for it here.
            get { return TradeApi.HaveVirPermission; }
        }
        #endregion

        #region 实盘登录
        /// <summary>
        /// Reply to QryCounter, handled on the UI thread because it replaces bound collections.
        /// </summary>
        private void OnQryCounterBack(TradeCounterModel model)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                if (model.ErrorNo != 0)
                {
                    // On error the counter list stays empty, as the company setter left it, and
                    // the message is shown through ErrorInfo.
                    ErrorInfo = model.ErrorInfo;
                    return;
                }
                ObsCounter = new ObservableCollection<TradeCounterEntity>(model.CounterList);
                TradeCounterEntity counter = null;
                // The saved counter is looked for only while the saved account's company is
                // chosen; for example, with a saved broker type X, choosing company Y takes Y's
                // first counter.
                if (_savedAccount != null && SelectedCompany != null && _savedAccount.BrokerType == SelectedCompany.BrokerType)
                {
                    counter = ObsCounter.FirstOrDefault(x => x.CounterId == _savedAccount.CounterID);
                }
                // Setting SelectedCounter refills AddrSelectViewModel.AddrList, so the saved
                // address can be looked up only after this line.
                SelectedCounter = counter ?? ObsCounter.FirstOrDefault();
                if (counter != null)
                {
                    // If the saved address is no longer listed, CurrentAddr stays on the first
                    // address chosen by SetAddrList.
                    var addr = AddrSelectViewModel.AddrList.FirstOrDefault(x => x.ApiInfoId == _savedAccount.ApiInfoId);
                    if (addr != null)
                    {
                        AddrSelectViewModel.CurrentAddr = addr;
                    }
                }
            }));
        }

        /// <summary>
        /// The inputs are checked in screen order and the first missing one is reported.
        /// </summary>
        private void OnLoginCommand(object obj)
        {
            // Cleared first so that a message from an earlier attempt does not stay on screen.
            ErrorInfo = string.Empty;
            if (SelectedCompany == null)
            {
                ErrorInfo = "请选择期货公司";
                return;
            }
            if (SelectedCounter == null)
            {
                ErrorInfo = "请选择交易柜台";
                return;
            }
            var addr = AddrSelectViewModel.CurrentAddr;
            if (addr == null)
            {
                ErrorInfo = "请选择交易地址";
                return;
            }
            if (string.IsNullOrEmpty(AccountId) || string.IsNullOrEmpty(Password))
            {
                ErrorInfo = "资金账户和密码都不能为空";
                return;
            }
            // A fresh Account is built for each attempt; the callback below captures it, so
            // OnLoginBack completes this same object.
            var account = new Account
            {
                BrokerType = SelectedCompany.BrokerType,
                AccountID = AccountId.Trim(),
                PassWord = Password,
                RememberPwd = IsRememberPwd ? 1 : 0,
                CounterID = SelectedCounter.CounterId,
                CounterAddr = addr.ApiAddr,
                ApiInfoId = addr.ApiInfoId,
                // The counter type is known here; the collected terminal fields are left empty.
                SupInfo = new SuperviseInfo { TradeCounter = SelectedCounter.TradeCounter }
            };
            string errorInfo;
            // False means the request was not sent and errorInfo says why; otherwise the outcome
            // arrives in OnLoginBack.
            if (!CommunicationFactory.TradeAccountLogin(account, model => OnLoginBack(account, model), out errorInfo))
            {
                ErrorInfo = errorInfo;
            }
        }

        private void OnLoginBack(Account account, TradeLoginModel model)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                if (model.ErrorNo != 0)
                {
                    ErrorInfo = model.ErrorInfo;
                    return;
                }
                // On a first login nothing is marked as signed in, so HasLogin stays false and the
                // login window stays open.
                if (model.TradeLoginInfo.IsFirstLogin)
                {
                    // The initial password is changed first; the user then signs in with the new one.
                    UserCommon.CreatePopWindow(new FirstLoginAlterPwdViewModel(model.TradeLoginInfo.TradeToken, account.CounterAddr));
                    return;
                }
                account.TradeToken = model.TradeLoginInfo.TradeToken;
                // When switching from the simulated account, TradeApi.IfCloseTradeWindow runs and
                // the simulated state is cleared before the real account is set.
                if (VirHasLogin)
                {
                    TradeApi.IfCloseTradeWindow();
                    VirtualLogOut();
                }
                TradeApi.TradeAccount = account;
                TradeApi.IsRealTrade = true;
                HasLogin = true;
                SaveAccount(account);
                // Registration runs on a thread pool thread so the UI is not held up; it later
                // writes TradeAccount onto this same account object.
                ThreadPool.QueueUserWorkItem(o => AddLogin(account));

                // The login window is closed before the trade window is shown, and the event is
                // published last, once both windows are handled.
                CloseLoginWindow();
                ShowTradeWindow();
                if (!model.TradeLoginInfo.IsSigned)
                {
                    UserCommon.CreatePopWindow(new TradeLoginWithoutSignViewModel(model.TradeLoginInfo));
                }
                EventAggregator.Instance.GetEvent<TradeLoginResultEvent>().Publish(true);
            }));
        }

        /// <summary>
        /// The signed-in account goes first in the saved list; the password is kept only when it
        /// is to be remembered.
        /// </summary>
        private static void SaveAccount(Account account)
        {
            // A separate copy is stored, so the live account's token and SupInfo are not part of
            // the saved record.
            var saved = new Account
            {
                AccountID = account.AccountID,
                BrokerType = account.BrokerType,
                PassWord = account.RememberPwd == 1 ? account.PassWord : string.Empty,
                RememberPwd = account.RememberPwd,
                CounterID = account.CounterID,
                CounterAddr = account.CounterAddr,
                TradeAccount = account.TradeAccount,
                ApiInfoId = account.ApiInfoId
            };
            TradeAccountMap.BatchAddBrokeAccount(new List<Account> { saved });
        }

        /// <summary>
        /// 登记用户的交易账户（签到信息）
        /// </summary>
        private void AddLogin(Account account)
        {
            // A blocking call, run off the UI thread by OnLoginBack; when no model comes back,
            // errorInfo is what gets logged.
            string errorInfo;
            var model = TradeApi.AddLogin(account, out errorInfo);
            if (model == null || model.ErrorNo != 0)
            {
                // Failures are only logged: the user stays signed in, and no order config is
                // queried.
                Logger.WriteLineError("AddLogin():" + (model == null ? errorInfo : model.ErrorInfo));
                return;
            }
            account.TradeAccount = model.TradeAccount;
            // Queried only after registration succeeds, with the TradeAccount from the reply
            // already written onto the account.
            CommunicationFactory.QryOrderConfig(OnQryOrderConfigBack);
        }

        /// <summary>
        /// The account's saved default order type per config type, which the order panel, the
        /// close and the reverse forms read from TradeApi.DicOrderConfig.
        /// </summary>
        private void OnQryOrderConfigBack(OrderConfigModel model)
        {
            if (model.ErrorNo != 0)
            {
                Logger.WriteLineError("OnQryOrderConfigBack():" + model.ErrorInfo);
                return;
            }
            foreach (var config in model.Data)
            {
                // Written on the callback's thread; a later entry with the same ConfigType
                // overwrites an earlier one.
                TradeApi.DicOrderConfig[config.ConfigType] = config.DefaultOrderType;
            }
            // The order panel opened at login, before this reply, takes the saved order type.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                // Only config type 1 is applied to the open order panel; nothing happens when no
                // trade window was opened from here.
                if (_tradeViewModel != null && TradeApi.DicOrderConfig.ContainsKey(1))
                {
                    _tradeViewModel.TotalAccountViewModel.LeftViewModel.OrderTypeValue = TradeApi.DicOrderConfig[1];
                }
            }));
        }

        private void OnQuitCommand(object obj)
        {
            // Does nothing unless the real account is signed in; OnVirLoginCommand also calls it
            // to leave the real account.
            if (!HasLogin)
            {
                return;
            }
            // Logs the real account out before the trade window closes.
            TradeApi.IfCloseTradeWindow();
            // IsRealTrade is left as it is; the caller that switches accounts sets it.
            TradeApi.TradeAccount = null;
            HasLogin = false;
            // Published whenever the real account is left, including as the first half of a switch
            // to the simulated account, which then publishes true.
            EventAggregator.Instance.GetEvent<TradeLoginResultEvent>().Publish(false);
        }
        #endregion

        #region 模拟交易
        private void OnVirLoginCommand(object obj)
        {
            ErrorInfo = string.Empty;
            // A synchronous call on the UI thread; a null account, or one without an AccountID,
            // counts as a failure, and nothing else changes.
            var account = TradeApi.VirtualTradeOpen();
            if (account == null || string.IsNullOrEmpty(account.AccountID))
            {
                ErrorInfo = "开通模拟交易账户失败";
                return;
            }
            // The real account is logged out only after the simulated one has opened, so a failed
            // open keeps the real login.
            if (HasLogin)
            {
                OnQuitCommand(null);
            }
            TradeApi.VirtualTradeAccount = account;
            TradeApi.IsRealTrade = false;
            VirHasLogin = true;
            CloseLoginWindow();
            ShowTradeWindow();
            EventAggregator.Instance.GetEvent<TradeLoginResultEvent>().Publish(true);
        }

        private void OnVirQuitCommand(object obj)
        {
            if (!VirHasLogin)
            {
                return;
            }
            TradeApi.IfCloseTradeWindow();
            VirtualLogOut();
            EventAggregator.Instance.GetEvent<TradeLoginResultEvent>().Publish(false);
        }

        private void VirtualLogOut()
        {
            TradeApi.VirtualTradeAccount = null;
            // With no simulated account left, real trading is the mode again.
            TradeApi.IsRealTrade = true;
            VirHasLogin = false;
        }
        #endregion

        #region 窗口
        private static void CloseLoginWindow()
        {
            // Looked up by name; nothing happens when no window is returned.
            var window = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeLoginName);
            if (window != null)
            {
                window.Close();
            }
        }

        /// <summary>
        /// The trade window gets a new TradeViewModel for the account just signed in.
        /// </summary>
        private void ShowTradeWindow()
        {
            // A new view model is made on each call and kept in _tradeViewModel, so that the order
            // config reply can reach its order panel.
            _tradeViewModel = new TradeViewModel();
            var window = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName, _tradeViewModel);
            // When no window comes back, the error is logged and no window is shown, but
            // _tradeViewModel keeps the new instance.
            if (window == null)
            {
                Logger.WriteLineError("ShowTradeWindow():tradeMainWindow is null");
                return;
            }
            TradeApi.ShowTradeMainWidow();
        }
        #endregion
    }
}
