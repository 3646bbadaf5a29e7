/*
 * Wraps the quant-strategy endpoints of the user site as static POST calls whose results come back
 * later through caller-supplied actions. Every method follows the same path: it writes its
 * arguments into a JsonString, passes that text through HttpUtility.EncodeParam with the inherited
 * dkey, and posts it as the single ParamStr form field to a URL resolved by GetRequestIpUrl. The
 * response goes to OnDataBackBaseWithEncryption, typed to the method's model, and the caller's
 * action travels with it in AsyncResultData.Tag. The follow methods read credentials from the
 * static TradeApi.TradeAccount, so that account must be set before they are called. Setup
 * exceptions are logged, passed with code -1 to ThrowCallBackInvoke along with the action, and end
 * in a false return.
 */
using ElviLor.DataManager.Common;
using ElviLor.Core;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using System;
using System.Collections.Generic;


namespace ElviLor.DataManager.Apis
{
    /// <summary>
    /// Declares no state of its own; dkey, ParamStr, GetRequestIpUrl, the response handler and
    /// ThrowCallBackInvoke are all reached through ApiBase.
    /// </summary>
    public class QuantApi : ApiBase
    {
        /// <summary>
        /// Requests the strategy list. brokerType and accountId are always written, so a call with
        /// the defaults sends brokerType 0 and an empty accountID rather than leaving them out. The
        /// bool returned is PostAsync's result, not the list, which reaches action only through the
        /// callback.
        /// </summary>
        public static bool GetStrategyList(string userToken, Action<QuantStrategyListModel> action, int brokerType = 0, string accountId = "")
        {
            try
            {
                var jsonString = new JsonString();
                jsonString.Set("userToken", userToken);
                jsonString.Set("brokerType", brokerType);
                jsonString.Set("accountID", accountId);

                // EncodeParam receives the whole serialized JSON and dkey, so every argument
                // travels as one value under ParamStr instead of as separate form fields.
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                // The generic argument is the same model type as the action's parameter, and the
                // handler has no other reference to this request's action than the Tag set below.
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<QuantStrategyListModel>);
                var e = new AsyncResultData();
                // Tag is the only place action is handed to the asynchronous path, so dropping
                // this line leaves the response handler with no action to reach.
                e.Tag = action;
                string ipStr;
                // Resolves the request URL from the endpoint and ApiUrls.UserSiteBody and also
                // yields ipStr, which is passed on unchanged as PostAsync's last argument.
                string reqUrl = GetRequestIpUrl(ApiUrls.Url_StrategyList, ApiUrls.UserSiteBody, out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                // Any exception while building or sending the request lands here; the action is
                // handed to ThrowCallBackInvoke with a fixed message, code -1 and the method name
                // so the failure is reported along the callback route too.
                ThrowCallBackInvoke(ex, action, "查询策略列表失败", -1, "GetStrategyList");
                Logger.WriteLineInfo(ex.ToString());
            }
            // Reached only after an exception; a successful setup returns PostAsync's result from
            // inside the try.
            return false;
        }

        
        /// <summary>
        /// Unsubscribes from one strategy; only userToken and strategyID are sent, and the reply is
        /// typed as the plain WebResposeBaseModel.
        /// </summary>
        public static bool UnSubscibeStrategy(string userToken,string strategyId, Action<WebResposeBaseModel> action)
        {
            try
            {
                var jsonString = new JsonString();
                jsonString.Set("userToken", userToken);
                jsonString.Set("strategyID",strategyId);
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>); ;
                var e = new AsyncResultData();
                e.Tag = action;
                string ipStr;
                string reqUrl = GetRequestIpUrl(ApiUrls.Url_UnSubcribeStrategy, ApiUrls.UserSiteBody, out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                ThrowCallBackInvoke(ex, action, "取消订阅策略失败", -1, "UnSubscibeStrategy");
                Logger.WriteLineInfo(ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Subscribes to one strategy; the payload and reply type match UnSubscibeStrategy, and
        /// only the endpoint and failure text differ.
        /// </summary>
        public static bool SubscibeStrategy(string userToken,string strategyID, Action<WebResposeBaseModel> action)
        {
            try
            {
                var jsonString = new JsonString();
                jsonString.Set("userToken", userToken);
                jsonString.Set("strategyID", strategyID);
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var e = new AsyncResultData();
                e.Tag = action;
                string ipStr;
                string reqUrl = GetRequestIpUrl(ApiUrls.Url_SubscribeStrategy, ApiUrls.UserSiteBody, out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                // Here the exception is logged before ThrowCallBackInvoke runs, the reverse of the
                // order used in the two methods above.
                Logger.WriteLineInfo(ex.ToString());
                ThrowCallBackInvoke(ex, action, "订阅策略失败", -1, "SubscibeStrategy");
            }
            return false;
        }

        /// <summary>
        /// 获取策略详情
        /// </summary>
        public static bool GetQuantStrategyDetail(string userToken, string strategyId, Action<QuantStrategyDetailModel> action,int brokerType = 0, string accountId="")
        {
            // Fetches one strategy's details; like GetStrategyList it also sends brokerType and
            // accountID, which go out as 0 and empty when left at their defaults.
            try
            {
                var jsonString = new JsonString();
                jsonString.Set("userToken", userToken);
                jsonString.Set("strategyID", strategyId);
                jsonString.Set("brokerType", brokerType);
                jsonString.Set("accountID", accountId);
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<QuantStrategyDetailModel>);
                var e = new AsyncResultData();
                e.Tag = action;
                string ipStr;
                string reqUrl = GetRequestIpUrl(ApiUrls.QryQuantStrategyDetail, ApiUrls.UserSiteBody, out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                // The explicit generic argument matches the action type; the shorter calls above
                // leave it to inference.
                ThrowCallBackInvoke<QuantStrategyDetailModel>(ex, action, "获取策略详情失败", -1, "GetQuantStrategyDetail");
            }
            return false;
        }

        /// <summary>
        /// Requests a page of a strategy's signal history. page and pageSize have no defaults and
        /// are sent exactly as given with no range check here, so page 2 with pageSize 20 goes out
        /// as those two numbers and any paging rule is the server's.
        /// </summary>
        public static bool GetQuantStrategySignal(string userToken, string strategyId, Action<QuantStrategySignalModel> action, int page, int pageSize)
        {
            try
            {
                var jsonString = new JsonString();
                jsonString.Set("userToken", userToken);
                jsonString.Set("strategyID", strategyId);
                jsonString.Set("page", page);
                jsonString.Set("pageSize",  pageSize);
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<QuantStrategySignalModel>);
                var e = new AsyncResultData();
                e.Tag = action;
                string ipStr;
                string reqUrl = GetRequestIpUrl(ApiUrls.QryQuantStrategySignal, ApiUrls.UserSiteBody, out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                ThrowCallBackInvoke<QuantStrategySignalModel>(ex, action, "获取策略历史信号失败", -1, "GetQuantStrategySignal");
            }
            return false;
        }

       



        /// <summary>
        /// Fetches profit data for one strategy; it sends only userToken and strategyID and returns
        /// PostAsync's result, with the data arriving through action.
        /// </summary>
        public static bool GetStrategyProfits(string userToken, string strategyID, Action<QuantStrategyProfits> action)
        {
            try
            {
                var jsonString = new JsonString();
                jsonString.Set("userToken", userToken);
                jsonString.Set("strategyID", strategyID);
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<QuantStrategyProfits>);
                var e = new AsyncResultData();
                e.Tag = action;
                string ipStr; string reqUrl = GetRequestIpUrl(ApiUrls.QryQuantStrategyProfits, ApiUrls.UserSiteBody,  out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
               ThrowCallBackInvoke<QuantStrategyProfits>(ex, action , "获取策略收益数据失败", -1, "GetStrategyProfits");
            }

            return false;
        }


        /// <summary>
        /// Creates a follow of a strategy with a number of copies and a stopLoss that is sent as 0
        /// when omitted. No userToken is taken; the caller is identified by the token and password
        /// held in TradeApi.TradeAccount.
        /// </summary>
        public static bool QuantCreateFollow(string strategyId,int copies, Action<WebResposeBaseModel> action,double stopLoss = 0)
        {
            try
            {
                var jsonString = new JsonString();
                // If TradeApi.TradeAccount is null, reading TradeToken throws
                // NullReferenceException before anything is posted; the catch reports it through
                // action with code -1 and the method returns false.
                jsonString.Set(TradeApi.tradeKey, TradeApi.TradeAccount.TradeToken);
                jsonString.Set("strategyID", strategyId);
                jsonString.Set("copies", copies);
                jsonString.Set("stopLoss", stopLoss);
                // The field names for the token and the password are TradeApi.tradeKey and
                // TradeApi.password rather than literals, so the JSON keys follow whatever those
                // members hold.
                jsonString.Set(TradeApi.password, TradeApi.TradeAccount.PassWord);
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var e = new AsyncResultData();
                e.Tag = action;
                string ipStr; string reqUrl = GetRequestIpUrl(ApiUrls.CreateFollow, ApiUrls.UserSiteBody,  out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                ThrowCallBackInvoke<WebResposeBaseModel>(ex, action , "创建云托管失败", -1, "QuantCreateFollow");
            }

            return false;
        }

        /// <summary>
        /// Requests the data for the create-follow page of a strategy; it sends the same trade
        /// credentials as QuantCreateFollow but neither copies nor stopLoss.
        /// </summary>
        public static bool QuantCreateFollowPage(string strategyId, Action<StrategyCreateFollowPageModel> action)
        {
            try
            {
                var jsonString = new JsonString();
                jsonString.Set(TradeApi.tradeKey, TradeApi.TradeAccount.TradeToken);
                jsonString.Set("strategyID", strategyId);
                jsonString.Set(TradeApi.password, TradeApi.TradeAccount.PassWord);
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<StrategyCreateFollowPageModel>);
                var e = new AsyncResultData();
                e.Tag = action;
                string ipStr; string reqUrl = GetRequestIpUrl(ApiUrls.CreateFollowPage, ApiUrls.UserSiteBody,  out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                ThrowCallBackInvoke<StrategyCreateFollowPageModel>(ex, action , "获取托管页数据失败", -1, "QuantCreateFollowPage");
            }

            return false;
        }

        /// <summary>
        /// Changes an existing follow, identified by followAccount rather than by strategy ID, to
        /// new copies and stopLoss values. As in QuantCreateFollow, an omitted stopLoss is sent as
        /// 0, not left out.
        /// </summary>
        public static bool QuantModifyFollow(string followAccount, int copies, Action<WebResposeBaseModel> action, double stopLoss = 0)
        {
            try
            {
                var jsonString = new JsonString();
                // Depends on TradeApi.TradeAccount just like the create calls; a missing account
                // ends in the catch and a false return.
                jsonString.Set(TradeApi.tradeKey, TradeApi.TradeAccount.TradeToken);
                jsonString.Set("followAccount", followAccount);
                jsonString.Set("copies", copies);
                jsonString.Set("stopLoss", stopLoss);
                jsonString.Set(TradeApi.password, TradeApi.TradeAccount.PassWord);
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var e = new AsyncResultData();
                e.Tag = action;
                string ipStr; string reqUrl = GetRequestIpUrl(ApiUrls.ModifyFollow, ApiUrls.UserSiteBody,  out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                ThrowCallBackInvoke<WebResposeBaseModel>(ex, action, "取消托管失败", -1, "QuantModifyFollow");
            }

            return false;
        }

        /// <summary>
        /// Requests the data for the modify-follow page of one follow account, with the trade
        /// credentials but no copies or stopLoss.
        /// </summary>
        public static bool QuantModifyFollowPage(string followAccount, Action<StrategyModifyFollowPageModel> action)
        {
            try
            {
                var jsonString = new JsonString();
                jsonString.Set(TradeApi.tradeKey, TradeApi.TradeAccount.TradeToken);
                jsonString.Set("followAccount", followAccount);
                jsonString.Set(TradeApi.password, TradeApi.TradeAccount.PassWord);
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<StrategyModifyFollowPageModel>);
                var e = new AsyncResultData();
                e.Tag = action;
                string ipStr; string reqUrl = GetRequestIpUrl(ApiUrls.ModifyFollowPage, ApiUrls.UserSiteBody,  out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                ThrowCallBackInvoke<StrategyModifyFollowPageModel>(ex, action , "修改托管失败", -1, "QuantModifyFollowPage");
            }

            return false;
        }

        /// <summary>
        /// Closes a follow account; the payload is the same as QuantModifyFollowPage and only the
        /// endpoint and the reply type differ.
        /// </summary>
        public static bool QuantCloseFollow(string followAccount, Action<WebResposeBaseModel> action)
        {
            try
            {
                var jsonString = new JsonString();
                jsonString.Set(TradeApi.tradeKey, TradeApi.TradeAccount.TradeToken);
                jsonString.Set("followAccount", followAccount);
                jsonString.Set(TradeApi.password, TradeApi.TradeAccount.PassWord);
                var param = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                var postData = new Dictionary<string, string>();
                postData.Add(ParamStr, param);
                AsyncCallback callBack = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var e = new AsyncResultData();
                e.Tag = action;
                // The endpoint is ApiUrls.CloseFolow, written as that member is named.
                string ipStr; string reqUrl = GetRequestIpUrl(ApiUrls.CloseFolow, ApiUrls.UserSiteBody, out ipStr);
                return HttpUtility.PostAsync(callBack, reqUrl, postData, e, null, ipStr);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                // As in every method here, a setup failure is reported with code -1 and the method
                // name, and the false below signals to the caller that no request was started.
                ThrowCallBackInvoke<WebResposeBaseModel>(ex, action, "取消托管失败", -1, "QuantCloseFollow");
            }

            return false;
        }
    }
}
