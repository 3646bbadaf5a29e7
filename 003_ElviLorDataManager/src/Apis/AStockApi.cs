/*
 * Wraps the remote A-share market endpoints: each public method builds a query URL or an encoded
 * form payload and hands it to HttpUtility. Data methods such as K-line, real-time, tick and
 * category requests are asynchronous. They store the caller's Action in AsyncResultData.Tag, and
 * the ApiBase callbacks later read the response, parse it into the model type and invoke that
 * Action. User watch-list calls post a dkey-encoded JSON body and use the decrypting callback. The
 * two whole-market lookups instead block on a synchronous GET and return the parsed model
 * directly.
 */
using System;
using System.Collections.Generic;
using ElviLor.Core;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.WebResposeModels.News;
using ElviLor.Infrastructure.SystemDictionary;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.DataManager.Apis
{
    public class AStockApi:ApiBase
    {
        /// <summary>
        /// 分类获取板块相关股票
        /// </summary>
        /// <param name="category">板块类型</param>
        /// <param name="action"></param>
        /// <param name="innerCode">上一个innercode(innerCode传null取前pagesize，innerCode!=null取pagesize + 1，前pagesize)</param>
        /// <param name="pagesize">取pagesize+1条</param>
        /// <returns></returns>
        public static bool GetStocksByCategory(int category, Action<AStockEntityModel> action, int? innerCode = null, int pagesize = 50)
        {
            try
            {
                // With innerCode 600, pagesize 50 and category 3, the URL ends
                // "&pagesize=50&type=3&startInnerCode=600"; without innerCode the startInnerCode
                // part is left off entirely.
                var urlFormat = "{0}&pagesize={1}&type={2}" + (innerCode.HasValue ? "&startInnerCode={3}" : "");
                // When innerCode is null the format string has no {3} slot, so the extra null
                // argument is passed but never used.
                var url = string.Format(urlFormat, ApiUrls.GetAStocksByCategoryUrl, pagesize, category, innerCode);
                // The method group binds to the single-parameter OnDataBackBase overload, the one
                // matching AsyncCallback, so the response is parsed unencrypted as
                // HttpApiType.General.
                AsyncCallback cb = OnDataBackBase<AStockEntityModel>;
                // The callback finds the caller's delegate by casting Tag back to Action<T>, so T
                // here must match the callback's type argument or the action is never invoked.
                AsyncResultData data = new AsyncResultData { Tag = action };
                // The result is whatever GetAsync reports for starting the request; the parsed
                // data itself arrives later through the action.
                return HttpUtility.GetAsync(cb, url, DefualtTimeOut, data);
            }
            catch (Exception e)
            {
                // Any exception while building or starting the request is logged and turned into a
                // false return rather than propagated.
                Logger.WriteLineError("AStockApi->GetStocksByCategory():" + e);
            }
            return false;
        }

        /// <summary>
        /// 获取A股K线数据
        /// </summary>
        /// <param name="innerCode"></param>
        /// <param name="kLineType">数据类型(MapTypeEnum枚举)</param>
        /// <param name="action"></param>
        /// <param name="count">数据条数</param>
        /// <param name="start">起始时间</param>
        /// <param name="ex">复权(1=前复权, 2=不复权)</param>
        /// <returns></returns>
        public static bool GetKLineData(int innerCode, MapTypeEnum kLineType, Action<AStockKLineModel> action, int count = 100, string start = "", int ex = 1)
        {
            try
            {
                // Codes 0 and -1 are rejected before any request is made, so the action is never
                // called in that case.
                if (innerCode == -1 || innerCode == 0) { return false; }
                // The MapTypeEnum is mapped to the A-share K-line type, whose integer value goes
                // into the URL.
                var type = EnumsHelper.GetAstockKLine(kLineType);
                string url = string.Empty;
                // An empty start omits the start parameter; with innerCode 1, type 5, count 100
                // and ex 1 the query becomes "&innercode=1&type=5&count=100&ex=1".
                if (string.IsNullOrEmpty(start))
                {
                    url = string.Format("{0}&innercode={1}&type={2}&count={3}&ex={4}",
                    ApiUrls.GetAStocksKLineUrl, innerCode, (int)type, count, ex);
                }
                else
                {
                    url = string.Format("{0}&innercode={1}&type={2}&count={3}&ex={4}&start={5}",
                    ApiUrls.GetAStocksKLineUrl, innerCode, (int)type, count, ex, start);
                }

                AsyncCallback cb = OnDataBackBase<AStockKLineModel>;
                AsyncResultData data = new AsyncResultData { Tag = action };
                return HttpUtility.GetAsync(cb, url, DefualtTimeOut, data);

            }
            catch (Exception e)
            {
                Logger.WriteLineError("AStockApi->GetKLineData():" + e);
            }
            return false;

        }

        /// <summary>
        /// 获取A股实时行情
        /// </summary>
        /// <param name="innerCode"></param>
        /// <param name="isIndex"></param>
        /// <returns></returns>
        public static bool GetRealTimeData(int innerCode, Action<AStockRealTimeModel> action, bool isIndex = false,
            int type = 0)
        {
            try
            {
                string url;
                // Stocks and indexes use different endpoints, and the type argument is sent only
                // for stocks; it is ignored when isIndex is true.
                if (isIndex == false)
                {
                    url = string.Format("{0}&innercode={1}&type={2}", ApiUrls.GetAStocksRealTimeUrl, innerCode, type);
                }
                else
                {
                    url = string.Format("{0}&innercode={1}", ApiUrls.GetAStockIndexRealTimeUrl, innerCode);
                }
                AsyncCallback cb = OnDataBackBase<AStockRealTimeModel>;
                AsyncResultData data = new AsyncResultData { Tag = action };
                return HttpUtility.GetAsync(cb, url, DefualtTimeOut, data);
            }
            catch (Exception e)
            {
                Logger.WriteLineError("AStockApi->GetRealTimeData():" + e);
            }
            return false;
        }

        /// <summary>
        /// 获取逐笔交易数据(目前只有1分钟更新一次)
        /// </summary>
        /// <param name="innerCode"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetTransactionData(int innerCode, Action<AStockTranscationModel> action)
        {
            try
            {
                // Tick data needs only the inner code; the response is parsed into
                // AStockTranscationModel and passed to the action.
                var url = string.Format("{0}&innercode={1}",
                    ApiUrls.GetAStocksTransactionUrl, innerCode);

                AsyncCallback cb = OnDataBackBase<AStockTranscationModel>;
                AsyncResultData data = new AsyncResultData { Tag = action };
                return HttpUtility.GetAsync(cb, url, DefualtTimeOut, data);
            }
            catch (Exception e)
            {
                Logger.WriteLineError("AStockApi->GetTransactionData():" + e);
            }
            return false;
        }
        /// <summary>
        /// 获取板块成员信息
        /// </summary>
        /// <param name="innerCode"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetMarkComponent(int innerCode, Action<AStockComponentModel> action)
        {
            try
            {
                // The inner code here identifies the sector whose member stocks are requested.
                var url = string.Format("{0}&innercode={1}",
                    ApiUrls.GetAStocksMarkComponentUrl, innerCode);

                AsyncCallback cb = OnDataBackBase<AStockComponentModel>;
                AsyncResultData data = new AsyncResultData { Tag = action };
                return HttpUtility.GetAsync(cb, url, DefualtTimeOut, data);
            }
            catch (Exception e)
            {
                Logger.WriteLineError("AStockApi->GetMarkComponent():" + e);
            }
            return false;
        }

        /// <summary>
        /// 获取股票全部数据
        /// </summary>
        /// <returns></returns>
        public static AStockInfoModel GetAllAStockInfo()
        {
            try
            {
                // This call blocks the caller until the response arrives or the 15000 timeout
                // passes, unlike the asynchronous methods above.
                string json = HttpUtility.HttpGet(ApiUrls.GetAStockAllInfoUrl, string.Empty, 15000);
                // When no parser is registered for AStockInfoModel the method falls through to the
                // empty model below.
                if (ParseManager<AStockInfoModel, string>.Parser != null)
                {
                    return ParseManager<AStockInfoModel, string>.Parser(json);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            // Failures and a missing parser both yield a new empty AStockInfoModel, so callers
            // never get null from this method.
            return new AStockInfoModel();
        }

        /// <summary>
        /// 同步获取股票价格
        /// </summary>
        /// <param name="strIds"></param>
        /// <returns></returns>
        public static AStockWithPriceModel GetAStockWithPriceModels(string strIds)
        {
            var url = string.Empty;
            try
            {
                // strIds is inserted into the query unchanged, so the caller must already have
                // joined the codes in the form the endpoint expects.
                url = string.Format("{0}&innercodeList={1}",
                    ApiUrls.GetAStockWithPriceModelUrl, strIds);
                string json = HttpUtility.HttpGet(url, string.Empty, 15000);
                if (ParseManager<AStockWithPriceModel, string>.Parser != null)
                {
                    return ParseManager<AStockWithPriceModel, string>.Parser(json);
                }
            }
            catch (Exception ex)
            {
                // The URL is appended to the log line so the failing code list can be seen.
                Logger.WriteLineError(ex.ToString() + url);
            }
            // Unlike GetAllAStockInfo, failure here returns null, so callers must check for it.
            return null;
        }

        /// <summary>
        /// 获取用户自选股票（主面板）
        /// </summary>
        /// <returns></returns>
        public static bool GetUserSelection(string columns, Action<AStockUserSelectionModel> action)
        {
            try
            {
                // The request body is a JSON object carrying the current login token and the
                // requested column list.
                JsonString jsonString = new JsonString();
                jsonString.Set("userToken", TradeApi.uiService.LoginToken);
                jsonString.Set("columns", columns);
                // The JSON is encoded with the shared dkey; OnDataBackBaseWithEncryption decodes
                // the reply with the same key.
                string strParam = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The encoded payload travels as one form field named by ParamStr.
                dic.Add(ParamStr, strParam);
                AsyncCallback cb = OnDataBackBaseWithEncryption<AStockUserSelectionModel>;
                AsyncResultData data = new AsyncResultData { Tag = action };
                return HttpUtility.PostAsync(cb, ApiUrls.GetAStockUserSelectionUrl, dic, data, 15000);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("AStockApi->GetUserSelection():" + ex);
            }
            return false;
        }

        /// <summary>
        /// 获取用户自选股票（主面板）
        /// </summary>
        /// <returns></returns>
        public static bool GetUserNavitagionSelection(string columns, Action<AStockUserNavigationSelectionModel> action)
        {
            try
            {
                JsonString jsonString = new JsonString();
                jsonString.Set("userToken", TradeApi.uiService.LoginToken);
                jsonString.Set("columns", columns);
                string strParam = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add(ParamStr, strParam);
                AsyncCallback cb = OnDataBackBaseWithEncryption<AStockUserNavigationSelectionModel>;
                AsyncResultData data = new AsyncResultData { Tag = action };
                // This posts to the same URL and payload as GetUserSelection; only the model type
                // the response is parsed into differs.
                return HttpUtility.PostAsync(cb, ApiUrls.GetAStockUserSelectionUrl, dic, data, 15000);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("AStockApi->GetUserNavitagionSelection():" + ex);
            }
            return false;
        }

        /// <summary>
        /// 删除自选股
        /// </summary>
        /// <returns></returns>
        public static bool DeleteUserSelection(int contractId, int exchange,
            Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString jsonString = new JsonString();
                jsonString.Set("userToken", TradeApi.uiService.LoginToken);
                // Contract id and exchange together identify the watch-list entry; add and delete
                // send identical payloads and differ only in URL.
                jsonString.Set("contractID", contractId);
                jsonString.Set("exchange", exchange);
                string strParam = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add(ParamStr, strParam);
                AsyncCallback cb = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                AsyncResultData data = new AsyncResultData { Tag = action };
                return HttpUtility.PostAsync(cb, ApiUrls.DeleteAStockUserSelectionUrl, dic, data, 15000);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("AStockApi->DeleteUserSelection():" + ex);
            }
            return false;
        }

        /// <summary>
        /// 添加自选股
        /// </summary>
        /// <returns></returns>
        public static bool AddUserSelection(int contractId, int exchange,
            Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString jsonString = new JsonString();
                jsonString.Set("userToken", TradeApi.uiService.LoginToken);
                jsonString.Set("contractID", contractId);
                jsonString.Set("exchange", exchange);
                string strParam = HttpUtility.EncodeParam(jsonString.ToString(), dkey);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add(ParamStr, strParam);
                AsyncCallback cb = OnDataBackBaseWithEncryption<WebResposeBaseModel>;
                AsyncResultData data = new AsyncResultData { Tag = action };
                return HttpUtility.PostAsync(cb, ApiUrls.AddAStockUserSelectionUrl, dic, data, 15000);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("AStockApi->AddUserSelection():" + ex);
            }
            return false;
        }

        /// <summary>
        /// 获取A股消息
        /// </summary>
        /// <param name="action"></param>
        /// <param name="innerCode"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static bool GetNotice(Action<NewsListModel> action, int innerCode, int page = 1, int pageSize = 20)
        {
            try
            {
                // With innerCode 1, page 2 and pageSize 20 the query ends
                // "&innercode=1&page=2&pageSize=20".
                var url = string.Format("{0}&innercode={1}&page={2}&pageSize={3}",
                    ApiUrls.GetAStockNoticeUrl, innerCode, page, pageSize);

                // The notice list is parsed into NewsListModel, the same model type used for news
                // lists.
                AsyncCallback cb = OnDataBackBase<NewsListModel>;
                AsyncResultData data = new AsyncResultData { Tag = action };
                return HttpUtility.GetAsync(cb, url, DefualtTimeOut, data);
            }
            catch (Exception e)
            {
                Logger.WriteLineError("AStockApi->GetNotice():" + e);
            }
            return false;
        }
    }
}
