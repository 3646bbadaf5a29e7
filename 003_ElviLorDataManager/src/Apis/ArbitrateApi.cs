/*
 * Issues asynchronous HTTP GET requests for arbitrage, Qixian, Kuapinzhong, Xianhuo, net-position
 * (Pos) and PosBill data, and delivers each parsed response later through the caller's Action.
 * Every method follows the same sequence: it builds a query from an ApiUrls constant and its
 * arguments, then passes that through GetRequestIpUrl with ApiUrls.HqSiteBody to get the final URL
 * and a siteBody value. It stores the caller's Action in a fresh result-state object's Tag and
 * hands callback, URL, DefualtTimeOut, state and siteBody to HttpUtility.GetAsync. The callback is
 * one of three ApiBase handlers: OnDataBackBase for typed models, and OnTupleDataBack or
 * OnTupleDataBackWithEncryption for tuple models, whose DataEnum selects the parse. Exceptions
 * raised while building or sending are logged and turned into a false return.
 */
using System;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.PosRanking;
using ElviLor.Infrastructure.Models.WebResposeModels.PosBill;
using ElviLor.Core;

namespace ElviLor.DataManager.Apis
{
    /// <summary>
    /// Static request wrappers over ApiBase. Each method returns GetAsync's result, or false after
    /// logging an exception, and holds no state between calls beyond the result object it creates.
    /// </summary>
    public class ArbitrateApi : ApiBase
    {
        /// <summary>
        /// 获取套利表格数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="typeValue"></param>
        /// <returns>
        /// 	<c>true</c> 如果成功发送请求. <c>false</c>如果未成功发送请求.
        /// </returns>
        public static bool GetArbitrageLable(Action<LstTupleDataModel> action, string typeValue = "103")
        {
            // GetRequestIpUrl runs after the full query is built because it takes and returns the
            // complete URL, and its siteBody output must go with that same request. typeValue
            // defaults to "103", giving "{GetArbitrageLabel}&type=103".
            try
            {
                // Parameters are appended with a leading '&', which forms a valid query only when
                // the base URL already has a query part. Values are inserted verbatim by
                // string.Format, and a null typeValue becomes an empty "&type=".
                var url = string.Format("{0}&type={1}", ApiUrls.GetArbitrageLabel, typeValue);
                // The Encryption variant of the tuple handler is used here and by the three
                // statistics methods. The PosBill grid and detail methods use plain
                // OnTupleDataBack instead.
                var callback = new AsyncCallback(OnTupleDataBackWithEncryption<LstTupleDataModel>);
                LstTupleAsyncResultData resultData = new LstTupleAsyncResultData();
                // Tag is what carries the caller's Action along with the request to the callback.
                // The Action's type argument must match the callback's type argument,
                // LstTupleDataModel here, or the two cannot be paired.
                resultData.Tag = action;
                resultData.DataEnum = LstTupleDataModelEnum.ArbitrageCommand;//返回数据时设置好返回数据以什么方式解析
                string siteBody;
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                // Any exception from formatting, URL resolution or starting the request ends here.
                // The method then returns false and does not invoke the Action itself.
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取期现表单数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="typeValue"></param>
        /// <returns></returns>
        public static bool GetQixianData(Action<QixianDataModel> action, string typeValue = "4")
        {
            // The response is parsed by OnDataBackBase straight into QixianDataModel, so a plain
            // AsyncResultData without DataEnum is used. typeValue defaults to "4". GetXianhuoData
            // calls this same endpoint with a fixed type of 102.
            try
            {
                string siteBody;
              var url= string.Format("{0}&type={1}", ApiUrls.GetQixianData, typeValue);
              url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                var callback = new AsyncCallback(OnDataBackBase<QixianDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData, siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
         
        }

        /// <summary>
        /// 获取期现图形数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="typeValue"></param>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public static bool GetQixianChart(Action<ArbitrateChartDataModel> action, string typeValue,int contractId)
        {
            try
            {
                string siteBody;
                // Both arguments are required. For example, type "1" and contractId 2001 give
                // "{GetQixianChart}&type=1&contractid=2001", where the key is written in lower
                // case. The statistics methods send "contractId" instead.
                var url = string.Format("{0}&type={1}&contractid={2}", ApiUrls.GetQixianChart, typeValue, contractId);
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                var callback = new AsyncCallback(OnDataBackBase<ArbitrateChartDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }

        }

       
        /// <summary>
        /// 获取期现统计面板数据
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetQixianStatistics(Action<LstTupleDataModel> action, int contractId)
        {
            // Builds "{GetQixianStatistics}&contractId=2001" for contractId 2001. The response
            // goes to the encrypted tuple handler.
            try
            {
                string siteBody;
                var url = string.Format("{0}&contractId={1}", ApiUrls.GetQixianStatistics, contractId);
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                var callback = new AsyncCallback(OnTupleDataBackWithEncryption<LstTupleDataModel>);
                LstTupleAsyncResultData resultData = new LstTupleAsyncResultData();
                resultData.Tag = action;
                // GetKuapinzhongStatistics and GetXianhuoStatistics set this same
                // ArbitrageStatistics value, so the three statistics panels share one parse and
                // differ only in endpoint.
                resultData.DataEnum = LstTupleDataModelEnum.ArbitrageStatistics;//返回数据时设置好返回数据以什么方式解析
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取跨品种表单数据
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetKuapinzhongData(Action<KuapinzhongDataModel> action)
        {
            try
            {
                // This endpoint takes no arguments, so the ApiUrls constant goes to
                // GetRequestIpUrl unchanged.
                var url = ApiUrls.GetKuapinzhongData;
                string siteBody;
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                var callback = new AsyncCallback(OnDataBackBase<KuapinzhongDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData, siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取跨品种图表数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="typeValue"></param>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public static bool GetKuapinzhongChart(Action<KuapinzhongChartDataModel> action, string typeValue, int contractId)
        {
            // Same pattern as GetQixianChart, with type then lower-case contractid. For example,
            // type "1" and 2001 give "{GetKuapinzhongChart}&type=1&contractid=2001", and the
            // response is parsed into KuapinzhongChartDataModel.
            try
            {
                string siteBody;
                var url = string.Format("{0}&type={1}&contractid={2}", ApiUrls.GetKuapinzhongChart, typeValue, contractId);
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                var callback = new AsyncCallback(OnDataBackBase<KuapinzhongChartDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// 获取跨品种统计面板数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public static bool GetKuapinzhongStatistics(Action<LstTupleDataModel> action, int contractId)
        {
            // Same pattern as GetQixianStatistics, with the camel-case "contractId" key and the
            // encrypted tuple handler, but against the Kuapinzhong statistics endpoint.
            try
            {
                string siteBody;
                var url = string.Format("{0}&contractId={1}", ApiUrls.GetKuapinzhongStatistics, contractId);
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                var callback = new AsyncCallback(OnTupleDataBackWithEncryption<LstTupleDataModel>);
                LstTupleAsyncResultData resultData = new LstTupleAsyncResultData();
                resultData.Tag = action;
                resultData.DataEnum = LstTupleDataModelEnum.ArbitrageStatistics;//返回数据时设置好返回数据以什么方式解析
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取现货表单数据
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetXianhuoData(Action<XianhuoDataModel> action)
        {
            try
            {
                string siteBody;
                // Reuses the GetQixianData endpoint with the type fixed at 102 rather than passed
                // in. Only the target model, XianhuoDataModel, distinguishes this call from
                // GetQixianData.
                var url = string.Format("{0}&type=102", ApiUrls.GetQixianData);
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                var callback = new AsyncCallback(OnDataBackBase<XianhuoDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData, siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// 获取现货统计面板数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public static bool GetXianhuoStatistics(Action<LstTupleDataModel> action, int contractId)
        {
            // Same pattern as the other statistics methods: the "contractId" query key, the
            // encrypted tuple handler and ArbitrateStatistics parsing, here against the Xianhuo
            // endpoint.
            try
            {
                string siteBody;
                var url = string.Format("{0}&contractId={1}", ApiUrls.GetXianhuoStatistics, contractId);
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                var callback = new AsyncCallback(OnTupleDataBackWithEncryption<LstTupleDataModel>);
                LstTupleAsyncResultData resultData = new LstTupleAsyncResultData();
                resultData.Tag = action;
                resultData.DataEnum = LstTupleDataModelEnum.ArbitrageStatistics;//返回数据时设置好返回数据以什么方式解析
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData, siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

      
        /// <summary>
        /// 获取现货图形数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="typeValue"></param>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public static bool GetXianhuoChart(Action<XianhuoChartDataModel> action, string typeValue, int contractId)
        {
            try
            {
                string siteBody;
                // The query order here is contractId then type, the reverse of the other chart
                // methods. For example, 2001 and "1" give
                // "{GetXianhuoChart}&contractId=2001&type=1".
                var url = string.Format("{0}&contractId={1}&type={2}", ApiUrls.GetXianhuoChart, contractId,typeValue);
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                var callback = new AsyncCallback(OnDataBackBase<XianhuoChartDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取净持仓表单数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="tradingDay"></param>
        /// <returns></returns>
        public static bool GetPosExchangeData(Action<PosExchangeDataModel> action,string tradingDay)
        {
            try
            {
                string siteBody;
                // tradingDay is sent exactly as passed, and null yields an empty "&tradingDay=".
                // The response is parsed into PosExchangeDataModel.
                var url = string.Format("{0}&tradingDay={1}", ApiUrls.GetPosRankingVarietyDataUrl, tradingDay);
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                var callback = new AsyncCallback(OnDataBackBase<PosExchangeDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取净持仓chart
        /// </summary>
        /// <param name="action"></param>
        /// <param name="top"></param>
        /// <param name="varietyId"></param>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static bool GetPosChartData(Action<PosRankChartDataModel> action, string top, int varietyId,string symbol="")
        {
            try
            {
                string siteBody;
                string url;
                // A null or empty symbol drops the symbol parameter entirely rather than sending
                // it blank. For example, top "10", vid 5 and symbol "" give
                // "{GetPosChartDataUrl}&top=10&vid=5", while symbol "ab" gives
                // "&top=10&symbol=ab&vid=5".
                if (!string.IsNullOrEmpty(symbol))
                {
                    url = string.Format("{0}&top={1}&symbol={2}&vid={3}", ApiUrls.GetPosChartDataUrl, top, symbol,varietyId);
                }
                else
                {
                    url = string.Format("{0}&top={1}&vid={2}", ApiUrls.GetPosChartDataUrl, top,varietyId);
                }
                // URL resolution happens after the branch so that both query shapes go through the
                // same GetRequestIpUrl call.
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);

                var callback = new AsyncCallback(OnDataBackBase<PosRankChartDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取净持仓数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="tradingDay"></param>
        /// <param name="varietyId"></param>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static bool GetPosRankDataModel(Action<PosRankDataModel> action, string tradingDay, int varietyId,string symbol="")
        {
            try
            {
                string siteBody;
                string url;
                // Same branching as GetPosChartData, with tradingDay in place of top. For example,
                // "20200101", vid 5 and no symbol give
                // "{GetPosRankDataUrl}&tradingDay=20200101&vid=5".
                if (!string.IsNullOrEmpty(symbol))
                {
                    url = string.Format("{0}&tradingDay={1}&symbol={2}&vid={3}", ApiUrls.GetPosRankDataUrl, tradingDay, symbol,varietyId);
                }
                else
                {
                    url = string.Format("{0}&tradingDay={1}&vid={2}", ApiUrls.GetPosRankDataUrl, tradingDay,varietyId);
                }
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);

                var callback = new AsyncCallback(OnDataBackBase<PosRankDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取最新交易日
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetLatestTradingDay(Action<TupleDataModel> action)
        {
            try
            {
                // Uses the unencrypted single-tuple handler with TupleAsyncResultData, not the
                // list variant. The TradingDay enum value picks its parse.
                var callback = new AsyncCallback(OnTupleDataBack<TupleDataModel>);
                TupleAsyncResultData resultData = new TupleAsyncResultData();
                resultData.Tag = action;
                resultData.DataEnum = TupleDataModelEnum.TradingDay;//返回数据时设置好返回数据以什么方式解析
                // The empty initial value is always overwritten, because GetRequestIpUrl assigns
                // siteBody through its out parameter.
                string siteBody = "";
                var baseurl = GetRequestIpUrl(ApiUrls.GetLatestTradingDayUrl, ApiUrls.HqSiteBody, out siteBody);
                return Common.HttpUtility.GetAsync(callback, baseurl, DefualtTimeOut, resultData, siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取大宗商品表格数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="exchangeValue"></param>
        /// <returns></returns>
        public static bool GetPosBillGridData(Action<LstTupleDataModel> action, string exchangeValue)
        {
            try
            {
                // exchangeValue is sent under the key "type". The response is parsed as a tuple
                // list by plain OnTupleDataBack, without the Encryption variant.
                var url = string.Format("{0}&type={1}", ApiUrls.GetPosBillListUrl, exchangeValue);
                var callback = new AsyncCallback(OnTupleDataBack<LstTupleDataModel>);
                LstTupleAsyncResultData resultData = new LstTupleAsyncResultData();
                resultData.Tag = action;
                // PosBillLeftGridData here and PosBillRightGridData in GetPosBillDetailData are
                // what let the one tuple handler parse the two grids differently.
                resultData.DataEnum = LstTupleDataModelEnum.PosBillLeftGridData;//返回数据时设置好返回数据以什么方式解析
                string siteBody;
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取大宗商品图表数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="varietyId"></param>
        /// <returns></returns>
        public static bool GetPosBillChartData(Action<PosBillChartDataModel> action, string varietyId)
        {
            try
            {
                string siteBody;
                // varietyId is a string here and is inserted as "vid", e.g.
                // "{GetPosBillChartDataUrl}&vid=5" for "5". The response is parsed into
                // PosBillChartDataModel.
                string url = string.Format("{0}&vid={1}", ApiUrls.GetPosBillChartDataUrl, varietyId);
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);

                var callback = new AsyncCallback(OnDataBackBase<PosBillChartDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData, siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取单个大宗商品统计面板数据
        /// </summary>
        /// <param name="action"></param>
        /// <param name="varietyId"></param>
        /// <param name="tradingDay"></param>
        /// <returns></returns>
        public static bool GetPosBillDetailData(Action<LstTupleDataModel> action, string varietyId,string tradingDay)
        {
            try
            {
                // Both vid and tradingDay are inserted verbatim. The response is a tuple list
                // parsed by plain OnTupleDataBack under PosBillRightGridData.
                var url = string.Format("{0}&vid={1}&tradingDay={2}", ApiUrls.GetPosBillDetailUrl, varietyId,tradingDay);
                var callback = new AsyncCallback(OnTupleDataBack<LstTupleDataModel>);
                LstTupleAsyncResultData resultData = new LstTupleAsyncResultData();
                resultData.Tag = action;
                resultData.DataEnum = LstTupleDataModelEnum.PosBillRightGridData;//返回数据时设置好返回数据以什么方式解析
                string siteBody;
                url = GetRequestIpUrl(url, ApiUrls.HqSiteBody, out siteBody);
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData,siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取套利板块数据
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetSynPlateData(Action<SynthesisDataModel> action)
        {
            try
            {
                // The endpoint takes no parameters. The response is parsed by OnDataBackBase into
                // SynthesisDataModel.
                var callback = new AsyncCallback(OnDataBackBase<SynthesisDataModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                string siteBody;
                var url = GetRequestIpUrl(ApiUrls.GetSynDataListUrl, ApiUrls.HqSiteBody, out siteBody);
                return Common.HttpUtility.GetAsync(callback, url, DefualtTimeOut, resultData, siteBody);
            }
            catch (Exception ex)
            {
                // As in every other method here, a failure is logged and reported only through the
                // false return.
                Logger.WriteLineInfo(ex.ToString());                
                return false;
            }
        }
    }
}
