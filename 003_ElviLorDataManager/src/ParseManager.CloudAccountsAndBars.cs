/*
 * Turns JSON responses from HTTP calls into model objects: deal-detail rows, cloud accounts (one
 * or many), bare error results, contract quote lists, a sorted main-contract list, futures K-line
 * bars and real-time minute bars. Every method first copies an error number and message from the
 * response, but the key names and the test differ: "code"/"info" in some and
 * "error_no"/"error_info" in others; most stop at a non-zero code, one stops only below zero, and
 * the two bar parsers never stop. Most methods catch and log exceptions: some return the partly
 * filled model, the two contract-list parsers return null, and the bar parsers let top-level
 * failures reach the caller. The bar parsers store prices as integers and divide them by ten to
 * the power of a "place" field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Infrastructure.Models.WebResposeModels.Transaction;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Core;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.DataManager.Common;
using System.Web;
using System.Globalization;

namespace ElviLor.DataManager
{
    public static partial class ParseManager<T,TResult>
    {
        #region 解析策略交易请求后台数据模块
        /// <summary>
        /// 行情解析请求后台数据
        /// </summary>
        /// <param name="respJson"></param>
        /// <returns></returns>
        public static DealDetailAnalyzeModel ParseDealDetailAnalyzeModel(IHttpResultInfo respJson)
        {
            // The response is read before the try block, so a null respJson throws to the caller
            // instead of being logged.
            JsonString jsonString = respJson.JsonResponse;
            DealDetailAnalyzeModel result = new DealDetailAnalyzeModel();
            try
            {
                // The -1 default means a missing "code" counts as a failure; only exactly 0 goes
                // on to parse data, and the default error text stays in ErrorInfo even on success.
                result.ErrorNo = jsonString.TryGetValue("code", -1);
                result.ErrorInfo = jsonString.TryGetValue("info", "转换行情明细分析失败");
                if (result.ErrorNo != 0)
                    return result;
                // End time is read only under the same "start" check, so a response with "end" but
                // no "start" leaves both times unset.
                if (jsonString.ContainsKey("start"))
                {
                    //如果有开始时间
                    result.StartTime = jsonString.TryGetValue("start","000000");
                    result.EndTime = jsonString.TryGetValue("end", "000000");
                }
                // Only the integer 1 gives true; 0, 2 or a missing key all give false.
                result.HaMore = jsonString.TryGetValue("hasMore", 0) == 1;
                result.Data = new List<DealDetailAnalyze>();
                // Each array element becomes one row in server order, with every field kept as the
                // raw string and an empty string for missing keys.
                JsonString[] dataJsonArr = jsonString.GetArray("data");//迭代行情数据
                foreach (JsonString item in dataJsonArr)
                {
                    DealDetailAnalyze dealDetail = new DealDetailAnalyze();
                    dealDetail.Time = item.TryGetValue("t", "");
                    dealDetail.LastPrice = item.TryGetValue("n", "");
                    dealDetail.Buy1 = item.TryGetValue("b", "");
                    dealDetail.Sell1 = item.TryGetValue("a", "");
                    dealDetail.Position = item.TryGetValue("o", "");
                    dealDetail.UpDownRate = item.TryGetValue("udr", "");
                    dealDetail.UpDown = item.TryGetValue("u", "");
                    dealDetail.Volume = item.TryGetValue("v", "");
                    result.Data.Add(dealDetail);
                }
            }
            catch (Exception ex)
            {
                // Returns whatever was built before the failure, so ErrorNo can be 0 while Data
                // holds only some rows.
                Logger.WriteLineError("ParseDealDetailAnalyzeModel():" + ex);
            }
            return result;
        }





        /// <summary>
        /// 行情解析请求后台数据,返回CloudAccountsModel
        /// </summary>
        /// <param name="respJson"></param>
        /// <returns></returns>
        public static CloudAccountsModel ParseCloudAccountsModel(IHttpResultInfo respJson)
        {
            JsonString jsonString = respJson.JsonResponse;
            CloudAccountsModel result = new CloudAccountsModel();
            try
            {
                // This endpoint uses error_no/error_info keys rather than code/info, with no
                // default error text.
                result.ErrorNo = jsonString.TryGetValue("error_no", -1);
                result.ErrorInfo = jsonString.TryGetValue("error_info", "");
                if (result.ErrorNo != 0)
                    return result;
                //迭代行情数据
                foreach (var item in jsonString.GetArray("data"))
                {
                    CloudAccount cloudAccount = new CloudAccount();
                    try
                    {
                        cloudAccount.AccountName = item.TryGetValue<string>("accountName", "");
                        cloudAccount.Total = item.TryGetValue<string>("total", "");
                        cloudAccount.Margin = item.TryGetValue<string>("margin", "");
                        cloudAccount.Available = item.TryGetValue<string>("available", "");
                        cloudAccount.RiskRate = item.TryGetValue<string>("riskRate", "");
                        cloudAccount.StopLosss = item.TryGetValue<string>("stopLosss", "");
                        cloudAccount.Profit = item.TryGetValue<string>("profit", "");
                        cloudAccount.ProfitRatio = item.TryGetValue<string>("profitRatio", "");
                        cloudAccount.FollowAccount = item.TryGetValue<string>("followAccount", "");
                        // Copies and AccountType are the only integer fields and fall back to 0
                        // when absent.
                        cloudAccount.Copies = item.TryGetValue<int>("copies", 0);
                        cloudAccount.AccountType = item.TryGetValue<int>("accountType", 0);
                        cloudAccount.StrategyId = item.TryGetValue<string>("strategyID", "");
                        // The add comes after every read in the inner try, so an element that
                        // throws partway is not added at all.
                        result.Data.Add(cloudAccount);
                    }
                    catch (Exception ex1)
                    {
                        Logger.WriteLineError("ParseCloudAccountsModel():" + ex1);
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ParseCloudAccountsModel():" + ex);
            }
            return result;
        }



        /// <summary>
        /// 行情解析请求后台数据,返回CloudAccountModel
        /// </summary>
        /// <param name="respJson"></param>
        /// <returns></returns>
        public static CloudAccountModel ParseCloudAccountModel(IHttpResultInfo respJson)
        {
            JsonString jsonString = respJson.JsonResponse;
            CloudAccountModel result = new CloudAccountModel();
            try
            {
                result.ErrorNo = jsonString.TryGetValue("error_no", -1);
                result.ErrorInfo = jsonString.TryGetValue("error_info", "");
                if (result.ErrorNo != 0)
                    return result;

                // Unlike the list parser, the account fields are read from the top level of the
                // response, not from a "data" node.
                result.Data.AccountName = jsonString.TryGetValue<string>("accountName", "");
                result.Data.Total = jsonString.TryGetValue<string>("total", "");
                result.Data.Margin = jsonString.TryGetValue<string>("margin", "");
                result.Data.Available = jsonString.TryGetValue<string>("available", "");
                result.Data.RiskRate = jsonString.TryGetValue<string>("riskRate", "");
                result.Data.StopLosss = jsonString.TryGetValue<string>("stopLosss", "");
                result.Data.Profit = jsonString.TryGetValue<string>("profit", "");
                result.Data.ProfitRatio = jsonString.TryGetValue<string>("profitRatio", "");
                result.Data.FollowAccount = jsonString.TryGetValue<string>("followAccount", "");
                result.Data.Copies = jsonString.TryGetValue<int>("copies", 0);
                result.Data.AccountType = jsonString.TryGetValue<int>("accountType", 0);
                result.Data.StrategyId = jsonString.TryGetValue<string>("strategyID", "");
            }
            catch (Exception ex1)
            {
                Logger.WriteLineError("ParseCloudAccountModel():" + ex1);
            }
            return result;
        }

        /// <summary>
        /// 通用接口请求解析
        /// </summary>
        /// <param name="respJson"></param>
        /// <returns></returns>
        public static WebResposeBaseModel ParseGeneralReq(string respJson)
        {
            WebResposeBaseModel result = new WebResposeBaseModel();
            try
            {
                // Building JsonString from the raw string inside the try means a parse failure is
                // logged and the model is returned with the values it was constructed with.
                JsonString jsonString = new JsonString(respJson);
                result.ErrorNo = jsonString.TryGetValue("error_no", -1);
                result.ErrorInfo = jsonString.TryGetValue("error_info", "");

            }
            catch (Exception ex1)
            {
                Logger.WriteLineError("ParseGeneralReq" + ex1);
            }
            return result;
        }


        /// <summary>
        /// 常规请求解析(指定Json节点)
        /// </summary>
        /// <param name="respJson"></param>
        /// <returns></returns>
        public static WebResposeBaseModel ParseGeneralReq2(IHttpResultInfo respJson)
        {
            WebResposeBaseModel result = new WebResposeBaseModel();
            try
            {
                JsonString jsonString = respJson.JsonResponse;
                // Same checks as ParseGeneralReq, but on a response that is already parsed.
                result.ErrorNo = jsonString.TryGetValue("error_no", -1);
                result.ErrorInfo = jsonString.TryGetValue("error_info", "");
            }
            catch (Exception ex1)
            {
                Logger.WriteLineError("ParseGeneralReq2" + ex1);
            }
            return result;
        }
        /// <summary>
        /// 解析合约行情信息-version:2016-05-12 08:52:16
        /// </summary>
        /// <param name="resultInfo"></param>
        /// <returns></returns>
        public static ContractInfoList ParsePriceOfContracts(IHttpResultInfo resultInfo)
        {
            try
            {
                ContractInfoList result = new ContractInfoList();
                result.ContractInfos = new List<ContractInfoModel>();
                JsonString jsonString = resultInfo.JsonResponse;
                List<ContractInfoModel> lstInfos = result.ContractInfos;
                // Only a negative code counts as failure here, so a positive code still parses the
                // list; ErrorNo and ErrorInfo are not set on the success path.
                if (jsonString.TryGetValue<int>("code", -1) < 0)
                {
                    result.ErrorNo = jsonString.TryGetValue("code", -1);
                    result.ErrorInfo = jsonString.TryGetValue("info", "");
                    return result;
                }
                // The exchange type is read with GetInt rather than TryGetValue and cast straight
                // to ExchangeTabs with no range check; each item copies it.
                result.ExchangeType = (ExchangeTabs)jsonString.GetInt("type");
                result.VarietyID = jsonString.TryGetValue<int>("varietyId", 0);
                // The top-level key is "varietyId" while each item reads "varietyID", so the two
                // lookups use different spellings.
                var jsonDatas = jsonString.GetArray("data");
                for (int i = 0; i < jsonDatas.Length; i++)
                {
                    var jsonInfo = jsonDatas[i];
                    ContractInfoModel item = new ContractInfoModel(BoardCategory.Future);
                    item.ExchangeTab = result.ExchangeType;
                    // Index is the 1-based position in server order; for example, the third
                    // element gets Index 3.
                    item.Index = i + 1;
                    item.ContractId = jsonInfo.TryGetValue<int>("contractID", -1);
                    item.Symbol = jsonInfo.TryGetValue<string>("symbol", string.Empty);
                    item.ContractName = jsonInfo.TryGetValue<string>("contractName", string.Empty);
                    item.OpenPrice = jsonInfo.TryGetValue<string>("openP", "");
                    item.UpDown = jsonInfo.TryGetValue<string>("upDown", "");
                    item.LastPrice = jsonInfo.TryGetValue<string>("nowV", "");
                    item.UpDownRate = jsonInfo.TryGetValue<string>("upDownRate", "");
                    item.HighPrice = jsonInfo.TryGetValue<string>("highP", "");
                    item.LowPrice = jsonInfo.TryGetValue<string>("lowP", "");
                    item.SettlementPrice = jsonInfo.TryGetValue<string>("settlementPrice", "");
                    // Quantity and previous-price fields are nullable and default to null, so a
                    // missing value stays distinct from zero.
                    item.Volume = jsonInfo.TryGetValue<int?>("curVolume", null);
                    item.BuyQuantity = jsonInfo.TryGetValue<int?>("bids", null);
                    item.SellQuantity = jsonInfo.TryGetValue<int?>("asks", null);
                    item.BuildUpPerDay = jsonInfo.TryGetValue<int?>("masukura", null);
                    item.BidPx1 = jsonInfo.TryGetValue<string>("bidPx", "");
                    item.AskPx1 = jsonInfo.TryGetValue<string>("askPx", "");
                    item.Position = jsonInfo.TryGetValue<string>("openInterest", "");
                    item.PreSettlementPrice = jsonInfo.TryGetValue<double?>("preSettlementPrice", null);
                    item.PreClosePrice = jsonInfo.TryGetValue<double?>("preClose", null);
                    item.FundFlow = jsonInfo.TryGetValue<string>("fundFlow", "--");
                    // Plus and minus signs are stripped, so "+12" and "-12" both give 12 shares; a
                    // non-numeric value makes Convert.ToInt32 throw, which ends the whole parse
                    // with null.
                    if (jsonInfo.Get("currHands") != null)
                        item.Shares = Convert.ToInt32(jsonInfo.Get("currHands").Replace("+", "").Replace("-", ""));
                    item.PrecipitationFunds = jsonInfo.TryGetValue<string>("precipitationFunds", "--");
                    item.MainContinueFlag = jsonInfo.TryGetValue<string>("contractFlag", "");
                    // A missing futureType defaults to 1 before the cast to ContractTypeEnum.
                    item.ContractType = (ContractTypeEnum)jsonInfo.TryGetValue<int>("futureType", 1);
                    item.IndustryCategoryId = jsonInfo.TryGetValue<int>("varietyID", -1);
                    lstInfos.Add(item);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any failure drops the partly built list and returns null, so callers must check
                // for null rather than read ErrorNo.
                Logger.WriteLineError(ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// 获取主力合约排序结果
        /// </summary>
        /// <param name="resultInfo"></param>
        /// <returns></returns>
        public static SortMainContractModel ParseSortMainContractModel(IHttpResultInfo resultInfo)
        {
            try
            {
                JsonString jsonString = resultInfo.JsonResponse;
                SortMainContractModel sortMainResult = new SortMainContractModel();
                sortMainResult.ErrorNo = jsonString.TryGetValue<int>("code", -1);
                sortMainResult.ErrorInfo = jsonString.TryGetValue<string>("info", "获取排序主力合约列表失败");
                // Only code 0 creates and fills ContractInfos; on any other code the model is
                // returned with ContractInfos not assigned here.
                if (sortMainResult.ErrorNo == 0)
                {
                    var jsonDatas = jsonString.GetArray("data");
                    // The capacity is set to the array length because exactly one item is added
                    // for each element.
                    sortMainResult.ContractInfos = new List<ContractInfoModel>(jsonDatas.Length);
                    for (int i = 0; i < jsonDatas.Length; i++)
                    {
                        var jsonInfo = jsonDatas[i];
                        // The item fields mirror ParsePriceOfContracts, except that ExchangeTab is
                        // not set and two extra fields are read at the end.
                        var item = new ContractInfoModel(BoardCategory.Future);
                        item.Index = i + 1;
                        item.ContractId = jsonInfo.TryGetValue<int>("contractID", -1);
                        item.Symbol = jsonInfo.TryGetValue<string>("symbol", string.Empty);
                        item.ContractName = jsonInfo.TryGetValue<string>("contractName", string.Empty);
                        item.LastPrice = jsonInfo.TryGetValue<string>("nowV", "");
                        item.OpenPrice = jsonInfo.TryGetValue<string>("openP", "");
                        item.UpDown = jsonInfo.TryGetValue<string>("upDown", "");
                        item.UpDownRate = jsonInfo.TryGetValue<string>("upDownRate", "");
                        item.HighPrice = jsonInfo.TryGetValue<string>("highP", "");
                        item.LowPrice = jsonInfo.TryGetValue<string>("lowP", "");
                        item.SettlementPrice = jsonInfo.TryGetValue<string>("settlementPrice", "");
                        item.Volume = jsonInfo.TryGetValue<int?>("curVolume", null);
                        item.BuyQuantity = jsonInfo.TryGetValue<int?>("bids", null);
                        item.SellQuantity = jsonInfo.TryGetValue<int?>("asks", null);
                        item.BuildUpPerDay = jsonInfo.TryGetValue<int?>("masukura", null);
                        item.BidPx1 = jsonInfo.TryGetValue<string>("bidPx", "");
                        item.AskPx1 = jsonInfo.TryGetValue<string>("askPx", "");
                        item.Position = jsonInfo.TryGetValue<string>("openInterest", "");
                        item.PreSettlementPrice = jsonInfo.TryGetValue<double?>("preSettlementPrice", null);
                        item.PreClosePrice = jsonInfo.TryGetValue<double?>("preClose", null);
                        item.FundFlow = jsonInfo.TryGetValue<string>("fundFlow", "--");
                        if (jsonInfo.Get("currHands") != null)
                            item.Shares = Convert.ToInt32(jsonInfo.Get("currHands").Replace("+", "").Replace("-", ""));
                        item.PrecipitationFunds = jsonInfo.TryGetValue<string>("precipitationFunds", "--");
                        item.MainContinueFlag = jsonInfo.TryGetValue<string>("contractFlag", "");
                        item.ContractType = (ContractTypeEnum)jsonInfo.TryGetValue<int>("futureType", 1);
                        item.IndustryCategoryId = jsonInfo.TryGetValue<int>("varietyID", -1);
                        // OneMinUpDown and CurValue are read only by this parser.
                        item.OneMinUpDown = jsonInfo.TryGetValue<string>("oneMinUpDown", "");
                        item.CurValue = jsonInfo.TryGetValue<string>("curValue", "");
                        sortMainResult.ContractInfos.Add(item);
                    }
                }
                return sortMainResult;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            // Reached only after a logged exception; a failed code on its own still returns the
            // model.
            return null;
        }


        #endregion

        /// <summary>
        /// 期货K线解析
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static FutureKLineModel ParseFutureKLineModel(IHttpResultInfo result)
        {
            JsonString jsonString = result.JsonResponse;
            var kLineModel = new FutureKLineModel();
            // The error code is recorded but not checked: "data" is parsed whenever it exists, and
            // with no try block any exception reaches the caller.
            kLineModel.ErrorNo = jsonString.TryGetValue<Int32>("code", -1);
            kLineModel.ErrorInfo = jsonString.TryGetValue<string>("info", "");
            JsonString jsonData = jsonString.GetJson("data");
            if (jsonData != null)
            {
                kLineModel.ContractId = jsonData.TryGetValue<int>("contractID", 0);
                kLineModel.Symbol = jsonData.TryGetValue<string>("symbol", "");
                kLineModel.TotalCount = jsonData.TryGetValue<Int64>("total", 0);
                kLineModel.DecimalPlace = jsonData.TryGetValue<int>("place", 0);
                var jsons = jsonData.GetArray("timeData");
                if (jsons != null && jsons.Length > 0)
                {
                    //解析并且向数据集合添加数据
                    var jsonList = new List<JsonString>(jsons.Reverse());
                    // Prices arrive scaled by 10^place: with place 2 the divisor is 100, so a raw
                    // "o" of 345600 becomes an open of 3456.00. Volume, value and position are not
                    // scaled.
                    double place = Math.Pow(10, kLineModel.DecimalPlace);
                    // Select and OrderBy are deferred, so the bars are built and sorted only when
                    // the foreach below enumerates them.
                    var barList = jsonList.Select(mm => new FutureKLineBar
                    {
                        TimeStamp = mm.TryGetValue<string>("sqs", ""),
                        // The bar's time is its time stamp, yyyyMMddHHmmss like the minute bars;
                        // the series and the ordering below read Time.
                        Time = DateTime.TryParseExact(mm.TryGetValue<string>("sqs", ""), LongDateTimeFormate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time) ? time : default(DateTime),
                        TradeDate = mm.TryGetValue<string>("tradingDate", ""),
                        Open = mm.TryGetValue<double>("o", 0) / place, //开盘价
                        Close = mm.TryGetValue<double>("c", 0) / place, //当前价格
                        High = mm.TryGetValue<double>("h", 0) / place, //最高价
                        Low = mm.TryGetValue<double>("l", 0) / place, //最低价
                        Volume = mm.TryGetValue<double>("v", 0), //刻度量能
                        Value = mm.TryGetValue<double>("vv", 0), //刻度值能
                        Position = mm.TryGetValue<int>("op", 0) //持仓量
                    }).OrderBy(x => x.Time);
                    //加入价格序列集合
                    kLineModel.PriceSeries = new FuturePriceSeries();
                    // PriceSeries is created only when timeData has elements; otherwise this
                    // method leaves it unassigned.
                    foreach (var bar in barList)
                    {
                        kLineModel.PriceSeries.Add(bar);
                    }
                }
            }
            return kLineModel;
        }
        /// <summary>
        /// 解析实时分钟柱线
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static RealTimeModel ParseRealTimeBars(IHttpResultInfo result)
        {
            JsonString jsonString = result.JsonResponse;
            RealTimeModel rtmodule = new RealTimeModel();
            rtmodule.ErrorNo = jsonString.TryGetValue<Int32>("code", -1);
            // ErrorInfo is taken with Get, with no fallback text, unlike the other parsers.
            rtmodule.ErrorInfo = jsonString.Get("info");
            JsonString data = jsonString.GetJson("data");
            if (data != null)
            {
                rtmodule.ContractId = data.TryGetValue<Int32>("contractID", 0);
                rtmodule.Symbol = data.TryGetValue<string>("symbol", "");
                rtmodule.ContractName = data.TryGetValue<string>("contractName", "");
                // A missing or empty tradeDate falls back to the current local time; otherwise it
                // must match yyyyMMdd (surrounding white space is allowed), and a malformed date
                // throws out of the method.
                rtmodule.TradeDate = string.IsNullOrEmpty(data.TryGetValue("tradeDate", ""))?DateTime.Now:DateTime.ParseExact(data.Get("tradeDate"), "yyyyMMdd", null, DateTimeStyles.AllowWhiteSpaces);
                rtmodule.DecimalPlace = data.TryGetValue<Int32>("place", 0);
                rtmodule.PreSettlementPrice = data.TryGetValue<double>("preSettlementPrice", 0);
                rtmodule.Count = data.TryGetValue<Int32>("count", 0);
                rtmodule.TotalCount = data.TryGetValue<Int32>("scount", 0);

                // The two arrays are parallel: the text at position i labels the axis index at
                // position i.
                var timeaxistextArr = data.GetObject("timeaxistext") as object[];
                var timeaxisindexArr = data.GetObject("timeaxisindex") as object[];
                // The dictionary is always created, so it is empty rather than null when either
                // array is missing.
                rtmodule.AxisXCollection = new Dictionary<Int32, string>();
                if (timeaxistextArr != null && timeaxisindexArr != null)
                {
                    // The loop is bounded by the text array, so it needs the index array to be at
                    // least as long, and Dictionary.Add throws if an axis index appears twice.
                    for (int i = 0; i < timeaxistextArr.Length; i++)
                    rtmodule.AxisXCollection.Add(Convert.ToInt32(timeaxisindexArr[i]), timeaxistextArr[i].ToString());
                }
                var jsons = data.GetArray("timeData");
                if (jsons != null && jsons.Length > 0)
                {
                    double place = Math.Pow(10, rtmodule.DecimalPlace);
                    // Both collections receive the same bar objects, in the same order.
                    rtmodule.Bars = new System.Collections.ObjectModel.ObservableCollection<RealTimeBar>();
                    rtmodule.RealTimerBars=new List<IRealTimeBar>();
                    int index = 1;
                    // The array is walked from its last element to its first, so the last element
                    // of timeData gets Index 1.
                    for (int i = jsons.Length - 1; i >= 0; i--)
                    {
                        try
                        {
                            var item = jsons[i];
                            var bar = new RealTimeBar();
                            bar.TimeStamp = item.TryGetValue<string>("timeStamp", "");
                            // The time is parsed with the current culture, unlike the K-line
                            // parser, which uses the invariant culture.
                            bar.Time = item.GetDateTime("timeStamp", LongDateTimeFormate, CultureInfo.CurrentCulture);
                            string ret = item.TryGetValue<string>("nowV", "");
                            // The sign in the raw nowV string gives the direction: "+" sets true,
                            // "-" sets false, and an unsigned value sets null. "+" is checked
                            // first.
                            if (ret.Contains("+"))
                                bar.IsUpOrDown = true;
                            else if (ret.Contains("-"))
                                bar.IsUpOrDown = false;
                            else
                                bar.IsUpOrDown = null;
                            // The sign is removed after scaling: a value that reads as -345600
                            // with place 2 gives a price of 3456.
                            bar.Price = Math.Abs(item.TryGetValue<double>("nowV", 0) / place);
                            bar.Volume = item.TryGetValue<Int32>("curVolume", 0);
                            bar.Value = item.TryGetValue<double>("curValue", 0);
                            bar.UpDownRate = item.TryGetValue<string>("upDownRate", "");
                            bar.UpDown = item.TryGetValue<string>("upDown", "");
                            bar.Position = item.TryGetValue<int>("openInterest", 0);
                            // index grows only after a bar is added to both collections, so a bar
                            // that throws and is skipped leaves no gap in the numbering.
                            bar.Index = index;
                            rtmodule.Bars.Add(bar);
                            rtmodule.RealTimerBars.Add(bar);
                            index++;
                        }
                        catch (Exception ex)
                        {
                            // A failed element is logged and skipped; the bars parsed so far and
                            // the ones after it are kept.
                            Logger.WriteLineError("ParseRealTimeBars():" + ex);
                        }
                    }
                    // Called only when timeData had elements, after both bar collections are
                    // filled.
                    rtmodule.UpdateTimeStamp();
                }
            }
            return rtmodule;
        }
    }
}
