/*
 * Static helpers that connect the user session to the quotation UI. At startup, Initailize marks
 * every indicator as not permitted, applies a proxy from proxy.json and fills SystemInfo. After
 * login, OnUserLoginSuccess stores the account and starts asynchronous requests whose callbacks
 * fill UserInfo, UserAddress and DicIndicatorPermisson. The window helpers get IUiService from
 * ServiceManager and create or reuse windows by key. A bounded queue of recently viewed contracts
 * is filled by SetHisContract, saved as one JSON file per board by SaveNavigatorHistory and
 * rebuilt with fresh prices by GetHisContract, while the position-line helpers draw open positions
 * as horizontal annotations on the first chart pane.
 */
#region using directives



using System;

using System.Collections.Generic;

using System.Data;

using System.IO;

using System.Linq;


using System.Windows;

using System.Windows.Controls;

using System.Windows.Input;

using System.Windows.Media;

using System.Windows.Threading;
using Newtonsoft.Json;

using ElviLor.Core;

using ElviLor.DataManager;

using ElviLor.DataManager.Apis;

using ElviLor.DataManager.Common;

using ElviLor.DataManager.DataCache;

using ElviLor.DataManager.Models;


using ElviLor.DataManager.SQLiteMap;

using ElviLor.Infrastructure;

using ElviLor.Infrastructure.Enums;

using ElviLor.Infrastructure.Interfaces;

using ElviLor.Infrastructure.Interfaces.Services;

using ElviLor.Infrastructure.LocalConfig;

using ElviLor.Infrastructure.Models;

using ElviLor.Infrastructure.Models.ContractModels;

using ElviLor.Infrastructure.Models.WebResposeModels;

using ElviLor.Infrastructure.Models.WebResposeModels.AStock;

using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;

using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;

using ElviLor.Infrastructure.Models.WebResposeModels.Users;

using ElviLor.Infrastructure.Utilities;

using ElviLor.Presentation.ViewModels.CenterContentViews;


using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;

using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;

using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;

using ElviLor.Presentation.ViewModels.CustomerService;
using ElviLor.Presentation.ViewModels.Functions;


using ElviLor.Presentation.ViewModels.Interfaces;

using ElviLor.Presentation.ViewModels.Trade;

using ElviLor.Presentation.ViewModels.Trade.ConditionOrder;

using ElviLor.Presentation.ViewModels.Views.MarketEarlyWarn;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Annotations;

using SciChart.Core.Extensions;



#endregion



namespace ElviLor.Presentation.ViewModels.Common

{
    /// <summary>

    ///     Master用户控制类

    /// </summary>

    public class UserCommon

    {

        /// <summary>
        /// Capacity of the recent-contract history: EnqueueHisContract drops the oldest entry once
        /// the queue holds this many, and the restore lists are pre-sized with it.
        /// </summary>
        private const int HistoryCount = 20;



        #region Fields



        /// <summary>
        /// Twenty column headers for the main quotation grid, in display order; code that binds
        /// columns by position depends on this order.
        /// </summary>
        public static List<string> MainGridDisplayMemberList = new List<string>()
            {
                "序号", "合约名称", "最新价格", "现手", "买价", "卖价", "买量", "卖量", "涨跌额", "涨跌幅",
            
                "持仓量", "成交量", "日增仓",  "开盘", "最高",  "最低",  "昨结算",  "昨收",
                 "资金流向" ,"沉淀资金"
            };


        /// <summary>
        /// Comma-separated field list passed unchanged to
        /// CommunicationFactory.GetUserSelectionList, so the request asks the server for exactly
        /// these fields of each selected contract.
        /// </summary>
        public const string UserSelectionColumns =
            "exchange,exShort,contractName,symbol,mainContract,position,nowV,upDownRate,upDown,curVolume,openInterest,masukura,currHands,bids,asks,openP,highP,lowP,preSettlementP,preCloseP,fundFlow,precipitationFunds,speculateR,futureType,bidPx,askPx";

        /// <summary>
        /// A股导航自选合约列
        /// </summary>
        private const string AStockNavigationUserSelectionColumns = "innercode,stockcode,stockname,market,nowv,updownrate";

        /// <summary>
        /// Stays null until OnGetAddressBack receives a reply with ErrorNo 0; a failed reply only
        /// logs and leaves the previous value.
        /// </summary>
        public static UserAddressInfoModel UserAddress;
        /// <summary>
        /// Stays null until OnGetUserInfo receives a reply with ErrorNo 0; readers must allow for
        /// null before the first successful login.
        /// </summary>
        public static UserInfoModel UserInfo;

        /// <summary>

        /// 期货用户自选所属集合ID

        /// </summary>

        public static int FutureUserSelectionGroupId = 6;



        /// <summary>
        /// Declared with no initializer, so it is null until some code assigns a list.
        /// </summary>
        public static List<long> LstPlateContractId;



        #endregion



        /// <summary>
        /// Must run once before the permission dictionary is read. Dictionary.Add throws on a key
        /// that is already present, so a second call fails on the first enum value, logs the
        /// exception, and skips the proxy and SystemInfo steps.
        /// </summary>
        public static void Initailize()
        {
            try
            {
                //初始化指标权限
                var list = Utility.GetEnumValues<IndicatorEnum>();
                // Every IndicatorEnum value starts with HasPermission false. The server reply
                // handled in OnCheckUserIndicatorPermisssionBack later replaces the whole
                // dictionary.
                foreach (var item in list)
                {
                    var noPermission = new IndicatorPermission()
                    {
                        HasPermission = false,
                        IndicatorId = (int)item,
                        NoPermissionMsg = "您没有该指标的权限,请联系客服开通"
                    };
                    DicIndicatorPermisson.Add((int)item, noPermission);
                }

                // Runs inside the same try as the permission loop, so an exception while reading
                // or parsing proxy.json is logged and InitUserConutSystemInfo does not run.
                SetDefaultGolbalProxy();

                InitUserConutSystemInfo();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// Computed on every access from ServiceManager.RootPath, so it always follows the current
        /// root; history files are stored here as "&lt;category number&gt;.json".
        /// </summary>
        public static string NavigatorHistoryPath => Path.Combine(ServiceManager.RootPath, "navigator");



        /// <summary>
        /// Raises MaMaxValue to the largest integer among the parameters of the first Common
        /// indicator setting, and never lowers it. For example, with the default 60 and parameters
        /// "5", "10", "120", the result is 120; with "5", "10", "30" it stays 60.
        /// </summary>
        public static void SetMaMaxVaule()
        {
            var indicator = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.Common);
            if (indicator != null)
            {
                foreach (var item in indicator.Parameters)
                {
                    int outValue = 0;
                    // A value that is not an integer parses to 0 and so can never raise the
                    // maximum.
                    int.TryParse(item.Value, out outValue);
                    if (outValue > MaMaxValue)
                    {
                        MaMaxValue = outValue;
                    }
                }

            }
        }

        #region 增加删除我的自选
        /// <summary>
        /// 添加商品到自选分组
        /// </summary>
        public static void AddStockToUserSelection(int contractId, Action<WebResposeBaseModel> action)
        {
            // The login token of the current UI session identifies the user. The new contract
            // always goes into the group with id FutureUserSelectionGroupId, and the server reply
            // is passed to action.
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            CommunicationFactory.AddToSelection(uiService.LoginToken, contractId.ToString(),
                FutureUserSelectionGroupId, action);
        }

        /// <summary>
        /// 把商品从自选分组中移出去
        /// </summary>
        public static void DeleteStockFromUserSelection(int contractId, Action<WebResposeBaseModel> action)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            // Removes the contract by id for the logged-in user only; no group id is passed here,
            // unlike the add call.
            CommunicationFactory.DeleteUserSelectionContract(uiService.LoginToken, contractId, action);
        }

