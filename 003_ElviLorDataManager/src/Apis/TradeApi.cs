/*
 * Wraps the trading back end's HTTP endpoints as static calls that share one static session. Most
 * methods fill a JsonString of request fields and choose a target by IsRealTrade: the logged-in
 * account's CounterAddr for real trading, or fixed virtual-trading URLs with the UI login token
 * otherwise. The URL is resolved by GetRequestIpUrl, encoded with dkey into a "param=" form body
 * and posted asynchronously, with the caller's Action kept in AsyncResultData.Tag for the
 * completion callback. A smaller group posts synchronously and decodes and parses the reply before
 * returning. uiService is filled by a background thread from the static constructor, and
 * TradeAccount or VirtualTradeAccount by a login, so calls that read LoginToken or the account
 * need both in place first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Models.WebResposeModels.VirtualTrade;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.DataManager.Apis
{
    /// <summary>
    /// All members are static, so there is one trading session per process, and every caller reads
    /// and writes the same account, mode flag and company list.
    /// </summary>
    public class TradeApi : ApiBase
    {
        /// <summary>
        /// uiService
        /// </summary>
        public static IUiService uiService;

        /// <summary>
        /// 是否为实盘交易
        /// </summary>
        public static bool IsRealTrade = true;

        /// <summary>
        /// 是否拥有模拟交易的权限
        /// </summary>
        public static bool HaveVirPermission;

        /// <summary>
        /// 期货公司信息
        /// </summary>
        public static FuturesCompanysModel CompanysModel;

        /// <summary>
        /// 模拟登陆页面需要的信息
        /// </summary>
        public static VirtualTradeLoginModel VirLoginPageModel;

        /// <summary>
        /// 交易api超时时间
        /// </summary>
        private const int TradeDefaultTimeOut = 20000;

        /// <summary>
        /// Set to true at the end of InitFutrueCompany after a successful company load; nothing in
        /// this class sets it back to false.
        /// </summary>
        public static bool IsLoadFutureCompaySuccess;

        #region 字段设置

        /// <summary>
        /// Assigned once in the static constructor. tradeKey, userKey and password serve as JSON
        /// field names in request bodies, and the two window names are the keys passed to
        /// uiService.CreateOrGetWindow.
        /// </summary>
        public static readonly string tradeKey;
        public static readonly string password;
        public static readonly string userKey;
        public static readonly string tradeMainWindowName;
        public static readonly string tradeLoginName;
        public static readonly string RightBottomBox;

        /// <summary>
        /// 委托设置字典
        /// </summary>
        public static Dictionary<int,int> DicOrderConfig;

        /// <summary>
        /// 账号是否变化
        /// </summary>
        private static bool _mIsChangeAccount;
        public static bool IsChangeAccount
        {
            get { return _mIsChangeAccount; }
            set { _mIsChangeAccount = value; }
        }

        /// <summary>
        /// 交易账户信息
        /// </summary>
        private static Account _mTradeAccount;
        /// <summary>
        /// Real-trade session. Nearly every real-mode request reads TradeToken, PassWord or
        /// CounterAddr from it, so with no login those calls throw NullReferenceException inside
        /// their try blocks and report through the failure path instead of sending anything.
        /// </summary>
        public static Account TradeAccount
        {
            get { return _mTradeAccount; }
            set { _mTradeAccount = value; }
        }

        /// <summary>
        /// 虚拟用户信息
        /// </summary>
        private static VirtualAccount _mVirtualTradeAccount;
        /// <summary>
        /// Virtual-trade session. GetCurrentCompay reads its BrokerType, and the stop-order calls
        /// read its UserToken when IsRealTrade is false.
        /// </summary>
        public static VirtualAccount VirtualTradeAccount
        {
            get { return _mVirtualTradeAccount; }
            set { _mVirtualTradeAccount = value; }
        }
        #endregion

        #region 构造方法
        /// <summary>
        /// Runs once, before the first use of any TradeApi member, and fills the readonly key and
        /// window-name fields before anything can read them.
        /// </summary>
        static TradeApi()
        {
            tradeKey = "tradeToken";
            password = "password";
            userKey = "userToken";
            tradeMainWindowName = "TradeMainWindow";
            tradeLoginName = "TradeLogin";
            RightBottomBox = "RightBottomBox";
            try
            {
                // The service lookup runs on a background thread so the static constructor does
                // not block while the service is missing. Until that thread succeeds, uiService
                // stays null. IsBackground keeps the thread from holding the process open.
                var iUiThread = new Thread(GetService) { IsBackground = true };
                iUiThread.Start();

                // Both objects are created after the thread start inside the same try, so if
                // creating or starting the thread threw, CompanysModel and DicOrderConfig would
                // stay null.
                CompanysModel = new FuturesCompanysModel();
                DicOrderConfig = new Dictionary<int, int>();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TradeApi():" + ex);
            }
        }
        #endregion

        #region uiService
        /// <summary>
        /// Makes one lookup, then retries every 10 ms until ServiceManager returns a non-null
        /// IUiService. There is no retry limit, so if the service is never registered the thread
        /// keeps polling for the life of the process.
        /// </summary>
        private static void GetService()
        {
             uiService = ServiceManager.Instance.GetService<IUiService>();

            while (uiService == null)
            {
                uiService = ServiceManager.Instance.GetService<IUiService>();
                Thread.Sleep(10);
            }
        }
        #endregion

        #region 账户公共信息
        /// <summary>
        /// 获取当前期货公司
        /// </summary>
        /// <returns></returns>
        public static CompanyInfo GetCurrentCompay()
        {
            CompanyInfo info;

            // In real mode the broker comes from the loaded list. The result is null if
            // GetFutureCompanys has not filled CompanysModel or no entry matches
            // TradeAccount.BrokerType. TradeAccount must be non-null here.
            if (IsRealTrade)
            {
                info = CompanysModel.ComapyInfos.FirstOrDefault(x => x.BrokerType == TradeAccount.BrokerType);
            }
            else
            {
                // In virtual mode a new CompanyInfo is built on every call, using the virtual
                // account's BrokerType cast to int and a fixed display name. VirtualTradeAccount
                // must be non-null.
                info = new CompanyInfo()
                {
                    BrokerType = (int)VirtualTradeAccount.BrokerType,
                    CompanyName = "期货模拟交易"
                };
            }
            return info;
        }
        #endregion

        #region 登录
        /// <summary>
        /// 显示交易窗口
        /// </summary>
        public static void ShowTradeMainWidow()
        {
            try
            {
                // Checked first because both branches ask uiService for a window. If the
                // background lookup has not finished, the call only logs and returns.
                if (uiService == null)
                {
                    Logger.WriteLineError("ShowTradeMainWidow():uiService is null");
                    return;
                }

                // Either a real or a virtual session counts as logged in. Only when both are null
                // is the login window used.
                if (TradeAccount != null || VirtualTradeAccount != null)
                {
                    var mainWindow = uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName);
                    if (mainWindow == null)
                    {
                        Logger.WriteLineError("ShowTradeMainWidow():tradeMainWindow is null");
                        return;
                    }
                    mainWindow.Show();
                }
                else
                {
                    IWindow window = uiService.CreateOrGetWindow(TradeApi.tradeLoginName);
                    if (window == null)
                    {
                        Logger.WriteLineError("ShowTradeMainWidow():tradeLoginWindow is null");
                        return;
                    }
                    // The login window is shown only when its BeforeWindowShow returns true.
                    // Otherwise it has been created or fetched but stays hidden, and nothing is
                    // logged.
                    if (window.BeforeWindowShow())
                    {
                        window.Show();
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ShowTradeMainWidow():" + ex);
            }
        }

        /// <summary>
        /// 账户登录
        /// </summary>
        public static bool AccountLogin(Account account, Action<TradeLoginModel> action, out string errorInfo)
        {
            errorInfo = string.Empty;
            // AccountID and PassWord are read with .Length before any try, so they must be
            // non-null. An empty string for either returns false with a message and sends no
            // request.
            if (account == null || account.AccountID.Length == 0 || account.PassWord.Length == 0)
            {
                errorInfo = "资金账户和密码都不能为空";
                return false;
            }
            // The fields are built outside the try, so a null uiService (service lookup not yet
            // done) throws NullReferenceException to the caller instead of returning false.
            JsonString param = new JsonString();
            param.Set(userKey,uiService.LoginToken);
            param.Set("brokerType", account.BrokerType);
            param.Set("accountID", account.AccountID);
            param.Set(password, account.PassWord);
            param.Set("apiInfoId", account.ApiInfoId);
            // The MAC address and AppID go into the body along with the account credentials and
            // counterID.
            var mac = Utility.GetCurrentMacAddress();
            param.Set("mac", mac);
            param.Set("AppID",Utility.GetAppId());
            param.Set("counterID", account.CounterID);
            string url = ApiUrls.LoginUrl;
            // The login goes to the account's own counter: CounterAddr followed by LoginUrl.
            url = string.Format("{0}{1}", account.CounterAddr, ApiUrls.LoginUrl);
            try
            {
                // Runs before param is serialized and encoded, so anything it writes into param is
                // included in the login body.
                SupervisionHelper.SetInfo(account.SupInfo, param);

                // The action goes into Tag. Callbacks in this class read it back from AsyncState
                // (as OnPositionInfoBack shows) to deliver the parsed reply, so the action runs
                // later on the callback's thread, not before this method returns.
                AsyncCallback callback = OnDataBackBaseWithEncryption<TradeLoginModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                // The whole JSON is encoded with dkey and sent as the single form field "param".
                // Every asynchronous request in this class builds its body the same way.
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);

                string ip;
                // GetRequestIpUrl rewrites the URL for the trade site and returns, through ip, the
                // address that is passed to the HTTP call alongside it.
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                // Uses the base class DefualtTimeOut, where most requests pass null. The bool
                // returned is PostAsyncOther's result for starting the request; the login outcome
                // comes only through the action.
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, DefualtTimeOut, ip, false);
            }
            catch (System.Net.WebException ex)
            {
                // A WebException gets a timeout/network message and any other exception a generic
                // one. Both are logged and return false, and the action is not invoked.
                errorInfo = "登录超时，请重试或检查网络连接";
                Logger.WriteLineError("TradeLogin Http Request {0},{1}", errorInfo, ex);
            }
            catch (Exception ex)
            {
                errorInfo = "登录异常，请联系客服人员";
                Logger.WriteLineError("TradeLogin Http Request {0},{1}", errorInfo, ex);
            }
            return false;
        }

        /// <summary>
        /// 退出登陆
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool AccountLogOut(Action<WebResposeBaseModel> action)
        {
            // Real-trade only: sends just the trade token to the counter's logout URL with the
            // 20000 ms TradeDefaultTimeOut. IfCloseTradeWindow calls this with a null action.
            try
            {
                JsonString param = new JsonString();
                param.Set(tradeKey,TradeAccount.TradeToken);

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.LogoutUrl);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, TradeDefaultTimeOut, ip,false);
            }
            catch (Exception ex)
            {
                // Exceptions from building or posting are not rethrown. They go with the action, a
                // message, -1 and the method name to ThrowCallBackInvoke, and the method returns
                // false. Every asynchronous request that follows ends in this same way.
                ThrowCallBackInvoke(ex, action, "退出登录失败", -1, "AccountLogOut");
            }
            return false;
        }
        #endregion

        #region 账户查询
        /// <summary>
        /// 设置密码
        /// </summary>
        /// <param name="pwdType"></param>
        /// <param name="oPwd"></param>
        /// <param name="nPwd"></param>
        /// <returns></returns>
        public static bool ResetPwd(int pwdType,string oPwd,string nPwd,Action<WebResposeBaseModel> action,string tradeToken = "",string address = "")
        {
            // Works with or without a session. When TradeAccount is null, the caller's tradeToken
            // and address replace the session token and counter address. Both default to empty
            // strings, so a call with neither sends an empty token to SetPwdUrl alone.
            try
            {
                JsonString param = new JsonString();
                if (TradeAccount == null)
                {
                    param.Set(tradeKey, tradeToken);
                }
                else
                {
                    param.Set(tradeKey, TradeAccount.TradeToken);
                }
                param.Set("pwdType", pwdType);
                param.Set("oldPwd", oPwd);
                param.Set("newPwd", nPwd);

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                // The same null test picks the base address, so token and address always come from
                // the same source: both from the session or both from the arguments.
                string url = string.Format("{0}{1}", TradeAccount == null ? address : TradeAccount.CounterAddr, ApiUrls.SetPwdUrl);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                // Passes a null timeout, as most requests here do, which leaves the timeout choice
                // to HttpUtility.
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "重设密码失败", -1, "ResetPwd");
            }
            return false;
        }

        /// <summary>
        /// 查询委托
        /// </summary>
        public static bool GetEntrustInfos(Action<EntrustModel> action)
        {
            try
            {
                string url;
                JsonString param = new JsonString();
                var ip = string.Empty;
                // Real mode authenticates with the trade token and password at the counter.
                // Virtual mode sends the UI login token and type 1 to the virtual order-query URL
                // on VirTradeSiteBody. Both branches leave ip set by GetRequestIpUrl.
                if (IsRealTrade)
                {
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set(password, TradeAccount.PassWord);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QryEntrustUrl);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    param.Set("type",1);
                    param.Set(userKey, uiService.LoginToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirQryOrder, ApiUrls.VirTradeSiteBody, out ip);
                }

                AsyncCallback callback = OnDataBackBaseWithEncryption<EntrustModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询委托失败", -1, "GetEntrustInfos");
            }
            return false;
        }

        /// <summary>
        /// 查询历史委托
        /// </summary>
        public static bool GetHisEntrustInfos(DateTime beginDate, DateTime endDate, Action<EntrustModel> action)
        {
            // Real-trade only, with no IsRealTrade check, so a null TradeAccount ends in the
            // exception path.
            try
            {
                JsonString param = new JsonString();
                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set(password, TradeAccount.PassWord);
                // Dates are sent as yyyyMMdd strings, so only the calendar day counts, and the
                // order of beginDate and endDate is not checked here.
                param.Set("beginDate", beginDate.ToString("yyyyMMdd"));
                param.Set("endDate", endDate.ToString("yyyyMMdd"));

                AsyncCallback callback = OnDataBackBaseWithEncryption<EntrustModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.HisEntrustUrl);

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询历史委托失败", -1, "GetHisEntrustInfos");
            }
            return false;
        }

        /// <summary>
        /// 查询账户资金
        /// </summary>
        public static bool GetAccountFund(Action<FundModel> action)
        {
            try
            {
                JsonString param = new JsonString();
                string url = string.Empty;
                var ip = string.Empty;
                // Same mode split as the order query, but the virtual body holds only the login
                // token.
                if (IsRealTrade)
                {
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set(password, TradeAccount.PassWord);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.FundUrl);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    param.Set(userKey, uiService.LoginToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirFund, ApiUrls.VirTradeSiteBody, out ip);
                }

                AsyncCallback callback = OnDataBackBaseWithEncryption<FundModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);


                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询资金账户失败", -1, "GetAccountFund");
            }
            return false;
        }

        /// <summary>
        /// 查询持仓
        /// </summary>
        public static bool GetPositionInfos(Action<PositionModel> action)
        {
            try
            {
                JsonString param = new JsonString();
                string url = string.Empty;
                var ip = string.Empty;
                if (IsRealTrade)
                {
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set(password, TradeAccount.PassWord);
                    // Real mode also asks the counter for fund data with the position list
                    // (qryFund "1"). The virtual body holds only the login token.
                    param.Set("qryFund", "1");
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.PositionUrl);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    param.Set(userKey, uiService.LoginToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirQryPosition, ApiUrls.VirTradeSiteBody, out ip);
                }

                // Uses its own callback rather than the generic one, so each position can be
                // filled with stop-order counts before the caller sees it. The request uses the
                // 20000 ms TradeDefaultTimeOut.
                AsyncCallback callback = OnPositionInfoBack;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, TradeDefaultTimeOut, ip, false);

            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询持仓失败", -1, "GetPositionInfos");
            }
            return true;
        }

        /// <summary>
        /// 持仓查询回调方法
        /// </summary>
        /// <param name="ar"></param>
        private static void OnPositionInfoBack(IAsyncResult ar)
        {
            // Parses the reply with dkey in AsmxTransmit mode.
            PositionModel model = Parse<PositionModel>(ar, dkey, true, HttpApiType.AsmxTransmit);
            IAsyncResultData asyncData = ar.AsyncState as IAsyncResultData;
            // If AsyncState is not an IAsyncResultData or Tag holds no Action<PositionModel>, the
            // reply is dropped and no stop-order queries are made.
            if (asyncData != null)
            {
                Action<PositionModel> action = asyncData.Tag as Action<PositionModel>;
                if (action != null)
                {
                    // A reply that could not be parsed reaches the caller as null.
                    foreach (PositionInfo positionInfo in model == null ? Enumerable.Empty<PositionInfo>() : model.PositionInfos)
                    {
                        var positionModel = positionInfo;
                        // A blocking request (5000 ms timeout) made on the callback thread for
                        // each position in turn. For example, four positions mean four sequential
                        // requests before the action is invoked. The counts are filtered by symbol
                        // and side only when the symbol is non-empty and PosSide converts to a
                        // value above 0.
                        var returnData = QryPosStopOrderTotal(positionInfo.Symbol, (int) positionInfo.PosSide);
                        if (returnData != null)
                        {
                            // A null result (request or parse failure inside QryPosStopOrderTotal)
                            // is skipped without logging. A non-zero ErrorNo is logged and the
                            // counts are left as parsed.
                            if (returnData.ErrorNo == 0)
                            {
                                // Count above 0 ensures FirstOrDefault returns an element. Only
                                // the first totals entry is used, even if the reply holds more.
                                if (returnData.Data.Count > 0)
                                {
                                    positionModel.StopProfitNum =
                                        returnData.Data.FirstOrDefault().StopProfitCount;
                                    positionModel.StopLossNum = returnData.Data.FirstOrDefault().StopLossCount;
                                }
                            }
                            else
                            {
                                Logger.WriteLineError("查询持仓后查询止盈/损数目失败:ErrorNo={0}, ErrorInfo={1}", returnData.ErrorNo,
                                    returnData.ErrorInfo);
                            }
                        }
                    }
                    // BeginInvoke queues the caller's action asynchronously, so this callback
                    // returns without waiting for it to finish.
                    action.BeginInvoke(model, null, null);
                }
            }

        }

        /// <summary>
        /// 获取当日成交信息
        /// </summary>
        public static bool GetDoneInfos(Action<DoneModel> action)
        {
            // Same real/virtual split as the fund query, posting to the counter's DoneUrl or to
            // Url_VirQryTrade.
            try
            {
                JsonString param = new JsonString();
                string url;
                string ip = string.Empty;
                if (IsRealTrade)
                {
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set(password, TradeAccount.PassWord);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.DoneUrl);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    param.Set(userKey, uiService.LoginToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirQryTrade, ApiUrls.VirTradeSiteBody, out ip);
                }


                AsyncCallback callback = OnDataBackBaseWithEncryption<DoneModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询当日成交失败", -1, "GetDoneInfos");
            }
            return false;
        }

        /// <summary>
        /// 获取历史成交信息
        /// </summary>
        public static bool GetHisDoneInfos(DateTime beginDate, DateTime endDate, Action<DoneModel> action)
        {
            // Real-trade only. The date range is formatted as yyyyMMdd, as in the historical order
            // query.
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set(password, TradeAccount.PassWord);
                param.Set("beginDate", beginDate.ToString("yyyyMMdd"));
                param.Set("endDate", endDate.ToString("yyyyMMdd"));


                AsyncCallback callback = OnDataBackBaseWithEncryption<DoneModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.HisDoneUrl);

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询历史成交失败", -1, "GetHisDoneInfos");
            }
            return false;
        }
        #endregion

        #region 止损/止盈委托

        public static bool QryStopOrderNotTriggerRecord(Action<StopOrderNotTriggerModel> action,string lastUpdateTime = "", int qryType = 0, int pageSize = 40)
        {
            try
            {
                JsonString param = new JsonString();
                string url;
                string ip = string.Empty;
                // Only real mode uses the paging arguments: pageSize (default 40), lastUpdateTime
                // (default empty) and qryType (default 0), together with the account, counter and
                // broker identity.
                if (IsRealTrade)
                {
                    param.Set("accountID", TradeAccount.AccountID);
                    param.Set("counterID", TradeAccount.CounterID);
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set("brokerType", TradeAccount.BrokerType);
                    param.Set("pageSize", pageSize);
                    param.Set("lastUpdateTime",lastUpdateTime);
                    param.Set("qryType",qryType);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QryStopOrderNotTriggerUrl);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    // Virtual mode ignores the paging arguments and sends an empty symbol and
                    // posSide 0. The literal "userToken" is the same key as userKey.
                    param.Set("userToken", uiService.LoginToken);
                    param.Set("symbol", "");
                    param.Set("posSide", 0);
                    url = GetRequestIpUrl(ApiUrls.Url_VirQryStopOrder, ApiUrls.VirTradeSiteBody, out ip);
                }


                AsyncCallback callback = OnDataBackBaseWithEncryption<StopOrderNotTriggerModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询进行中的止盈止损失败", -1, "QryStopOrderNotTriggerRecord");
            }
            return false;
        }

        /// <summary>
        /// Real-trade only. Sends the date range plus broker, account and counter identity to the
        /// counter's triggered-stop URL.
        /// </summary>
        public static bool QryStopOrderHasTriggerRecord(DateTime beginDate, DateTime endDate, Action<StopOrderHasTriggerModel> action )
        {
            try
            {
                JsonString param = new JsonString();
                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("beginDate", beginDate.ToString("yyyyMMdd"));
                param.Set("endDate", endDate.ToString("yyyyMMdd"));
                param.Set("brokerType", TradeAccount.BrokerType);
                param.Set("accountID", TradeAccount.AccountID);
                param.Set("counterID", TradeAccount.CounterID);



                AsyncCallback callback = OnDataBackBaseWithEncryption<StopOrderHasTriggerModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QryStopOrderHasTriggerUrl);


                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询已触发的止盈止损失败", -1, "QryStopOrderHasTriggerRecord");
            }
            return false;
        }
        #endregion

        #region 交易流水

        /// <summary>
        /// page is required. beginDate and endDate are caller strings sent as given, empty by
        /// default, and are not reformatted like the DateTime ranges elsewhere.
        /// </summary>
        public static bool GetTradeLog(Action<TradeLogModel> action, int page, int needPage = 1, string beginDate = "", string endDate = "", int pageSize = 20)
        {
            try
            {
                JsonString param = new JsonString();
                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("page", page);
                param.Set("pageSize", pageSize);
                param.Set("beginDate",beginDate);
                param.Set("endDate", endDate);
                param.Set("needPage",needPage);


                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QryTradeLogUrl);
                AsyncCallback callback = OnDataBackBaseWithEncryption<TradeLogModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询交易日志异常", -1, "GetTradeLog");
            }
            return false;
        }

        #endregion

        #region 银期转账
        /// <summary>
        /// 保证金监控中心
        /// </summary>
        /// <returns></returns>
        public static TupleDataModel GetMarginMonitor()
        {
            // Synchronous: the JSON is posted as-is through PostData with its last flag set to
            // true, and the reply is decoded with dkey before parsing. The calling thread waits
            // for the reply.
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("brokerType",TradeAccount.BrokerType);

                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QryMarginMonitorUrl);
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string result = HttpUtility.PostData(url, param.ToString(), null, ip, true);
                string result2 = HttpUtility.DecodeParam(result, dkey);
                // The parser is registered outside this class. If none is registered, the request
                // is still made and the method returns null. An exception returns
                // ThrowErrorModel's model instead.
                if (TupleParseManager<TupleDataModel, string, TupleDataModelEnum>.Parser != null)
                {
                    return
                        TupleParseManager<TupleDataModel, string, TupleDataModelEnum>.Parser(
                            TupleDataModelEnum.MarginMonitor, result2);
                }
            }
            catch(Exception ex)
            {
                return ThrowErrorModel<TupleDataModel>(ex, "获取保证金监控中心失败", -1, "GetMarginMonitor");
            }
            return null;

        }

        /// <summary>
        /// 获取结算单
        /// </summary>
        /// <param name="type"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static TupleDataModel GetSettleMentModel(int type, string date)
        {
            // Sends the settlement type and date unchanged and parses the reply with the
            // SettleMent tuple kind. Otherwise it follows the margin-monitor flow.
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set(password,TradeAccount.PassWord);

                param.Set("settlementType",type);
                param.Set("settlementDate",date);

                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QrySettleMentUrl);
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string result = HttpUtility.PostData(url, param.ToString(), null, ip, true);
                string result2 = HttpUtility.DecodeParam(result, dkey);
                if (TupleParseManager<TupleDataModel, string, TupleDataModelEnum>.Parser != null)
                {
                    return
                        TupleParseManager<TupleDataModel, string, TupleDataModelEnum>.Parser(
                            TupleDataModelEnum.SettleMent, result2);
                }
            }
            catch (Exception ex)
            {
                return ThrowErrorModel<TupleDataModel>(ex, "获取结算单信息失败", -1, "GetSettleMentModel");
            }
            return null;
        }

        #endregion

        #region 期货公司

        /// <summary>
        /// Synchronous load of the broker list. uiService.LoginToken is read before the try, so
        /// calling this before the UI service is found throws to the caller.
        /// </summary>
        public static bool GetFutureCompanys(out string errorInfo)
        {
            errorInfo = string.Empty;
            JsonString param = new JsonString();
            param.Set(userKey,uiService.LoginToken);
            try
            {
                string ip;
                string url = GetRequestIpUrl(ApiUrls.FutureCompayUrl, ApiUrls.TradeSiteBody, out ip);

                string result = HttpUtility.PostData(url, param.ToString(), null, ip, true);
                string result2 = HttpUtility.DecodeParam(result, dkey);

                // Outcomes: true only for a parsed model with ErrorNo 0, after InitFutrueCompany
                // has run. A non-zero ErrorNo gives false with the server's message. A missing
                // parser or a null model gives false with errorInfo left empty.
                if (ParseManager<FuturesCompanysModel, string>.Parser != null)
                {
                    var model = ParseManager<FuturesCompanysModel, string>.Parser(result2);
                    if (model != null)
                    {
                        if (model.ErrorNo == 0)
                        {
                            InitFutrueCompany(model);
                            return true;
                        }

                        errorInfo = "获取期货公司信息失败：" + model.ErrorInfo;
                        return false;
                    }
                }
                
            }
            catch (System.Net.WebException ex)
            {
                errorInfo = "获取期货公司出现网络异常";
                Logger.WriteLineError("GetFutureCompanys Http Request {0}", ex);
            }
            catch (Exception ex)
            {
                errorInfo = "获取期货公司出现异常";
                Logger.WriteLineError("GetFutureCompanys(): {0}", ex);
            }
            return false;
        }

        /// <summary>
        /// Copies the agreement texts and QR image into the shared CompanysModel, then checks
        /// virtual-trading visibility with another synchronous call before appending the broker
        /// list.
        /// </summary>
        private static void InitFutrueCompany(FuturesCompanysModel model)
        {
            CompanysModel.ArgeementTip = model.ArgeementTip;
            CompanysModel.ArgeementHerfText = model.ArgeementHerfText;
            CompanysModel.ArgeementHerf = model.ArgeementHerf;
            CompanysModel.AppQRImage = model.AppQRImage;
            // Only Num == 1 sets HaveVirPermission and loads the virtual login page data. Any
            // other value leaves HaveVirPermission unchanged, and a null reply is only logged.
            var zeroOrOneModel = CommunicationFactory.IsShowVirTrade();
            if (zeroOrOneModel != null)
            {
                if (zeroOrOneModel.Num == 1)
                {
                    HaveVirPermission = true;
                    GetVirLoginInfo();
                }
            }
            else
            {
                Logger.WriteLineError("获取是否展示模拟交易返回为null：" + model.ErrorInfo);
            }
            // AddRange appends and nothing clears ComapyInfos first, so a second successful load
            // adds the same brokers again.
            CompanysModel.ComapyInfos.AddRange(model.ComapyInfos);
            IsLoadFutureCompaySuccess = true;
        }

        /// <summary>
        /// Stores VirtualLoginInfo's result in VirLoginPageModel only when ErrorNo is 0. A failed
        /// or null reply is logged, returns false and leaves the previous page model in place.
        /// </summary>
        public static bool GetVirLoginInfo()
        {
            var model = VirtualLoginInfo();
            if (model != null)
            {
                if (model.ErrorNo == 0)
                {
                    VirLoginPageModel = model;
                    return true;
                }

                Logger.WriteLineError("查询模拟交易登录信息失败,errorInfo is {0}", model.ErrorInfo);
            }
            else
            {
                Logger.WriteLineError("查询模拟交易登录信息失败,model is null");
            }
            return false;
        }
        #endregion

        #region 委托下单

        /// <summary>
        /// 下单
        /// </summary>
        /// <param name="sendOrder"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool SendOrder(Models.SendOrder sendOrder, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();
                string url;
                string ip = string.Empty;
                if (IsRealTrade)
                {
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set(password, TradeAccount.PassWord);
                    // Only real orders carry a clientOrderID. Virtual orders are identified by the
                    // login token alone.
                    param.Set("clientOrderID", sendOrder.ClientOrderID);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.SendOrderUrl);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody,out ip);
                }
                else
                {
                    param.Set(userKey, uiService.LoginToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirSendOrder, ApiUrls.VirTradeSiteBody, out ip);
                }

                param.Set("symbol", sendOrder.Symbol);
                // Exchange and OrderSide are sent as enum names via ToString, while OrderType and
                // OffSet are sent as their integer values. The server must read each field in the
                // matching form.
                param.Set("exchange", sendOrder.Exchange.ToString());
                param.Set("orderSide", sendOrder.OrderSide.ToString());
                param.Set("price",sendOrder.Price);
                param.Set("quantity",sendOrder.Quantity);
                param.Set("orderType",(int)sendOrder.OrderType);
                param.Set("offset", (int)sendOrder.OffSet);
                

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "请求委托命令失败", -1, "SendOrder");
            }
            return false;
        }

        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="orderID"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool CancelOrder(string orderID,Action<WebResposeBaseModel> action)
        {
            // Same mode split as SendOrder. orderID is added after the branch, so both modes send
            // it.
            try
            {
                JsonString param = new JsonString();
                string url;
                string ip = string.Empty;
                if (IsRealTrade)
                {
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set(password, TradeAccount.PassWord);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.CancelOrderUrl);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    param.Set(userKey, uiService.LoginToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirCancelOrder, ApiUrls.VirTradeSiteBody, out ip);
                }

                param.Set("orderID",orderID);

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "请求撤单命令失败", -1, "CancelOrder");
            }
            return false;
        }
        /// <summary>
        /// 获得合约列表
        /// </summary>
        /// <returns></returns>
        public static ContractModel GetTradeContractList()
        {
            // A plain GET to the quote site with a 15000 ms timeout. The reply is parsed without
            // dkey decoding. A missing parser or any exception gives null, and exceptions are
            // logged.
            try
            {
                string ip;
                var url = GetRequestIpUrl(ApiUrls.TradeContractListUrl, ApiUrls.HqSiteBody, out ip);
                var result = HttpUtility.HttpGet(url, ip, 15000);
                if (ParseManager<ContractModel, string>.Parser != null)
                {
                    return ParseManager<ContractModel, string>.Parser(result);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// 获得合约列表及价格
        /// </summary>
        /// <param name="strIds"></param>
        /// <param name="symbols">代表合约代码，多个代码用英文逗号隔开</param>
        /// <returns></returns>
        public static ContractWithPriceModel GetTradeContractWithPrice(string strIds ,string symbols = null)
        {
            try
            {
                // By default the query is by contract IDs. Only when strIds is null or empty and
                // symbols is non-empty does the query switch to symbols. For example, (null,
                // "a,b") gives the price URL plus "&symbols=a,b". If both are empty, the URL
                // carries an empty contractIDs value.
                var url = string.Format("{0}&contractIDs={1}", ApiUrls.TradeContractWihtPriceUrl, strIds);
                if (string.IsNullOrEmpty(strIds) && !string.IsNullOrEmpty(symbols))
                {
                    url = string.Format("{0}&symbols={1}", ApiUrls.TradeContractWihtPriceUrl, symbols);
                }
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out ip);
                var result = HttpUtility.HttpGet(url, ip, 15000);
                if (ParseManager<ContractWithPriceModel, string>.Parser != null)
                {
                    return ParseManager<ContractWithPriceModel, string>.Parser(result);
                }
            }
            catch (Exception ex)
            {
                return ThrowErrorModel<ContractWithPriceModel>(ex);
            }
            return null;
        }

        /// <summary>
        /// 获取转账流水
        /// </summary>
        /// <param name="bankID"></param>
        /// <returns></returns>
        public static bool GetTradeBankSwitch(string bankID, Action<MoneyRecordModel> action)
        {
            // Real-trade only. The range is fixed to the last three months rather than taken from
            // the caller.
            try
            {
                JsonString parma = new JsonString();

                parma.Set(tradeKey, TradeAccount.TradeToken);
                parma.Set(password, TradeAccount.PassWord);
                parma.Set("bankID",bankID);
                // AddMonths(-3) clamps the day to the end of the target month when needed, and
                // both ends are sent as yyyyMMdd.
                parma.Set("startDate",DateTime.Now.AddMonths(-3).ToString("yyyyMMdd"));
                parma.Set("endDate",DateTime.Now.ToString("yyyyMMdd"));
                AsyncCallback callback = OnDataBackBaseWithEncryption<MoneyRecordModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.BankSwitchUrl);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param2 = HttpUtility.EncodeParam(parma.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询转账流水失败", -1, "GetTradeBankSwitch");
            }
            return false;
        }

        /// <summary>
        /// 查询银行账号
        /// </summary>
        /// <returns></returns>
        public static BankInfoModel GetBankInfo()
        {
            // Synchronous, like the margin monitor: the raw JSON is posted, the reply is decoded
            // with dkey, and it is parsed into BankInfoModel. A missing parser returns null.
            try
            {
                JsonString parma = new JsonString();

                parma.Set(tradeKey, TradeAccount.TradeToken);
                parma.Set(password, TradeAccount.PassWord);
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.BankInfoUrl);
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string result = HttpUtility.PostData(url, parma.ToString(), null, ip,true);
                string result2 = HttpUtility.DecodeParam(result, dkey);
                if (ParseManager<BankInfoModel, string>.Parser != null)
                {
                    return ParseManager<BankInfoModel, string>.Parser(result2);
                }
            }
            catch (Exception ex)
            {
                return ThrowErrorModel<BankInfoModel>(ex, "获取银行账号失败", -1, "GetBankInfo");
            }
            return null;
        }

        /// <summary>
        /// 银期转账-从银行账号转债期货账户
        /// </summary>
        /// <returns></returns>
        public static WebResposeBaseModel BankToFuture(string bankID, string bankPwd,
            double amount, string bankAccount = "", string fundPwd = "")
        {
            // Synchronous transfer from the bank into the futures account. The result is the
            // parsed base model, or ThrowErrorModel's model if anything throws.
            try
            {
                JsonString parma = new JsonString();

                parma.Set(tradeKey, TradeAccount.TradeToken);
                parma.Set(password, TradeAccount.PassWord);

                parma.Set("bankID", bankID);
                parma.Set("bankPwd", bankPwd);
                // fundPwd and bankAccount are always present in the body, as empty strings when
                // the caller leaves them out, unlike QryBankBalance, which omits an empty fundPwd.
                parma.Set("fundPwd", fundPwd);
                parma.Set("amount", amount);
                parma.Set("bankAccount", bankAccount);

                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.BankToFutureUrl);
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string result = HttpUtility.PostData(url, parma.ToString(), null, ip, true);
                string result2 = HttpUtility.DecodeParam(result, dkey);
                if (ParseManager<WebResposeBaseModel, string>.Parser != null)
                {
                    return ParseManager<WebResposeBaseModel, string>.Parser(result2);
                }
            }
            catch (Exception ex)
            {
                return ThrowErrorModel<WebResposeBaseModel>(ex, "银行期转货失败", -1, "BankToFuture");
            }
            return null;
        }

        /// <summary>
        /// 银期转账-从债期货账户转银行账号
        /// </summary>
        /// <returns></returns>
        public static TupleDataModel FutureToBank(string bankID,string fundPwd,double amount,string bankAccount = "")
        {
            // Synchronous transfer from the futures account to the bank. The decoded reply is
            // parsed with the TradeFutureToBank tuple kind.
            try
            {
                JsonString parma = new JsonString();

                parma.Set(tradeKey, TradeAccount.TradeToken);
                parma.Set(password, TradeAccount.PassWord);
                parma.Set("bankID", bankID);
                parma.Set("fundPwd", fundPwd);
                parma.Set("amount", amount);
                parma.Set("bankAccount", bankAccount);

                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.FutureToBankUrl);
                
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string result = HttpUtility.PostData(url, parma.ToString(),null, ip,true);
                string result2 = HttpUtility.DecodeParam(result, dkey);
               
                var dataEnum = TupleDataModelEnum.TradeFutureToBank;

                if (TupleParseManager<TupleDataModel, string, TupleDataModelEnum>.Parser != null)
                {
                    return TupleParseManager<TupleDataModel, string, TupleDataModelEnum>.Parser(dataEnum, result2);
                }
            }
            catch (Exception ex)
            {
                return ThrowErrorModel<TupleDataModel>(ex, "期货转银行失败", -1, "FutureToBank");
            }
            return null;
        }

        /// <summary>
        /// 查询银行账户余额
        /// </summary>
        /// <returns></returns>
        public static bool QryBankBalance(string bankID, string bankPwd, Action<TupleDataModel> action,
            string fundPwd = "", string bankAccount = "")
        {
            try
            {
                JsonString parma = new JsonString();

                parma.Set(tradeKey, TradeAccount.TradeToken);
                parma.Set(password, TradeAccount.PassWord);
                parma.Set("bankID", bankID);
                parma.Set("bankPwd", bankPwd);
                parma.Set("bankAccount", bankAccount);
                // fundPwd is added only when non-empty, so an empty one is absent from the body
                // rather than sent blank.
                if (!string.IsNullOrEmpty(fundPwd))
                {
                    parma.Set("fundPwd", fundPwd);
                }
                // Uses the tuple callback with a TupleAsyncResultData whose DataEnum names the
                // TradeBankBalance parse kind the callback will use.
                AsyncCallback callback = OnTupleDataBackWithEncryption<TupleDataModel>;
                var asyncResult = new TupleAsyncResultData();
                asyncResult.Tag = action;
                asyncResult.DataEnum = TupleDataModelEnum.TradeBankBalance;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.BankBalanceUrl);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param = HttpUtility.EncodeParam(parma.ToString(), dkey);
                string data = string.Format("param={0}", param);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询银行余额失败", -1, "QryBankBalance");
            }
            return false;
        }
        #endregion

        #region 关闭托管交易窗口
        /// <summary>
        /// 期权交易窗口是否需要关闭
        /// </summary>
        public static void IfCloseTradeWindow()
        {
            // Does nothing if the UI service is not yet known. Any exception is only logged.
            try
            {
                if (uiService == null)
                {
                    return;
                }
                // CreateOrGetWindow can create the main window if it does not exist. The ViewModel
                // check then decides whether there is anything to close.
                var window = uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName);
                if (window != null && window.ViewModel != null)
                {
                    // A real session is logged out with a null action before the window closes,
                    // and the logout result is not awaited. A virtual session is closed without
                    // any logout request.
                    if (IsRealTrade && TradeAccount != null)
                        AccountLogOut(null);
                    window.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("IfCloseTradeWindow():" + ex);
            }
        }
        #endregion

        #region 下单界面

        /// <summary>
        /// 获取下单界面
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetOrderPage(string symbol, Action<OrderPageModel> action)
        {
            try
            {
                JsonString param = new JsonString();
                string url;
                string ip = string.Empty;
                if (IsRealTrade)
                {
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set(password, TradeAccount.PassWord);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.OrderPageUrl);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    param.Set(userKey, uiService.LoginToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirOrderPage, ApiUrls.VirTradeSiteBody, out ip);
                }
                // The symbol is added after the branch, so it is sent in both modes.
                param.Set("symbol", symbol);

                // Uses a dedicated callback that fills in quote data before handing the page to
                // the caller.
                AsyncCallback callback = OnGetOrderPage;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "获取下单页失败", -1, "GetOrderPage");
            }
            return false;
        }

        /// <summary>
        /// Runs on the completion thread. The whole body is in a try, so any exception is only
        /// logged and the action is then never invoked.
        /// </summary>
        private static void OnGetOrderPage(IAsyncResult ar)
        {
            try
            {
                var model = Parse<OrderPageModel>(ar, dkey ,true, HttpApiType.AsmxTransmit);

                var asyncData = ar.AsyncState as IAsyncResultData;
                if (asyncData != null)
                {
                    var action = asyncData.Tag as Action<OrderPageModel>;
                    if (action != null)
                    {
                        //加载行情
                        var result = GetTradeContractWithPrice(null ,model.Symbol);
                        // Makes a synchronous price lookup by symbol (strIds is null, so the
                        // symbols branch is used). Name, exchange, prices and price step are
                        // overwritten only when a contract with the exact same symbol comes back.
                        // Otherwise the page model is passed on as the server sent it.
                        if (result != null && result.Data != null && result.Data.Any(m => m.Symbol == model.Symbol))
                        {
                            var ins = result.Data.First( m => m.Symbol == model.Symbol);
                            model.Name = ins.ContractName;
                            model.Exchange = ins.Exchange;
                            model.LastPx = ins.LastPrice;
                            model.LowLimitPx = ins.DownBoardPrice;
                            model.UpLimitPx = ins.UpBoardPrice;
                            model.BidPx = ins.BidPrice1;
                            model.AskPx = ins.AskPrice1;
                            model.PriceStep = ins.PriceStep;
                        }
                        // The action runs asynchronously via BeginInvoke, whether or not quote
                        // data was merged.
                        action.BeginInvoke(model, null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
        #endregion

        #region 模拟交易

        /// <summary>
        /// 打开账户
        /// </summary>
        /// <returns></returns>
        public static VirtualAccount VirtualTradeOpen()
        {
            // Synchronous. An empty decoded reply or a missing parser returns null, and exceptions
            // are logged and also return null.
            try
            {
                JsonString parma = new JsonString();

                parma.Set(userKey,uiService.LoginToken);
                string ip;
                string url = GetRequestIpUrl(ApiUrls.Url_VirOpen, ApiUrls.VirTradeSiteBody, out ip);
                string result = HttpUtility.PostData(url, parma.ToString(), null, ip,true);
                string result2 = HttpUtility.DecodeParam(result, dkey);
                if (!string.IsNullOrEmpty(result2))
                {
                    if (ParseManager<VirtualAccount, string>.Parser != null)
                    {
                        return ParseManager<VirtualAccount, string>.Parser(result2);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Synchronous fetch of virtual login page data. On exception it returns ThrowErrorModel's
        /// model instead of null, which GetVirLoginInfo then rejects through its ErrorNo check.
        /// </summary>
        public static VirtualTradeLoginModel VirtualLoginInfo()
        {
            try
            {
                JsonString parma = new JsonString();

                parma.Set(userKey,TradeApi.uiService.LoginToken);
                string ip;
                string url = GetRequestIpUrl(ApiUrls.Url_VirLogin, ApiUrls.VirTradeSiteBody, out ip);
                string result = HttpUtility.PostData(url, parma.ToString(), null, ip,true);
                string result2 = HttpUtility.DecodeParam(result, dkey);
                if (!string.IsNullOrEmpty(result2))
                {
                    if (ParseManager<VirtualTradeLoginModel, string>.Parser != null)
                    {
                        return ParseManager<VirtualTradeLoginModel, string>.Parser(result2);
                    }
                }
            }
            catch (Exception ex)
            {
                return ThrowErrorModel<VirtualTradeLoginModel>(ex, "模拟交易登录失败", -1, "VirtualLoginInfo");
            }
            return null;
        }

        /// <summary>
        /// Same flow as VirtualTradeOpen, but the URL is resolved against UserSiteBody rather than
        /// the virtual-trading site.
        /// </summary>
        public static WebZeroOrOneModel IsShowVirtualTrade()
        {
            try
            {
                JsonString parma = new JsonString();

                parma.Set(userKey, uiService.LoginToken);
                string ip;
                string url = GetRequestIpUrl(ApiUrls.Url_VirIsShow, ApiUrls.UserSiteBody, out ip);
                string result = HttpUtility.PostData(url, parma.ToString(), null, ip, true);
                string result2 = HttpUtility.DecodeParam(result, dkey);
                if (!string.IsNullOrEmpty(result2))
                {
                    if (ParseManager<WebZeroOrOneModel, string>.Parser != null)
                    {
                        return ParseManager<WebZeroOrOneModel, string>.Parser(result2);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            return null;
        }
        #endregion

        #region 反手下单-快速平仓
        /// <summary>
        /// 反手下单
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="exchange"></param>
        /// <param name="quantity"></param>
        /// <param name="orderType"></param>
        /// <param name="posSide"></param>
        /// <returns></returns>
        public static bool BackOrderHandOrder(string symbol, Exchange exchange, int quantity,
            int orderType, PosSide posSide,double downLimitPx, double upLimitPx,Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();
                param.Set("symbol", symbol);
                param.Set("orderType", orderType);
                param.Set("posSide", (int)posSide);
                param.Set("quantity", quantity);
                string url;
                string ip = string.Empty;
                // Real mode sends the exchange name and both price limits to the counter's
                // reverse-order URL. Virtual mode instead derives an order side and close volume.
                if (IsRealTrade)
                {
                    url = ApiUrls.BackHandOrderUrl;
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set("exchange", exchange.ToString());
                    param.Set("downLimitPx", downLimitPx);
                    param.Set("upLimitPx", upLimitPx);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, url);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    param.Set(userKey, uiService.LoginToken);
                    // The virtual order side is opposite to the position. A Long position sells
                    // and any other side buys. For example, Long with quantity 3 sends orderSide
                    // "Sell" and canCloseVol 3.
                    param.Set("orderSide", posSide == PosSide.Long ? "Sell" : "Buy");
                    param.Set("canCloseVol", quantity);
                    url = GetRequestIpUrl(ApiUrls.Url_VirBackHand, ApiUrls.VirTradeSiteBody, out ip);
                }

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "反手下单失败", -1, "BackOrderHandOrder");
            }
            return false;
        }

        /// <summary>
        /// 快速平仓
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="exchange"></param>
        /// <param name="quantity"></param>
        /// <param name="posSide"></param>
        /// <param name="orderType"></param>
        /// <param name="price"></param>
        /// <returns></returns>
        /// 
        public static bool QuickClose(string symbol, Exchange exchange, int quantity, PosSide posSide, int orderType, double price, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set("symbol", symbol);
                param.Set("orderType", orderType);
                string ip;
                string url;
                // Real mode sends price, password, exchange, close volume and posSide. Virtual
                // mode sends no price and flips the side exactly as BackOrderHandOrder does.
                if (IsRealTrade)
                {
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QuickClose);
                    param.Set("price", price);
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set(password, TradeAccount.PassWord);
                    param.Set("exchange", exchange.ToString());
                    param.Set("canCloseVol", quantity);
                    param.Set("posSide", (int)posSide);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    param.Set(userKey, uiService.LoginToken);
                    param.Set("orderSide", posSide == PosSide.Long ? "Sell" : "Buy");
                    param.Set("canCloseVol", quantity);
                    url = GetRequestIpUrl(ApiUrls.Url_VirQuickClose, ApiUrls.VirTradeSiteBody, out ip);
                }

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "快速平仓失败", -1, "QuickClose");
            }
            return false;
        }

        #endregion

        #region 创建条件单

        /// <summary>
        /// Real-trade only. The body needs TradeAccount and its SupInfo to be non-null. The
        /// supervision fields are copied by hand here rather than through SupervisionHelper.
        /// </summary>
        public static bool CreateConOrder(CreateConOrder order, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey,TradeAccount.TradeToken);
                param.Set("sysInfo", TradeAccount.SupInfo.SysInfo);
                param.Set("sysInfoIntegrity", TradeAccount.SupInfo.SysInfoIntegrity);
                param.Set("encrypKeyVersion", TradeAccount.SupInfo.EncrypKeyVersion);
                param.Set("exceptionType", TradeAccount.SupInfo.ExceptionType);

                param.Set("symbol",order.Symbol);
                param.Set("orderSide",order.OrderSide);
                param.Set("price",order.Price);                                              
                param.Set("quantity",order.Quantity);                                       
                param.Set("orderType",order.OrderType);                                   
                param.Set("offset",order.OffSet);
                param.Set("expireType",order.ExpireType);                                   
                param.Set("conditionValues",order.ConditionValues);
                param.Set("skipWarn",order.SkipWarn);
                param.Set("brokerType",TradeAccount.BrokerType);
                param.Set("accountID",TradeAccount.AccountID);
                param.Set("counterID",TradeAccount.CounterID);
                // The literal "password" is the same key as the password field, so the account
                // password is sent under the usual name.
                param.Set("password",TradeAccount.PassWord);

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.CreateConOrder);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "创建条件单失败", -1, "CreateConOrder");
            }
            return false;
        }

        /// <summary>
        /// tab is passed through unchecked, together with the broker, account and counter identity.
        /// </summary>
        public static bool QryConOrder(int tab, Action<ConOrderModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey,TradeAccount.TradeToken);
                param.Set("tab",tab);
                param.Set("brokerType", TradeAccount.BrokerType);
                param.Set("accountID", TradeAccount.AccountID);
                param.Set("counterID", TradeAccount.CounterID);

                AsyncCallback callback = OnDataBackBaseWithEncryption<ConOrderModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QryConOrder);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询条件单失败", -1, "QryConOrder");
            }
            return false;
        }

        public static bool ModifyConOrderStatus(int conOrderId, int pass, ConOrderStatusEnum status, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("conditionID", conOrderId);
                // status is sent as the integer value of ConOrderStatusEnum, and pass is sent
                // unchanged.
                param.Set("status", (int)status);
                param.Set("pass", pass);

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.ModifyConOrderStatus);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "修改条件单状态失败", -1, "ModifyConOrderStatus");
            }
            return false;
        }

        /// <summary>
        /// Identifies the condition order only by conditionID and the trade token.
        /// </summary>
        public static bool DeleteConOrder(int conOrderId, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("conditionID", conOrderId);

                 AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.DeleteConOrder);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "删除条件单失败", -1, "DeleteConOrder");
            }
            return false;
        }

        /// <summary>
        /// Targets the existing order by ConditionId. The symbol and account identity fields that
        /// CreateConOrder sends are not repeated.
        /// </summary>
        public static bool ModifyConOrder(ModifyConOrder order, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("conditionID", order.ConditionId);
                param.Set("orderSide", order.OrderSide);
                param.Set("price", order.Price);
                param.Set("quantity", order.Quantity);
                param.Set("orderType", order.OrderType);
                param.Set("offset", order.OffSet);
                param.Set("expireType", order.ExpireType);
                param.Set("conditionValues", order.ConditionValues);
                param.Set("skipWarn", order.SkipWarn);

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.ModifyConOrder);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "修改条件单失败", -1, "ModifyConOrder");
            }
            return false;
        }

        /// <summary>
        /// Asks the counter for the condition-order page of one symbol, authenticated by the trade
        /// token alone.
        /// </summary>
        public static bool QryConOrderPage(string symbol, Action<ConOrderPageModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("symbol", symbol);

                AsyncCallback callback = OnDataBackBaseWithEncryption<ConOrderPageModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.ConOrderPage);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询条件单页失败", -1, "QryConOrderPage");
            }
            return false;
        }

        public static bool QryHisConOrder(DateTime beginDate, DateTime endDate, int status, Action<ConOrderModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("beginDate", beginDate.ToString("yyyyMMdd"));
                param.Set("endDate", endDate.ToString("yyyyMMdd"));
                param.Set("tab", status);
                param.Set("brokerType", TradeAccount.BrokerType);
                param.Set("accountID", TradeAccount.AccountID);
                param.Set("counterID", TradeAccount.CounterID);

                // status selects the endpoint: 1 uses QryHisConOrder1 and every other value
                // QryHisConOrder2. The same value is also sent as "tab".
                var url = string.Format("{0}{1}", TradeAccount.CounterAddr, status == 1 ? ApiUrls.QryHisConOrder1 : ApiUrls.QryHisConOrder2);
                AsyncCallback callback = OnDataBackBaseWithEncryption<ConOrderModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询历史条件单失败", -1, "QryHisConOrder");
            }
            return false;
        }

        #endregion

        #region 云托管
        /// <summary>
        /// 查询历史云托管交易
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool QryHisAccounts(DateTime beginDate, DateTime endDate, Action<HisAccountsModel> action)
        {
            // The cloud-hosting calls post to fixed URLs on UserSiteBody rather than to the
            // account's counter, but they still read TradeAccount for the token, so a real login
            // is required.
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("begin", beginDate.ToString("yyyyMMdd"));
                param.Set("end", endDate.ToString("yyyyMMdd"));

                AsyncCallback callback = OnDataBackBaseWithEncryption<HisAccountsModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                // Unlike the other range queries, the date fields here are named "begin" and
                // "end".
                string url = GetRequestIpUrl(ApiUrls.QryHisAccountsUrl, ApiUrls.UserSiteBody, out var ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询历史云托管失败", -1, "QryHisAccounts");
            }
            return false;
        }

        public static bool QryHisAccountDetail(string followAccount, Action<HisAccountDetailModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("followAccount", followAccount);
                
                AsyncCallback callback = OnDataBackBaseWithEncryption<HisAccountDetailModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = GetRequestIpUrl(ApiUrls.QryHisAccountDetail, ApiUrls.UserSiteBody, out var ip);
                
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询云托管详情失败", -1, "QryHisAccountDetail");
            }
            return false;
        }

        /// <summary>
        /// Sends the trade token and password and returns the hosted-account list through the
        /// generic callback.
        /// </summary>
        public static bool QryCloudAccountsList(Action<CloudAccountsModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set(password, TradeAccount.PassWord);

                AsyncCallback callback = OnDataBackBaseWithEncryption<CloudAccountsModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = GetRequestIpUrl(ApiUrls.QryAccountsUrl, ApiUrls.UserSiteBody, out var ip);

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询云托管失败", -1, "QryCloudAccountsList");
            }
            return false;
        }

        /// <summary>
        /// Uses the generic callback, so these positions get no stop-order counts, unlike those
        /// from GetPositionInfos.
        /// </summary>
        public static bool QryCloudAccountPosition(string followAccount, Action<PositionModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set(password, TradeAccount.PassWord);
                param.Set("followAccount", followAccount);

                AsyncCallback callback = OnDataBackBaseWithEncryption<PositionModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = GetRequestIpUrl(ApiUrls.QryCloudPosition, ApiUrls.UserSiteBody, out var ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询云托管持仓失败", -1, "QryCloudAccountPosition");
            }
            return false;
        }

        public static bool QryCloudAccountEntrust(string followAccount, Action<EntrustModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set(password, TradeAccount.PassWord);
                param.Set("followAccount", followAccount);

                AsyncCallback callback = OnDataBackBaseWithEncryption<EntrustModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = GetRequestIpUrl(ApiUrls.QryCloudEntrust, ApiUrls.UserSiteBody, out var ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询云托管委托失败", -1, "QryCloudAccountEntrust");
            }
            return false;
        }

        public static bool QryOperateDetail(string followAccount, Action<AccountOperateDetailModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("followAccount", followAccount);

                AsyncCallback callback = OnDataBackBaseWithEncryption<AccountOperateDetailModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = GetRequestIpUrl(ApiUrls.QryOperateDetail, ApiUrls.UserSiteBody, out var ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询操作明细失败", -1, "QryOperateDetail");
            }
            return false;
        }

        /// <summary>
        /// The stop-loss value is sent under "stopLoss" for the given followed account.
        /// </summary>
        public static bool StrategySetStopLoss(string followAccount, double stopLossPx, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();

                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set(password, TradeAccount.PassWord);
                param.Set("stopLoss", stopLossPx);
                param.Set("followAccount", followAccount);

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = GetRequestIpUrl(ApiUrls.StrategySetStopLoss, ApiUrls.UserSiteBody, out var ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询云托管止盈止损失败", -1, "StrategySetStopLoss");
            }
            return false;
        }

        /// <summary>
        /// followAccount is set before the credentials; the field order has no effect on the
        /// request.
        /// </summary>
        public static bool QryAccountFundDetail(string followAccount, Action<CloudAccountModel> action)
        {
            try
            {
                JsonString param = new JsonString();
                param.Set("followAccount", followAccount);
                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set(password, TradeAccount.PassWord);

                AsyncCallback callback = OnDataBackBaseWithEncryption<CloudAccountModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = GetRequestIpUrl(ApiUrls.QryAccountDetail, ApiUrls.UserSiteBody, out var ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询分账户资金失败", -1, "QryAccountFundDetail");
            }
            return false;
        }

        #endregion

        #region 交易设置
        /// <summary>
        /// 根据类型查询委托设置
        /// </summary>
        /// <param name="configType"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool QryOrderConfigByType(OrderConfigTypeEnum configType, Action<OrderConfigByTypeModel> action)
        {
            // The config type is sent as its integer value.
            try
            {
                JsonString param = new JsonString();
                param.Set(tradeKey, TradeAccount.TradeToken);
                param.Set("configType", (int)configType);

                AsyncCallback callback = OnDataBackBaseWithEncryption<OrderConfigByTypeModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QryOrderConfigByTypeUrl);
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
               
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询委托类型失败", -1, "QryOrderConfigByType");
            }
            return false;
        }

        /// <summary>
        /// 根据交易账户查询交易设置
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool QryOrderConfig(Action<OrderConfigModel> action)
        {
            // Identifies the account by TradeAccount.TradeAccount rather than by the trade token.
            try
            {
                JsonString param = new JsonString();
                param.Set("tradeAccount", TradeAccount.TradeAccount);

                AsyncCallback callback = OnDataBackBaseWithEncryption<OrderConfigModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QryOrderConfigUrl);
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询交易设置失败", -1, "QryOrderConfig");
            }
            return false;
        }


        /// <summary>
        /// 设置交易设置
        /// </summary>
        /// <param name="config"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool SetOrderConfig(List<OrderConfigEntity> config, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();
                param.Set("tradeAccount", TradeAccount.TradeAccount);
                //添加交易设置
                var configList = new List<Dictionary<string, int>>();
                // Each entity becomes a two-key dictionary of configType and its DefaultOrderType.
                // An empty list sends an empty configList. A null list throws and goes to the
                // failure path.
                foreach (var orderConfigEntity in config)
                {
                    var item = new Dictionary<string, int>();
                    item.Add("configType", orderConfigEntity.ConfigType);
                    item.Add("orderType", orderConfigEntity.DefaultOrderType);
                    configList.Add(item);
                }
                param.Set("configList",configList);

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.SetOrderConfigUrl);

                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);

                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "设置交易设置失败", -1, "SetOrderConfig");
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 查询期货交易器
        /// </summary>
        /// <param name="brokerType"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool QryCounter(int brokerType, Action<TradeCounterModel> action)
        {
            // Uses the UI login token and a caller-supplied broker type, so it does not depend on
            // a trading session.
            try
            {
                JsonString param = new JsonString();

                param.Set(userKey,uiService.LoginToken);
                param.Set("brokerType",brokerType);

                AsyncCallback callback = OnDataBackBaseWithEncryption<TradeCounterModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;
                string url = GetRequestIpUrl(ApiUrls.QryCounterUrl, ApiUrls.TradeSiteBody, out var ip);

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                // Unlike the other asynchronous calls, an exception here is only logged. The
                // action is never told, and false is returned.
                Logger.WriteLineError(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// 测试连接
        /// </summary>
        /// <param name="addr"></param>
        /// <returns></returns>
        public static bool TestConnect(string addr)
        {
            try
            {
                string macAddr = Utility.GetCurrentMacAddress();
                // The probed address is used both as the base URL and as the apiAddr query value.
                // The machine's MAC address is sent as deviceid, and the GET uses a 15000 ms
                // timeout.
                string url = string.Format("{0}{1}?&apiAddr={2}&deviceid={3}", addr,ApiUrls.QryTestConnectUrl,addr,macAddr);
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                var result = HttpUtility.HttpGet(url, ip, 15000);
                if (!string.IsNullOrEmpty(result))
                {
                    var jsonString = new JsonString(result);
                    // Succeeds only when the reply's status field equals "Connected" exactly (an
                    // ordinal, case-sensitive match). An empty reply or an exception gives false,
                    // and exceptions go to the console rather than the Logger.
                    return "Connected".Equals(jsonString.Get("status"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("TestConnect:" + ex);
            }
            return false;
        }

        /// <summary>
        /// 添加签到信息
        /// </summary>
        /// <param name="account"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        public static AddLoginModel AddLogin(Account account, out string errorInfo)
        {
            // Only AccountID is required here; PassWord is not checked. AccountID must be
            // non-null, because .Length is read before any try.
            errorInfo = string.Empty;
            if (account == null || account.AccountID.Length == 0)
            {
                errorInfo = "资金账户不能为空";
                return null;
            }
            JsonString param = new JsonString();
            param.Set(userKey, uiService.LoginToken);
            param.Set("brokerType", account.BrokerType);
            param.Set("accountID", account.AccountID);
            // Asks for a 30-minute expiry, which is fixed and not a parameter.
            param.Set("expireMinutes", 30);
            param.Set("counterID", account.CounterID);
            try
            {
                string url = ApiUrls.AddLoginUrl;
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                string result = HttpUtility.PostData(url, param.ToString(), null, ip, true);
                string result2 = HttpUtility.DecodeParam(result, dkey);
                var jsonString = new JsonString(result2);
                // Missing reply fields fall back to defaults: error_no to -1, error_info to a
                // generic failure text, and tradeAccount to 0. A reply without them therefore
                // reads as a failure, not as a success.
                var model = new AddLoginModel()
                {
                    ErrorInfo = jsonString.TryGetValue("error_info", "账户添加失败"),
                    ErrorNo = jsonString.TryGetValue("error_no", -1),
                    TradeAccount = jsonString.TryGetValue("tradeAccount", 0)
                };
                return model;
            }
            catch (System.Net.WebException ex)
            {
                errorInfo = "网络连接失败，请检查您的网络连接";
                Logger.WriteLineError("AddLogin Http Request {0}", ex);
            }
            catch (Exception ex)
            {
                errorInfo = "添加账户失败，请联系客服人员";
                Logger.WriteLineError("AddLogin Http Request {0}", ex);
            }
            return null;
        }

        #region 云止盈
        /// <summary>
        /// The tuple order is fixed: symbol, exchange, posSide, stopType, stopPrice, orderType,
        /// quantity. These go to the same-named fields after the mode branch.
        /// </summary>
        public static bool AddPosStopOrder(Tuple<string, int, int, int, double, int, int> tuple,
            Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();
                string url;
                string ip = string.Empty;
                if (IsRealTrade)
                {
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set("accountID", TradeAccount.AccountID);
                    param.Set("counterID", TradeAccount.CounterID);
                    param.Set("brokerType", TradeAccount.BrokerType);
                    param.Set("mac", Utility.GetCurrentMacAddress());
                    param.Set(password, TradeAccount.PassWord);
                    param.Set("sysInfo", TradeAccount.SupInfo.SysInfo);
                    param.Set("sysInfoIntegrity", TradeAccount.SupInfo.SysInfoIntegrity);
                    param.Set("encrypKeyVersion", TradeAccount.SupInfo.EncrypKeyVersion);
                    param.Set("exceptionType", TradeAccount.SupInfo.ExceptionType);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.AddPosStopOrder);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    // Virtual mode authenticates with VirtualTradeAccount.UserToken, not the UI
                    // login token, so a virtual session must exist.
                    param.Set("userToken", VirtualTradeAccount.UserToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirAddStopOrder, ApiUrls.VirTradeSiteBody, out ip);
                }
                param.Set("symbol", tuple.Item1);
                param.Set("exchange", tuple.Item2);
                param.Set("posSide", tuple.Item3);
                param.Set("stopType", tuple.Item4);
                param.Set("stopPrice", tuple.Item5);
                param.Set("orderType", tuple.Item6);
                param.Set("quantity", tuple.Item7);


                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "添加止盈止损失败", -1, "AddPosStopOrder");
            }
            return false;
        }

        public static bool QryPosStopOrder(Action<StopOrderNotTriggerModel> action, string symbol ="",
            int posSide = 0)
        {
            try
            {
                JsonString param = new JsonString();
                string url;
                string ip = string.Empty;
                if (IsRealTrade)
                {
                    param.Set("accountID", TradeAccount.AccountID);
                    param.Set("counterID", TradeAccount.CounterID);
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QryStopOrderNotTriggerUrl);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    param.Set("userToken", uiService.LoginToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirQryStopOrder, ApiUrls.VirTradeSiteBody, out ip);
                }
                // The symbol/side filter is sent only when both are given. For example, a symbol
                // with posSide 0 sends neither field and queries all stop orders.
                if (!string.IsNullOrEmpty(symbol) && posSide > 0)
                {
                    param.Set("symbol", symbol);
                    param.Set("posSide", posSide);
                }




                AsyncCallback callback = OnDataBackBaseWithEncryption<StopOrderNotTriggerModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询止盈止损失败", -1, "QryPosStopOrder");
            }
            return false;
        }

        /// <summary>
        /// Real mode adds supervision fields, the MAC address and the password. Both modes then
        /// send stopID, price, order type and quantity.
        /// </summary>
        public static bool ModifyPosStopOrder(long stopId,double stopPrice,
            int orderType, int quantity, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString param = new JsonString();
                string url;
                string ip = string.Empty;
                if (IsRealTrade)
                {
                    param.Set(tradeKey, TradeAccount.TradeToken);
                    param.Set("sysInfo", TradeAccount.SupInfo.SysInfo);
                    param.Set("sysInfoIntegrity", TradeAccount.SupInfo.SysInfoIntegrity);
                    param.Set("encrypKeyVersion", TradeAccount.SupInfo.EncrypKeyVersion);
                    param.Set("exceptionType", TradeAccount.SupInfo.ExceptionType);
                    param.Set("mac", Utility.GetCurrentMacAddress());
                    param.Set(password, TradeAccount.PassWord);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.ModifyPosStopOrder);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    // As in AddPosStopOrder, virtual mode uses the virtual account's UserToken,
                    // here under the userKey field name.
                    param.Set( userKey, VirtualTradeAccount.UserToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirChangeStopOrder, ApiUrls.VirTradeSiteBody, out ip);
                }
                param.Set("stopID", stopId);
                param.Set("stopPrice", stopPrice);
                param.Set("orderType", orderType);
                param.Set("quantity", quantity);

                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;

                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "修改止盈止损失败", -1, "ModifyPosStopOrder");
            }
            return false;
        }

        public static bool DeletePosStopOrder(long stopId, Action<WebResposeBaseModel> action)
        {
            JsonString param = new JsonString();
            string url;
            string ip = string.Empty;
            // URL selection runs before the try, so a missing TradeAccount or VirtualTradeAccount
            // throws to the caller rather than reaching ThrowCallBackInvoke.
            if (IsRealTrade)
            {
                url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.DeletePosStopOrder);
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
            }
            else
            {
                param.Set(  userKey, VirtualTradeAccount.UserToken);
                url = GetRequestIpUrl(ApiUrls.Url_VirDeleteStopOrder, ApiUrls.VirTradeSiteBody, out ip);
            }
            try
            {
                param.Set("stopID", stopId);
                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;

                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "删除止盈止损失败", -1, "DeletePosStopOrder");
            }
            return false;
        }

        /// <summary>
        /// Synchronous, and used per position by OnPositionInfoBack. It returns the parsed totals,
        /// or null on an empty reply or any exception, which is logged.
        /// </summary>
        public static StopOrderPosTotalModel QryPosStopOrderTotal(string symbol = "", int posSide = 0)
        {
            try
            {
                string url;
                string ip = string.Empty;
                JsonString param = new JsonString();
                if (IsRealTrade)
                {
                    param.Set("accountID", TradeAccount.AccountID);
                    param.Set("counterID", TradeAccount.CounterID);
                    url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.QryPosStopOrderTotal);
                    url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);
                }
                else
                {
                    param.Set( userKey, uiService.LoginToken);
                    url = GetRequestIpUrl(ApiUrls.Url_VirQryPosStopOrderTotal, ApiUrls.VirTradeSiteBody, out ip);
                }
                if (!string.IsNullOrEmpty(symbol) && posSide > 0)
                {
                    param.Set("symbol", symbol);
                    param.Set("posSide", posSide);
                }
                // The JSON is posted raw with a 5000 ms timeout, which bounds how long each
                // position's lookup can block the position callback.
                var result = HttpUtility.PostData(url, param.ToString(), 5000, ip,true);
                if (!string.IsNullOrEmpty(result))
                {
                    // The raw reply goes to the Parse overload that takes dkey, which is
                    // responsible for decoding it. Here it is not run through DecodeParam first.
                    return Parse<StopOrderPosTotalModel>(result, dkey, true);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            return null;
        }
        #endregion

        #region 交易登录有效时间设置

        /// <summary>
        /// 查询登录超时时间
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetLoginTimeOutModel(Action<LoginTimeOutModel> action)
        {
            // Virtual mode returns false at once without invoking the action. Real mode needs
            // TradeAccount, which is read before the try.
            if (!IsRealTrade)
                return false;

            JsonString param = new JsonString();
            param.Set("tradeAccount", TradeAccount.TradeAccount);

            try
            {
                AsyncCallback callback = OnDataBackBaseWithEncryption<LoginTimeOutModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.GetLoginTimeOutUrl);
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "设置交易登录有效时间失败", -1, "GetLoginTimeOutModel");
            }
            return false;
        }

        /// <summary>
        /// 设置交易登录有效时间
        /// </summary>
        /// <param name="timeValue"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool SetLoginTimeOutModel(int timeValue, Action<WebResposeBaseModel> action)
        {
            // Same guards as the query: nothing is sent in virtual mode, and the timeout value is
            // passed through unchecked.
            if (!IsRealTrade)
                return false;

            JsonString param = new JsonString();
            param.Set("tradeAccount", TradeAccount.TradeAccount);
            param.Set("value", timeValue);
            try
            {
                AsyncCallback callback = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                string url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.SetLoginTimeOutUrl);
                string ip;
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out ip);

                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, null, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "设置交易登录有效时间失败", -1, "SetLoginTimeOutModel");
            }

            return false;
        }
        #endregion
        /// <summary>
        /// 获取交易绑定对应的账户
        /// </summary>
        /// <returns></returns>
        public static bool GetAccountModel(Action<AccountModel> action)
        {
            // Sends only the UI login token, but the URL is built from TradeAccount.CounterAddr,
            // so a real session must exist or the exception path is taken.
            string url = ApiUrls.Url_GetTradeAccount;
            JsonString param = new JsonString();
            param.Set(userKey, uiService.LoginToken);
            try
            {
                AsyncCallback callback = OnDataBackBaseWithEncryption<AccountModel>;
                var asyncResult = new AsyncResultData();
                asyncResult.Tag = action;

                url = string.Format("{0}{1}", TradeAccount.CounterAddr, ApiUrls.Url_GetTradeAccount);
                url = GetRequestIpUrl(url, ApiUrls.TradeSiteBody, out var ip);
                string param2 = HttpUtility.EncodeParam(param.ToString(), dkey);
                string data = string.Format("param={0}", param2);
                // Uses the 20000 ms TradeDefaultTimeOut, as logout and the position query do.
                return HttpUtility.PostAsyncOther(callback, url, data, asyncResult, TradeDefaultTimeOut, ip, false);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "查询交易绑定账号失败", -1, "GetAccountModel");
            }
            return false;
        }
    }
}
