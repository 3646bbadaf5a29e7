/*
 * Exposes the client's server calls as static methods of one class, grouped into regions for
 * users, trading, backup orders, condition orders, trade settings, simulated trading, cloud quant
 * following, charts, watchlists, quotes, strategies, logging, alerts, messages and feedback.
 * Almost every method forwards its arguments to UsersApi, TradeApi, TrendApi, QuantApi or
 * OtherApi, usually with a callback that receives the typed response model. Most methods take one
 * of four shapes: a direct call that returns whatever the API returns; a call queued on the .NET
 * thread pool; a call started through the ITaskManager service; or a synchronous call whose result
 * is dropped and replaced by true. In the last three shapes a true return means only that the work
 * was handed off or came back without throwing, so outcomes must be read from the callback. The
 * only shared state is a concurrent cache of variety type lists keyed by exchange tab.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Net.Sockets;
using ElviLor.Core;

using ElviLor.Infrastructure.Models.WebResposeModels.Quotations;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.DataManager.Models;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Core.Interfaces;

using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Models.Parameter;
using ElviLor.Infrastructure.Models.WebResposeModels.MsgCenter;
using ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn;
using ElviLor.Infrastructure.Models.WebResposeModels.News;
using ElviLor.Infrastructure.Models.WebResposeModels.Transaction;

namespace ElviLor.DataManager
{
    /// <summary>
    /// A static-only facade: it holds no instance state, and VarietyTypeCache is shared by every
    /// caller in the process. The dictionary makes adding and reading entries per ExchangeTabs key
    /// safe across threads. The List&lt;VarietyTypeInfo&gt; values inside it have no locking of
    /// their own, so code that changes a cached list while another thread reads it has to
    /// coordinate that access itself.
    /// </summary>
    public class CommunicationFactory
    {
        /// <summary>
        /// 品种类别缓存
        /// </summary>
        public static ConcurrentDictionary<ExchangeTabs, List<VarietyTypeInfo>> VarietyTypeCache = new ConcurrentDictionary<ExchangeTabs, List<VarietyTypeInfo>>();
        #region 用户
        /// <summary>
        /// 获取用户注册页
        /// </summary>
        /// <param name="action"></param>
        public static bool GetUserRegisterPage(Action<UserRegisterPageModel> action)
        {
            // Returns UsersApi's result unchanged; the registration page model reaches the caller
            // only through action.
            return UsersApi.QryUserRegisterPage(action);
        }

        /// <summary>
        /// 获取五个特定交易所品种数据信息
        /// </summary>
        public static VarietyList GetVarietyInfos(int exchange)
        {
            // One of the few lookups that returns a model directly instead of through a callback;
            // exchange is passed on as a raw int, with no check of its range.
            return TrendApi.GetVarietyInfos(exchange);
        }
        /// <summary>
        /// 验证短信验证码（找回密码用）
        /// </summary>
        /// <returns></returns>
        public static bool CheckVerifyCode(ElviLor.Infrastructure.Enums.VerifyCodeType verifyCodeType, string token, string code, Action<WebResposeBaseModel> action)
        {
            // verifyCodeType, token and code pass to UsersApi in the same order, and the response
            // model reaches the caller only via action.
            return UsersApi.CheckVerifyCode(verifyCodeType, token, code, action);
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="password"></param>
        /// <param name="action">Key:Code Data -1:数据库操作异常 0:登录成功 1:参数不合法 2:用户名或密码错</param>
        /// <returns></returns>
        public static bool UserLogin(string mobile, string password, Action<UserLoginModel> action, out string errorInfo)
        {
            // errorInfo is whatever UsersApi writes to it, and this wrapper adds nothing before or
            // after the call; the Code outcomes listed above are read from the UserLoginModel
            // passed to action.
            return UsersApi.UserLogin(mobile, password, action, out errorInfo);
        }
        /// <summary>
        /// 忘记密码设置新密码
        /// </summary>
        /// <returns></returns>
        public static bool FogotSetPassword(string verifytoken, string mobile, string password, Action<WebResposeBaseModel> action)
        {
            // The arguments pass through unchanged and in the same order, and this wrapper does
            // not check the new password.
            return UsersApi.FogotSetPassword(verifytoken, mobile, password, action);
        }
        /// <summary>
        /// （个人已登陆-重置登陆或者交易密码）短信验证码
        /// </summary>
        /// <returns></returns>
        public static bool GetVerifyCode(ElviLor.Infrastructure.Enums.VerifyCodeType verifyCodeType, string mobile, Action<WebResposeBaseModel> action)
        {
            // Runs on the calling thread, like every direct pass-through here, so a UI-thread
            // caller waits until UsersApi.GetVerifyCode returns.
            return UsersApi.GetVerifyCode(verifyCodeType, mobile, action);
        }

        /// <summary>
        /// 关于我们
        /// </summary>
        /// <returns></returns>
        public static bool AboutUs(string userToken, Action<Infrastructure.Models.WebResposeModels.Users.AboutUs> action)
        {
            // userToken goes through as is; the wrapper does not check it for null or empty.
            return UsersApi.AboutUs(userToken, action);
        }

        /// <summary>
        ///  用户注册
        /// </summary>
        /// <returns></returns>
        public static bool UserRegister(string mobile, string verifyCode, string password, Action<WebResposeBaseModel> action, string invitationCode = "")
        {
            // invitationCode defaults to an empty string, so callers without a code still pass a
            // non-null value on to UsersApi.
            return UsersApi.UserRegister(mobile, verifyCode, password, action, invitationCode);
        }

        /// <summary>
        /// 根据指标ID获取权限列表
        /// </summary>
        /// <returns></returns>
        public static bool CheckIndicatorPermission(string userToken, List<int> list, Action<IndicatorPermissionModel> action)
        {
            // The list is passed to UsersApi by reference, so another thread should not change it
            // while this call is running.
            return UsersApi.CheckIndicatorPermission(userToken, list, action);
        }

        #endregion

        #region 交易
        /// <summary>
        /// 交易账户登陆
        /// </summary>
        /// <returns></returns>
        public static bool TradeAccountLogin(Account account, Action<TradeLoginModel> action, out string errorInfo)
        {
            // As in UserLogin, errorInfo is an out value written by the API; this returns
            // TradeApi.AccountLogin's bool without change.
            return TradeApi.AccountLogin(account, action, out errorInfo);
        }

        /// <summary>
        /// 交易账户登出
        /// </summary>
        /// <returns></returns>
        public static bool TradeAccountLogOut(Action<WebResposeBaseModel> aciton)
        {
            // The parameter name aciton is kept as is; the callback receives only the base
            // response model, with no trade-specific payload.
            return TradeApi.AccountLogOut(aciton);
        }

        /// <summary>
        /// 交易账户重置密码
        /// </summary>
        /// <param name="pwdType"></param>
        /// <param name="nPwd"></param>
        /// <param name="oPwd"></param>
        /// <param name="action"></param>
        /// <param name="tradeToken"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public static bool TradeRetsetPwd(int pwdType, string oPwd, string nPwd, Action<WebResposeBaseModel> action, string tradeToken = "", string address = "")
        {
            // The task manager is fetched from the service locator on every call and used without
            // a null check, so ITaskManager must be registered before any password reset is
            // attempted.
            var task = ServiceManager.Instance.GetService<ITaskManager>();
            // Runs the reset off the calling thread through the task manager; the string labels
            // the work and matches the method name.
            task.StartNewTaskProxy("TradeRetsetPwd", () =>
            {
                // pwdType, oPwd, nPwd, action, tradeToken and address reach TradeApi in the order
                // of this method's parameters; if the caller omits tradeToken and address, their
                // empty-string defaults are passed on.
                TradeApi.ResetPwd(pwdType, oPwd, nPwd, action, tradeToken, address);
            });
            // True is returned as soon as the task is handed over, before the reset has run, so it
            // never signals whether the reset succeeded.
            return true;
        }

        /// <summary>
        /// 交易账户下单界面
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool TradeOrderPage(string symbol, Action<OrderPageModel> action)
        {
            // Direct call: symbol goes to TradeApi.GetOrderPage, and the order page model comes
            // back through action.
            return TradeApi.GetOrderPage(symbol, action);
        }
        /// <summary>
        /// 获取资金账户信息
        /// </summary>
        public static bool TradeFundModel(Action<FundModel> action)
        {
            // Queued on the .NET thread pool, so the fund query starts on a pool thread and not on
            // the caller's thread. An exception thrown inside the queued delegate does not reach
            // this method.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o => TradeApi.GetAccountFund(action)));
            // Returned once the work is queued, before any fund data exists; that data must be
            // taken from action.
            return true;
        }
        /// <summary>
        /// 获取持仓信息
        /// </summary>
        public static bool TradePositionModel(Action<PositionModel> action)
        {
            // Same thread-pool shape as TradeFundModel: the position query starts on a pool
            // thread, and this method returns before it ends.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o => TradeApi.GetPositionInfos(action)));
            // True here only confirms that the work item was queued.
            return true;
        }
        /// <summary>
        /// 获取委托信息
        /// </summary>
        public static bool TradeEntrustModel(Action<EntrustModel> action)
        {
            // Entrust queries use the same queued pattern. Several of these calls made in a row
            // may run at the same time on different pool threads, so their callbacks can arrive in
            // any order.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o => TradeApi.GetEntrustInfos(action)));
            // Returned before the queued query has started or finished.
            return true;
        }
        /// <summary>
        /// 获取历史委托记录
        /// </summary>
        public static bool GetHisEntrustInfos(DateTime beginDate, DateTime endDate, Action<EntrustModel> action)
        {
            // Unlike the current entrust query, the history query runs synchronously on the
            // calling thread, and any value TradeApi.GetHisEntrustInfos returns is dropped.
            TradeApi.GetHisEntrustInfos(beginDate, endDate, action);
            // True whenever the call above returns without throwing, whatever it reported; failure
            // has to be detected from the model given to action.
            return true;
        }
        /// <summary>
        /// 获取成交记录
        /// </summary>
        /// <returns></returns>
        public static bool TradeDoneModel(Action<DoneModel> action)
        {
            // Current done records are fetched on a pool thread, the same as positions and
            // entrusts.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o => TradeApi.GetDoneInfos(action)));
            // True means queued, not fetched.
            return true;
        }
        /// <summary>
        /// 获取历史成交记录
        /// </summary>
        public static bool GetHisDoneModel(DateTime beginDate, DateTime endDate, Action<DoneModel> action)
        {
            // Synchronous like GetHisEntrustInfos: the caller's thread runs the history query for
            // the given date span, and its return value is ignored.
            TradeApi.GetHisDoneInfos(beginDate, endDate, action);
            // Returned once the call above comes back without throwing, regardless of what it
            // reported.
            return true;
        }

        /// <summary>
        /// （委托)报单下单(手动下单)
        /// </summary>
        /// <returns></returns>
        public static bool TradeSendOrder(SendOrder sendOrder, Action<WebResposeBaseModel> action)
        {
            // The manual order is sent from a pool thread, so this method returns before the
            // server sees it; whether the order was accepted is known only from action.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                TradeApi.SendOrder(sendOrder, action)));
            // True reports only that the send was queued and must not be read as an accepted
            // order.
            return true;
        }
        /// <summary>
        /// 取消报单
        /// </summary>
        /// <returns></returns>
        public static bool TradeCancelOrder(string orderID, Action<WebResposeBaseModel> action)
        {
            // Cancelling is queued the same way. A cancel queued right after a send is not ordered
            // against it, because each one runs as its own pool work item.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                TradeApi.CancelOrder(orderID, action)));
            // True once queued; the cancel result arrives through action.
            return true;
        }
        /// <summary>
        /// 获取开通交易的合约列表
        /// </summary>
        public static ContractModel TradeContractModel()
        {
            // Synchronous and without a callback: the contract list is returned from TradeApi
            // straight to the caller.
            return TradeApi.GetTradeContractList();
        }
        /// <summary>
        /// 查询止盈/止损/预埋未触发
        /// </summary>
        /// <param name="lastUpdateTime">上次查询的最后一条记录的UpdateTime,不传返回最新记录</param>
        /// <param name="qryType">查询类型(0:止损止盈指令,1:预埋指令,-1:全部)</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public static bool TradeStopOrderNotTriggerModel(Action<StopOrderNotTriggerModel> aciton, string lastUpdateTime = "", int qryType = 0, int pageSize = 40)
        {
            // The defaults request the first page: an empty lastUpdateTime asks for the newest
            // records, qryType 0 limits the page to stop-loss and take-profit orders (1 is preset
            // orders, -1 is all), and pageSize 40 sets the page length. To get the next page, pass
            // the UpdateTime of the last record received.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o => TradeApi.QryStopOrderNotTriggerRecord(aciton, lastUpdateTime, qryType, pageSize)));
            // Returned once queued; the page arrives later through aciton.
            return true;
        }
        /// <summary>
        /// 查询止盈/止损/预埋指令已触发
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static bool TradeStopOrderHasTriggerModel(DateTime beginDate, DateTime endDate, Action<StopOrderHasTriggerModel> aciton)
        {
            // Unlike the untriggered query above, the triggered-record query runs synchronously on
            // the caller's thread, and its return value is dropped.
            TradeApi.QryStopOrderHasTriggerRecord(beginDate, endDate, aciton);
            // True whenever the call above returns without throwing.
            return true;
        }
        /// <summary>
        /// 获取开通交易合约列表
        /// </summary>
        /// <param name="strIds">传入的合约ID含”_”分隔</param>
        public static ContractWithPriceModel TradeContractModelWithPrice(string strIds)
        {
            // The second TradeApi argument is fixed at null here, and the result comes back
            // directly. strIds joins ids with underscores, for example "12_34" for ids 12 and 34.
            return TradeApi.GetTradeContractWithPrice(strIds, null);
        }
        /// <summary>
        /// 获取银行转入开关信息
        /// </summary>
        /// <param name="bankID"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool TradeGetBankSwitch(string bankID, Action<MoneyRecordModel> action)
        {
            // Same task-manager pattern as TradeRetsetPwd: the service must be registered, because
            // it is used without a null check.
            var task = ServiceManager.Instance.GetService<ITaskManager>();
            // Bank switch information is fetched off the calling thread, in a task labelled with
            // the method name.
            task.StartNewTaskProxy("TradeGetBankSwitch", () =>
            {
                // bankID and action are captured by the lambda and handed to TradeApi when the
                // task runs.
                TradeApi.GetTradeBankSwitch(bankID, action);
            });
            // Returned before the switch data exists; the MoneyRecordModel arrives through action.
            return true;
        }
        /// <summary>
        /// 获取银行可用余额
        /// </summary>
        public static BankInfoModel TradeBankInfo()
        {
            // Synchronous query: the caller's thread waits for the bank info model.
            return TradeApi.GetBankInfo();
        }
        /// <summary>
        /// 银行出金
        /// </summary>
        /// <param name="bankID">银行ID</param>
        /// <param name="bankPwd">银行帐户密码</param>
        /// <param name="amount">出金金额</param>
        /// <param name="bankAccount">银行卡号（非必须）</param>
        /// <param name="fundPwd">资金密码（非必须）</param>
        public static WebResposeBaseModel BankToFuture(string bankID, string bankPwd, double amount, string bankAccount = "", string fundPwd = "")
        {
            // Runs synchronously and returns TradeApi's response model directly, so the caller
            // reads the transfer outcome from the return value. bankAccount and fundPwd are passed
            // on as empty strings when they are not given.
            return TradeApi.BankToFuture(bankID, bankPwd, amount, bankAccount, fundPwd);
        }


        /// <summary>
        /// 银行入金
        /// </summary>
        /// <param name="bankID">银行ID</param>
        /// <param name="fundPwd">资金密码</param>
        /// <param name="amount">入金金额</param>
        /// <param name="bankAccount">银行卡号</param>
        /// <returns></returns>
        public static TupleDataModel FutureToBank(string bankID, string fundPwd, double amount, string bankAccount = "")
        {
            // Also synchronous, but the outcome comes back as a TupleDataModel rather than the
            // base response model used by BankToFuture; bankAccount defaults to an empty string.
            return TradeApi.FutureToBank(bankID, fundPwd, amount, bankAccount);
        }
        /// <summary>
        /// 查询银行账户余额
        /// </summary>
        /// <param name="bankID"></param>
        /// <param name="bankPwd"></param>
        /// <param name="fundPwd"></param>
        /// <param name="bankAccount"></param>
        /// <returns></returns>
        public static bool QryBankBalance(string bankID, string bankPwd, Action<TupleDataModel> action, string fundPwd = "", string bankAccount = "")
        {
            // Resolved on each call, like the other task-manager methods, and used without a null
            // check.
            var task = ServiceManager.Instance.GetService<ITaskManager>();
            // The balance query is started as a task labelled QryBankBalance, so the caller is not
            // blocked by it.
            task.StartNewTaskProxy("QryBankBalance", () =>
            {
                // All five captured values are passed to TradeApi in the order of this method's
                // parameters, with the optional fundPwd and bankAccount last.
                TradeApi.QryBankBalance(bankID, bankPwd, action, fundPwd, bankAccount);
            });
            // True means the task was started; the balance appears only in the model passed to
            // action.
            return true;
        }
        /// <summary>
        /// 查询保证金监控中心，用户第一页
        /// </summary>
        /// <returns></returns>
        public static TupleDataModel QueryMarginMonitor()
        {
            // Synchronous; the margin monitoring result is returned directly as a TupleDataModel.
            return TradeApi.GetMarginMonitor();
        }
        /// <summary>
        /// 查询结算历史记录（每日持仓汇总和每日平仓汇总）
        /// </summary>
        /// <param name="type">1: 每日持仓汇总 2: 每日平仓汇总</param>
        /// <param name="date">yyyy-MM-dd格式</param>
        public static TupleDataModel QuerySettleMent(int type, string date)
        {
            // type selects the summary (1 for daily positions, 2 for daily closes), and date must
            // already be a yyyy-MM-dd string; this method checks neither value.
            return TradeApi.GetSettleMentModel(type, date);
        }

        #endregion
        #region 备用下单
        /// <summary>
        /// 备用下单
        /// </summary>
        /// <returns></returns>
        public static bool BackOrderHandOrder(string symbol, Exchange exchange, int quantity, int orderType, PosSide posSide, double downLimitPx, double upLimitPx, Action<WebResposeBaseModel> action)
        {
            // The backup order is queued on the thread pool. All eight arguments are captured and
            // passed on in their declared order, and downLimitPx and upLimitPx reach TradeApi
            // unchanged.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                TradeApi.BackOrderHandOrder(symbol, exchange, quantity, orderType, posSide, downLimitPx, upLimitPx, action)));
            // True only confirms that the order was queued.
            return true;
        }

        /// <summary>
        /// 备用快速平仓
        /// </summary>
        /// <returns></returns>
        public static bool QuickClose(string symbol, ElviLor.Infrastructure.Enums.Exchange exchange, int quantity, PosSide posSide, int orderType, double price, Action<WebResposeBaseModel> action)
        {
            // Quick close is queued the same way. Here posSide comes before orderType, the reverse
            // of BackOrderHandOrder, and TradeApi.QuickClose receives them in this method's order,
            // so callers must not swap them.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                TradeApi.QuickClose(symbol, exchange, quantity, posSide, orderType, price, action)));
            // Returned before the close has been sent.
            return true;
        }

        #endregion
        #region 条件下单

        /// <summary>
        /// 创建条件单
        /// </summary>
        /// <returns></returns>
        public static bool CreateConOrder(ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder.CreateConOrder order, Action<WebResposeBaseModel> action)
        {
            // The condition order methods call TradeApi directly on the caller's thread and return
            // its bool unchanged.
            return TradeApi.CreateConOrder(order, action);
        }


        /// <summary>
        /// 查询条件单
        /// </summary>
        /// <param name="tab">历史tab标识:0:查询未处理完的 ,非0就是查询历史的</param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool QryConOrder(int tab, Action<ConOrderModel> action)
        {
            // tab 0 asks for orders not yet fully handled; any other value, for example 1 or -1,
            // asks for history.
            return TradeApi.QryConOrder(tab, action);
        }

        /// <summary>
        /// 删除条件单     
        /// </summary>
        /// <param name="conditionId"></param>
        /// <returns></returns>
        public static bool DeleteConOrder(int conditionId, Action<WebResposeBaseModel> action)
        {
            // conditionId is passed as is; this method does not check that it exists.
            return TradeApi.DeleteConOrder(conditionId, action);
        }

        /// <summary>
        /// 修改条件单状态     
        /// </summary>
        /// <param name="conditionId"></param>
        /// <returns></returns>
        public static bool ModifyConOrderStatus(int conditionId, int pass, ConOrderStatusEnum status, Action<WebResposeBaseModel> action)
        {
            // pass and status go to TradeApi unchanged.
            return TradeApi.ModifyConOrderStatus(conditionId, pass, status, action);
        }

        /// <summary>
        /// 修改条件单     
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public static bool ModifyConOrder(ModifyConOrder order, Action<WebResposeBaseModel> action)
        {
            // The modified order object is passed to TradeApi in full.
            return TradeApi.ModifyConOrder(order, action);
        }


        /// <summary>
        /// 智能委托下单界面
        /// </summary>
        /// <returns></returns>
        public static bool QryConOrderPage(string symbol, Action<ConOrderPageModel> action)
        {
            // Fetches the smart order page for symbol; the result comes through action.
            return TradeApi.QryConOrderPage(symbol, action);
        }




        /// <summary>
        /// 查询历史条件单(可查询历史已执行,已撤销)
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool QryHisConOrder(DateTime beginDate, DateTime endDate, int status, Action<ConOrderModel> action)
        {
            // status filters the history between beginDate and endDate. Unlike several other
            // history queries in this class, this one returns TradeApi's bool rather than a fixed
            // true.
            return TradeApi.QryHisConOrder(beginDate, endDate, status, action);
        }

        #endregion


        #region 交易设置
        /// <summary>
        ///根据配置类型查询交易设置详情
        /// </summary>
        /// <returns></returns>
        public static bool QryOrderConfigByType(OrderConfigTypeEnum configType, Action<OrderConfigByTypeModel> action)
        {
            // configType selects which trading setting is read; the typed response goes to action.
            return TradeApi.QryOrderConfigByType(configType, action);
        }

        /// <summary>
        /// 查询交易设置
        /// </summary>
        /// <returns></returns>
        public static bool QryOrderConfig(Action<OrderConfigModel> action)
        {
            // Reads all trading settings in one call.
            return TradeApi.QryOrderConfig(action);
        }

        /// <summary>
        /// 交易设置
        /// </summary>
        /// <returns></returns>
        public static bool SetOrderConfig(List<OrderConfigEntity> config, Action<WebResposeBaseModel> action)
        {
            // The whole config list is handed to TradeApi by reference, so another thread should
            // not change it while the call runs.
            return TradeApi.SetOrderConfig(config, action);
        }


        /// <summary>
        /// 查询交易柜台
        /// </summary>
        public static bool QryCounter(int brokerType, Action<TradeCounterModel> action)
        {
            // brokerType is forwarded as a raw int without a range check.
            return TradeApi.QryCounter(brokerType, action);
        }
        #endregion
        #region 测试

        /// <summary>
        /// 测试报盘机链接
        /// </summary>
        /// <param name="addr"></param>
        /// <returns></returns>
        public static bool TestConnect(string addr)
        {
            // Synchronous connection test of addr: the calling thread waits until TradeApi
            // returns, so a slow address holds up the caller.
            return TradeApi.TestConnect(addr);
        }
        #endregion
        #region 模拟交易
        /// <summary>
        /// 查询是否开通了模拟交易
        /// </summary>
        /// <returns>0：没有开通，1：开通</returns>
        public static WebZeroOrOneModel IsShowVirTrade()
        {
            // Returns the model directly; its value is 0 when simulated trading has not been
            // opened and 1 when it has.
            return TradeApi.IsShowVirtualTrade();
        }
        /// <summary>
        /// 开通模拟交易
        /// </summary>
        public static VirtualAccount VirtualTradeOpen()
        {
            // Synchronous; the opened virtual account is returned directly.
            return TradeApi.VirtualTradeOpen();
        }
        #endregion

        #region 云量化
        /// <summary>
        /// 创建跟随
        /// </summary>
        /// <returns></returns>
        public static bool CreateFollow(string strategyId, int copies, Action<WebResposeBaseModel> action, double stopLoss = 0)
        {
            // stopLoss is passed on as 0 when omitted. copies goes through unchecked, so zero or
            // negative values are left to QuantApi.
            return QuantApi.QuantCreateFollow(strategyId, copies, action, stopLoss);
        }
        /// <summary>
        /// 创建跟随页面
        /// </summary>
        /// <returns></returns>
        public static bool CreateFollowPage(string strategyId, Action<StrategyCreateFollowPageModel> action)
        {
            // Loads the page data for creating a follow of strategyId; the result comes through
            // action.
            return QuantApi.QuantCreateFollowPage(strategyId, action);
        }
        /// <summary>
        /// 修改跟随
        /// </summary>
        /// <returns></returns>
        public static bool ModifyFollow(string followAccount, int copies, Action<WebResposeBaseModel> action, double stopLoss = 0)
        {
            // Same shape as CreateFollow but keyed by followAccount instead of strategyId;
            // stopLoss again defaults to 0.
            return QuantApi.QuantModifyFollow(followAccount, copies, action, stopLoss);
        }
        /// <summary>
        /// 修改跟随页面
        /// </summary>
        /// <returns></returns>
        public static bool ModifyFollowPage(string followAccount, Action<StrategyModifyFollowPageModel> action)
        {
            // Page data for modifying an existing follow account.
            return QuantApi.QuantModifyFollowPage(followAccount, action);
        }
        /// <summary>
        /// 取消跟随
        /// </summary>
        /// <returns></returns>
        public static bool CloseFollow(string followAccount, Action<WebResposeBaseModel> action)
        {
            // Cancels the follow; the result arrives through action.
            return QuantApi.QuantCloseFollow(followAccount, action);
        }
        /// <summary>
        /// 查询历史账户
        /// </summary>
        public static bool QueryHisAccounts(DateTime beginDate, DateTime endDate, Action<ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant.HisAccountsModel> action)
        {
            // Synchronous, like the other fixed-true history queries: TradeApi's return value is
            // ignored.
            TradeApi.QryHisAccounts(beginDate, endDate, action);
            // True whenever the call above returns without throwing.
            return true;
        }
        /// <summary>
        /// 查询历史账户详情
        /// </summary>
        public static bool QueryHisAccountDetail(string followAccount, Action<ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant.HisAccountDetailModel> action)
        {
            // The detail of one history account is fetched on a pool thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                TradeApi.QryHisAccountDetail(followAccount, action)));
            // True means only that the query was queued.
            return true;
        }
        /// <summary>
        /// 查询云量化列表
        /// </summary>
        public static bool QueryCloudAccountsList(Action<ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant.CloudAccountsModel> action)
        {
            // Direct call: unlike cloud positions and entrusts, the cloud list is requested on the
            // caller's thread and TradeApi's bool is returned.
            return TradeApi.QryCloudAccountsList(action);
        }
        /// <summary>
        /// 查询云量化持仓
        /// </summary>
        public static bool QueryCloudPosition(string followAccount, Action<ElviLor.Infrastructure.Models.WebResposeModels.Trade.PositionModel> action)
        {
            // Cloud positions reuse the ordinary PositionModel and are fetched on a pool thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                TradeApi.QryCloudAccountPosition(followAccount, action)));
            // Returned before the query runs.
            return true;
        }
        /// <summary>
        /// 查询云量化委托
        /// </summary>
        public static bool QueryCloudEntrust(string followAccount, Action<ElviLor.Infrastructure.Models.WebResposeModels.Trade.EntrustModel> action)
        {
            // Cloud entrusts reuse EntrustModel and are queued the same way.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                TradeApi.QryCloudAccountEntrust(followAccount, action)));
            // True once queued.
            return true;
        }
        /// <summary>
        /// 查询云量化操作详情
        /// </summary>
        public static bool QueryCloudOperateDetail(string followAccount, Action<ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant.AccountOperateDetailModel> action)
        {
            // Direct call returning TradeApi's bool unchanged.
            return TradeApi.QryOperateDetail(followAccount, action);
        }
        /// <summary>
        /// 策略设置止损
        /// </summary>
        public static bool StrategySetStopLoss(string followAccount, double stopLossPx, Action<WebResposeBaseModel> action)
        {
            // stopLossPx passes straight through; this method makes no range check.
            return TradeApi.StrategySetStopLoss(followAccount, stopLossPx, action);
        }

        /// <summary>
        /// 获取资金账户信息
        /// </summary>
        public static bool QryAccountFundDetail(string followAccount, Action<ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant.CloudAccountModel> action)
        {
            // Shares TradeFundModel's summary, but reads one cloud account by followAccount and
            // reports a CloudAccountModel; the query is queued on the thread pool.
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                TradeApi.QryAccountFundDetail(followAccount, action)));
            // True means queued, not fetched.
            return true;
        }

        #endregion

        #region 趋势
        /// <summary>
        /// 返回即时走势数据
        /// </summary>
        /// <param name="contractId"></param>
        /// <param name="currentTime">yyyy-MM-dd</param>
        /// <param name="lineCount"></param>
        /// <param name="barOrientation"></param>
        /// <returns></returns>
        public static bool GetRealTimeBar(int contractId, string currentTime, int lineCount, int barOrientation, Action<RealTimeModel> action)
        {
            // currentTime is a yyyy-MM-dd string; lineCount and barOrientation go on unchanged.
            return TrendApi.GetRealTimeBar(contractId, currentTime, lineCount, barOrientation, action);
        }
        /// <summary>
        /// 返回指定时间段的即时数据
        /// </summary>
        public static bool GetHisRealTimeBar(int contractId, DateTime tradingDay, Action<RealTimeModel> action, int ba = 0)
        {
            // ba defaults to 0 and is passed on as is. tradingDay is a DateTime here, unlike the
            // string date taken by GetRealTimeBar.
            return TrendApi.GetHisRealTimeBar(contractId, tradingDay, action, ba);
        }
        /// <summary>
        /// 获取KLine数据
        /// </summary>
        public static bool GetStockChartBar(int contractId, int count, MapTypeEnum type, string time, Action<FutureKLineModel> action, int ba, int day = 0)
        {
            // Forwards to TrendApi.GetFutureKLineModel with the arguments in the same order; day
            // defaults to 0.
            return TrendApi.GetFutureKLineModel(contractId, count, type, time, action, ba, day);
        }
        #endregion

        #region 用户自选

        /// <summary>
        /// 获取所有自选分组详细信息
        /// </summary>
        public static bool GetUserSelectionList(string userToken, string columns, Action<UserSelectionListModel> action)
        {
            // columns is a string built by the caller and passed on untouched.
            return UsersApi.GetUserSelectionList(userToken, columns, action);
        }

        /// <summary>
        /// 获得该合约是否已经加入过自选
        /// </summary>
        public static bool GetIsUserStock(string userToken, int contractId, Action<WebZeroOrOneModel> action, int? exchange = null)
        {
            // exchange is optional and is passed on as null when it is left out.
            return UsersApi.IsUserStock(userToken, contractId, action, exchange);
        }

        /// <summary>
        /// 用户将期货品种添加至自选Groups
        /// </summary>
        public static bool AddToSelection(string userToken, string ids, int groupId, Action<WebResposeBaseModel> action)
        {
            // ids and groupId go to UsersApi unchanged.
            return UsersApi.AddToSelection(userToken, ids, groupId, action);
        }

        /// <summary>
        /// 用户将期货品种前自选删除
        /// </summary>
        public static bool DeleteUserSelectionContract(string userToken, int contractId, Action<WebResposeBaseModel> action)
        {
            // Removes one contract from the selections by its id.
            return UsersApi.DeleteUserSelectionContract(userToken, contractId, action);
        }

        /// <summary>
        /// 用户自选分组
        /// </summary>
        public static bool GetUserSelectionGroup(string userToken, Action<UserSelectionGroupList> action)
        {
            // Lists the user's selection groups through action.
            return UsersApi.GetUserSelectionGroup(userToken, action);
        }

        #endregion
        #region 行情
        /// <summary>
        /// 获取合约对象
        /// </summary>
        /// <param name="exchange"></param>
        /// <param name="industry"></param>
        /// <param name="action"></param>
        public static bool GetFuturesQuotationsWithPrice(int exchange, int industry, Action<ContractInfoList> action, int? varietyID = null)
        {
            // An int-typed overload that reports through action; the enum overload below returns
            // the list directly. varietyID defaults to null.
            return TrendApi.GetPriceofContract(exchange, industry, action, varietyID);
        }
        /// <summary>
        /// 获取合约对象
        /// </summary>
        /// <param name="exchange"></param>
        /// <param name="industry"></param>
        public static ContractInfoList GetFuturesQuotationsWithPrice(ExchangeTabs exchange, IndustryCategory industry, int? varietyID = null)
        {
            // Synchronous overload taking the ExchangeTabs and IndustryCategory enums; the
            // caller's thread waits for the list.
            return TrendApi.GetPriceofContract(exchange, industry, varietyID);
        }
        /// <summary>
        /// 获取全部交易所、全部行业的合约对象
        /// </summary>
        public static ContractInfoList GetFuturesQuotationsWithPrice()
        {
            // Delegates to the enum overload with ExchangeTabs.All and IndustryCategory.All and
            // leaves varietyID null, so every exchange and industry is requested in one call.
            return GetFuturesQuotationsWithPrice(ExchangeTabs.All, IndustryCategory.All);
        }
        /// <summary>
        /// 获取所有股指合约
        /// </summary>
        public static bool GetIndexFutures(Action<ContractInfoList> action)
        {
            // Index futures come from TrendApi, with the result delivered through action.
            return TrendApi.GetIndexFutures(action);
        }
        /// <summary>
        /// 获取成交明细
        /// </summary>
        public static bool GetTransactionDetailList(int contractID, int count, Action<TransactionDetailList> action)
        {
            // count sets how many detail rows are requested; it is not checked here.
            return TrendApi.GetTransactionDetailList(contractID, count, action);
        }
        /// <summary>
        /// 获取持仓分布
        /// </summary>
        public static bool GetTransactionPostion(int contractID, Action<TransactionPosition> action)
        {
            // Position distribution for one contract, delivered through action.
            return TrendApi.GetTransactionPostion(contractID, action);
        }
        #endregion



        #region 策略
        /// <summary>
        /// 获取量化策略列表
        /// </summary>
        public static bool GetStrategyList(string userToken, Action<QuantStrategyListModel> action, int brokerType = 0, string accountId = "")
        {
            // brokerType 0 and an empty accountId are passed on when the caller gives neither.
            return QuantApi.GetStrategyList(userToken, action, brokerType, accountId);

        }
        /// <summary>
        /// 取消订阅量化策略
        /// </summary>
        /// <returns></returns>
        public static bool UnSubscibeStrategy(string userToken, string strategyId, Action<WebResposeBaseModel> action)
        {
            // The token and strategy id go directly to QuantApi.
            return QuantApi.UnSubscibeStrategy(userToken, strategyId, action);
        }
        /// <summary>
        /// 订阅量化策略
        /// </summary>
        /// <returns></returns>
        public static bool SubscibeStrategy(string userToken, string strategyID, Action<WebResposeBaseModel> action)
        {
            // Mirrors UnSubscibeStrategy with the same argument order.
            return QuantApi.SubscibeStrategy(userToken, strategyID, action);
        }
        /// <summary>
        /// 获取量化策略详情
        /// </summary>
        public static bool GetQuantStrategyDetail(string userToken, string strategyId, Action<QuantStrategyDetailModel> action, int brokerType = 0, string accountId = "")
        {
            // Uses the same brokerType and accountId defaults as GetStrategyList.
            return QuantApi.GetQuantStrategyDetail(userToken, strategyId, action, brokerType, accountId);
        }
        /// <summary>
        /// 获取量化策略参考信号表
        /// </summary>
        public static bool GetQuantStrategySignal(string userToken, string strategyId, Action<QuantStrategySignalModel> action, int page = 1, int pageSize = 20)
        {
            // page defaults to 1 and pageSize to 20, so a call with the defaults asks for the
            // first 20 signals.
            return QuantApi.GetQuantStrategySignal(userToken, strategyId, action, page, pageSize);
        }

        /// <summary>
        /// 获取量化策略收益曲线
        /// </summary>
        public static bool GetStrategyProfits(string userToken, string strategyID, Action<QuantStrategyProfits> action)
        {
            // Profit curve for one strategy, delivered through action.
            return QuantApi.GetStrategyProfits(userToken, strategyID, action);
        }
        #endregion

        #region 日志
        /// <summary>
        /// Returns false without sending when a debugger is attached, so exceptions raised during a
        /// debugging session are not reported; otherwise it returns OtherApi's result.
        /// </summary>
        public static bool SendExceptionLog(string exception, Action action)
        {
            // In the debugger branch, this method does not invoke action.
            if (System.Diagnostics.Debugger.IsAttached) return false;
            else return OtherApi.SendExceptionLog(exception, action);
        }
        #endregion

        #region V1.8
        /// <summary>
        /// 获取直播登录token
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetLiveToken(string userToken, Action<LiveLoginModel> action, string accountID = null, int brokerType = -1)
        {
            // accountID defaults to null and brokerType to -1, and both are passed on unchanged.
            return UsersApi.LiveLogin(userToken, action, accountID, brokerType);
        }
        #endregion

        #region V1.9
        /// <summary>
        ///  用户市场行情预警设置
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool SetUserMarketEarlyWarn(string userToken, int contractId, List<SetUserEarlyWarnParams> setting, Action<WebResposeBaseModel> action)
        {
            // The whole setting list for contractId is sent in one call.
            return UsersApi.SetUserMarketEarlyWarn(userToken, contractId, setting, action);
        }
        /// <summary>
        ///  查询用户市场行情预警设置
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetUserMarketEarlyWarn(string userToken, int contractId, Action<GetEarlyWarnModel> action)
        {
            // Reads the alert settings for one contract.
            return UsersApi.GetUserMarketEarlyWarn(userToken, contractId, action);
        }

        /// <summary>
        ///  删除用户市场行情预警设置
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool DeleteUserMarketEarlyWarn(string userToken, int contractId, Action<WebResposeBaseModel> action)
        {
            // Deletes the alert settings for contractId.
            return UsersApi.DeleteUserMarketEarlyWarn(userToken, contractId, action);
        }
        /// <summary>
        ///  查询用户市场行情预警设置
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetUserAllMarketEarlyWarn(string userToken, Action<GetAllEarlyWranModel> action)
        {
            // Reads the alert settings for all of the user's contracts in one call.
            return UsersApi.GetUserAllMarketEarlyWarn(userToken, action);
        }

        /// <summary>
        /// 获取用户可设置的推送消息列表
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetMsgSetList(string userToken, Action<MsgSetListModel> action)
        {
            // Lists the push message options the user can set.
            return UsersApi.GetMsgSetList(userToken, action);
        }
        /// <summary>
        /// 用户推送消息设置
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool SetMsgSwitch(string userToken, List<MsgSet> setList, Action<WebResposeBaseModel> action)
        {
            // setList is handed to UsersApi as one list.
            return UsersApi.SetMsgSwitch(userToken, setList, action);
        }

        /// <summary>
        /// 获取指数合约详情
        /// </summary>
        /// <param name="contractId"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetIndexComponent(int contractId, Action<IndexComponentModel> action)
        {
            // Index components for contractId, fetched through TrendApi.
            return TrendApi.GetIndexComponent(contractId, action);
        }

        /// <summary>
        /// 查询消息类型表
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetMsgCategoryList(string userToken, Action<MsgCategoryListModel> action)
        {
            // Lists the message categories.
            return UsersApi.GetMsgCategoryList(userToken, action);
        }

        /// <summary>
        /// 据消息类型查询该类型消息列表
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetMsgListByCategoryId(string userToken, int fromUserId, int pageSize, int page, Action<MsgListByCategoryIdModel> action)
        {
            // fromUserId, pageSize and page are passed on in that order; unlike GetNewsList, this
            // method has no paging defaults.
            return UsersApi.GetMsgListByCategoryId(userToken, fromUserId, pageSize, page, action);
        }

        /// <summary>
        /// 刷新某消息未读条数
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool RefreshMsgUnReadCount(string userToken, int fromUserId, Action<WebResposeBaseModel> action)
        {
            // Refreshes the unread count for fromUserId.
            return UsersApi.RefreshMsgUnReadCount(userToken, fromUserId, action);
        }

        /// <summary>
        /// 获取新闻快讯列表
        /// </summary>
        public static bool GetNewsList(Action<NewsListModel> action, int contractId, int page = 1, int pageSize = 20)
        {
            // action comes first here, before contractId; page defaults to 1 and pageSize to 20.
            return TrendApi.GetNewsList(action, contractId, page, pageSize);
        }
        #endregion



        #region v2.1
        /// <summary>
        /// 发送升级日志
        /// </summary>
        /// <param name="version"></param>
        /// <param name="url"></param>
        /// <param name="time"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static WebResposeBaseModel SendUpdateLog(string version, string url, int time, int result)
        {
            // Synchronous; the response model is returned directly, and time and result are plain
            // ints passed on unchanged.
            return UsersApi.SendUpdateLog(version, url, time, result);
        }
        #endregion

        #region 意见反馈
        /// <summary>
        /// 意见反馈接口，将意见反馈存入发邮件
        /// </summary>
        /// <param name="parameter">意见与反馈、联系方式、设备型号、操作系统版本、app版本号</param>
        public static WebResposeBaseModel SendFeedBack(UserFeedBackParameter parameter)
        {
            // Synchronous; the parameter object is passed whole, and the response model is
            // returned to the caller.
            return UsersApi.SendFeedBack(parameter);
        }
        #endregion
    }



}