        #endregion

        /// <summary>
        /// 打开行情预警设置窗体
        /// </summary>
        public static void OpenMarketEarlyDetailWarnWin(int contractId)
        {
            // Returns quietly without a UI service, because there is no way to show a message.
            var uiService = ServiceManager.Instance.GetService<IUiService>();

            if (uiService == null)
            {
                return;
            }

            // Ids of zero or below are rejected with a message before any window or view model is
            // created.
            if (contractId <= 0)
            {
                uiService.ShowEx("合约ID错误,不能设置预警", CyneVioMessageBoxButton.OK);
                return;
            }

            // A new SetEarlyWarnViewModel is built for each call and handed to the window
            // registered under "SetMarketEarlyWarn"; ShowDialog then blocks this call until the
            // user closes it.
            var window = uiService.CreateOrGetWindow("SetMarketEarlyWarn", new SetEarlyWarnViewModel(contractId)) as Window;

            if (window == null)
            {
                return;
            }

            window.ShowDialog();
        }


        /// <summary>

        /// 打开画线工具窗体

        /// </summary>

        public static void OpenDrawLineView()
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();

            if (uiService == null)
            {
                return;
            }

            // The window key is the enum name DrawLineToolView, and the view model is the shared
            // DrawLineToolViewModel.Instance, so every opening shows the same tool state. Show is
            // non-modal and returns at once.
            var windowTool = uiService.CreateOrGetWindow(Windows.DrawLineToolView.ToString(), DrawLineToolViewModel.Instance) as Window;

            if (windowTool == null)
            {
                return;
            }

            windowTool.Show();
        }
        /// <summary>
        /// 打开实时走势页面
        /// </summary>
        /// <param name="content">要显示的合同</param>
        public static bool OpenRealTimePage(IContent content)
        {
            // Returns false when the UI service is missing or the top view is not a
            // QuotationsViewModel; otherwise it always returns true.
            var uiService = ServiceManager.Instance.GetService<IUiService>();

            if (uiService == null)
                return false;

            //实时走势
            var viewModel = uiService.Top.DataContext as QuotationsViewModel;

            if (viewModel == null)
            {
                return false;
            }

            // The contract is assigned before either branch, so both the tab switch and
            // OpenRealTime work on the new contract.
            viewModel.TrendViewModel.CurrentContract = content;

            // If the trend view is not active, the individual tab command activates it with the
            // content; if it is already active, only the real-time chart is reopened.
            if (!viewModel.TrendViewModel.IsActive)
            {
                viewModel.OnIndividualTabCommand(content);
            }
            else
            {
                viewModel.TrendViewModel.OpenRealTime();
            }

            return true;

        }

        #region 全息面板

        /// <summary>
        /// 创建全息面板弹窗(已封装的弹窗，用来显示自定义内容
        /// </summary>
        public static void CreatePopWindow(PopWinViewModel viewModel)
        {
            // A null view model is ignored, so the pop window key is never bound to an empty
            // context.
            if (viewModel == null)
            {
                return;
            }

            var uiService = ServiceManager.Instance.GetService<IUiService>();

            if (uiService == null)
            {
                return;
            }

            var window = uiService.CreateOrGetWindow(Windows.PopWindow.ToString(), viewModel) as Window;

            if (window == null) return;

            // The main window is made the owner so the dialog stays above it and is centred or
            // minimized with it.
            window.Owner = Application.Current.MainWindow;
            // Dispatcher.Invoke is synchronous but queued at Background priority, so pending
            // higher-priority work such as layout and input runs first. ShowDialog then blocks
            // until the window closes.
            window.Dispatcher.Invoke(new Action(() => window.ShowDialog()), System.Windows.Threading.DispatcherPriority.Background);
        }
        //需要在浏览器中打开窗口
        public static void CreatePopWebPageWindow(string title, string url, List<string> jsActionName = null, object classInstance = null, double width = 800, double height = 600)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();

            if (uiService == null)
            {
                return;
            }
            // GetInstance returns a single shared view model, so each call overwrites the title,
            // URL, script hooks and size shown by any window already bound to it.
            var webviewModel = PopWebPageWinViewModel.GetInstance();
            webviewModel.WinTitle = title;
            webviewModel.PageUrl = url;
            webviewModel.JsActionName = jsActionName;
            webviewModel.ClassInstance = classInstance;
            webviewModel.WinWidth = width;
            webviewModel.WinHeight = height;
            var window = uiService.CreateOrGetWindow(Windows.PopWebPageWindow.ToString(), webviewModel) as Window;
            if (window == null) return;

