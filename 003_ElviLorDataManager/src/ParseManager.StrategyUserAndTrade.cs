/*
 * Turns the JSON bodies of HTTP responses into model objects for quant strategies, user
 * registration, login and profile, and futures trading: broker list, trade login, funds, positions
 * and orders. Each static method takes the parsed JsonString from an IHttpResultInfo, except
 * ParseFuturesCompany, which builds one from a raw string. Each method first copies error_no
 * (fallback -1) and error_info into the model, then fills the payload fields. Failure handling
 * differs from method to method: some catch and report ErrorNo -1, some let exceptions reach the
 * caller, and ParseAccountFund can return null. The static TradeApi.IsRealTrade flag decides which
 * fields are read for funds and orders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Core;
using ElviLor.Infrastructure.Models.Quant;

namespace ElviLor.DataManager
{
    public static partial class ParseManager<T, TResult>
    {
        #region 策略支持

        /// <summary>
        /// Builds the list of strategies; a non-zero error_no returns the model with only the error
        /// fields set and no strategies.
        /// </summary>
        public static QuantStrategyListModel ParseQuantStrategyList(IHttpResultInfo resultInfo)
        {
            JsonString jsonData = resultInfo.JsonResponse;

            QuantStrategyListModel result = new QuantStrategyListModel();
            try
            {
                // Unlike the other methods, error_info is read with Get rather than TryGetValue.
                // This happens inside the try, so a failure here is also reported as the generic
                // list error.
                result.ErrorInfo = jsonData.Get("error_info");
                result.ErrorNo = jsonData.TryGetValue("error_no", -1);

                if (result.ErrorNo != 0)
                {
                    return result;
                }

                var dataArray = jsonData.GetArray("data");

                // A missing data array leaves the list empty while ErrorNo stays 0.
                if (dataArray != null)
                {
                    foreach (var data in dataArray)
                    {
                        var item = new QuantStrategyInfo();
                        item.StrategyId = data.TryGetValue("strategyID", "");
                        item.StrategyName = data.TryGetValue("strategyName", "");
                        item.ProfitRatio = data.TryGetValue("profitRatio", "");
                        item.MaxDrawdown = data.TryGetValue("maxDrawdown", "");
                        item.SharpeRatio = data.TryGetValue("sharpeRatio", "");
                        // The fallbacks -1 and 0 give the same outcome, because only an explicit 1
                        // sets the flag to true.
                        item.IsSub = data.TryGetValue("subStatus", -1) == 1;
                        item.IsFollow = data.TryGetValue("followStatus", 0) == 1;
                        result.QuantStrategyInfos.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from a single bad row, discards the error text from
                // the server and sets ErrorNo to -1. Rows added before the failure stay in the
                // list.
                result.ErrorInfo = "查询策略列表异常";
                result.ErrorNo = -1;
                Logger.WriteLineError(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Fills one strategy's detail and its position list. The error fields are read before the
        /// try, so an exception while reading them reaches the caller instead of being turned into
        /// ErrorNo -1.
        /// </summary>
        public static QuantStrategyDetailModel ParseQuantStrategyDetailModel(IHttpResultInfo resultInfo)
        {
            JsonString jsonData = resultInfo.JsonResponse;

            QuantStrategyDetailModel result = new QuantStrategyDetailModel();

            result.ErrorInfo = jsonData.TryGetValue("error_info", "");
            result.ErrorNo = jsonData.TryGetValue("error_no", -1);

            if (result.ErrorNo != 0)
            {
                return result;
            }

            try
            {
                // Detail fields are assigned one by one, so a failure further down leaves Detail
                // partly filled while ErrorNo is set to -1.
                result.Detail.StrategyId = jsonData.TryGetValue("strategyID", "");
                result.Detail.StrategyName = jsonData.TryGetValue("strategyName", "");
                result.Detail.StrategyDesc = jsonData.TryGetValue("strategyDesc", "");
                result.Detail.FollowUnits = jsonData.TryGetValue("followUnits", "");
                result.Detail.ProfitRatio = jsonData.TryGetValue("profitRatio", "");
                result.Detail.MaxDrawdown = jsonData.TryGetValue("maxDrawdown", "");
                result.Detail.SharpeRatio = jsonData.TryGetValue("sharpeRatio", "");
                result.Detail.AvgTradeFreq = jsonData.TryGetValue("avgTradeFreq", "");
                result.Detail.WinRate = jsonData.TryGetValue("winRate", "");
                result.Detail.AvgOpenLots = jsonData.TryGetValue("avgOpenLots", "");
                result.Detail.AvgProfit = jsonData.TryGetValue("avgProfit", "");
                result.Detail.AvgLoss = jsonData.TryGetValue("avgLoss", "");
                result.Detail.HotVariety = jsonData.TryGetValue("hotVariety", "");
                result.Detail.RiskInfo = jsonData.TryGetValue("riskInfo", "");
                result.Detail.HasFollowRight = jsonData.TryGetValue("followRight", 0) == 1;
                result.Detail.IsFollow = jsonData.TryGetValue("followStatus", 0) == 1;
                result.Detail.IsSub = jsonData.TryGetValue("subStatus", 0) == 1;

                // posList is used without a null check. If GetArray yields null here, the foreach
                // throws and the catch reports it as ErrorNo -1.
                var dataArray = jsonData.GetArray("posList");
                foreach (var data in dataArray)
                {
                    var item = new QuantStrategyPosition();
                    item.ContractId = data.TryGetValue("contractID", -1);
                    item.Symbol = data.TryGetValue("symbol", "");
                    item.Name = data.TryGetValue("name", "");
                    // The side enum comes from the integer posSideInt, while PosSideStr keeps the
                    // separate display text from posSide. The two are read independently and are
                    // not checked against each other.
                    item.PosSide = (PosSide)data.TryGetValue("posSideInt", 0);
                    item.PosSideStr = data.TryGetValue("posSide", "");
                    item.OpenPrice = data.TryGetValue("avgCost", "");
                    item.Pos = data.TryGetValue("posRate", "");
                    item.Profit = data.TryGetValue("profitRate", "");
                    result.PosList.Add(item);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                result.ErrorNo = -1;
                result.ErrorInfo = "转换策略详情异常";
            }
            return result;
        }

        /// <summary>
        /// Parses a page of strategy signals. Total holds the server's total count, which may be
        /// larger than the number of rows in this response.
        /// </summary>
        public static QuantStrategySignalModel ParseQuantStrategySignalModel(IHttpResultInfo resultInfo)
        {
            JsonString jsonData = resultInfo.JsonResponse;

            QuantStrategySignalModel result = new QuantStrategySignalModel();

            result.ErrorInfo = jsonData.TryGetValue("error_info", "");
            result.ErrorNo = jsonData.TryGetValue("error_no", -1);

            if (result.ErrorNo != 0)
            {
                return result;
            }

            try
            {
                result.Total = jsonData.TryGetValue("total", 0);

                var dataArray = jsonData.GetArray("data");

                // data is iterated without a null check, so a missing array ends in the catch with
                // ErrorNo -1.
                foreach (var data in dataArray)
                {
                    var item = new QuantStrategySignal();
                    item.Symbol = data.TryGetValue("symbol", "");
                    item.Name = data.TryGetValue("name", "");
                    item.ContractId = data.TryGetValue("contractID", 0);

                    item.TradeTime = data.TryGetValue("signalTime", "");
                    OrderSide o;
                    // orderSideV is a string matched against OrderSide member names. If TryParse
                    // fails, its return value is ignored and o keeps default(OrderSide), the
                    // enum's zero value.
                    Enum.TryParse(data.TryGetValue("orderSideV", "Buy"), out o);
                    item.OrderSide = o;
                    item.OrderSideStr = data.TryGetValue("orderSide", "");
                    // The offset enum comes from the integer offsetV, while OffsetStr keeps the
                    // display text.
                    item.Offset = (OffSet)data.TryGetValue("offsetV", 0);
                    item.OffsetStr = data.TryGetValue("offset", "");
                    item.Price = data.TryGetValue("price", "");
                    item.CostPrice = data.TryGetValue("costPx", "");
                    result.ObsSignal.Add(item);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                result.ErrorNo = -1;
                result.ErrorInfo = "转换策略详情异常";
            }
            return result;

        }

        /// <summary>
        /// Reads net-value and daily-profit series for a chart. There is no try and no error_no
        /// check, so the four extreme values and both arrays are read even when error_no signals an
        /// error.
        /// </summary>
        public static QuantStrategyProfits ParseStrategyProfitList(IHttpResultInfo resultInfo)
        {
            JsonString jsonData = resultInfo.JsonResponse;
            QuantStrategyProfits result = new QuantStrategyProfits();
            result.ErrorInfo = jsonData.TryGetValue("error_info", "");
            result.ErrorNo = jsonData.TryGetValue("error_no", -1);
            // The extreme values use GetDouble rather than TryGetValue, so their behaviour on a
            // missing key depends on JsonString.
            result.MaxNetValue = jsonData.GetDouble("maxNetV");
            result.MinNetVaule = jsonData.GetDouble("minNetV");

            result.MaxProfit = jsonData.GetDouble("maxProfit");
            result.MinProfit = jsonData.GetDouble("minProfit");
            var netValues = jsonData.GetArray("netValues");
            // The list is replaced only when the array is present. Otherwise NetValues keeps
            // whatever the model was constructed with.
            if (netValues != null)
            {
                result.NetValues = new List<StrategyNet>();
                foreach (var data in netValues)
                {
                    // tradeDate must be an exact eight-digit year, month and day string. A missing
                    // key gives "", which ParseExact rejects with a FormatException that
                    // propagates out of this method.
                    var item = new StrategyNet
                    {
                        TradeDate =
                            DateTime.ParseExact(data.TryGetValue("tradeDate", ""),
                                "yyyyMMdd",
                                CultureInfo.CurrentCulture,
                                DateTimeStyles.None),
                        NetValue = data.TryGetValue("netValue", 0.0)
                    };
                    result.NetValues.Add(item);
                }
            }

            var dayProfits = jsonData.GetArray("dayProfits");

            if (dayProfits != null)
            {
                // Follows the same pattern as NetValues: the list is replaced only when dayProfits
                // exists, and a malformed or missing tradeDate throws to the caller.
                result.DayProfits = new List<StrategyProfit>();
                foreach (var data in dayProfits)
                {
                    var item = new StrategyProfit();
                    item.TradeDate = DateTime.ParseExact(data.TryGetValue("tradeDate", ""),
                        "yyyyMMdd",
                        CultureInfo.CurrentCulture,
                        DateTimeStyles.None);
                    item.DayProfit = data.TryGetValue("dayProfit", 0.0);
                    result.DayProfits.Add(item);
                }
            }

            return result;
        }

        #endregion


        #region 用户登录+注册+个人信息
        /// <summary>
        /// Agreement text for the registration page is read only when error_no is 0. The server
        /// keys are spelled "argeement..." and must be kept as they are.
        /// </summary>
        public static UserRegisterPageModel ParseRegisterPage(IHttpResultInfo resultInfo)
        {
            JsonString jsonData = resultInfo.JsonResponse;
            UserRegisterPageModel result = new UserRegisterPageModel();

            result.ErrorInfo = jsonData.TryGetValue("error_info", "");
            result.ErrorNo = jsonData.TryGetValue("error_no", -1);
            if (result.ErrorNo == 0)
            {
                result.AgreementTip = jsonData.TryGetValue("argeementTip", "");
                result.AgreementHerfText = jsonData.TryGetValue("argeementHerfText", "");
                result.AgreementHerf = jsonData.TryGetValue("argeementHerf", "");
            }
            return result;
        }

        /// <summary>
        /// Copies every field regardless of error_no, so callers must check ErrorNo before using
        /// the tokens.
        /// </summary>
        public static UserLoginModel ParseUserLogin(IHttpResultInfo resultInfo)
        {
            JsonString jsonData = resultInfo.JsonResponse;
            UserLoginModel result = new UserLoginModel()
            {
                ErrorInfo = jsonData.TryGetValue("error_info", ""),
                ErrorNo = jsonData.TryGetValue("error_no", -1),
                IsNeedSetPassword = jsonData.TryGetValue("needSetPwd", 0) > 0,
                UserToken = jsonData.TryGetValue("userToken", ""),
                LiveToken = jsonData.TryGetValue("livetoken", "")
            };
            return result;
        }

        /// <summary>
        /// The profile fields are read only on success. The server's userName is stored as
        /// NickName.
        /// </summary>
        public static UserInfoModel ParseUserInfo(IHttpResultInfo resultInfo)
        {
            JsonString jsonData = resultInfo.JsonResponse;
            UserInfoModel result = new UserInfoModel();

            result.ErrorInfo = jsonData.TryGetValue("error_info", "");
            result.ErrorNo = jsonData.TryGetValue("error_no", -1);
            if (result.ErrorNo == 0)
            {
                result.Mobile = jsonData.TryGetValue("mobile", "");
                result.NickName = jsonData.TryGetValue("userName", "");
                result.HeadPicUrl = jsonData.TryGetValue("headPicUrl", "");
            }

            return result;
        }

        /// <summary>
        /// 分析基础信息，只有error和error info
        /// </summary>
        public static WebResposeBaseModel ParseBasic(IHttpResultInfo resultInfo)
        {
            // Reads the same two keys with the same fallbacks as every other parser here, for
            // responses that carry no payload.
            JsonString jsonData = resultInfo.JsonResponse;
            return new WebResposeBaseModel()
            {
                ErrorInfo = jsonData.TryGetValue("error_info", ""),
                ErrorNo = jsonData.TryGetValue("error_no", -1)
            };
        }

        #endregion

        #region 交易相关
        /// <summary>
        /// 解析期货公司列表
        /// </summary>
        public static FuturesCompanysModel ParseFuturesCompany(string responseStr)
        {
            // Only this method takes a raw response string instead of an IHttpResultInfo, so it
            // builds its own JsonString.
            JsonString key = new JsonString(responseStr);
            FuturesCompanysModel futuresCompanysModel = new FuturesCompanysModel();
            futuresCompanysModel.ErrorNo = key.TryGetValue("error_no", -1);
            // The fallback is a readable message rather than "", so a response without error_info
            // still shows an error text.
            futuresCompanysModel.ErrorInfo = key.TryGetValue("error_info", "获取期货公司出现错误");
            futuresCompanysModel.ArgeementHerf = key.TryGetValue("argeementHerf", "");
            futuresCompanysModel.ArgeementHerfText = key.TryGetValue("argeementHerfText", "");
            futuresCompanysModel.ArgeementTip = key.TryGetValue("argeementTip", "");
            futuresCompanysModel.AppQRImage = key.TryGetValue("appQRImg", "");
            // The ContainsKey check guards GetArray. Without data, the model is returned with only
            // its header fields set.
            var jsonData = key.ContainsKey("data") ? key.GetArray("data") : null;
            if (jsonData == null)
            {
                return futuresCompanysModel;
            }
            foreach (var jsonDatum in jsonData)
            {
                // The try is per company: a row that throws is logged and skipped, while the rows
                // before and after it are kept.
                try
                {
                    CompanyInfo companyInfo = new CompanyInfo();
                    companyInfo.CompanyId = jsonDatum.TryGetValue("companyID", 0);
                    companyInfo.BrokerType = jsonDatum.TryGetValue("brokerType", 0);
                    companyInfo.CompanyName = jsonDatum.TryGetValue("brokerName", "");
                    companyInfo.Description = jsonDatum.TryGetValue("desc", "");
                    companyInfo.IsOnLine = jsonDatum.TryGetValue("isOnline", 0);
                    companyInfo.Phone = jsonDatum.TryGetValue("phone", "");
                    companyInfo.Icon = jsonDatum.TryGetValue("ico", "");
                    if (!string.IsNullOrEmpty(companyInfo.CompanyName))
                    {
                        // The group key is the upper-cased first letter of the pinyin of the
                        // name's first character, which groups brokers alphabetically. If the
                        // conversion returns an empty string, Substring throws and that company is
                        // dropped by the per-row catch.
                        companyInfo.GroupKey =
                            StringUtil.ConvertToPinYin(companyInfo.CompanyName.Substring(0, 1)).Substring(0, 1).ToUpper();
                    }
                    companyInfo.OpenAccountAddress = jsonDatum.TryGetValue("hkUrl", "");
                    // TradeCounter is assigned only when the key exists, so without it the model's
                    // default value is kept.
                    if (jsonDatum.ContainsKey("tradingCounter"))
                        companyInfo.TradeCounter = (TradeCounterType)jsonDatum.TryGetValue("tradingCounter", 0);
                    futuresCompanysModel.ComapyInfos.Add(companyInfo);
                }
                catch (Exception se)
                {
                    Logger.WriteLineError("解析期货公司列表异常：" + se);
                }
            }
            return futuresCompanysModel;
        }


        /// <summary>
        /// 解析期货登录返回的信息
        /// </summary>
        public static TradeLoginModel ParseTradeLogin(IHttpResultInfo resultInfo)
        {
            // Converts the trade-login reply. Any exception overwrites whatever was read with
            // ErrorNo -1 and a login-failed message.
            TradeLoginModel resultModel = new TradeLoginModel();
            try
            {
                JsonString jsonData = resultInfo.JsonResponse;

                resultModel.ErrorNo = jsonData.TryGetValue("error_no", -1);
                resultModel.ErrorInfo = jsonData.TryGetValue("error_info", "");
                resultModel.TradeLoginInfo.TradeToken = jsonData.TryGetValue("tradeToken", "");
                // The fallback is 1, so a reply without isSigned counts as signed. All the other
                // flags here default to false.
                resultModel.TradeLoginInfo.IsSigned = jsonData.TryGetValue("isSigned", 1) == 1;
                resultModel.TradeLoginInfo.H5Url = jsonData.TryGetValue("h5Url", "");
                resultModel.TradeLoginInfo.SignDesc = jsonData.TryGetValue("signDesc", "");
                resultModel.TradeLoginInfo.SignImg = jsonData.TryGetValue("signImg", "");
                // isFirstLogin 1: the initial password must be changed before trading (a guess, see README).
                resultModel.TradeLoginInfo.IsFirstLogin = jsonData.TryGetValue("isFirstLogin", 0) == 1;
            }
            catch (Exception tle)
            {
                resultModel.ErrorNo = -1;
                resultModel.ErrorInfo = "解析交易登录返回内容异常，登录失败";
                Logger.WriteLineError("ParseTradeLogin" + tle);
            }
            return resultModel;
        }

        /// <summary>
        /// 解析账户资金信息
        /// </summary>
        public static FundModel ParseAccountFund(IHttpResultInfo respJson)
        {
            // model stays null until the JsonResponse has been read, so an exception at that point
            // makes this method return null. Callers must handle a null result.
            FundModel model = null;
            try
            {
                JsonString key = respJson.JsonResponse;
                model = new FundModel();
                model.ErrorNo = key.TryGetValue("error_no", -1);
                model.ErrorInfo = key.TryGetValue("error_info", "");
                // If the server sends no refreshInterval, the fallback is 30.
                model.RefreshInterval = key.TryGetValue("refreshInterval", 30);
                if (model.ErrorNo == 0)
                {
                    // Payload fields are read only when error_no is 0. They are written into the
                    // FundInfo object the model already holds.
                    var fundInfo = model.FundInfo;
                    fundInfo.AccountId = key.TryGetValue("accountID", "");
                    fundInfo.Avaiable = key.TryGetValue("available", 0.0);
                    fundInfo.Margin = key.TryGetValue("margin", 0.0);
                    fundInfo.Total = key.TryGetValue("total", 0.0);
                    // Some amounts are read as strings and others as doubles, which matches the
                    // types of the FundInfo properties being set.
                    fundInfo.Withdraw = key.TryGetValue("withdraw", "");
                    fundInfo.Margin = key.TryGetValue("margin", 0.0);
                    fundInfo.FrozenMargin = key.TryGetValue("frozenMargin", "");
                    fundInfo.FrozenBalance = key.TryGetValue("frozenBalance", "");
                    fundInfo.Commission = key.TryGetValue("commission", "");
                    fundInfo.FrozenCommission = key.TryGetValue("frozenCommission", "");
                    fundInfo.DropIncome = key.TryGetValue("dropIncome", 0.0);
                    fundInfo.CloseProfit = key.TryGetValue("closeProfit", 0.0);
                    fundInfo.InBalance = key.TryGetValue("inBalance", 0.0);
                    fundInfo.OutBalance = key.TryGetValue("outBalance", 0.0);
                    fundInfo.RiskRate = key.TryGetValue("riskRate", "");
                    fundInfo.BeginBalance = key.TryGetValue("beginBalance", 0.0);
                    fundInfo.CommissionReal = key.TryGetValue("commissionReal", 0.0);
                    fundInfo.FrozenCommissionReal = key.TryGetValue("frozenCommissionReal", 0.0);
                    // existFollow is read only in real trading, so in simulated mode ExistFollow
                    // keeps its default value.
                    if (TradeApi.IsRealTrade)
                    {
                        fundInfo.ExistFollow = key.TryGetValue("existFollow", 0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged. The model is returned partly filled with the ErrorNo
                // that was read, not -1.
                Logger.WriteLineError("ParseAccountFund:" + ex);
            }
            return model;
        }

        /// <summary>
        /// 解析账户持仓信息
        /// </summary>
        public static PositionModel ParsePosition(IHttpResultInfo respJsonn)
        {
            // Parses open positions. There is no try, so any exception here reaches the caller.
            JsonString key = respJsonn.JsonResponse;
            PositionModel model = new PositionModel();
            model.ErrorNo = key.TryGetValue("error_no", -1);
            model.ErrorInfo = key.TryGetValue("error_info", "");
            // RefreshInterval is set only when the key is present, so a missing key keeps the
            // model default instead of forcing 30.
            if (key.ContainsKey("refreshInterval"))
            {
                model.RefreshInterval = key.TryGetValue("refreshInterval", 30);
            }

            if (model.ErrorNo == 0)
            {
                // data is read only on success and without a null check.
                var jsonDatas = key.GetArray("data");
                foreach (var jsonData in jsonDatas)
                {
                    PositionInfo positionInfo = new PositionInfo();
                    positionInfo.ContractId = jsonData.TryGetValue("contractID", 0);
                    positionInfo.Symbol = jsonData.TryGetValue("symbol", "");
                    positionInfo.Name = jsonData.TryGetValue("name", "");
                    // Here exchange and posSide are name strings parsed with Enum.Parse, which
                    // throws on any value that is not a member name. The fallbacks "NONE" and
                    // "Net" apply only to missing keys.
                    positionInfo.Exchange = (Exchange)Enum.Parse(typeof(Exchange), jsonData.TryGetValue("exchange", "NONE"));
                    positionInfo.PosSide = (PosSide)Enum.Parse(typeof(PosSide), jsonData.TryGetValue("posSide", "Net"));
                    positionInfo.Volume = jsonData.TryGetValue("volume", 0);
                    positionInfo.TodayVol = jsonData.TryGetValue("todayVol", 0);
                    positionInfo.CanCloseVol = jsonData.TryGetValue("canCloseVol", 0);
                    positionInfo.ToadayEnableVol = jsonData.TryGetValue("todayEnableVol", 0);
                    // AvgPx stays text, while HoldAvgPx and the money fields are doubles.
                    positionInfo.AvgPx = jsonData.TryGetValue("avgPx", "");
                    positionInfo.HoldAvgPx = jsonData.TryGetValue("holdAvgPx", 0.0);
                    positionInfo.Margin = jsonData.TryGetValue("margin", 0.0);
                    positionInfo.LastPx = jsonData.TryGetValue("lastPx", 0.0);
                    positionInfo.DropIncome = jsonData.TryGetValue("dropIncome", 0.0);
                    positionInfo.DropIncomeFloat = jsonData.TryGetValue("dropIncomeFloat", 0.0);
                    positionInfo.MarketValue = jsonData.TryGetValue("marketValue", 0.0);
                    model.PositionInfos.Add(positionInfo);
                }
            }

            return model;
        }


        /// <summary>
        /// 解析委托返回的信息,返回委托数据列表
        /// </summary>
        public static EntrustModel ParseEntrust(IHttpResultInfo resultInfo)
        {
            // Parses the order list. Rows are read even when error_no is non-zero, because
            // error_no is not checked before data.
            JsonString jsonData = resultInfo.JsonResponse;
            EntrustModel entrustModel = new EntrustModel();
            try
            {
                // On an exception ErrorNo is set to -1, and the list keeps the rows parsed so
                // far.
                entrustModel.ErrorNo = jsonData.TryGetValue("error_no", -1);
                entrustModel.ErrorInfo = jsonData.TryGetValue("error_info", "");
                if (jsonData.ContainsKey("refreshInterval"))
                {
                    entrustModel.RefreshInterval = jsonData.TryGetValue("refreshInterval", 30);
                }

                // A missing data array makes the foreach throw, which the catch reports as ErrorNo
                // -1.
                var jsonDatas = jsonData.GetArray("data");
                foreach (var jData in jsonDatas)
                {
                    EntrustInfo entrustInfo = new EntrustInfo();
                    entrustInfo.OrderId = jData.TryGetValue("orderID", "");
                    entrustInfo.Symbol = jData.TryGetValue("symbol", "");
                    // When name is missing, the symbol is used as the display name.
                    entrustInfo.Name = jData.TryGetValue("name", entrustInfo.Symbol);
                    // Here exchange is an integer cast to the enum, unlike ParsePosition, which
                    // reads it as a name string. orderSide is still a name string parsed with
                    // Enum.Parse.
                    entrustInfo.Exchange = (Exchange)jData.TryGetValue("exchange", 0);
                    entrustInfo.OrderSide = (OrderSide)Enum.Parse(typeof(OrderSide), jData.TryGetValue("orderSide", "Buy"));
                    entrustInfo.OffSet = (OffSet)jData.TryGetValue("offset", 0);
                    entrustInfo.Quantity = jData.TryGetValue("quantity", 0);
                    entrustInfo.Price = jData.TryGetValue("price", "");
                    entrustInfo.OrderStatusStr = jData.TryGetValue("orderStatusStr", "");
                    entrustInfo.OrderTime = jData.TryGetValue("orderTime", "");

                    // The same orderStatus integer is read as OrderStatus in real trading and as
                    // VirtualOrderStatus in simulated trading, because the two modes use different
                    // status codes.
                    if (TradeApi.IsRealTrade)
                    {
                        //实盘返回比较丰富
                        entrustInfo.OrderTimeStr = jData.TryGetValue("orderTimeStr", "");
                        entrustInfo.OrderStatus = (OrderStatus)jData.TryGetValue("orderStatus", 0);
                        entrustInfo.ErrorMsg = jData.TryGetValue("errorMsg", "");
                    }
                    else
                    {
                        // In simulated mode there is no separate orderTimeStr, so the raw
                        // orderTime is reused as the display text.
                        entrustInfo.OrderTimeStr = entrustInfo.OrderTime;
                        //模拟
                        entrustInfo.OrderStatus = (VirtualOrderStatus)jData.TryGetValue("orderStatus", 0);
                    }
                    entrustInfo.Filled = jData.TryGetValue("filled", 0);
                    entrustInfo.LastPx = jData.TryGetValue("lastPx", "");
                    // CanCancel and Canceled are stored as integers, not converted to booleans.
                    entrustInfo.CanCancel = jData.TryGetValue("canCancel", 0);
                    entrustInfo.Canceled = jData.TryGetValue("canceled", 0);
                    entrustModel.EntrustInfos.Add(entrustInfo);
                }
            }
            catch (Exception ex)
            {
                entrustModel.ErrorNo = -1;
                entrustModel.ErrorInfo = "解析委托列表异常";
                Logger.WriteLineError("ParseEntrust:" + ex);
            }
            return entrustModel;
        }
        #endregion

    }
}
