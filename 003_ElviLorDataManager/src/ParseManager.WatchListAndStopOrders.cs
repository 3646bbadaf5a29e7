/*
 * Turns server JSON responses into view models for the futures watch list and its groups, the
 * order page, stop-profit/stop-loss orders (pending, triggered and trigger detail), and the
 * virtual-trading entry, account and visibility queries. Most methods first read the response's
 * error code and message, then copy fields with defaults supplied for missing keys. The ways they
 * handle failure differ. ParseUserSelectionList returns null on any exception. Most others log the
 * exception and return the partly filled model. ParseUserSelectionGroups and the JsonString
 * construction in ParseStopOrderTriggerDetail let exceptions reach the caller. No state is shared
 * between calls; each call builds and returns a fresh model.
 */
using System;
using System.Collections.Generic;
using ElviLor.Infrastructure.Models;
using ElviLor.Core;
using ElviLor.Infrastructure;
using System.Web;
using System.Collections.ObjectModel;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.VirtualTrade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.DataManager.Common;

namespace ElviLor.DataManager
{
    public static partial class ParseManager<T, TResult>
    {
        #region 用户自选（期货版

        /// <summary>
        /// 用户自选合约请求(期货版
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static UserSelectionListModel ParseUserSelectionList(IHttpResultInfo result)
        {
            // Any exception inside this block, including a bad currHands value, discards the whole
            // list and makes the method return null, so callers must handle a null model.
            try
            {
                JsonString respJson = result.JsonResponse;

                UserSelectionListModel model = new UserSelectionListModel();
                // Missing error_no yields -1; the contract rows below are still read whatever the
                // error code is.
                model.ErrorNo = respJson.TryGetValue("error_no", -1);
                model.ErrorInfo = respJson.TryGetValue("error_info", "");

                JsonString[] jsonList = respJson.GetArray("data");
                // When no data array comes back, ContractInfoCollection is not assigned here and
                // keeps whatever the model's constructor gave it.
                if (jsonList != null)
                {
                    model.ContractInfoCollection = new ObservableCollection<UserSelectionContract>();

                    for (int i = 0; i < jsonList.Length; i++)
                    {
                        JsonString jsonContract = jsonList[i];
                        var contract = new UserSelectionContract(BoardCategory.Future);
                        contract.ContractId = jsonContract.TryGetValue("contractID", 0);
                        contract.GroupId = jsonContract.TryGetValue("groupID", 0);
                        // Index is a 1-based position in response order, so the third array
                        // element gets Index 3.
                        contract.Index = i + 1;

                        // The integer is cast straight to Exchange without a defined-value check,
                        // so a missing field becomes (Exchange)(-1).
                        int ex = jsonContract.TryGetValue("exchange", -1);
                        contract.Exchange = (Exchange)ex;
                        contract.ContractName = jsonContract.TryGetValue("contractName", "");
                        contract.Symbol = jsonContract.TryGetValue("symbol", "");

                        // Quote fields stay as the server's strings, so any formatting or
                        // placeholder text passes through unchanged.
                        contract.OpenPrice = jsonContract.TryGetValue("openP", "");
                        contract.UpDown = jsonContract.TryGetValue("upDown", "");
                        contract.LastPrice = jsonContract.TryGetValue("nowV", "");
                        contract.UpDownRate = jsonContract.TryGetValue("upDownRate", "");
                        contract.HighPrice = jsonContract.TryGetValue("highP", "");
                        contract.LowPrice = jsonContract.TryGetValue("lowP", "");

                        // Nullable default keeps a missing previous close distinguishable from a
                        // real zero.
                        contract.PreClosePrice = jsonContract.TryGetValue("preCloseP", default(double?));
                        contract.Volume = jsonContract.GetInt("curVolume");
                        contract.Position = jsonContract.TryGetValue("openInterest", "");

                        contract.BuildUpPerDay = jsonContract.TryGetValue("masukura", 0);
                        contract.BuyQuantity = jsonContract.TryGetValue("bids", 0);
                        contract.BidPx1 = jsonContract.TryGetValue("bidPx", "");
                        contract.AskPx1 = jsonContract.TryGetValue("askPx", "");
                        contract.SellQuantity = jsonContract.TryGetValue("asks", 0);

                        // The sign is stripped so Shares holds only the magnitude: "+12" gives 12
                        // and "-5" gives 5. A missing field yields "", which makes Convert.ToInt32
                        // throw and sends the whole method to its null return.
                        contract.Shares = Convert.ToInt32(jsonContract.TryGetValue("currHands", "")
                            .Replace("+", "").Replace("-", ""));

                        contract.PreSettlementPrice = jsonContract.TryGetValue("preSettlementP", default(double?));
                        // "--" is the display placeholder when the server omits a fund figure.
                        contract.FundFlow = jsonContract.TryGetValue("fundFlow", "--");
                        contract.PrecipitationFunds = jsonContract.TryGetValue("precipitationFunds", "--");

                        contract.MainContinueFlag = jsonContract.TryGetValue("contractFlag", "");
                        // A watch-list row is a user contract whatever its futureType; the row
                        // menu enables its commands (delete among them) for user contracts only.
                        contract.ContractType = ContractTypeEnum.User;
                        model.ContractInfoCollection.Add(contract);
                    }
                }
                return model;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 查询自选组列表请求
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static UserSelectionGroupList ParseUserSelectionGroups(IHttpResultInfo result)
        {
            // There is no try block here, so an exception while reading the response reaches the
            // caller instead of being logged.
            JsonString respJson = result.JsonResponse;

            UserSelectionGroupList model = new UserSelectionGroupList();
            model.ErrorNo = respJson.TryGetValue("error_no", -1);
            model.ErrorInfo = respJson.TryGetValue("error_info", "");

            JsonString[] jsonList = respJson.GetArray("data");
            if (jsonList != null)
            {
                // The group list is created only when a data array exists; otherwise
                // UserSelectionGroups is left as the constructor set it.
                model.UserSelectionGroups = new List<UserSelectionGroup>();

                UserSelectionGroup userSelectionGroup = null;
                foreach (JsonString jsonData in jsonList)
                {
                    // A new instance is made each pass, so every list entry is a distinct object
                    // even though one variable is reused.
                    userSelectionGroup = new UserSelectionGroup();
                    userSelectionGroup.GroupId = jsonData.TryGetValue("groupID", 0);
                    userSelectionGroup.GroupName = jsonData.TryGetValue("groupName", "");

                    model.UserSelectionGroups.Add(userSelectionGroup);
                }

            }

            return model;
        }


        #endregion
        #region 交易
        /// <summary>
        /// 解析订单页返回数据（期货版）
        /// </summary>
        /// <param name="respJson"></param>
        /// <returns></returns>
        public static OrderPageModel ParseOrderPage(IHttpResultInfo respJson)
        {
            // The model is created before any check so that every path, including the
            // empty-response one, returns a non-null object.
            OrderPageModel model = new OrderPageModel();
            JsonString jsonModel = respJson.JsonResponse;
            // Emptiness is tested on the result object's string form, while the fields below are
            // read from its JsonResponse.
            if (string.IsNullOrEmpty(respJson.ToString()))
            {
                model.ErrorNo = -1;
                model.ErrorInfo = "ParseOrderPage():交易下单页查询未返回任何信息";
                return model;
            }

            try
            {
                model.ErrorNo = jsonModel.TryGetValue("error_no", -1);
                model.ErrorInfo = jsonModel.TryGetValue("error_info", "");

                // Contract details and buttons are read only on success; on a server error the
                // model carries only the code and message.
                if (model.ErrorNo == 0)
                {
                    model.Symbol = jsonModel.TryGetValue("symbol", "");
                    model.Name = jsonModel.TryGetValue("name", "");
                    // Exchange is parsed by name with "NONE" as the missing-field default. An
                    // unrecognised name throws, and the catch below leaves the model partly filled
                    // while ErrorNo is still 0.
                    model.Exchange = (Exchange)Enum.Parse(typeof(Exchange), jsonModel.TryGetValue("exchange", "NONE"));
                    // A missing price step defaults to 1 here, whereas ParseTradeContract defaults
                    // it to 0.
                    model.PriceStep = jsonModel.TryGetValue("priceStep", 1D);
                    model.LastPx = jsonModel.TryGetValue("lastPx", 0D);
                    model.UpLimitPx = jsonModel.TryGetValue("upLimitPx", 0D);
                    model.LowLimitPx = jsonModel.TryGetValue("lowLimitPx", 0D);
                    model.BidPx = jsonModel.TryGetValue("bidPx", 0D);
                    model.AskPx = jsonModel.TryGetValue("askPx", 0D);
                    // Order price type is parsed by enum name and falls back to "LMT" when absent.
                    model.OrderPriceType = (OrderType)Enum.Parse(typeof(OrderType), jsonModel.TryGetValue<string>("orderPriceType", "LMT"));
                    model.PosStatus = jsonModel.TryGetValue<int>("posStatus", 0);
                    model.LongMarginRatio = jsonModel.TryGetValue<double>("longMarginRatio", 0);
                    model.ShortMarginRatio = jsonModel.TryGetValue<double>("shortMarginRatio", 0);

                    // The button array is not null-checked. If iterating fails, the catch logs it
                    // and BtnList keeps only the buttons added before the failure.
                    var btnLists = jsonModel.GetArray("btnList");

                    model.BtnList = new List<TradeBtn>();
                    foreach (var jsonBtnItem in btnLists)
                    {
                        TradeBtn btn = new TradeBtn();
                        btn.BtnType = (TradeBtnType)jsonBtnItem.TryGetValue<int>("btnType", 0);
                        btn.BtnText = jsonBtnItem.TryGetValue<string>("btnText", "");
                        btn.BtnPosition = jsonBtnItem.TryGetValue<int>("btnPosition", 0);
                        // Each button's side is parsed by name with "Buy" as the default, so an
                        // unknown side string stops the button loop.
                        btn.OrderSide = (OrderSide)Enum.Parse(typeof(OrderSide), jsonBtnItem.TryGetValue<string>("orderSide", "Buy"));
                        model.BtnList.Add(btn);
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse failures are only logged. ErrorNo keeps the server's value, so a caller
                // can see 0 alongside incomplete fields.
                Logger.WriteLineError("ParseOrderPage():" + ex);
            }
            return model;
        }

        /// <summary>
        /// 解析止盈止损图表上的详细情况
        /// </summary>
        /// <param name="respJson"></param>
        /// <returns></returns>
        public static StopProfitOrLoss ParseStopProfitOrLoss(IHttpResultInfo respJson)
        {
            StopProfitOrLoss model = new StopProfitOrLoss();
            JsonString jsonModel = respJson.JsonResponse;
            // Unlike ParseOrderPage, the emptiness check here uses the JSON object's own string
            // form.
            if (string.IsNullOrEmpty(jsonModel.ToString()))
            {
                model.ErrorNo = -1;
                model.ErrorInfo = "查询该止盈止损单未返回任何信息";
                return model;
            }

            try
            {
                model.ErrorNo = jsonModel.TryGetValue<int>("error_no", -1);
                model.ErrorInfo = jsonModel.TryGetValue("error_info", "");

                if (model.ErrorNo == 0)
                {
                    model.PriceStep = jsonModel.TryGetValue<double>("priceStep", 0);
                    model.Lots = jsonModel.TryGetValue<int>("lots", 0);
                    // Flags count as on only when the field equals 1; any other value, including
                    // the missing-field 0, reads as false.
                    model.IsStopProfit = jsonModel.TryGetValue<int>("stopProfit", 0) == 1;
                    // Trigger prices are kept as the server's strings, while the types stay
                    // integers.
                    model.StopProfitPx = jsonModel.TryGetValue<string>("stopProfitPx", "");
                    model.StopProfitType = jsonModel.TryGetValue<int>("stopProfitType", 0);
                    model.IsStopLoss = jsonModel.TryGetValue<int>("stopLoss", 0) == 1;
                    model.StopLossPx = jsonModel.TryGetValue<string>("stopLossPx", "");
                    model.StopLossType = jsonModel.TryGetValue<int>("stopLossType", 0);
                    model.Statement = jsonModel.TryGetValue<string>("statement", "");
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ParseStopProfitOrLoss():" + ex);
            }
            return model;
        }

        /// <summary>
        ///  解析进行中止盈止损
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static StopOrderNotTriggerModel ParseStopOrderNotTriggerModel(IHttpResultInfo result)
        {
            JsonString respJson = result.JsonResponse;
            var model = new StopOrderNotTriggerModel();
            try
            {
                model.ErrorNo = respJson.TryGetValue("error_no", -1);
                model.ErrorInfo = respJson.TryGetValue("error_info", "");
                // On a server error the method returns before Total or Data are touched.
                if (model.ErrorNo != 0)
                    return model;
                var list = respJson.GetArray("data");
                // Total is the row count of this response (three rows give 3). It is set before
                // the loop, so a failure mid-loop leaves Total above the number of rows in Data.
                model.Total = list.Length;
                foreach (var item in list)
                {
                    StopOrderNotTrigger stopItem = new StopOrderNotTrigger();
                    stopItem.StopId = item.TryGetValue<long>("stopID", 0);
                    stopItem.Symbol = item.TryGetValue<string>("symbol","");
                    stopItem.Name = item.TryGetValue<string>("name", "");
                    // Position side is a raw integer cast with 0 as the missing-field value.
                    stopItem.PosSide =(PosSide)item.TryGetValue<int>("posSide", 0);
                    stopItem.PosSideStr = item.TryGetValue<string>("posSideStr", "");
                    stopItem.StopType = item.TryGetValue<int>("stopType", 0);
                    stopItem.StopTypeStr = item.TryGetValue<string>("stopTypeStr", "");
                    // The stopPrice key is read as a double here, while the triggered-record
                    // parser keeps the same key as a string.
                    stopItem.TriggerPrice = item.TryGetValue<double>("stopPrice", 0);
                    stopItem.OrderType =item.TryGetValue<int>("orderType", 0);
                    stopItem.OrderTypeStr = item.TryGetValue<string>("orderTypeStr", "");
                    stopItem.Quantity = item.TryGetValue<int>("quantity", 0);
                    // A missing status string falls back to the pending label, matching the list
                    // this parser feeds.
                    stopItem.StatusStr = item.TryGetValue<string>("statusStr", "进行中");
                    stopItem.LastUpdateTime = item.TryGetValue<string>("lastUpdateTime", "");
                    model.Data.Add(stopItem);
                }
            }
            catch (Exception e)
            {
                // The catch replaces the server's message with a fixed one and sets -1, so rows
                // parsed before the failure come back marked as a failed query.
                model.ErrorInfo = "查询进行中止盈/损失败";
                model.ErrorNo = -1;
                Logger.WriteLineError(e.ToString());
            }
            return model;
        }
        /// <summary>
        /// 解析已经触发止盈止损
        /// </summary>
        public static StopOrderHasTriggerModel ParseStopOrderHasTriggerModel(IHttpResultInfo result)
        {
            JsonString respJson = result.JsonResponse;
            var model = new StopOrderHasTriggerModel();
            try
            {
                model.ErrorNo = respJson.TryGetValue("error_no", -1);
                model.ErrorInfo = respJson.TryGetValue("error_info", "");
                if (model.ErrorNo != 0)
                    return model;
                // Unlike the pending parser, no Total is set, so the row count is only the size of
                // Data.
                var list = respJson.GetArray("data");
                foreach (var item in list)
                {
                    StopOrderHasTrigger stopItem = new StopOrderHasTrigger();
                    stopItem.StopId = item.TryGetValue<long>("stopID", 0);
                    stopItem.Name = item.TryGetValue<string>("name", "");
                    stopItem.Symbol = item.TryGetValue<string>("symbol", "");
                    stopItem.OrderSideStr = item.TryGetValue<string>("orderSideStr", "");
                    stopItem.PosSide = (PosSide)item.TryGetValue<int>("posSide", 0);
                    stopItem.OffSetStr = item.TryGetValue<string>("offsetStr", "");
                    stopItem.Quantity = item.TryGetValue<int>("quantity", 0);
                    stopItem.OrderTypeStr = item.TryGetValue<string>("orderTypeStr", "");
                    // The trigger price stays a string, so the server's formatting is shown as
                    // sent.
                    stopItem.TriggerPrice = item.TryGetValue<string>("stopPrice", "");
                    stopItem.StopTypeStr =  item.TryGetValue<string>("stopTypeStr", "");
                    stopItem.TriggerTimeStr = item.TryGetValue<string>("triggerTimeStr", "");
                    // triggerResult holds the outcome of the order placed on trigger and is stored
                    // as EntrustResult.
                    stopItem.EntrustResult = item.TryGetValue<string>("triggerResult", "");
                    // Each row carries its own errorInfo, separate from the response-level
                    // ErrorInfo.
                    stopItem.ErrorInfo = item.TryGetValue<string>("errorInfo", "");
                    model.Data.Add(stopItem);
                }
            }
            catch (Exception e)
            {
                model.ErrorInfo = "查询止盈/损触发记录失败";
                model.ErrorNo = -1;
                Logger.WriteLineError(e.ToString());
            }
            return model;
        }
        /// <summary>
        /// 查询止损损历史详情
        /// </summary>
        public static StopOrderTriggerDetailModel ParseStopOrderTriggerDetail(string respJson)
        {
            // The JSON is built outside the try block, so any exception from parsing the raw text
            // reaches the caller.
            JsonString respModel = new JsonString(respJson);
            StopOrderTriggerDetailModel model = new StopOrderTriggerDetailModel();
            try
            {
                model.ErrorNo = respModel.TryGetValue<int>("error_no", -1);
                model.ErrorInfo = respModel.TryGetValue<string>("error_info", "");
                if (model.ErrorNo != 0)
                {
                    // A server-side error is logged with its message before the model is returned
                    // holding just the code and info.
                    Logger.WriteLineError("ParseStopOrderTriggerDetail():" + model.ErrorInfo);
                    return model;
                }
                // Here data is a single object rather than an array, since the detail covers one
                // stop order.
                var data = respModel.GetJson("data");
                model.ContractName = data.TryGetValue<string>("name", "");
                model.PosSide = data.TryGetValue<int>("posSide", 0);
                model.StopProfitPx = data.TryGetValue<double>("stopProfitPx", 0);
                // Profit and loss types are strings here, while ParseStopProfitOrLoss reads them
                // as integers.
                model.StopProfitType = data.TryGetValue<string>("stopProfitType", "");
                model.StopLossPx = data.TryGetValue<double>("stopLossPx", 0);
                model.StopLossType = data.TryGetValue<string>("stopLossType", "");
                model.StopType = data.TryGetValue<int>("stopType", 0);
                model.TriggerTime = data.TryGetValue<string>("triggerTime", "");
                model.LastUpdateTime = data.TryGetValue<string>("lastUpdateTime", "");
                model.OrderPrice = data.TryGetValue<double>("orderPrice", 0);
                model.Quantity = data.TryGetValue<int>("quantity", 0);
                // errorNo inside data is the trigger's own result code, defaulting to -1, and is
                // separate from the response's error_no.
                model.TirggerErrorNo = data.TryGetValue<int>("errorNo", -1);
                model.Result = data.TryGetValue<string>("result", "");
                model.Symbol = data.TryGetValue<string>("symbol", "");
            }
            catch (Exception e)
            {
                // Only a log entry marks a failure here. ErrorNo stays 0 after a successful
                // response, so the caller gets a success code with partly filled fields.
                Logger.WriteLineError("ParseStopOrderTriggerDetail():" + e);
            }
            return model;
        }
        #endregion

        #region 模拟交易

        /// <summary>
        /// 解析模拟交易首页
        /// </summary>
        /// <param name="respJson"></param>
        /// <returns></returns>
        public static VirtualTradeLoginModel ParseVirtualTradeLogin(string respJson)
        {
            var model = new VirtualTradeLoginModel();
            // The empty check comes before JsonString is built, so a null or empty body yields -1
            // with a fixed message instead of a parse attempt.
            if (string.IsNullOrEmpty(respJson))
            {
                model.ErrorNo = -1;
                model.ErrorInfo = "查询模拟交易首页未返回任何信息";
                return model;
            }

            try
            {
                JsonString jsonResp = new JsonString(respJson);
                model.ErrorNo = jsonResp.TryGetValue<int>("error_no", -1);
                model.ErrorInfo = jsonResp.TryGetValue("error_info", "");

                if (model.ErrorNo == 0)
                {
                    model.Name = jsonResp.TryGetValue<string>("name", "");
                    model.Description = jsonResp.TryGetValue<string>("description", "");
                    model.IconUrl = jsonResp.TryGetValue<string>("iconUrl", "");
                    model.ImageUrl = jsonResp.TryGetValue<string>("imageUrl", "");
                    // The entry counts as open only when openstate is exactly 1.
                    model.IsOpen = jsonResp.TryGetValue<int>("openstate", 0) == 1;

                }

            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ParseVirtualTradeLogin():" + ex);
            }
            return model;
        }
        /// <summary>
        /// 解析交易查询合约接口（期货版）
        /// </summary>
        /// <param name="respJson"></param>
        /// <returns></returns>
        public static ContractModel ParseTradeContract(string respJson)
        {
            var model = new ContractModel();
            if (string.IsNullOrEmpty(respJson))
            {
                model.ErrorNo = -1;
                model.ErrorInfo = "查询未返回任何信息";
                return model;
            }

            try
            {
                JsonString respModel = new JsonString(respJson);
                // This endpoint reports its status under "code" and "info" rather than "error_no"
                // and "error_info".
                model.ErrorNo = respModel.TryGetValue<int>("code", -1);
                model.ErrorInfo = respModel.TryGetValue<string>("info", "");
                JsonString[] contractInfo = respModel.GetArray("data");
                // Contract rows are parsed whatever the status code is. An exception stops the
                // loop but keeps the contracts already added.
                foreach (var jsonItem in contractInfo)
                {
                    ContractInfo itemInfo = new ContractInfo(BoardCategory.Future);
                    itemInfo.ContractName = jsonItem.TryGetValue<string>("contractName", "");
                    itemInfo.Symbol = jsonItem.TryGetValue<string>("symbol", "");
                    // Every row is labelled as futures, since this query serves the futures
                    // edition only.
                    itemInfo.Type = "期货";
                    itemInfo.Lots = jsonItem.TryGetValue<int>("lots", 0);
                    itemInfo.ContractId = jsonItem.TryGetValue<int>("contractID", 0);
                    // Exchange arrives by name here, whereas the watch list receives it as an
                    // integer.
                    itemInfo.Exchange = (Exchange)Enum.Parse(typeof(Exchange), jsonItem.TryGetValue<string>("exchange", "NONE"));
                    itemInfo.TradingUnit = jsonItem.TryGetValue<string>("tradingUnit", "--");
                    itemInfo.PriceStep = jsonItem.TryGetValue<double>("priceStep", 0);
                    itemInfo.MainContinueFlag = jsonItem.TryGetValue("contractFlag", "");
                    // futureType is cast directly to the contract type with 1 as the default. The
                    // watch-list parser instead forces User.
                    itemInfo.ContractType = (ContractTypeEnum)jsonItem.TryGetValue<int>("futureType", 1);
                    model.ContractInfo.Add(itemInfo);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ParseTradeContract():" + ex);
            }
            return model;
        }
        /// <summary>
        /// 解析拿到模拟账户
        /// </summary>
        /// <param name="respJson"></param>
        /// <returns></returns>
        public static VirtualAccount PareseVirtualAccount(string respJson)
        {
            // There is no empty-input check. Any failure is logged and the entity comes back with
            // only the fields set before it.
            var entity = new VirtualAccount();
            try
            {
                JsonString respModel = new JsonString(respJson);
                // The account response has no error code; the lowercase keys are read directly and
                // fall back to "" or 0.
                entity.UserToken = respModel.TryGetValue("usertoken", "");
                entity.Source = respModel.TryGetValue("source", 0);
                entity.AccountID = respModel.TryGetValue("accountid", "");
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("PareseVirtualAccount():" + ex);
            }
            return entity;
        }

        /// <summary>
        /// 查询是否显示模拟交易
        /// </summary>
        public static WebZeroOrOneModel ParseIsShowVirtualTrade(string respJson)
        {
            var respEntity = new WebZeroOrOneModel();
            if (string.IsNullOrEmpty(respJson))
            {
                respEntity.ErrorNo = -1;
                respEntity.ErrorInfo = "查询是否显示模拟交易未返回任何信息";
                return respEntity;
            }
            try
            {
                JsonString json = new JsonString(respJson);
                respEntity.ErrorNo = json.TryGetValue<int>("error_no", -1);
                respEntity.ErrorInfo = json.TryGetValue("error_info", "");
                if ((respEntity.ErrorNo == 0))
                {
                    // Num takes the raw showVirTrade value, and a missing field leaves it 0.
                    respEntity.Num = json.TryGetValue("showVirTrade", 0);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ParseIsShowVirtualTrade():" + ex);
            }
            return respEntity;
        }
        #endregion
    }
}
