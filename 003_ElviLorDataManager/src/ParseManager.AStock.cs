/*
 * Turns JSON responses from A-share quote endpoints into model objects: K-line bars, intraday (分时)
 * bars, order-book levels with transaction ticks, component ranking lists and contract listings.
 * Each parser first copies the top-level "code" and "info" into ErrorNo and ErrorInfo, then reads
 * the "data" payload only when code is 0; for any other code the caller gets a model holding just
 * those two fields. Bar prices arrive multiplied by 100 and are divided back and rounded to two
 * decimals, and bar collections are sorted by time before they are stored. The two parsers that
 * take a raw JSON string wrap their work in try/catch and log failures, while the others let
 * exceptions reach the caller unless they handle them per item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Core;
using Newtonsoft.Json;

namespace ElviLor.DataManager
{
    /// <summary>
    /// TResult可为1.IHttpResultInfo，此时返回的是服务器返回信息 2.List<T>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TResult"></typeparam>
    public static partial class ParseManager<T, TResult>
    {
        /// <summary>
        /// A股K线
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static AStockKLineModel ParseAStockKLineModel(IHttpResultInfo response)
        {
            var jsonResponse = response.JsonResponse;
            var klineModel = new AStockKLineModel();
            // The second argument of TryGetValue is the fallback, so a response without "code"
            // gets ErrorNo -1 and is treated as a failure.
            klineModel.ErrorInfo = jsonResponse.TryGetValue("info", "根据A股K线数据失败");
            klineModel.ErrorNo = jsonResponse.TryGetValue("code", -1);

            // Only code 0 leads to payload parsing; with any other value, including the -1
            // fallback, PriceSeries is never assigned here.
            if (klineModel.ErrorNo == 0)
            {
                var json = jsonResponse.GetJson("data");
                klineModel.OpenStatus = json.TryGetValue("innercode", "");
                klineModel.OpenStatusText = json.TryGetValue("openstatustext", "");
                klineModel.Suspend = json.TryGetValue("suspend", "");
                // The same "innercode" key is read again as an int, with 0 as the fallback for
                // ContractId.
                klineModel.ContractId = json.TryGetValue("innercode", 0);
                klineModel.Market = json.TryGetValue("market", "");
                klineModel.Symbol = json.TryGetValue("stockcode", "");
                klineModel.ContractName = json.TryGetValue("stockname", "");
                klineModel.NowPrice = json.TryGetValue("nowv", "");
                klineModel.UpDown = json.TryGetValue("updown", "");
                klineModel.UpDownRate = json.TryGetValue("updownrate", "");
                // The top-level high, open, low and preclose are kept as doubles exactly as sent,
                // without the divide-by-100 scaling that is applied to each bar below.
                klineModel.HighPrice = json.TryGetValue("highp", 0.0);
                klineModel.OpenPirce = json.TryGetValue("openp", 0.0);
                klineModel.LowPrice = json.TryGetValue("lowp", 0.0);
                klineModel.PreClose = json.TryGetValue("preclose", 0.0);
                klineModel.LiTotalVolumeTrade = json.TryGetValue("litotalvolumetrade", "");
                klineModel.CurTime = json.TryGetValue("curtime", "");
                klineModel.TurnOverRate = json.TryGetValue("turnoverrate", "");
                klineModel.Hugangtong = json.TryGetValue("hugangtong", "");
                klineModel.Shengangtong = json.TryGetValue("shenggagntong", "");
                klineModel.TotalCount = json.TryGetValue("totalcount", 0L);

                // A missing array gives null, which the guard below checks for, so PriceSeries is
                // then left unassigned.
                var timedata = json.GetArray("timedata");
                if (timedata != null && timedata.Length >= 0)
                {
                    // Select is lazy: this projection runs only when the foreach below enumerates
                    // the sequence, so a bad element throws there, and nothing in this method
                    // catches it. Prices are scaled down, e.g. a "highp" of 1234 becomes 12.34.
                    var bars = timedata.Select(item =>
                    {
                        var newDt = new AStockKLineBar
                        {
                            Time = item.GetDateTime("times", LongDateTimeFormate, CultureInfo.CurrentCulture),
                            High = Math.Round(item.TryGetValue("highp", 0.0) / 100, 2),
                            Open = Math.Round(item.TryGetValue("openp", 0.0)/100, 2),
                            Low = Math.Round(item.TryGetValue("lowp", 0.0)/100, 2),
                            Close = Math.Round(item.TryGetValue("nowv", 0.0) / 100, 2),
                            PreClose = Math.Round(item.TryGetValue("preclose", 0.0) / 100, 2)
                        };

                        // The bar colour compares open with close inside the same bar, not with
                        // the previous close: open 10.00 and close 10.05 gives Up, and equal
                        // values give Flat.
                        if (newDt.Open > newDt.Close)
                            newDt.IsUpOrDown = QuotaColorEnum.Down;
                        else if (newDt.Open < newDt.Close)
                            newDt.IsUpOrDown = QuotaColorEnum.Up;
                        else
                            newDt.IsUpOrDown = QuotaColorEnum.Flat;
                        
                        // Volume and value are stored unscaled, unlike the prices above.
                        newDt.Volume = item.TryGetValue("curvol", 0L);
                        newDt.Value = item.TryGetValue("curvalue", 0.0);
                        newDt.UpDown = item.TryGetValue("updown", "");
                        newDt.UpDownRate = item.TryGetValue("updownrate", "");
                        return newDt;
                    }).OrderBy(x => x.Time);

                    // A fresh series is created each call and filled in time order, so its
                    // contents follow the sorted sequence.
                    klineModel.PriceSeries = new AStockPriceSeries();

                    foreach (var bar in bars)
                    {
                        klineModel.PriceSeries.Add(bar);
                    }
                }
            }

            return klineModel;
        }

        /// <summary>
        /// A股分时
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static AStockRealTimeModel ParseAStockRealTimeModel(IHttpResultInfo response)
        {
            var jsonResponse = response.JsonResponse;
            var realTimerModel = new AStockRealTimeModel();

            realTimerModel.ErrorInfo = jsonResponse.TryGetValue("info", "获取A股分时数据失败");
            realTimerModel.ErrorNo = jsonResponse.TryGetValue("code", -1);
            if (realTimerModel.ErrorNo == 0)
            {
                var json = jsonResponse.GetJson("data");

                // The previous close stays a string because it is the comparison base for the
                // price strings below and is converted to a double separately.
                var preClose = json.TryGetValue("preclose", "");
                realTimerModel.OpenStatus = json.TryGetValue("innercode", "");
                realTimerModel.OpenStatusText = json.TryGetValue("openstatustext", "");
                realTimerModel.Time = json.TryGetValue("time", "");
                realTimerModel.Suspend = json.TryGetValue("suspend", "");
                realTimerModel.SuspendClue = json.TryGetValue("suspendtext", "");//如：*ST江毅
                realTimerModel.SuspendText = json.TryGetValue("suspendtext", "");//如：停牌
                realTimerModel.Update = json.TryGetValue("update", "");
                realTimerModel.Hugangtong = json.TryGetValue("hugangtong", "");//如：(下午互联互通暂时停止交易)
                realTimerModel.Shengangtong = json.TryGetValue("shenggagntong", "");//如：(下午深港通暂时停止交易)
                realTimerModel.Market = json.TryGetValue("market", "");//如:SZSE, HKEX
                realTimerModel.ContractId = json.TryGetValue("innercode", 0);
                realTimerModel.Symbol = json.TryGetValue("stockcode", "");
                realTimerModel.ContractName = json.TryGetValue("stockname", "");
                // Each of the now, high, low and open strings goes through Utility.GetColorString
                // together with preClose as the reference value.
                realTimerModel.NowPrice = Utility.GetColorString(json.TryGetValue("nowv", ""), preClose);
                realTimerModel.UpDown = json.TryGetValue("updown", "");
                // Rate fields such as up/down rate, turnover rate and amplitude go through
                // Utility.CheckOrAppendChar with "%".
                realTimerModel.UpDownRate = Utility.CheckOrAppendChar(json.TryGetValue("updownrate", ""), "%");
                realTimerModel.HighPrice = Utility.GetColorString(json.TryGetValue("highp", ""), preClose);
                realTimerModel.LowPrice = Utility.GetColorString(json.TryGetValue("lowp", ""), preClose);
                realTimerModel.OpenPirce = Utility.GetColorString(json.TryGetValue("openp", ""), preClose);
                realTimerModel.PreClose = preClose;
                realTimerModel.PreSettlementPrice = Convert.ToDouble(realTimerModel.PreClose);
                realTimerModel.TurnOverRate = Utility.CheckOrAppendChar(json.TryGetValue("turnoverrate", ""), "%");
                realTimerModel.LiTotalVolumeTrade = json.TryGetValue("litotalvolumetrade", "");
                realTimerModel.LiTotalValueTrade = json.TryGetValue("litotalvaluetrade", "");
                realTimerModel.Qratio = json.TryGetValue("qratio", "");//量比
                realTimerModel.TotalStockNum = json.TryGetValue("totalstocknum", "");//总股本
                realTimerModel.PublicFloatShareQty = json.TryGetValue("publicfloatshareqty", "");//流通股本
                realTimerModel.TotalStockValue = json.TryGetValue("totalstockvalue", "");//总市值
                realTimerModel.TotalFloatShareVal = json.TryGetValue("totalfloatshareval", "");//流通市值
                realTimerModel.CanTransactionValue = json.TryGetValue("cantransactionvalue", "");//成交金额
                realTimerModel.Amplitude = Utility.CheckOrAppendChar(json.TryGetValue("amplitude", ""), "%");
                realTimerModel.InnerVol = json.TryGetValue("innervol", "");
                realTimerModel.OuterVol = json.TryGetValue("outervol", "");
                realTimerModel.IssuingVal = json.TryGetValue("issuingval", "");
                realTimerModel.LimitDown = json.TryGetValue("limitdown", "");
                realTimerModel.IsFinancial = json.TryGetValue("isfinancial", "");
                realTimerModel.Count = json.TryGetValue("count", 0);
                realTimerModel.UpCount = json.TryGetValue("upcount", "");
                realTimerModel.MidCount = json.TryGetValue("midcount", "");
                realTimerModel.DownCount = json.TryGetValue("downcount", "");

                var timedata = json.GetArray("timedata");

                // Unlike the K-line parser, this guard requires at least one element before bars
                // are built.
                if (timedata != null && timedata.Length > 0)
                {
                    // Index numbers the bars in the order they are visited, starting at 1.
                    int index = 1;
                    var local = new List<AStockRealTimeBar>(timedata.Length);
                    // The array is walked from last to first, so the last element gets Index 1;
                    // with three elements, element 2 gets 1 and element 0 gets 3, and sorting by
                    // time afterwards does not renumber them.
                    for (int i = timedata.Length - 1; i >= 0; i--)
                    {
                        // Errors are caught per element, so one bad entry is logged and skipped
                        // while the rest are still parsed; index is not advanced for it, so the
                        // numbers stay contiguous.
                        try
                        {
                            var dt = timedata[i];
                            var rtm = new AStockRealTimeBar();
                            rtm.Time = dt.GetDateTime("times", LongDateTimeFormate, CultureInfo.CurrentCulture);
                            rtm.TimeStamp = dt.TryGetValue("times", "");
                            // A "curp" of 1234 becomes a price of 12.34.
                            rtm.Price = Math.Round(dt.TryGetValue("curp", 0.0) / 100, 2);//读取到的数值会是实际的100倍
                            rtm.PreClose = Convert.ToDouble(realTimerModel.PreClose);
                            rtm.Value = dt.TryGetValue("curvalue", 0.0);
                            // Volume is divided by 100 and rounded to a whole number, e.g. 12345
                            // becomes 123.45 and then 123.
                            rtm.Volume = Math.Round(dt.TryGetValue("curvol", 0.0) / 100, 0);

                            // The relative change against the previous close is formatted with
                            // "P2": a price of 10.5 against 10 gives 0.05, shown as 5.00 percent
                            // with a leading "+"; the exact spacing of the percent sign depends on
                            // the current culture.
                            double diff = (rtm.Price - rtm.PreClose) / rtm.PreClose;
                            if (diff > 0)
                            {
                                rtm.UpDownRate = string.Format("+{0}", diff.ToString("P2"));
                            }
                            else if (diff < 0)
                            {
                                // A negative value already carries its minus sign from the "P2"
                                // formatting, so no prefix is added.
                                rtm.UpDownRate = string.Format("{0}", diff.ToString("P2"));
                            }
                            else
                            {
                                // Reached when diff is zero, and also when the division produces
                                // NaN, since NaN compares false both ways.
                                rtm.UpDownRate = "0.00%";
                            }
                            rtm.Index = index;
                            local.Add(rtm);
                            index += 1;
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLineError("ParseRealTimeBars():" + ex);
                        }

                    }

                    // The sorted sequence is lazy and is enumerated twice below, so each
                    // collection gets its own time-ordered copy that holds the same bar objects.
                    var list = local.OrderBy(x => x.Time);
                    // The same bars are exposed both as an IRealTimeBar list and as an
                    // ObservableCollection, which raises change notifications for anything bound
                    // to it.
                    realTimerModel.RealTimerBars = new List<IRealTimeBar>(list);
                    realTimerModel.Bars = new ObservableCollection<AStockRealTimeBar>(list);
                }
            }


            return realTimerModel;
        }

        /// <summary>
        /// A股盘口五档
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static AStockTranscationModel ParseAStockTranscationModel(IHttpResultInfo response)
        {
            var jsonResponse = response.JsonResponse;
            var tranState = new AStockTranscationModel();
            tranState.ErrorInfo = jsonResponse.TryGetValue("info", "获取A股盘口五档数据失败");
            tranState.ErrorNo = jsonResponse.TryGetValue("code", -1);
            if (tranState.ErrorNo == 0)
            {
                // jsonResponse is replaced by the "data" object here, so every read below comes
                // from the payload.
                jsonResponse = jsonResponse.GetJson("data");
                tranState.Time = jsonResponse.TryGetValue("time", "");
                // Ask properties are filled from the "bid…" keys and, below, Bid properties from
                // the "ask…" keys; all five levels of price and volume are kept as strings.
                tranState.Ask1P = jsonResponse.TryGetValue("bid1p", "");
                tranState.Ask2P = jsonResponse.TryGetValue("bid2p", "");
                tranState.Ask3P = jsonResponse.TryGetValue("bid3p", "");
                tranState.Ask4P = jsonResponse.TryGetValue("bid4p", "");
                tranState.Ask5P = jsonResponse.TryGetValue("bid5p", "");
                tranState.Ask1V = jsonResponse.TryGetValue("bid1v", "");
                tranState.Ask2V = jsonResponse.TryGetValue("bid2v", "");
                tranState.Ask3V = jsonResponse.TryGetValue("bid3v", "");
                tranState.Ask4V = jsonResponse.TryGetValue("bid4v", "");
                tranState.Ask5V = jsonResponse.TryGetValue("bid5v", "");
                tranState.Bid1P = jsonResponse.TryGetValue("ask1p", "");
                tranState.Bid2P = jsonResponse.TryGetValue("ask2p", "");
                tranState.Bid3P = jsonResponse.TryGetValue("ask3p", "");
                tranState.Bid4P = jsonResponse.TryGetValue("ask4p", "");
                tranState.Bid5P = jsonResponse.TryGetValue("ask5p", "");
                tranState.Bid1V = jsonResponse.TryGetValue("ask1v", "");
                tranState.Bid2V = jsonResponse.TryGetValue("ask2v", "");
                tranState.Bid3V = jsonResponse.TryGetValue("ask3v", "");
                tranState.Bid4V = jsonResponse.TryGetValue("ask4v", "");
                tranState.Bid5V = jsonResponse.TryGetValue("ask5v", "");

                // The summary fields are stored as strings without conversion.
                tranState.Wc = jsonResponse.TryGetValue("wc", "");
                tranState.InnerVol = jsonResponse.TryGetValue("innervol", "");
                tranState.OuterVol = jsonResponse.TryGetValue("outervol", "");
                tranState.LiTotalVolumeTrade = jsonResponse.TryGetValue("litotalvolumetrade", "");

                // Each element of the "transaction" array becomes one entity appended to Data in
                // array order, with every field kept as a string.
                var transactions = jsonResponse.GetArray("transaction");
                foreach (var transaction in transactions)
                {
                    var tran = new AStockTranscationEntity();
                    tran.Time = transaction.TryGetValue("time", "");
                    tran.Vol = transaction.TryGetValue("vol", "");
                    tran.Price = transaction.TryGetValue("price", "");
                    tran.Bs = transaction.TryGetValue("bs", "");

                    tranState.Data.Add(tran);
                }
            }
            return tranState;
        }


        /// <summary>
        /// Parse AStock Component Info
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static AStockComponentModel ParseAStockComponentModel(IHttpResultInfo response)
        {
            var jsonResponse = response.JsonResponse;
            // The error fields are set in the initializer, and this parser uses the same failure
            // text as the order-book parser.
            var componentModel = new AStockComponentModel
            {
                ErrorInfo = jsonResponse.TryGetValue("info", "获取A股盘口五档数据失败"),
                ErrorNo = jsonResponse.TryGetValue("code", -1)
            };

            if (componentModel.ErrorNo == 0)
            {
                // Three ranking arrays are read from the payload, and each element is parsed with
                // AStockComponentEntity.Parse.
                var json = jsonResponse.GetJson("data");

                //上涨幅排行
                var updownraiselist = json.GetArray("updownraiselist");
                // In every list the entity gets BoardCategory.Index, and its Value is the metric
                // that list ranks by: "updownrate" here and in the falling list, "turnoverrate" in
                // the turnover list.
                foreach (var jsonRecord in updownraiselist)
                {
                    var entity = AStockComponentEntity.Parse(jsonRecord);
                    entity.BoardCategory = BoardCategory.Index;
                    entity.Value = jsonRecord.TryGetValue("updownrate", "");
                    componentModel.UpRaiseList.Add(entity);
                }

                //下跌返排行
                var updowndownlist = json.GetArray("updowndownlist");
                foreach (var jsonRecord in updowndownlist)
                {
                    var entity = AStockComponentEntity.Parse(jsonRecord);
                    entity.BoardCategory = BoardCategory.Index;
                    entity.Value = jsonRecord.TryGetValue("updownrate", "");
                    componentModel.DownRaiseList.Add(entity);
                }

                //换手率排行
                var turnoverratelist = json.GetArray("turnoverratelist");
                foreach (var jsonRecord in turnoverratelist)
                {
                    var entity = AStockComponentEntity.Parse(jsonRecord);
                    entity.BoardCategory = BoardCategory.Index;
                    entity.Value = jsonRecord.TryGetValue("turnoverrate", "");
                    componentModel.TurnoverRateList.Add(entity);
                }
            }

            return componentModel;
        }

        /// <summary>
        /// Parses a contract listing from the raw response string, using camel-case keys unlike the
        /// other endpoints here.
        /// </summary>
        public static AStockInfoModel ParseAStockAllInfoModel(string respJson)
        {
            var aStockInfo = new AStockInfoModel();

            // A null or empty body is reported as ErrorNo -1 with a fixed message, before any JSON
            // parsing is attempted.
            if (string.IsNullOrEmpty(respJson))
            {
                aStockInfo.ErrorNo = -1;
                aStockInfo.ErrorInfo = "查询股票未返回任何信息";
                return aStockInfo;
            }

            // One try wraps the whole parse, so malformed JSON or a failing element is logged and
            // stops the loop; contracts added before the failure stay in ContractInfo.
            try
            {
                var resposeString = new JsonString(respJson);
                aStockInfo.ErrorNo = resposeString.TryGetValue("code", -1);
                // Get is used here without a fallback, unlike the TryGetValue calls elsewhere.
                aStockInfo.ErrorInfo = resposeString.Get("info");
                if (aStockInfo.ErrorNo == 0)
                {
                    var items = resposeString.GetArray("data");
                    foreach (var item in items)
                    {
                        var info = new ElviLor.Infrastructure.Models.WebResposeModels.AStock.AStockInfo();
                        // The fallback for ContractId is -1 in this parser, not 0 as in the quote
                        // parsers.
                        info.ContractId = item.TryGetValue("innerCode", -1);
                        info.ContractName = item.TryGetValue("securitiesName", "");
                        Exchange exchange;
                        // Enum.TryParse matches enum member names case-sensitively by default and
                        // also accepts numeric strings; when parsing fails, Exchange is left as
                        // the model initialised it.
                        if (Enum.TryParse(item.Get("exchange"), out exchange))
                        {
                            info.Exchange = exchange;
                        }

                        info.ExchangeName = item.TryGetValue("exchangeName", "");
                        info.ExchangeCode = item.TryGetValue("exchangeCode", "");
                        info.Symbol = item.TryGetValue("tradingCode", "");
                        info.PinYin = item.TryGetValue("pinYin", "");
                        info.BoardCode = item.TryGetValue("boardCode", "");
                        info.BoardName = item.TryGetValue("boardName", "");
                        AStockDetailCategory aStockDetailCategory;
                        // The "market" value is parsed the same way into AStockDetailCategory;
                        // when it does not match, Market is left unset.
                        if (Enum.TryParse(item.Get("market"), out aStockDetailCategory))
                        {
                            info.Market = aStockDetailCategory;
                        }

                        // Contracts are appended in the order the "data" array lists them.
                        aStockInfo.ContractInfo.Add(info);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ParseTradeContract():" + ex);
            }

            return aStockInfo;
        }

        private static AStockWithPriceModel ParseAStockWithPriceModel(string respJson)
        {
            // The JsonString is built before the try block, so an exception from it reaches the
            // caller instead of being turned into ErrorNo -1.
            var res = new JsonString(respJson);
            var model = new AStockWithPriceModel();

            try
            {
                model.ErrorNo = res.TryGetValue("code", -1);
                model.ErrorInfo = res.Get("info");
                // A non-zero code returns at once with only the error fields set.
                if (model.ErrorNo != 0)
                {
                    return model;
                }

                var dataInfos = res.GetArray("data");

                foreach (var data in dataInfos)
                {
                    var inf = new AStockWithPriceEntity();
                    inf.ContractId = data.TryGetValue("innercode", 0);
                    inf.ContractName = data.TryGetValue("stockname", "");
                    inf.Symbol = data.TryGetValue("stockcode", "");
                    // LastPrice is stored as a double exactly as sent, without the divide-by-100
                    // scaling used for bars.
                    inf.LastPrice = data.TryGetValue("nowv", 0.0);
                    inf.UpDownRate = data.TryGetValue("updownrate", "");
                    inf.UpDown = data.TryGetValue("updown", "");
                    inf.ContractFlag = data.TryGetValue("contractFlag", "");
                    AStockDetailCategory detailCate;
                    // A "market" value that parses as AStockDetailCategory is classified as Index
                    // or Stock by AStockInfoModel.IsIndex; a missing or unrecognised market gives
                    // ContractTypeEnum.None.
                    inf.ContractType = Enum.TryParse(data.TryGetValue("market", ""), out detailCate)
                        ? AStockInfoModel.IsIndex(detailCate) ? ContractTypeEnum.Index : ContractTypeEnum.Stock
                        : ContractTypeEnum.None;
                    model.Data.Add(inf);
                }
            }
            catch (Exception ex)
            {
                // On any exception the full exception text replaces ErrorInfo and ErrorNo becomes
                // -1, even if the response code was 0; entities added before the failure remain in
                // Data.
                model.ErrorInfo = ex.ToString();
                model.ErrorNo = -1;
                Logger.WriteLineError(ex.ToString());
            }

            return model;
        }
    }
}
