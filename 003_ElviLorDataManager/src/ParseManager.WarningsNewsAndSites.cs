/*
 * Turns JSON HTTP responses into model objects for market warnings, a financial calendar, news and
 * announcements, trade counters, user links, stop-order counts, recommended watchlists, login time
 * options, HttpDNS, backup sites, proxies, bound accounts and A-share quotes. Most methods follow
 * one path: read result.JsonResponse, copy an error text and error code into the model with
 * fallbacks, and only on that service's success code walk a JSON array into list entries, using
 * TryGetValue defaults for missing fields. Success codes differ by service: error_no 0 for most,
 * result 1 for the calendar and news, and code 0 for announcements and A shares. The methods share
 * no state. ParseBackupCentersModel also persists its result through ConfigManager, and
 * ParseHttpDnsResultModel takes a raw string and can return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

using ElviLor.DataManager;
using ElviLor.DataManager.Common;
using ElviLor.Core;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn;
using ElviLor.Infrastructure.Models.WebResposeModels.News;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;

namespace ElviLor.DataManager
{
    /// <summary>
    /// 给定任一种http api，返回相应解析结果。
    /// </summary>
    public static partial class ParseManager<T, TResult>
    {
        #region 市场策略
        /// <summary>
        /// 全部预警记录解析器
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static GetAllEarlyWranModel ParseAllMarketEarlyWarn(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;

            GetAllEarlyWranModel model = new GetAllEarlyWranModel();
            // The error code falls back to -1, so a response with no error_no is treated as a
            // failure rather than as success 0.
            model.ErrorInfo = json.TryGetValue<string>("error_info", "查询我的预警失败");
            model.ErrorNo = json.TryGetValue<int>("error_no", -1);

            // On any other code the model keeps only the two error fields, and no warning entries
            // are added.
            if (model.ErrorNo == 0)
            {
                JsonString[] ListArray = json.GetArray("datas", false);
                if (ListArray != null && ListArray.Length > 0)
                {
                    foreach (JsonString jsonList in ListArray)
                    {
                        EarylWarnInfo earlyWarn = new EarylWarnInfo();
                        // A missing contractID yields 0. The property name is kept exactly as the
                        // model spells it.
                        earlyWarn.ContratctId = jsonList.TryGetValue<int>("contractID", 0);
                        earlyWarn.ContractName = jsonList.TryGetValue<string>("contractName", "");
                        earlyWarn.Symbol = jsonList.TryGetValue<string>("symbol", "");
                        // Prices and rates are kept as the strings received, not parsed, so their
                        // formatting is whatever the server sends. Missing values become "".
                        earlyWarn.HighestPrice = jsonList.TryGetValue<string>("highestPrice", "");
                        earlyWarn.LowestPrice = jsonList.TryGetValue<string>("lowestPrice", "");
                        earlyWarn.UpRate = jsonList.TryGetValue<string>("upRate", "");
                        earlyWarn.DownRate = jsonList.TryGetValue<string>("downRate", "");
                        // The numeric flag becomes one of two fixed display texts: smart 0 or
                        // absent gives the first, and 1 or any other value gives the second.
                        earlyWarn.Smart = (jsonList.TryGetValue<int>("smart", 0) == 0 ? "未开启" : "已开启");

                        model.Data.Add(earlyWarn);
                    }
                }
            }

            return model;
        }
        #endregion

        #region 财经日历解析器
        /// <summary>
        /// 财经日历解析器：一天的列表与一项的详情同一格式，成功为 result 1（同资讯服务）
        /// </summary>
        public static FutureCalendarModel ParseFutureCalendar(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;
            FutureCalendarModel model = new FutureCalendarModel();
            // The calendar uses message/result instead of error_info/error_no, and its success
            // code is 1. A result of 0 here counts as failure.
            model.ErrorInfo = json.TryGetValue<string>("message", "查询财经日历失败");
            model.ErrorNo = json.TryGetValue<int>("result", -1);
            // The array is read before the success check. When data is absent, items is null and
            // Items gets no entries even if result is 1.
            JsonString[] items = json.GetArray("data", false);
            if (model.ErrorNo == 1 && items != null)
            {
                foreach (JsonString item in items)
                {
                    // Importance is the only numeric field and defaults to 0. Every other field is
                    // a string defaulting to "".
                    model.Items.Add(new FutureCalendarItem
                    {
                        Id = item.TryGetValue<string>("Id", ""),
                        Time = item.TryGetValue<string>("Time", ""),
                        Country = item.TryGetValue<string>("Country", ""),
                        Title = item.TryGetValue<string>("Title", ""),
                        Importance = item.TryGetValue<int>("Importance", 0),
                        Previous = item.TryGetValue<string>("Previous", ""),
                        Forecast = item.TryGetValue<string>("Forecast", ""),
                        Actual = item.TryGetValue<string>("Actual", ""),
                        Content = item.TryGetValue<string>("Content", "")
                    });
                }
            }
            return model;
        }
        #endregion

        #region 新闻列表解析器(沪深公告,综合财经新闻)
        /// <summary>
        /// 新闻列表解析器(沪深公告,综合财经新闻)
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static NewsListModel ParseNewsList(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;

            NewsListModel model = new NewsListModel();
            // News and announcements come back in different formats. News uses message and result,
            // and treats 1 as success. Announcements use info and code, and treat 0 as success.
            // Any ApiType other than News is read as announcements.
            if (result.ApiType == HttpApiType.News)//综合财经新闻
            {
                model.ErrorInfo = json.TryGetValue<string>("message", "查询新闻列表失败");
                model.ErrorNo = json.TryGetValue<int>("result", -1);

                if (model.ErrorNo == 1)
                {
                    // Total is copied from count as the server reports it, separately from how
                    // many rows are parsed below.
                    model.Total = json.TryGetValue<int>("count", 0);
                    //解析列表
                    JsonString[] ListArray = json.GetArray("news_list", false);
                    if (ListArray != null && ListArray.Length > 0)
                    {
                        foreach (JsonString jsonList in ListArray)
                        {
                            // Each row is stored as a (time, title, url) tuple. The announcement
                            // branch uses the same order, so callers can read Item1 as time for
                            // both kinds.
                            string time = jsonList.TryGetValue<string>("Time", "");
                            string title = jsonList.TryGetValue<string>("Title", "");
                            string tipurl = jsonList.TryGetValue<string>("TipUrl", "");

                            // Rows are added only when news_list is present and non-empty.
                            // Otherwise NewList stays as the model created it.
                            model.NewList.Add(new Tuple<string, string, string>(time, title, tipurl));
                        }
                    }
                }
            }
            else//沪深公告
            {
                model.ErrorInfo = json.TryGetValue<string>("info", "获取沪深公告失败");
                model.ErrorNo = json.TryGetValue<int>("code", -1);

                if (model.ErrorNo == 0)
                {
                    // The announcement total comes from total, not count, matching this service's
                    // different field names.
                    model.Total = json.TryGetValue<int>("total", 0);

                    // The try covers the whole loop. An exception on any row, for example a date
                    // string Convert.ToDateTime cannot parse, is logged and ends the loop, and
                    // rows added before it are kept.
                    try
                    {
                        //解析列表
                        JsonString[] ListArray = json.GetArray("data", false);
                        foreach (JsonString jsonList in ListArray)
                        {
                            // The title is read from the key spelled titile, and announcements
                            // link to a PDF URL instead of TipUrl.
                            string title = jsonList.TryGetValue<string>("titile", "");
                            // When date is missing, the current local time string is used instead.
                            // The value is parsed with the current culture and reformatted as
                            // yyyy-MM-dd, so any time of day is dropped and only the date part
                            // remains.
                            string time = Convert.ToDateTime(jsonList.TryGetValue<string>("date", DateTime.Now.ToString())).ToString("yyyy-MM-dd");
                            string tipurl = jsonList.TryGetValue<string>("pdfUrl", "");

                            model.NewList.Add(new Tuple<string, string, string>(time, title, tipurl));
                        }
                    }
                    catch (Exception ex)
                    {
                        // The model is still returned after logging, with its error fields set to
                        // success and a possibly partial NewList.
                        Logger.WriteLineError("ParseNewsList():"+ex.ToString());
                    }
                }
            }
            return model;
        }
        #endregion

        #region 获取交易柜台列表解析器
        /// <summary>
        /// 获取交易柜台列表解析器
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static TradeCounterModel ParseTradeCounterModel(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;

            TradeCounterModel model = new TradeCounterModel();
            model.ErrorInfo = json.TryGetValue<string>("error_info", "查询交易柜台列表失败");
            // A missing error_no gives -1, which keeps the counter list from being read.
            model.ErrorNo = json.TryGetValue<int>("error_no", -1);

            if (model.ErrorNo == 0)
            {
                JsonString[] ListArray = json.GetArray("counterList", false);

                // Each counter becomes one TradeCounterEntity carrying its own nested list of API
                // entries.
                foreach (var item in ListArray)
                {
                    TradeCounterEntity entry = new TradeCounterEntity();
                    entry.CounterId = item.TryGetValue<int>("counterID", 0);
                    entry.CounterName = item.TryGetValue<string>("counterName", "");
                    // tradingCounter is cast only when the key exists. Otherwise TradeCounter
                    // keeps the entity's default, and GetInt is never called on a missing key.
                    if (item.ContainsKey("tradingCounter"))
                        entry.TradeCounter = (TradeCounterType)(item.GetInt("tradingCounter"));

                    // Each counter has its own apiList. Every API entry takes its address, name
                    // and id, with "" or 0 defaults.
                    JsonString[] APIListArray = item.GetArray("apiList", false);
                    foreach (var itemapi in APIListArray)
                    {
                        TradeApiEntity entry2 = new TradeApiEntity();
                        entry2.ApiAddr = itemapi.TryGetValue<string>("apiAddr", "");
                        entry2.ApiName = itemapi.TryGetValue<string>("apiName", "");
                        entry2.ApiInfoId = itemapi.TryGetValue<int>("apiInfoId", 0);

                        entry.ApiList.Add(entry2);
                    }

                    // The counter is added after its API list is filled, so each stored entity
                    // already holds all its APIs.
                    model.CounterList.Add(entry);
                }
            }
            return model;
        }
        #endregion

        #region 获取用户常用地址信息解析器
        /// <summary>
        /// 获取用户常用地址信息解析器
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static UserAddressInfoModel ParseUserAddressInfoModel(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;

            UserAddressInfoModel model = new UserAddressInfoModel();
            model.ErrorInfo = json.TryGetValue<string>("error_info", "查询用户常用地址信息失败");
            model.ErrorNo = json.TryGetValue<int>("error_no", -1);

            if (model.ErrorNo == 0)
            {
                // Both links are set only on success. faqUrl is stored as HelpCenterUrl.
                model.OnLineSrvUrl = json.TryGetValue<string>("onlineSrvUrl", "");
                model.HelpCenterUrl = json.TryGetValue<string>("faqUrl", "");
            }
            return model;
        }
        #endregion

        #region 获取持仓止盈/损数量解析器
        /// <summary>
        /// 获取持仓止盈/损数量解析器
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static StopOrderPosTotalModel ParseStopOrderPosTotalModel(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;

            StopOrderPosTotalModel model = new StopOrderPosTotalModel();
            model.ErrorInfo = json.TryGetValue<string>("error_info", "查询持仓上的止盈/损数量失败");
            model.ErrorNo = json.TryGetValue<int>("error_no", -1);

            if (model.ErrorNo == 0)
            {
                // Data is assigned a new list only on the success path, so after a failure it
                // holds whatever the model starts with.
                model.Data = new List<StopOrderPosTotal>();

                JsonString[] ListArray = json.GetArray("data", false);

                foreach (var item in ListArray)
                {
                    StopOrderPosTotal entry = new StopOrderPosTotal();
                    entry.Symbol = item.TryGetValue<string>("symbol", "");
                    // PosSide stays the raw integer from the server, defaulting to 0, and is not
                    // converted to an enum.
                    entry.PosSide = item.TryGetValue<int>("posSide", 0);
                    entry.StopProfitCount = item.TryGetValue<int>("stopProfitCount", 0);
                    entry.StopLossCount = item.TryGetValue<int>("stopLossCount", 0);

                    model.Data.Add(entry);
                }
            }
            return model;
        }
        #endregion

        #region 获取推荐用户自选列表解析器
        /// <summary>
        /// 获取推荐用户自选列表解析器
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static UserRecommendSelectionDataModel ParseUserRecommendSelectionDataModel(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;

            UserRecommendSelectionDataModel model = new UserRecommendSelectionDataModel();
            model.ErrorInfo = json.TryGetValue<string>("error_info", "查询推荐用户自选列表失败");
            model.ErrorNo = json.TryGetValue<int>("error_no", -1);

            if (model.ErrorNo == 0)
            {
                // Everything here is nested under recdInfo. Title, text, button text and the data
                // array are read from that object, not from the root.
                JsonString recdInfo = json.GetJson("recdInfo");
                model.Title = recdInfo.TryGetValue<string>("title", "");
                model.Text = recdInfo.TryGetValue<string>("text", "");
                model.BtnText = recdInfo.TryGetValue<string>("btnText", "");

                model.Data = new List<UserRecommendSelectionData>();

                JsonString[] ListArray = recdInfo.GetArray("data", false);

                foreach (var item in ListArray)
                {
                    UserRecommendSelectionData entry = new UserRecommendSelectionData();
                    entry.ContractId = item.TryGetValue<int>("contractID", 0);
                    entry.Symbol = item.TryGetValue<string>("symbol", "");
                    // The user count is kept as a string because it is used below as text to strip
                    // from the tip.
                    entry.UserStockCount = item.TryGetValue<string>("userStockCount", "");
                    entry.Name = item.TryGetValue<string>("name", "");

                    string tip = item.TryGetValue<string>("tip", "");
                    // The count is removed from the tip text. For example, count "1234" and tip
                    // "1234 added" give " added", and every occurrence is removed. When the count
                    // is empty the tip is kept as is, since string.Replace throws on an empty
                    // search string.
                    entry.Tip = string.IsNullOrEmpty(entry.UserStockCount) ? tip : tip.Replace(entry.UserStockCount, "");

                    model.Data.Add(entry);
                }
            }
            return model;
        }

        #endregion

        #region 获取交易有效登录时间解析器
        /// <summary>
        /// 获取交易有效登录时间解析器
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static LoginTimeOutModel ParseLoginTimeOutModel(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;

            LoginTimeOutModel model = new LoginTimeOutModel();
            model.ErrorInfo = json.TryGetValue<string>("error_info", "查询交易有效登录时间失败");
            model.ErrorNo = json.TryGetValue<int>("error_no", -1);

            if (model.ErrorNo == 0)
            {
                // DefaultIndex defaults to 0 when absent, pointing at the first option in Data.
                model.DefaultIndex = json.TryGetValue<int>("defaultIndex", 0);

                JsonString[] ListArray = json.GetArray("data", false);

                foreach (var item in ListArray)
                {
                    string name = item.TryGetValue<string>("name", "");
                    // Each option is a (name, value) pair. A missing value becomes -1 rather than
                    // 0, so it stays distinguishable from a real 0.
                    int value = item.TryGetValue<int>("value", -1);
                    Tuple<string, int> tuple = new Tuple<string, int>(name, value);

                    model.Data.Add(tuple);
                }
            }
            return model;
        }
        #endregion

        #region 获取HttpDNS解析器
        /// <summary>
        /// 获取HttpDNS解析器
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static HttpDnsResult ParseHttpDnsResultModel(string json)
        {
            // Null is returned when the input is null or empty, or when deserialization throws, so
            // callers must check for null. This parser takes a raw string and builds no error
            // fields.
            HttpDnsResult model = null;
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    // Json.NET maps the JSON onto HttpDnsResult by property name.
                    model = JsonConvert.DeserializeObject<HttpDnsResult>(json);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ParseHttpDnsResultModel():"+ex.ToString());
            }
            return model;
        }
        #endregion

        #region 获取备用站点解析器
        /// <summary>
        /// 获取备用站点解析器
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static BackupCentersModel ParseBackupCentersModel(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;

            BackupCentersModel model = new BackupCentersModel();
            model.ErrorInfo = json.TryGetValue<string>("error_info", "查询备用站点列表失败");
            model.ErrorNo = json.TryGetValue<int>("error_no", -1);

            if (model.ErrorNo == 0)
            {
                // The main-site entry is added before any backup rows, so on success Data[0] is
                // that fixed site.
                JsonString[] ListArray = json.GetArray("data", false);

                //主站点赋值
                BackupUrls entryzhu = new BackupUrls();
                entryzhu.Name = "主站点";
                entryzhu.BackupUrl = "https://hq.market.example/";
                // Only the main site starts checked, and every backup below gets IsCheck false, so
                // exactly one entry is selected after a successful parse.
                entryzhu.IsCheck = true;

                model.Data.Add(entryzhu);

                foreach (var item in ListArray)
                {
                    BackupUrls entry = new BackupUrls();
                    // Backup rows keep the server's name and URL, with "" when missing.
                    entry.Name = item.TryGetValue<string>("name", "");
                    entry.BackupUrl = item.TryGetValue<string>("backupUrl", "");
                    entry.IsCheck = false;

                    model.Data.Add(entry);
                }
            }

            // The backup list is saved only when ErrorNo is 0, so a failed request keeps the
            // previously stored sites.
            if (model.ErrorNo == 0)
                ConfigManager.SaveBackupCenters(model);

            // On failure the returned model holds only the error fields and no sites.
            return model;
        }
        #endregion

        #region 获取代理列表解析器
        /// <summary>
        /// 获取代理列表解析器
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static ProxyDataModel ParseProxyDataModel(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;

            ProxyDataModel model = new ProxyDataModel();
            model.ErrorInfo = json.TryGetValue<string>("error_info", "查询代理列表失败");
            model.ErrorNo = json.TryGetValue<int>("error_no", -1);

            if (model.ErrorNo == 0)
            {
                // A new Data list is created only on success, so a failed call adds no proxies.
                model.Data = new List<ProxyData>();

                JsonString[] ListArray = json.GetArray("data", false);

                foreach (var item in ListArray)
                {
                    ProxyData entry = new ProxyData();
                    entry.Host = item.TryGetValue<string>("host", "");
                    entry.Name = item.TryGetValue<string>("name", "");
                    // Port defaults to 0 when absent. Host, name and password stay as received
                    // strings.
                    entry.Port = item.TryGetValue<int>("port", 0);
                    entry.Pwd = item.TryGetValue<string>("pwd", "");

                    model.Data.Add(entry);
                }
            }
            return model;
        }
        #endregion

        #region 获取交易绑定账号解析器
        /// <summary>
        /// 获取交易绑定账号解析器
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static AccountModel ParseAccountModel(IHttpResultInfo result)
        {
            JsonString json = result.JsonResponse;

            AccountModel model = new AccountModel();
            model.ErrorInfo = json.TryGetValue<string>("error_info", "查询交易绑定账号失败");
            model.ErrorNo = json.TryGetValue<int>("error_no", -1);

            if (model.ErrorNo == 0)
            {
                // The capacity of 5 is only an initial size. The list still grows if the server
                // returns more accounts.
                model.Data = new List<Account>(5);//最多五个账户

                JsonString[] ListArray = json.GetArray("data", false);

                foreach (var item in ListArray)
                {
                    Account entry = new Account();
                    entry.AccountID = item.TryGetValue<string>("accountID", "");
                    // BrokerType and CounterID default to -1, not 0, when their keys are missing.
                    entry.BrokerType = item.TryGetValue<int>("brokerType", -1);
                    entry.CounterID = item.TryGetValue<int>("counterID", -1);

                    model.Data.Add(entry);
                }
            }
            return model;
        }
        #endregion

        #region A股解析器
        /// <summary>
        /// A股解析器
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static AStockEntityModel ParseAStockEntityModel(IHttpResultInfo response)
        {
            JsonString json = response.JsonResponse;
            AStockEntityModel entityModel = new AStockEntityModel();
            // A-share data uses info/code with 0 as success, the same scheme as the announcement
            // branch of ParseNewsList.
            entityModel.ErrorInfo = json.TryGetValue<String>("info", "根据分类获取沪深数据失败");
            entityModel.ErrorNo = json.TryGetValue<int>("code", -1);

            if (entityModel.ErrorNo == 0)//请求成功
            {
                JsonString[] jsonData = json.GetArray("data", false);//沪深
                // Index is the 1-based position in the response array, so the first row gets Index
                // 1 and the third gets Index 3.
                for (int i = 0; i < jsonData.Count(); i++)
                {
                    JsonString item1 = jsonData[i];
                    AStockEntity entry = new AStockEntity();
                    entry.Index = i + 1;
                    // The server's innercode becomes ContractId, and stockcode becomes Symbol.
                    entry.ContractId = item1.TryGetValue<int>("innercode", 0);
                    entry.Symbol = item1.TryGetValue<string>("stockcode", "");
                    entry.ContractName = item1.TryGetValue<string>("stockname", "");
                    // All quote values are stored as the strings received and are not parsed into
                    // numbers here.
                    entry.NowV = item1.TryGetValue<string>("nowv", "");
                    entry.UpDown = item1.TryGetValue<string>("updown", "");
                    entry.UpDownRate = item1.TryGetValue<string>("updownrate", "");
                    entry.Ask1P = item1.TryGetValue<string>("ask1p", "");
                    entry.Bid1P = item1.TryGetValue<string>("bid1p", "");
                    entry.LiTotalVolume = item1.TryGetValue<string>("litotalvolumetrade", "");
                    entry.LiTotalValue = item1.TryGetValue<string>("litotalvaluetrade", "");
                    // market is cast straight to AStockDetailCategory with a default of 0. C# enum
                    // casts do not check values, so an integer not named in the enum is stored as
                    // is.
                    entry.Market = (AStockDetailCategory)item1.TryGetValue<int>("market", 0);
                    entry.HighP = item1.TryGetValue<string>("highp", "");
                    entry.LowP = item1.TryGetValue<string>("lowp", "");
                    entry.OpenP = item1.TryGetValue<string>("openp", "");
                    entry.PreClose = item1.TryGetValue<string>("preclose", "");
                    entry.TurnOverRate = item1.TryGetValue<string>("turnoverrate", "");
                    entry.Qratio = item1.TryGetValue<string>("qratio", "");
                    entry.InnerVol = item1.TryGetValue<string>("innervol", "");
                    entry.OuterVol = item1.TryGetValue<string>("outervol", "");

                    entityModel.Data.Add(entry);
                }
            }

            // On failure the model carries only the error fields. On success it holds one entry
            // per array row, in server order.
            return entityModel;
        }
        #endregion
    }
}
