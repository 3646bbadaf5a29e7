/*
 * Builds and sends market-data requests for a trading client: candlestick and one-minute bar
 * series, deal and position analyses, contract and variety lists, index components, news and an
 * economic calendar. Most methods follow one pattern. They put the query values either in a
 * dictionary for a POST or straight into the URL for a GET. They wrap the caller's action in the
 * Tag of an async state object and pass the route through GetRequestIpUrl, which also yields a
 * machine name. Then they hand everything to an HttpUtility async call with a generic callback.
 * The bool returned is whatever HttpUtility reports, or false when validation or a caught
 * exception stops the request first. GetVarietyInfos and the enum overload of GetPriceofContract
 * instead block and return the parsed model, or null on failure.
 */
using ElviLor.DataManager.Common;
using System;
using System.Collections.Generic;
using ElviLor.Core;
using Newtonsoft.Json;
 
using ElviLor.Infrastructure.Models.WebResposeModels.Quotations;
using ElviLor.Infrastructure.Models.WebResposeModels.Transaction;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.News;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.DataManager;
namespace ElviLor.DataManager.Apis
{
    /// <summary>
    /// 行情相关的Api
    /// </summary>
    public class TrendApi : ApiBase
    {
        #region 走势图相关
        /// <summary>
        /// 获取期货K线图数据(异步)
        /// </summary>
        /// <param name="contractId">合约Id</param>
        /// <param name="count">要获取的K线数量</param>
        /// <param name="type">K线类型 <see cref="MapTypeEnum"/> </param>
        /// <param name="time">终止时间 例如：20150629 </param>
        /// <param name="day">要获取的分时天数，只在获取分钟级别的数据时有效。例如：1、2、3、4、5、6、7</param>
        /// <param name="action">执行委托</param>
        /// <returns></returns>
        public static bool GetFutureKLineModel(int contractId, int count, MapTypeEnum type, string time, Action<FutureKLineModel> action,int ba, int day = 0)
        {
            try
            {
                // A wuleixing type is rejected before any request is built; the caller gets false
                // and the action is never invoked.
                if (type == MapTypeEnum.wuleixing)
                {
                    Logger.WriteLineError("GetFutureKLineModel():contractID={0},count={1},count={2} KLineType is None,", contractId, count, time);
                    return false;
                }
                // Values travel in the POST body as a dictionary rather than in the query string.
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("count", count.ToString());
                parameter.Add("contractid", contractId.ToString());
                // The enum is sent as its numeric value, not its name.
                parameter.Add("type", ((int)type).ToString());//nMarket K线类型
                // Only a null time is left out; an empty string is still sent as an empty time
                // value.
                if (time != null)
                    parameter.Add("time", time);
                // ba is always sent, including 0, whereas GetRealTimeBar leaves a zero orientation
                // out.
                parameter.Add("ba", ba.ToString());
                // At 0, the default, no day key is sent at all.
                if (day != 0)
                {
                    parameter.Add("day", day.ToString());
                }
                //构造回调函数，从服务器返回数据后调用回调函数，传进去的是一个AsyncResult实例对象
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<FutureKLineModel>);
                // The caller's action rides in Tag so that the callback can recover it from the
                // async state, the same way OnGetTransactionDetailListCallBack reads it back.
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                string descMachineName;
                // GetRequestIpUrl turns the route and site into the URL that is requested and
                // fills descMachineName, which is passed on to the HTTP call.
                string getUrl = GetRequestIpUrl(ApiUrls.Url_StockChart, ApiUrls.HqSiteBody, out descMachineName);
                // The result of PostAsync is returned as is; the K-line data reaches action only
                // through the callback, not through this return value.
                return HttpUtility.PostAsync(callback, getUrl, parameter, dataInfo, null, descMachineName);
            }
            catch (Exception ex)
            {
                // Any exception while building or starting the request is logged and reported as
                // false rather than rethrown.
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取指定合约实时1分钟线(异步)
        /// </summary>
        /// <param name="contractID">合约Id</param>
        /// <param name="currentTime">当前时间</param>
        /// <param name="lineCount">数量</param>
        /// <param name="barOrientation">左右判断 0 = 左边 1=右边 固定左边</param>
        /// <param name="action">回调</param>
        /// <returns></returns>
        public static bool GetRealTimeBar(int contractID, string currentTime, int lineCount,int barOrientation, Action<RealTimeModel> action)
        {
            try
            {
                // Only a non-positive contract id is rejected; lineCount and currentTime are not
                // checked.
                if (contractID <= 0)
                {
                    Logger.WriteLineError("contractId={0},currentTime={1},lineCount={2},barOrientation={3}", contractID, currentTime, lineCount, barOrientation);
                    return false;
                }
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("contractid", contractID.ToString());
                parameter.Add("count", lineCount.ToString());
                // Unlike the K-line call, time is skipped when it is empty as well as when it is
                // null.
                if (!string.IsNullOrEmpty(currentTime))
                {
                    parameter.Add("time", currentTime);
                }
                // The orientation is sent only when non-zero, so 0 (left) is expressed by the key
                // being absent.
                if (barOrientation != 0)
                {
                    parameter.Add("ba", barOrientation.ToString());
                }
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<RealTimeModel>);
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                string descMachineName;
                string getUrl = GetRequestIpUrl(ApiUrls.Url_RealTime, ApiUrls.HqSiteBody, out descMachineName);
                return HttpUtility.PostAsync(callback, getUrl, parameter, dataInfo, null, descMachineName);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取历史实时1分钟图数据(异步)
        /// </summary>
        /// <param name="contractId">合约Id</param>
        /// <param name="tradingDay">交易日期</param>
        /// <param name="ba">是否从右边开始倒数</param>
        /// <param name="action">回调</param>
        /// <returns></returns>
        public static bool GetHisRealTimeBar(int contractId, DateTime tradingDay, Action<RealTimeModel> action, int ba = 0)
        {
            try
            {
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("contractid", contractId.ToString());
                // The trading day is sent as eight digits, year then month then day with no
                // separators, the same shape as the K-line time parameter.
                parameter.Add("tradingDay", tradingDay.ToString("yyyyMMdd"));
                // ba is always sent here, 0 included.
                parameter.Add("ba", ba.ToString());
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<RealTimeModel>);
                AsyncResultData dataInfo = new AsyncResultData()
                {
                    Tag = action
                };
                string descMachineName;
                string getUrl = GetRequestIpUrl(ApiUrls.Url_HisRealTime, ApiUrls.HqSiteBody, out descMachineName);
                return HttpUtility.PostAsync(callback, getUrl, parameter, dataInfo, null, descMachineName);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }
        #endregion

        #region 资金分析相关

        #region 资金博弈

        /// <summary>
        /// Requests the latest deal-detail analysis for one contract by GET, with contractID and
        /// count added to the route; count defaults to 1000.
        /// </summary>
        public static bool GetDealDetailAnalyzeDataLatest(int contractId, Action<DealDetailAnalyzeModel> action, int count = 1000)
        {
            try
            {
                // string.Format inserts the values as they are, so nothing is encoded at this
                // step.
                string getUrl = string.Format("{0}&contractID={1}&count={2}", ApiUrls.Url_DealDetailAnalyzeLatest, contractId, count);
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<DealDetailAnalyzeModel>);
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                string descMachineName;
                getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
                // A GET with the class's DefualtTimeOut; the reply travels through the same
                // Tag-based callback as the POST calls.
                return HttpUtility.GetAsync(callback, getUrl, DefualtTimeOut, dataInfo, descMachineName);
            }
            catch (Exception ex)
            {

                // Failures are logged here and fall through to the single false return below.
                Logger.WriteLineError(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// 资金博弈分析详情
        /// </summary>
        /// <param name="contractId"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="action"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static bool GetDealDetailAnalyzeData(int contractId, string startTime, string endTime, Action<DealDetailAnalyzeModel> action, int page = 1, int pageSize = 1000)
        {
            try
            {
                // startTime and endTime are inserted exactly as the caller formatted them; page
                // starts at 1 by default and pageSize defaults to 1000.
                string getUrl = string.Format("{0}&contractID={1}&startTime={2}&endTime={3}&page={4}&pageSize={5}", ApiUrls.Url_DealDetailAnalyze, contractId, startTime, endTime, page, pageSize);
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<DealDetailAnalyzeModel>);
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                string descMachineName;
                getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
                return HttpUtility.GetAsync(callback, getUrl, DefualtTimeOut, dataInfo, descMachineName);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            return false;
        }
        #endregion


        /// <summary>
        /// 获取委托流水(异步)
        /// </summary>
        /// <param name="contractID">合约ID</param>
        /// <param name="count">需要倒数多少个时间段内的数据</param>
        /// <param name="action">回调函数</param>
        /// <returns></returns>
        public static bool GetTransactionDetailList(int contractID, int count, Action<TransactionDetailList> action)
        {
            // This method has no try block, so an exception while building or starting the request
            // reaches the caller instead of becoming false.
            string getUrl = string.Format("{0}&contractID={1}&count={2}", ApiUrls.Url_TransactionDetail, contractID, count);
            // ContractAsyncResultData carries the contract id alongside the action because this
            // request's callback writes that id onto the parsed list.
            ContractAsyncResultData dataInfo = new ContractAsyncResultData
            {
                Tag = action,
                ContractId = contractID
            };
            string descMachineName;
            getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
            // The named arguments leave the timeout at HttpUtility's own default, unlike the calls
            // that pass DefualtTimeOut.
            return HttpUtility.GetAsync(OnGetTransactionDetailListCallBack, getUrl, dataInfo: dataInfo, descMachineName: descMachineName);
        }

        /// <summary>
        /// 获取委托流水回调
        /// </summary>
        /// <param name="ar"></param>
        private static void OnGetTransactionDetailListCallBack(IAsyncResult ar)
        {
            // The reply is parsed before the state is checked, so parsing happens even when no
            // action will receive the result.
            TransactionDetailList onData = Parse<TransactionDetailList>(ar);
            object state = ar.AsyncState;
            // If the state is not a ContractAsyncResultData, the reply is dropped and no action
            // runs.
            ContractAsyncResultData data = state as ContractAsyncResultData;
            if (null != data)
            {
                // A reply that could not be parsed reaches the callback as null.
                if (null != onData)
                {
                    // Stamps the requesting id on the list: a request for contract 42 yields a
                    // list whose ContractID is 42, whatever the payload carried.
                    onData.ContractID = data.ContractId;
                }
                // A Tag that is not an Action<TransactionDetailList> is ignored without any log
                // entry.
                Action<TransactionDetailList> action = data.Tag as Action<TransactionDetailList>;
                if (null != action)
                {
                    // BeginInvoke queues the action on the thread pool and returns at once, so
                    // this callback does not wait for the consumer; no EndInvoke follows.
                    action.BeginInvoke(onData, null, null);
                }
            }
        }
        
        /// <summary>
        /// 持仓统计
        /// </summary>
        /// <param name="contractID">合约ID</param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetTransactionPostion(int contractID, Action<TransactionPosition> action)
        {
            // Plain concatenation; contractID is the only value added to the route.
            string getUrl = ApiUrls.Url_TransactionPostion + "&contractID=" + contractID;
            AsyncCallback callback = new AsyncCallback(OnDataBackBase<TransactionPosition>);
            AsyncResultData dataInfo = new AsyncResultData
            {
                Tag = action
            };
            string descMachineName;
            getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
            return HttpUtility.GetAsync(callback, getUrl, dataInfo: dataInfo, descMachineName: descMachineName);
        }
        #region 分时统计

        /// <summary>
        /// 分时数据统计(异步)
        /// </summary>
        /// <param name="contractId">合约ID</param>
        /// <param name="action">回调</param>
        /// <returns></returns>
        public static bool GetTransactionFenBi(int contractId, Action<FenBiDataModel> action)
        {
            // The key is spelled contractid in lower case here, while several other routes use
            // contractID.
            string getUrl = ApiUrls.Url_TranscationFenBi + "&contractid=" + contractId;
            AsyncCallback callback = new AsyncCallback(OnDataBackBase<FenBiDataModel>);
            AsyncResultData dataInfo = new AsyncResultData()
            {
                Tag = action
            };
            string descMachineName;
            getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
            return HttpUtility.GetAsync(callback, getUrl, dataInfo: dataInfo, descMachineName: descMachineName);
        }
        
        #endregion

        #region 分价分析

        /// <summary>
        /// 分价表
        /// </summary>
        /// <param name="contractId"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetTransactionFenJia(int contractId, Action<LstTupleDataModel> action)
        {
            // The tuple-shaped reply goes to OnTupleDataBackWithEncryption, and DataEnum travels
            // in the state to mark it as price-table data.
            string getUrl = string.Format("{0}&contractid={1}", ApiUrls.Url_TranscationFenJia, contractId);
            AsyncCallback callback = new AsyncCallback(OnTupleDataBackWithEncryption<LstTupleDataModel>);
            LstTupleAsyncResultData dataInfo = new LstTupleAsyncResultData
            {
                Tag = action,
                DataEnum = LstTupleDataModelEnum.TransactionFenJiaData
            };
            string descMachineName;
            getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
            return HttpUtility.GetAsync(callback, getUrl, DefualtTimeOut, dataInfo, descMachineName);
        }
        /// <summary>
        /// 分仓统计
        /// </summary>
        /// <param name="contractId"></param>
        /// <param name="tupleParam"></param>
        /// <param name="action"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static bool GetTransactionCount(int contractId, Tuple<string, string, bool, int, int, int> tupleParam, Action<LstTupleDataModel> action, int pageIndex = 1, int pageSize = 1000)
        {
            // A null tuple is rejected with false; there is no try block, so later exceptions
            // reach the caller.
            if (tupleParam == null)
            {
                Logger.WriteLineError("GetTransactionCount():tupleParm is null");
                return false;
            }

            string getUrl;
            // Item3 picks the key for Item4: true sends it as currHandLimit, false as addPosLimit,
            // and every other key stays the same. Item1 and Item2 are the start and end times,
            // Item5 is bsTypeLimit and Item6 is kaiPingTypeLimit. For example, Item3 false with
            // Item4 equal to 10 puts '&addPosLimit=10' in the query.
            if (tupleParam.Item3)
                getUrl = string.Format("{0}&contractID={1}&startTime={2}&endTime={3}&currHandLimit={4}&bsTypeLimit={5}&kaiPingTypeLimit={6}&page={7}&pageSize={8}",ApiUrls.Url_TranscationCount, contractId,tupleParam.Item1,tupleParam.Item2,tupleParam.Item4,tupleParam.Item5,tupleParam.Item6,pageIndex,pageSize);
            else
                getUrl = string.Format("{0}&contractID={1}&startTime={2}&endTime={3}&addPosLimit={4}&bsTypeLimit={5}&kaiPingTypeLimit={6}&page={7}&pageSize={8}", ApiUrls.Url_TranscationCount, contractId, tupleParam.Item1, tupleParam.Item2, tupleParam.Item4, tupleParam.Item5, tupleParam.Item6, pageIndex, pageSize);

            AsyncCallback callback = new AsyncCallback(OnTupleDataBackWithEncryption<LstTupleDataModel>);
            LstTupleAsyncResultData dataInfo = new LstTupleAsyncResultData
            {
                Tag = action,
                DataEnum = LstTupleDataModelEnum.TransactionCountData
            };
            string descMachineName;
            getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
            return HttpUtility.GetAsync(callback, getUrl, DefualtTimeOut, dataInfo, descMachineName);
        }

        /// <summary>
        /// 分仓统计详情
        /// </summary>
        /// <param name="contractId"></param>
        /// <param name="action"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public static bool GetTransactionCountLatest(int contractId, Action<LstTupleDataModel> action, int page = 1000)
        {
            // The page argument, which defaults to 1000, is sent under the key count, not as a
            // page number.
            string getUrl = string.Format("{0}&contractID={1}&count={2}", ApiUrls.Url_TranscationCountLatest, contractId, page);
            AsyncCallback callback = new AsyncCallback(OnTupleDataBackWithEncryption<LstTupleDataModel>);
            LstTupleAsyncResultData dataInfo = new LstTupleAsyncResultData
            {
                Tag = action,
                DataEnum = LstTupleDataModelEnum.TransactionCountData
            };
            string descMachineName;
            getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
            return HttpUtility.GetAsync(callback, getUrl, DefualtTimeOut, dataInfo, descMachineName);
        }
        #endregion


        #endregion

        #region 品种相关
        /// <summary>
        /// 获取交易所t品种信息
        /// </summary>
        /// <param name="exchange"></param>
        /// <returns></returns>
        public static VarietyList GetVarietyInfos(int exchange)
        {
            try
            {
                // Without an exchange filter the route is used bare; any other exchange adds
                // '&type=' with its number, so exchange 3 gives '&type=3'.
                string getUrl = ApiUrls.Url_VarietyType;
                if (exchange != (int)ExchangeTabs.All)
                {
                    getUrl += "&type=" + exchange;
                }
                // This call blocks the calling thread, skips GetRequestIpUrl, and passes HttpGet a
                // timeout argument of 15000.
                string result = ElviLor.DataManager.Common.HttpUtility.HttpGet(getUrl, "", 15000);
                
                // Parses the returned text directly; the caller must be ready for null whenever
                // parsing or the request fails.
                return Parse<VarietyList>( result);
            }
            catch (Exception ex)
            {

                // Failures are logged at info level, and null is returned instead of throwing.
                Logger.WriteLineInfo(ex.ToString());
                return null;
            }
        }
        #region 合约相关
        #region 指数全球 
        /// <summary>
        /// 获取股指期货列表(异步)
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetIndexFutures(Action<ContractInfoList> action)
        {
            try
            {
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<ContractInfoList>);
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                // The dictionary is left empty, so the POST carries no values and the route alone
                // selects the data.
                Dictionary<string, string> args = new Dictionary<string, string>(); 
                string descMachineName;
                string getUrl = GetRequestIpUrl(ApiUrls.Url_IndexFutures, ApiUrls.HqSiteBody, out descMachineName);
                return HttpUtility.PostAsync(callback, getUrl, args, dataInfo, null, descMachineName);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }
        #endregion

        #region 全球贵金属外汇

        /// <summary>
        /// 获取全球贵金属外汇列表(异步)
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetForeignFutures(Action<ContractInfoList> action)
        {
            try
            {
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<ContractInfoList>);
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                //type参数固定传13
                string getUrl = ApiUrls.Url_ForeignFutures + "&type=" + 13;
                // The type value is appended before resolution, so GetRequestIpUrl receives the
                // full query.
                string descMachineName;
                getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
                return HttpUtility.GetAsync(callback, getUrl, dataInfo: dataInfo, descMachineName: descMachineName);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 根据交易所名称，行业获取合约信息
        /// </summary>
        /// <param name="exchange">交易所</param>
        /// <param name="industry">行业</param>
        /// <param name="action">回调函数，MarketResult返回State类型为onData</param>
        public static bool GetPriceofContract(int exchange, int industry, Action<ContractInfoList> action, int? varietyID)
        {
            try
            {
                string updateUrl = "";
                // Each filter starts with '&' because it is appended after the route's own query.
                if (exchange != (int)ExchangeTabs.All)
                {
                    updateUrl = "&type=" + exchange;
                }
                // A concrete industry wins over varietyID. varietyID is used only when industry is
                // All, so exchange 3, industry All and varietyID 7 give '&type=3&varietyID=7'.
                if (industry != (int)IndustryCategory.All)
                {
                    updateUrl += "&varietyID=" + industry;
                }
                else if (varietyID.HasValue)
                {
                    updateUrl += "&varietyID=" + varietyID.Value;
                }
                string getUrl = ApiUrls.Url_ContractDataPrice + updateUrl;
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<ContractInfoList>);
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                string descMachineName;
                getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
                return HttpUtility.GetAsync(callback, getUrl, DefualtTimeOut, dataInfo, descMachineName);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Fetches main contracts ordered by sortId, which is sent as orderType exactly as given,
        /// without any checking.
        /// </summary>
        public static bool GetMainContractBySortId(string sortId,Action<SortMainContractModel> action)
        {
            try
            {

                string getUrl = ApiUrls.Url_MainContractBySortId + "&orderType=" + sortId;
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<SortMainContractModel>);
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                string descMachineName;
                getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
                return HttpUtility.GetAsync(callback, getUrl, DefualtTimeOut, dataInfo, descMachineName);
            }
            catch (Exception ex)
            {

                Logger.WriteLineInfo(ex.ToString());
                return false;

            }
        }
        #endregion

        /// <summary>
        /// 品种报价; 获取多品种报价数据(同步+加密帵)
        /// </summary>
        /// <param name="exchange">交易所</param>
        /// <param name="industry">品种类型</param>
        /// <returns></returns>
        public static ContractInfoList GetPriceofContract(ExchangeTabs exchange, IndustryCategory industry, int? varietyID)
        {
            try
            {
                // Builds body text for the POST rather than a query string: the exchange gives
                // 'type=N' without a leading '&', and a variety filter adds '&varietyID=N'.
                string parm = string.Empty;
                if (exchange != ExchangeTabs.All)
                {
                    parm = "type=" + (int)exchange;
                }
                // The same precedence as the async overload applies: with an exchange value of 2,
                // industry All and varietyID 7, the body is 'type=2&varietyID=7'.
                if (industry != IndustryCategory.All)
                {
                    parm += "&varietyID=" + (int)industry;
                }
                else if (varietyID.HasValue)
                {
                    parm += "&varietyID=" + varietyID.Value;
                }
                string descMachineName;
                // The bare route is resolved here, and the filters go in the body instead of the
                // URL as in the async overload.
                string getUrl = GetRequestIpUrl(ApiUrls.Url_ContractDataPrice, ApiUrls.HqSiteBody, out descMachineName);
                // A blocking POST; the text it returns is handed straight to Parse.
                var result =
                    HttpUtility.PostData(getUrl, parm, null,
                        descMachineName, true
                        );
                return Parse<ContractInfoList>(result);
            }
            catch (Exception ex)
            {
                // Any failure is logged and turned into null, so callers must check the result.
                Logger.WriteLineInfo(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取指数成分股(异步)
        /// </summary>
        /// <param name="contractId">指数合约ID</param>
        /// <param name="action">回调</param>
        /// <returns></returns>
        public static bool GetIndexComponent(int contractId, Action<IndexComponentModel> action)
        {
            try
            {
                // The index contract id is the only parameter, added under the lower-case key
                // contractid.
                string getUrl = ApiUrls.Url_IndexComponent + "&contractid=" + contractId;
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<IndexComponentModel>);
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                string descMachineName;
                getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
                return HttpUtility.GetAsync(callback, getUrl, dataInfo: dataInfo, descMachineName: descMachineName);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }
        #endregion

        #region 资讯相关
        /// <summary>
        /// 获取资讯列表(异步)
        /// </summary>
        /// <param name="action"></param>
        /// <param name="contractId">为0表示平台推荐资讯，非0表示个股独家推荐</param>
        /// <param name="page">页下标从1开始</param>
        /// <param name="pageSize">默认返回20条资讯</param>
        /// <returns></returns>
        public static bool GetNewsList(Action<NewsListModel> action, int contractId, int page = 1, int pageSize = 20)
        {
            try
            {
                // pageSize is sent under the key size. A contractId of 0 asks for platform news
                // rather than news for one contract.
                string getUrl = string.Format("{0}&contractId={1}&page={2}&size={3}", ApiUrls.Url_NewsList, contractId, page, pageSize);
                // The lambda lets the callback also receive HttpApiType.News, which the other
                // calls here do not pass; the rest of the flow is unchanged.
                var callback = new AsyncCallback(ar => OnDataBackBase<NewsListModel>(ar, HttpApiType.News));
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                string descMachineName;
                getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
                return HttpUtility.GetAsync(callback, getUrl, DefualtTimeOut, dataInfo, descMachineName);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取财经日历(异步)：一天的事件
        /// </summary>
        public static bool GetFutureCalendarList(Action<FutureCalendarModel> action, DateTime date)
        {
            // The date is formatted with dashes, year-month-day, unlike the eight-digit form used
            // for trading days above.
            return GetFutureCalendar(action, ApiUrls.GetFutureCalendarList + "&date=" + date.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// 获取财经日历一项的详情(异步)
        /// </summary>
        public static bool GetFutureCalendarDetail(Action<FutureCalendarModel> action, string id)
        {
            // The id is concatenated as given, so a null id adds '&id=' with nothing after it.
            return GetFutureCalendar(action, ApiUrls.GetFutureCalendarDetail + "&id=" + id);
        }

        /// <summary>
        /// A shared helper for both calendar calls: each caller builds the full route with its
        /// query, and this method only resolves it and starts the GET.
        /// </summary>
        private static bool GetFutureCalendar(Action<FutureCalendarModel> action, string getUrl)
        {
            try
            {
                AsyncCallback callback = new AsyncCallback(OnDataBackBase<FutureCalendarModel>);
                AsyncResultData dataInfo = new AsyncResultData
                {
                    Tag = action
                };
                string descMachineName;
                getUrl = GetRequestIpUrl(getUrl, ApiUrls.HqSiteBody, out descMachineName);
                return HttpUtility.GetAsync(callback, getUrl, DefualtTimeOut, dataInfo, descMachineName);
            }
            catch (Exception ex)
            {
                // Errors here are logged at error level, unlike the contract-list methods, which
                // log at info level.
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }
        #endregion
    }
}