            window.Owner = Application.Current.MainWindow;
            // Uses Show rather than ShowDialog, so the web page window is modeless and this call
            // returns once the window is displayed.
            window.Dispatcher.Invoke(new Action(window.Show), System.Windows.Threading.DispatcherPriority.Background);
        }
        /// <summary>
        /// 获取当前全息面板窗体
        /// </summary>
        public static Window GetCurrentPopWindow()
        {
            Window popWindow = null;

            var uiService = ServiceManager.Instance.GetService<IUiService>();

            // Passes a null view model, so this only looks up the window registered under the
            // PopWindow key; it returns null when there is no UI service or no such window.
            if (uiService != null)
                popWindow = uiService.CreateOrGetWindow(Windows.PopWindow.ToString(), null) as Window;

            return popWindow;
        }

        #endregion


        #region 条件单
        /// <summary>
        /// 检查是否已交易登录
        /// </summary>
        public static bool IsLoginRealTrade()
        {


            // A simulated account is refused first, even when a real account is also logged in.
            if (TradeApi.VirtualTradeAccount != null)
            {
                TradeApi.uiService.ShowEx("模拟交易暂不支持此功能", CyneVioMessageBoxButton.OK);
                return false;
            }
            // With no real account, the user may open the trade login window, but the method still
            // returns false. The caller has to check again after the login completes.
            if (TradeApi.TradeAccount == null)
            {
                var owner = Application.Current.MainWindow;

                var cynevioMessage = TradeApi.uiService.ShowEx("此功能需要先登录交易,是否登录交易账户?", CyneVioMessageBoxButton.OKCancel, owner);

                if (cynevioMessage.Result == CyneVioMessageValue.OK)
                {
                    var tradeLoginWindow = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeLoginName, null);
                    if (tradeLoginWindow == null)
                    {
                        Logger.WriteLineError("OpenConOrderWindow():tradeLoginWindow is null");
                        return false;
                    }
                    // The login window is shown only when its BeforeWindowShow hook agrees;
                    // otherwise nothing is displayed and false is still returned.
                    if (tradeLoginWindow.BeforeWindowShow())
                    {
                        tradeLoginWindow.Show();
                    }

                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 创建条件单
        /// </summary>
        public static void OpenConOrderWindow(int contractId)
        {


            // Uses the same gatekeeping as IsLoginRealTrade but with its own messages: simulated
            // trading is refused, and a missing real account leads to the optional login prompt
            // and no order window.
            if (TradeApi.VirtualTradeAccount != null)
            {
                TradeApi.uiService.ShowEx("模拟交易暂不支持条件单功能", CyneVioMessageBoxButton.OK);
                return;
            }
            if (TradeApi.TradeAccount == null)
            {
                var owner = Application.Current.MainWindow;

                var cynevioMessage = TradeApi.uiService.ShowEx("创建条件单需要先登录交易,是否登录交易账户?", CyneVioMessageBoxButton.OKCancel, owner);

                if (cynevioMessage.Result == CyneVioMessageValue.OK)
                {
                    var tradeLoginWindow = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeLoginName, null);
                    if (tradeLoginWindow == null)
                    {
                        Logger.WriteLineError("OpenConOrderWindow():tradeLoginWindow is null");
                        return;
                    }
                    if (tradeLoginWindow.BeforeWindowShow())
                    {
                        tradeLoginWindow.Show();
                    }

                }
                return;

            }

            // A new view model is created for each request and bound to the window under the
            // ModifierConOrder key, which is then shown modally over the main window at Background
            // dispatcher priority.
            var conOrderViewModel = new CreateOrModifyConOrderViewModel(contractId);
            var window = TradeApi.uiService.CreateOrGetWindow(Windows.ModifierConOrder.ToString(),
                conOrderViewModel) as Window;

            if (window == null)
                return;

            window.Owner = Application.Current.MainWindow;
            window.Dispatcher.Invoke(new Action(() => window.ShowDialog()), System.Windows.Threading.DispatcherPriority.Background);

        }
        #endregion

        public static void CheckUserIndicatorPermisssion(string userToken)
        {
            // Sends every indicator id currently in the dictionary. On the first call after
            // Initailize, that is the full IndicatorEnum set.
            UsersApi.CheckIndicatorPermission(userToken, DicIndicatorPermisson.Keys.ToList(), OnCheckUserIndicatorPermisssionBack);
        }

        /// <summary>
        /// 初始化用户统计的系统信息
        /// </summary>
        public static void InitUserConutSystemInfo()
        {
            // Each value is read from ApiUrls or the local machine; an exception at any step is
            // logged and leaves the remaining SystemInfo fields unset.
            try
            {
                var instance = SystemInfo.GetInstance();

                instance.PackType = ApiUrls.GetPackType();
                instance.Version = ApiUrls.GetVersion();
                instance.DeviceId = Utility.GetMacByIpConfig();
                instance.DeviceName = Utility.GetSystemInfo();
                instance.OsName = Utility.GetSystemName();


            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
        /// <summary>
        /// 添加用户登录相关的信息到统计系统
        /// </summary>
        public static void AddUserLoginInfo(string userToken, string userName,string tag)
        {

            // Stores the token and mobile name on the shared SystemInfo before recording the login
            // event, so the event is reported with this user's details.
            var instance = SystemInfo.GetInstance();

            instance.UserToken = userToken;
            instance.Mobile = userName;
            UserCountPointMonitor.AddUserCountPoint((int)UserActionEventEnum.UserLoin, null, tag);
        }

        /// <summary>
        /// 用户登录成功的方法
        /// </summary>

        /// <param name="uiService"></param>

        /// <param name="userPwd"></param>

        public static void OnUserLoginSuccess(IUiService uiService, string userPwd, bool isRememberPassword)
        {
            // The stored accounts are read before AddOrUpdate records this login, so the first
            // entry still belongs to the previous session when the names are compared.
            var lstAccount = UserAccountMap.GetAllAccount();
            if (lstAccount != null && lstAccount.Count > 0)
            {
                var latestAccount = lstAccount.FirstOrDefault();
                //如果是最近登录的账户名不是本次登录的账户名,删除数据库中所有的交易账户，并下载新的交易账户
                if (!string.Equals(latestAccount.UserName, uiService.LogonUserName))
                {
                    TradeAccountMap.DeleteAllAccount();
                    TradeApi.GetAccountModel(OnGetAccountBack);
                }
            }

            //记录最近登录的用户名、密码

            UserAccountMap.AddOrUpdate(new UserAccount { UserName = uiService.LogonUserName, Password = isRememberPassword ? userPwd : string.Empty, RememberPwd = isRememberPassword ? 1 : 0 });

            // The address, user info and customer service requests run asynchronously, so UserInfo
            // and UserAddress may still be null for some time after this method returns.
            UsersApi.GetUsualAddress(OnGetAddressBack);
            UsersApi.GetUserInfo(uiService.LoginToken, OnGetUserInfo);
            CustomerServiceViewModel.Instance.Init(uiService.LoginToken);


            //在通道建立后,查询用户指标权限

            CheckUserIndicatorPermisssion(uiService.LoginToken);
        }

        #region Callback

        static void OnGetAccountBack(AccountModel model)
        {

            // A non-zero ErrorNo only logs; the accounts deleted just before stay deleted until a
            // later successful download.
            if (model.ErrorNo != 0)
            {
                Logger.WriteLineError("OnGetAccountBack():" + model.ErrorInfo);
            }
            else
            {
                TradeAccountMap.BatchAddBrokeAccount(model.Data);
            }

        }

        static void OnGetUserInfo(UserInfoModel model)
        {
            if (model.ErrorNo == 0)
            {
                UserInfo = model;
            }
            else
            {
                Logger.WriteLineError("OnGetUserInfo Failed Error No:{0} Error Info:{1}", model.ErrorNo, model.ErrorInfo);
            }
        }

        static void OnGetAddressBack(UserAddressInfoModel model)
        {
            if (model.ErrorNo == 0)
            {
                UserAddress = model;
            }
            else
            {
                Logger.WriteLineError("OnGetAddressBack Failed Error No:{0} Error Info:{1}", model.ErrorNo, model.ErrorInfo);
            }
        }


        static void OnCheckUserIndicatorPermisssionBack(IndicatorPermissionModel model)
        {

            // A null reply is logged and ignored, so the all-denied defaults from Initailize stay
            // in force.
            if (model == null)
            {
                Logger.WriteLineError("OnCheckUserIndicatorPermisssionBack():model is null");
                return;
            }
            if (model.ErrorNo == 0)
            {
                // The whole dictionary is replaced, not merged, by the server's map. Ids missing
                // from the reply are no longer keys, and CheckIndicatorPermission then treats them
                // as permitted.
                DicIndicatorPermisson = model.DicIndicator;

            }
            else
            {
                Logger.WriteLineError(model.ErrorInfo);
            }

        }

        #endregion


        /// <summary>

        /// 指标权限

        /// </summary>
        public static Dictionary<int, IndicatorPermission> DicIndicatorPermisson = new Dictionary<int, IndicatorPermission>();


        /// <summary>
        /// With no UI service, no request is sent and action is never invoked, so callers must not
        /// wait for it in that case.
        /// </summary>
        public static void GetUserSelectionContracts(Action<UserSelectionListModel> action)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService != null)
            {
                CommunicationFactory.GetUserSelectionList(uiService.LoginToken, UserSelectionColumns, action);
            }
        }

        /// <summary>
        /// The UI service is checked only as a sign of a running UI; the A-share request itself
        /// passes no token, just the column list.
        /// </summary>
        public static void GetUserAstockNavigationSelectionContracts(Action<AStockUserNavigationSelectionModel> action)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService != null)
            {
                AStockApi.GetUserNavitagionSelection(AStockNavigationUserSelectionColumns, action);
            }
        }

        /// <summary>
        /// 保存全局配置
        /// </summary>
        public static void SaveCustomSetting()
        {
            // Currently this only writes the navigation history files.
            SaveNavigatorHistory();
        }



        /// <summary>
        /// 指标最大MA值
        /// </summary>
        public static int MaMaxValue = 60;


        /// <summary>
        /// 当日实时走势窗体Key
        /// </summary>
        public static readonly string DayRealTimeWinKey = "DayRealTime";

        /// <summary>
        /// 打开当日实时走势窗体
        /// </summary>
        /// <param name="contractId">合约id</param>
        public static void OpenDayRealTimeWin(IContent contractId, DateTime tradingDay)
        {
            try
            {
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                if (uiService != null)
                {
                    // A new DayRealTimeViewModel is built for each call with a null first
                    // argument, the contract and the trading day. Any exception from creation or
                    // Show is caught and logged.
                    var window = uiService.CreateOrGetWindow(DayRealTimeWinKey, new DayRealTimeViewModel(null, contractId, tradingDay));
                    if (window == null)
                    {
                        Logger.WriteLineError("OpenDayRealTimeWin():window is null");
                        return;
                    }

                    window.Show();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OpenDayRealTimeWin():" + ex);
            }
        }


        /// <summary>
        /// 检查指标权限
        /// </summary>
        /// <param name="selectedIndicator"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        public static bool CheckIndicatorPermission(IndicatorSettingModel selectedIndicator, out string errorInfo)
        {
            // Cleared first so that every false result without a message, such as a null
            // indicator, leaves an empty string.
            errorInfo = string.Empty;

            if (selectedIndicator == null)
                return false;

            // An id that is not in the dictionary is allowed, and so is one whose entry has
            // HasPermission true; only an entry with HasPermission false is refused, and its
            // message is returned.
            if (DicIndicatorPermisson.ContainsKey(selectedIndicator.IndicatorID))
            {
                var permission = DicIndicatorPermisson[selectedIndicator.IndicatorID];

                if (!permission.HasPermission)
                {
                    errorInfo = permission.NoPermissionMsg;
                    return false;
                }

            }

            return true;
        }



        /// <summary>
        /// 通过合约Id,获取合约信息
        /// </summary>
        public static ContractInfo GetContractInfo(int contractId, BoardCategory category)
        {
            // None: the board is not known (a pushed early warning), so every board is searched.
            if (category == BoardCategory.None && DataCache.ContractList != null)
            {
                return DataCache.ContractList.Values.SelectMany(list => list.Where(x => x.ContractId == contractId)).FirstOrDefault();
            }

            // A known category is searched only in its own list. SingleOrDefault throws if the
            // same id appears twice in that list, and a missing category or a missing list gives
            // null.
            if (DataCache.ContractList != null && DataCache.ContractList.ContainsKey(category) &&
                DataCache.ContractList[category].Any(x => x.ContractId == contractId))
            {
                return DataCache.ContractList[category].SingleOrDefault(x => x.ContractId == contractId);
            }

            return null;
        }

        /// <summary>
        /// 历史合约
        /// </summary>
        public static Queue<NavigationContract> DicHisContract = new Queue<NavigationContract>(HistoryCount);



        /// <summary>
        /// Keeps the queue at HistoryCount or fewer by dropping the oldest entry first. For
        /// example, with 20 entries, adding a 21st removes the one enqueued earliest.
        /// </summary>
        private static void EnqueueHisContract(NavigationContract contract)
        {
            var queue = DicHisContract;

            if (queue.Count >= HistoryCount)
            {
                queue.Dequeue();
            }

            queue.Enqueue(contract);
        }

        public static void SaveNavigatorHistory()
        {
            // The directory is created even when there is nothing to save. With an empty queue the
            // method returns before writing, so existing files are left unchanged.
            if (!Directory.Exists(NavigatorHistoryPath))
            {
                Directory.CreateDirectory(NavigatorHistoryPath);
            }

            if (DicHisContract == null || DicHisContract.Count <= 0)
            {
                return;
            }

            // The index records queue order (oldest = 0) so that GetHisContract can restore the
            // entries in the same order after grouping them by board.
            var index = 0;

            var historyContracts =
                    DicHisContract.Select(x => new HistoryContract(x) { Index = index++ })
                    .ToList();

            var values = Enum.GetValues(typeof(BoardCategory));

            // Writes one file per board category that has entries, named by the enum's integer
            // value, overwriting that file; categories without entries get no write.
            for (int i = 0; i < values.Length; i++)
            {
                if (historyContracts.Any(x => x.BoardCategory.Equals(values.GetValue(i))))
                {
                    var list = historyContracts.Where(x => x.BoardCategory.Equals(values.GetValue(i))).ToList();

                    var data = JsonConvert.SerializeObject(list);

                    using (var stream = File.Open(Path.Combine(NavigatorHistoryPath, $"{(int)values.GetValue(i)}.json"), FileMode.Create))
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.Write(data);
                    }
                }
            }
        }

        public static void GetHisContract()
        {
            // Loads the saved entries, refreshes prices for the group whose category key is 1, and
            // enqueues the results in their saved order.
            var historyContracts = GetAllHisContract();

            if (historyContracts.Count <= 0)
                return;

            // Only files whose name parses as a BoardCategory were read, so every group key is a
            // category value; None entries are dropped before any price lookup.
            var dic = historyContracts.Where(x => x.BoardCategory != BoardCategory.None).GroupBy(x => (int)x.BoardCategory).ToDictionary(x => x.Key, x => x.AsEnumerable().Select(contract => contract.ContractId));

            var result = new List<Tuple<int, NavigationContract>>(HistoryCount);

            foreach (var item in dic)
            {
                // The ids of a group are joined into one comma-separated string, so prices for the
                // whole group come from a single request; for example, ids 12, 45 and 7 become
                // "12,45,7".
                var id = string.Join(",", item.Value);

                // Only the group with key 1 is refreshed and restored, and its entries are rebuilt
                // as BoardCategory.Future. Entries in other groups are not put back into the
                // queue.
                if (item.Key == 1)
                {
                    var entity = CommunicationFactory.TradeContractModelWithPrice(id);

                    if (entity != null && entity.Data.Count > 0)
                    {
                        foreach (var contractEntity in entity.Data)
                        {
                            var tempId = contractEntity.ContractId;

                            // Skips any price record the request returned for an id that is not
                            // among the saved entries of this group.
                            if (!historyContracts.Any(x => (int)x.BoardCategory == item.Key && x.ContractId == tempId))
                                continue;

                            var hiscontract =
                                historyContracts.FirstOrDefault(
                                    x => (int)x.BoardCategory == item.Key && x.ContractId == tempId);
                            var contract = new NavigationContract(tempId, BoardCategory.Future)
                            {
                                ContractName = contractEntity.ContractName,
                                Symbol = contractEntity.Symbol,
                                LastPrice = contractEntity.LastPrice.ToString(),
                                OldLastPrice = contractEntity.LastPrice,
                                UpDownRate = contractEntity.UpDownRate,
                                MainContinueFlag = contractEntity.ContractFlag,
                                ContractType = contractEntity.ContractType
                            };
                            // Pairs the rebuilt contract with its saved index so that the final
                            // OrderBy puts it back in its original queue position.
                            result.Add(new Tuple<int, NavigationContract>(hiscontract.Index, contract));
                        }
                    }

                    // Ids the price request did not return are added from their saved fields, so a
                    // failed or partial request still restores those entries, with their stored
                    // prices.
                    UseOldData(result, historyContracts, item.Key);
                }
            }

            dic.Clear();
            historyContracts.Clear();

            if (result.Count <= 0)
                return;

            // Sorts by the saved index and enqueues through EnqueueHisContract, so the restored
            // order matches the saved order and the size limit still applies.
            var viewModels = result.OrderBy(x => x.Item1).Select(x => x.Item2);

            foreach (var contract in viewModels)
            {
                EnqueueHisContract(contract);
            }

            result.Clear();
        }

        static List<HistoryContract> GetAllHisContract()
        {
            var historyContracts = new List<HistoryContract>(HistoryCount);

            if (!Directory.Exists(NavigatorHistoryPath))
            {
                return historyContracts;
            }

            var directory = new DirectoryInfo(NavigatorHistoryPath);

            // Enum.TryParse also accepts numeric names, so files named by category number, such as
            // "1.json", pass this filter; any other name is ignored.
            var files = directory.GetFiles("*.json").Where(x =>
            {
                return Enum.TryParse(Path.GetFileNameWithoutExtension(x.Name), out BoardCategory category);
            });

            foreach (var file in files)
            {
                try
                {
                    using (var stream = File.OpenRead(file.FullName))
                    using (var reader = new StreamReader(stream))
                    {
                        // Duplicates within one file are removed with HistoryContractComparer. A
                        // file that cannot be read or parsed is logged and skipped, and loading
                        // goes on with the next file.
                        historyContracts.AddRange(JsonConvert.DeserializeObject<List<HistoryContract>>(reader.ReadToEnd()).Distinct(HistoryContractComparer.Instance));
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.ToString());
                }
            }

            return historyContracts;
        }


        public static void SetHisContract(IContent content)
        {
            // A contract already in history with the same id and board is not added again, and its
            // place in the queue does not change.
            var viewModel = DicHisContract.FirstOrDefault(x => x.ContractId == content.ContractId && x.BoardCategory == content.BoardCategory);

            if (viewModel != null)
            {
                return;
            }

            if (content.BoardCategory == BoardCategory.Future)
            {
                // For futures, the entry is enqueued even when the price request returns nothing;
                // it then holds only the name and symbol taken from content.
                var entity = CommunicationFactory.TradeContractModelWithPrice(content.ContractId.ToString());

                var contract = new NavigationContract(content.ContractId, content.BoardCategory)
                {
                    ContractName = content.ContractName,
                    Symbol = content.Symbol
                };

                if (entity != null && entity.Data.Count > 0)
                {
                    var contractEntity = entity.Data.FirstOrDefault(x => x.ContractId == content.ContractId);

                    // Price fields are copied only from the record whose id matches, because the
                    // reply is a list.
                    if (contractEntity != null)
                    {
                        contract.LastPrice = contractEntity.LastPrice.ToString();
                        contract.OldLastPrice = contractEntity.LastPrice;
                        contract.UpDownRate = contractEntity.UpDownRate;
                        contract.MainContinueFlag = contractEntity.ContractFlag;
                        contract.ContractType = contractEntity.ContractType;
                    }
                }
                EnqueueHisContract(contract);
            }
            else if (content.BoardCategory == BoardCategory.AStock)
            {
                var entity = AStockApi.GetAStockWithPriceModels(content.ContractId.ToString());

                var contract = new NavigationContract(content.ContractId, content.BoardCategory)
                {
                    ContractName = content.ContractName,
                    Symbol = content.Symbol
                };
                // For A-shares, prices are copied only when the reply contains the matching id. If
                // it does not and content is already a NavigationContract, that same object is
                // enqueued instead of the new one. Boards other than Future and AStock are never
                // added.
                if (entity != null && entity.Data.Count > 0 && entity.Data.Any(x => x.ContractId == content.ContractId))
                {
                    var tempContract = entity.Data.FirstOrDefault(x => x.ContractId == content.ContractId);
                    contract.LastPrice = tempContract.LastPrice.ToString();
                    contract.OldLastPrice = tempContract.LastPrice;
                    contract.UpDownRate = tempContract.UpDownRate;
                    contract.MainContinueFlag = tempContract.ContractFlag;
                    contract.ContractType = tempContract.ContractType;
                }
                else if (content is NavigationContract)
                {
                    contract = content as NavigationContract;
                }
                EnqueueHisContract(contract);
            }
        }

        /// <summary>
        /// Fills in ContractType for history entries that still have None, using the cached
        /// contract list; entries not found in the cache keep None.
        /// </summary>
        public static void SetHisContractType()
        {
            var viewModels = DicHisContract;

            foreach (var viewModel in viewModels)
            {
                if (viewModel.ContractType == ContractTypeEnum.None)
                {
                    var contracts = GetContractInfo(viewModel.ContractId, viewModel.BoardCategory);

                    if (contracts != null)
                    {
                        viewModel.ContractType = contracts.ContractType;
                    }
                }
            }
        }

        static void UseOldData(List<Tuple<int, NavigationContract>> result, List<HistoryContract> list, int type)
        {
            // Finds the saved ids of this category that are missing from the freshly priced
            // results, and adds them back from their saved name, symbol, price and flags with
            // their original index. OldLastPrice is not set on these.
            var oldIds = list.Where(x => (int)x.BoardCategory == type).Select(x => x.ContractId);

            var result1 = result.Where(x => (int)x.Item2.BoardCategory == type).Select(x => x.Item2.ContractId);

            var useIds = oldIds.Except(result1).ToList();

            if (useIds.Count <= 0)
                return;

            result.AddRange(list.Where(x => (int)x.BoardCategory == type && useIds.Contains(x.ContractId))
                .Select(history =>
                {
                    var contract = new NavigationContract(history.ContractId, history.BoardCategory)
                    {
                        ContractName = history.ContractName,
                        Symbol = history.Symbol,
                        LastPrice = history.LastPrice,
                        UpDownRate = history.UpDownRate,
                        MainContinueFlag = history.MainContinueFlag,
                        ContractType = history.ContractType
                    };
                    return new Tuple<int, NavigationContract>(history.Index, contract);
                }));
        }


        public static bool CanOpenPosLine(out List<PositionInfo> posList, out string errorInfo)
        {
            posList = null;
            errorInfo = "";
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService == null)
            {
                errorInfo = "uiService is null";
                return false;
            }

            // A simulated account is enough to pass here, unlike IsLoginRealTrade.
            if (TradeApi.TradeAccount == null && TradeApi.VirtualTradeAccount == null)
            {
                errorInfo = "请先登录交易";
                return false;
            }

            var posData = TradeCommon.GetTradePos();

            if (posData == null)
            {
                errorInfo = "该合约的持仓已不存在";
                return false;
            }

            var quotations = uiService.Top.DataContext as QuotationsViewModel;

            var currentContract = quotations.TrendViewModel.CurrentContract;

            // Positions are filtered by the contract shown in the trend view, not by any argument.
            // An empty match gives false with a message, and posList is left as the empty list.
            posList = posData.FindAll(x => x.ContractId == currentContract.ContractId);

            if (posList.Count > 0)
                return true;

            errorInfo = "未查询到该合约对应的持仓";

            return false;
        }
        public static bool OpenAllPosLine(IContent content, List<PositionInfo> posList, out string errorInfo)
        {
            errorInfo = "";
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService == null)
            {
                errorInfo = "uiService is null";
                return false;
            }
            var quotations = uiService.Top.DataContext as QuotationsViewModel;
            var trendViewModel = quotations.TrendViewModel;
            var currentMap = trendViewModel.CurrentMap;
            // When CurrentMap is set and its Value is not 1, every ObsMapData entry showing the
            // same content gets lines. A real-time chart is used when present, otherwise the
            // K-line chart.
            if (currentMap != null && currentMap.Value != 1)
            {
                var maps = trendViewModel.ObsMapData;
                foreach (var item in maps)
                {
                    if (!Utility.IsEqualContent(content, item.CurrentSelectedItem))
                    {
                        continue;
                    }
                    if (item.RealTimeChartViewModel != null)
                    {
                        var realTimeViewModel = item.RealTimeChartViewModel;
                        // Stops at the first chart that fails, so charts handled earlier keep
                        // their lines. When no entry matches the content, the result is still
                        // true.
                        if (!OpenRealTimePosLine(posList, realTimeViewModel))
                            return false;
                    }
                    else
                    {
                        var kLineViewModel = item.StockChartViewModel;
                        if (!OpenKLinePosLine(posList, kLineViewModel))
                            return false;
                    }

                }
            }
            else
            {
                // Otherwise only the main trend view is drawn on: the real-time chart when it is
                // active, else the K-line chart.
                if (trendViewModel.RealTimeViewModel.IsActive)
                {
                    var realTimeViewModel = trendViewModel.RealTimeViewModel;
                    return OpenRealTimePosLine(posList,realTimeViewModel);
                }
                else
                {
                    var kLineViewModel =trendViewModel.StockChartViewModel;
                    return OpenKLinePosLine(posList, kLineViewModel);

                }
            }
            return true;

        }

        private static bool OpenKLinePosLine(List<PositionInfo> posList,StockChartViewModel vm)
        {
            // The decimal place count comes from the loaded K-line model, so no lines are drawn
            // until a model is loaded.
            if (vm==null|| vm.CurrentKLineModel == null)
                return false;

            var decimalPlace = vm.CurrentKLineModel.DecimalPlace;
            return OpenPosLine(posList, vm.MultiPaneChartsViewModel, decimalPlace);
        }


        private static bool OpenRealTimePosLine(List<PositionInfo> posList,BaseRealTimeViewModel vm)
        {
            if (vm == null || vm.CurrentRealTimeData == null)
                return false;

            // The real-time counterpart takes the decimal places from its current data instead;
            // missing data also gives false.
            var decimalPlace = vm.CurrentRealTimeData.DecimalPlace;
            return OpenPosLine(posList, vm.MultiPaneChartsViewModel, decimalPlace);
        }
        public static void ClosePosLine(IMultiPaneChartViewModel vm)
        {
            if ( vm==null || vm.ChartPaneViewModels == null)
                return;
            var panes = vm.ChartPaneViewModels;

            if (panes.Count <= 0)
                return;
            var pane = panes[0];

            if (pane == null || pane.Annotations == null)
                return;

            // Removes every horizontal line annotation from the first pane, including any not
            // added by OpenPosLine; other annotation types stay.
            pane.Annotations.RemoveWhere(x => x is HorizontalLineAnnotation);
        
        }
        public static void ClearPosLine(IContent content=null) {

            var uiService = ServiceManager.Instance.GetService<IUiService>();

            if (uiService == null)
                return;

            var quotations = uiService.Top.DataContext as QuotationsViewModel;

            var trendViewModel = quotations.TrendViewModel;

            var virtualMap =trendViewModel.ObsMapData;

            // Clears the first pane of each ObsMapData entry showing the given content. The main
            // real-time and K-line charts below are always cleared as well, whatever the content.
            if (virtualMap != null && virtualMap.Count > 0)
            {
                foreach (var item in virtualMap)
                {
                    if (!Utility.IsEqualContent(item.CurrentSelectedItem, content))
                    {
                        continue;
                    }
                    if (item.RealTimeChartViewModel != null)
                    {
                        ClosePosLine(item.RealTimeChartViewModel.MultiPaneChartsViewModel);
                    }
                    else
                    {
                        ClosePosLine(item.StockChartViewModel.MultiPaneChartsViewModel);
                    }

                }
            }

            ClosePosLine(trendViewModel.RealTimeViewModel.MultiPaneChartsViewModel);
            ClosePosLine(trendViewModel.StockChartViewModel.MultiPaneChartsViewModel);
        }

        public static Tuple<int, double, int> GetPointStepLotByContractId(int contractId)
        {
            var entity = DataCache.TradeContractList.FirstOrDefault(x => x.ContractId == contractId);
            if (entity != null)
            {
                var lots = entity.Lots;

                var priceStep = entity.PriceStep;

                // The decimal place count is the number of digits after the point in the step's
                // text form. For example, 0.25 gives "0.25", two parts and 2 places; a step of 5
                // gives one part and 0 places.
                var arr = priceStep.ToString().Split('.');

                if (arr.Length == 2)
                {
                    return new Tuple<int, double, int>(arr[1].Length, priceStep, lots);
                }
                return new Tuple<int, double, int>(0, priceStep, lots);
            }

            // An id not in DataCache.TradeContractList gives null, not a tuple of zeros.
            return null;
        }

        static bool OpenPosLine(List<PositionInfo> posList, IMultiPaneChartViewModel vm,int decimalPlace)
        {
        
            if (vm == null )
                return false;


            var panes = vm.ChartPaneViewModels;

            if (panes == null)
                return false;

            if (panes.Count <= 0)
                return false;

            //绘制持仓点,按持仓张数倒序排序

            var priceList = posList.OrderByDescending(x => x.OpenPosition.OpenNums).GroupBy(x=>x.OpenPosition.OpenPrice);


            var pane = panes[0];

            if (pane == null)
                return false;
            foreach (var item in priceList)
            {
                var posEntity = item.FirstOrDefault();
                // The label template reads this tag. For example, decimalPlace 2, open 3500, 3
                // lots and profit -120 give "2||open:3500;lots:3;profit:-120".
                var displayMe = $"{decimalPlace}||open:{posEntity.OpenPosition.OpenPrice};lots:{posEntity.OpenPosition.OpenNums};profit:{posEntity.ProfitLoss}";
                // Red marks profit of zero or more and green marks a loss. The line is fixed at
                // the open price and cannot be dragged.
                var item1 = new HorizontalLineAnnotation
                {
                    Stroke = posEntity.ProfitLoss >= 0 ? Brushes.Red : Brushes.Green,
                    YValue = posEntity.OpenPosition.OpenPrice,
                    IsHidden = false,
                    IsEditable = false,
                    Tag = displayMe,
                    LabelTemplate = Application.Current.FindResource("HorizontalLineAnnotationTemplate") as DataTemplate
                };
                item1.MouseDoubleClick += (o, e) =>
                {
                    var source = e.OriginalSource as DependencyObject;
                    // The double-click may start on an inner element, so the visual tree is walked
                    // upward until an AnnotationLabel is found; anything else is ignored.
                    while (source != null && !(source is AnnotationLabel))
                        source = VisualTreeHelper.GetParent(source);
                    var label = source as AnnotationLabel;
                    if (label == null)
                        return;
                    var parent = Utility.FindVisualParent<Panel>(label); //找到annotation的父容器
                    if (parent == null)
                        return;
                    parent.Children.Remove(label); //将当前AnnotationLabel删除
                    // A Panel draws later children over earlier ones when their ZIndex is equal,
                    // so moving the label to the end brings it in front of overlapping labels.
                    parent.Children.Add(label); //将AnnotationLabel添加到container内的最后一项
                };

                pane.Annotations.Add(item1);
            }

            return true;
        }
        #region 板块数据
        public static List<SynIndustryData> LstPlateData = new List<SynIndustryData>();
        public static void GetPlateData(Action<SynthesisDataModel> action)
        {
            // The action is passed straight to the API call; the result is not stored in
            // LstPlateData here.
            ArbitrateApi.GetSynPlateData(action);

        }
        #endregion
        /// <summary>
        /// 检查SearchBox需要过滤的按键
        /// </summary>
        public static bool SearchBoxFilterKeys(Key key)
        {
            // Returns true for Enter, the four arrow keys, F8 and F9, and false for any other key.
            switch (key)
            {
                case Key.Enter:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                case Key.F8:
                case Key.F9:
                    return true;
            }

            return false;
        }


        public static NavigationContract GetNavigationContractFromFuture(ContractInfoModel data)
        {
            return new NavigationContract(data.ContractId, data.BoardCategory)
            {
                ContractName = data.ContractName,
                Symbol = data.Symbol,
                ContractType = data.ContractType,
                LastPrice = data.LastPrice,
                OldLastPrice = Convert.ToDouble(data.LastPrice.TrimStart('+', '-')),
                UpDownRate = data.UpDownRate,
                MainContinueFlag = data.MainContinueFlag
            };
        }

        public static bool IsAStockContract(IContent contract, Market market)
        {
            // Gives false when the contract is not in the cache; otherwise it compares the market
            // derived from the contract's detail category with the one requested.
            var info = GetContractInfo(contract.ContractId, contract.BoardCategory);

            if (info == null)
                return false;

            return market == Utility.GetMarket(info.DetailCategory);
        }

        /// <summary>
        /// 打开直播页签；返回行情视图的ViewModel，没有打开的行情视图时为null
        /// </summary>
        public static QuotationsViewModel OpenLiveTab()
        {
            Window win = Application.Current.MainWindow;
            // A minimized main window is restored first so the live tab can be seen.
            if (win.WindowState == WindowState.Minimized)
            {
                win.WindowState = WindowState.Normal;
            }
            // The top view is tried first. If it is not a quotation view, the first quotation view
            // in the center control list is used, and that view is checked as open.
            var quotVm = TradeApi.uiService.Top.DataContext as QuotationsViewModel;
            if (quotVm == null)
            {
                var views = TradeApi.uiService.CenterConrolList;
                foreach (var view in views)
                {
                    var dataContext = view.DataContext;
                    if (dataContext is QuotationsViewModel)
                    {
                        quotVm = dataContext as QuotationsViewModel;
                        TradeApi.uiService.CheckCenterControlIsOpen(LayoutCenterView.Quotations);
                        break;
                    }
                }
            }

            if (quotVm == null)
                return null;

            // The command runs only when the tab is not already checked; IsChecked is set before
            // Execute, so repeated calls do not run it again.
            if (!quotVm.LiveTabCommand.IsChecked)
            {
                quotVm.LiveTabCommand.IsChecked = true;
                quotVm.LiveTabCommand.Execute(null);
            }
            return quotVm;
        }

        /// <summary>
        /// 跳转直接策略详情
        /// </summary>
        public static void GoCloudStrategyDetail(string strategyId)
        {
            var quotVm = OpenLiveTab();
            if (quotVm == null)
                return;

            // When the quant item is not yet selected, the strategy id is stored first and the
            // item is then selected. When it is already selected, the strategy is picked directly.
            if (!quotVm.LiveTabViewModel.ItemQuantIsSelected)
            {
                quotVm.LiveTabViewModel.QuantStrategyListViewModel.GotoStrategyId = strategyId;
                quotVm.LiveTabViewModel.ItemQuantIsSelected = true;
            }
            else
            {
                quotVm.LiveTabViewModel.QuantStrategyListViewModel.SetCureentSelectItem(strategyId);
            }
        }


        public static void SetDefaultGolbalProxy()
        {       
            var path = Path.Combine(ServiceManager.UserDataRootPath, "proxy.json");
            // On first use, the default proxy.json is copied into the user data folder, which is
            // created if needed. Later runs read the user's copy; without a default file, nothing
            // is set.
            if (!File.Exists(path))
            {
                var pathDefault = Path.Combine(ServiceManager.AppConfigDefaultPath, "proxy.json");
                if (!File.Exists(pathDefault))
                {
                    Logger.ForceWriteLine("SetDefaultGolbalProxy():不存在文件 {0}", pathDefault);
                    return;
                }
                if (!Directory.Exists(ServiceManager.UserDataRootPath))
                {
                    Directory.CreateDirectory(ServiceManager.UserDataRootPath);
                }
                File.Copy(pathDefault, path);
            }
            string proxy;
            using (FileStream fr = File.OpenRead(path))
            using (var sr = new StreamReader(fr))
            {
                proxy = sr.ReadToEnd();
            }
            List<ProxyData> list = JsonConvert.DeserializeObject<List<ProxyData>>(proxy);
            if (list == null || list.Count<=0)
            {
                Logger.ForceWriteLine("SetDefaultGolbalProxy():list is null or Count <=0");
                return;
            }
            var userHabit = UserHabitMap.GetHabitByType(UserHabitType.DefaultProxyHost);
            // With no saved habit, a proxy is set only when the OS reports "Windows XP", and then
            // a random entry from the list is used. Other systems keep the default connection.
            if (userHabit == null)
            {
                var oSType = Utility.GetOsType();
                if (oSType == "Windows XP")
                {               
                    list = Utility.GetRandomList(list);               
                    HttpUtility.SetDefaultGolbalProxy(list.FirstOrDefault());
                    Logger.ForceWriteLine("SetDefaultGolbalProxy(): userHabit is null,oSType is Windows XP,set defaultProxy success");
                }
                else
                {
                    Logger.ForceWriteLine("SetDefaultGolbalProxy(): userHabit is null,oSType is not Windows XP, not need set defaultProxy ");
                }
            }
            else
            {
               
                // With a saved habit, the proxy whose Host equals the stored HabitInfo is applied;
                // if no entry matches, nothing is set.
                var proxyData = list.FirstOrDefault(x => x.Host == userHabit.HabitInfo);
                if (proxyData != null)
                {
                    HttpUtility.SetDefaultGolbalProxy(proxyData);
                    Logger.ForceWriteLine("SetDefaultGolbalProxy(): userHabit is not null,proxyData is not null,set defaultProxy success");

                }
                else {
                    Logger.ForceWriteLine("SetDefaultGolbalProxy(): userHabit is not null,proxyData is null,not set defaultProxy");

                }

            }
            

        }


    }

}
