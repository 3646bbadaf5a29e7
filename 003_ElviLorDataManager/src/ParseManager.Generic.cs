/*
 * Turns JSON responses from web calls into the app's result models. Each method reads a status
 * code and message first, then, in most methods only when the code is zero, walks the payload into
 * new typed objects. Two key families appear: "code"/"info" and "error_no"/"error_info", and each
 * method reads the one its endpoint returns. All but ParseTradeContractWithPrice take an
 * IHttpResultInfo and read its JsonResponse; that one wraps a raw string itself. The methods keep
 * no shared state and each returns a freshly built model, so they can be called in any order. Some
 * catch, log and return a partly filled model, while others let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using ElviLor.Core;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn;
using ElviLor.Infrastructure.Models.WebResposeModels.Quotations;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Infrastructure.Models.WebResposeModels.Transaction;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Utilities;
using System.Collections.ObjectModel;
using System.Windows;

namespace ElviLor.DataManager
{
    /// <summary>
    /// 用于将Json格式的返回结果解析为相一致的对象
    /// </summary>
    public static partial class ParseManager<T, TResult>
    {
        /// <summary>
        /// Parses a raw response string into a list of contracts with their price snapshot; on a
        /// nonzero code it returns with only the error fields set, and any exception while reading
        /// turns the result into ErrorNo -1 with the exception text as ErrorInfo, keeping contracts
        /// added before the failure.
        /// </summary>
        public static ContractWithPriceModel ParseTradeContractWithPrice(string respJson)
        {
            // Built outside the try block, so anything the JsonString constructor throws is not
            // caught by this method.
            var json = new JsonString(respJson);
            var data = new ContractWithPriceModel();
            try
            {

                // A missing code falls back to -1, so a response without it is treated as a
                // failure and returned before "data" is touched.
                data.ErrorNo = json.TryGetValue("code", -1);
                data.ErrorInfo = json.TryGetValue("info", "");
                if (data.ErrorNo != 0)
                {
                    return data;
                }
                var arraydata = json.GetArray("data");
                foreach (var j in arraydata)
                {
                    var temp = new ContractWithPrice();
                    temp.ContractId = j.TryGetValue("contractID", 0);
                    temp.Symbol = j.TryGetValue("symbol", "");
                    temp.ContractName = j.TryGetValue("contractName", "");
                    temp.PriceStep = j.TryGetValue("priceStep", 0D);
                    // Exchange is read as an int with -1 as a "missing" marker; only values of 0
                    // or more are cast, so a missing field leaves Exchange at its default instead
                    // of holding an undefined enum value. For example 2 becomes (Exchange)2.
                    var exchange = j.TryGetValue("exchange", -1);
                    if (exchange >= 0)
                    {
                        temp.Exchange = (Exchange)exchange;
                    }

                    temp.SettlementPx = j.TryGetValue("settlementPx", 0D);

                    temp.UpBoardPrice = j.TryGetValue("upLimitPx", 0D);
                    temp.DownBoardPrice = j.TryGetValue("downLimitPx", 0D);
                    temp.BidPrice1 = j.TryGetValue("bidPx1", 0D);
                    temp.AskPrice1 = j.TryGetValue("askPx1", 0D);
                    temp.AveragePrice = j.TryGetValue("avgPx", 0D);
                    temp.OpenPrice = j.TryGetValue("openPx", 0D);
                    temp.HighPrice = j.TryGetValue("highPx", 0D);
                    temp.LowPrice = j.TryGetValue("lowPx", 0D);
                    temp.LastPrice = j.TryGetValue("lastPx", 0D);
                    temp.UpDownRate = j.TryGetValue("upDownRate", "");
                    temp.UpDown = j.TryGetValue("upDown", "");
                    temp.ContractFlag = j.TryGetValue("contractFlag", "");
                    temp.Lots = j.TryGetValue("lots", 0);
                    ContractTypeEnum ex;
                    // Enum.TryParse matches the futureType text against ContractTypeEnum names
                    // (case-sensitive) or numeric text; an empty or unknown value falls back to
                    // ContractTypeEnum.Price.
                    temp.ContractType = Enum.TryParse<ContractTypeEnum>(j.TryGetValue("futureType", ""), out ex) ? ex : ContractTypeEnum.Price;

                    data.Data.Add(temp);
                }
            }
            catch (Exception ex)
            {
                // The server's info text is overwritten with the exception text, so callers see
                // the parse failure rather than the original message.
                data.ErrorInfo = ex.ToString();
                data.ErrorNo = -1;
                Logger.WriteLineError(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Copies trade-detail rows as plain strings; unlike most methods it parses "data" whatever
        /// the code is, and it has no try block, so exceptions go to the caller.
        /// </summary>
        public static TransactionDetailList ParseTransactionDetails(IHttpResultInfo result)
        {
            var json = result.JsonResponse;

            var data = new TransactionDetailList();
            data.ErrorNo = json.TryGetValue("code", -1);
            data.ErrorInfo = json.TryGetValue("info", "");
            var arraydata = json.GetArray("data");
            // TransactionDetails is only created when the array exists, so without "data" it keeps
            // whatever the model starts with.
            if (arraydata != null)
            {
                data.TransactionDetails = new ObservableCollection<TransactionDetail>();
                foreach (var j in arraydata)
                {
                    var temp = new TransactionDetail();
                    temp.AddPosition = j.TryGetValue("addPos", "");
                    temp.CurrHands = j.TryGetValue("currHands", "");
                    temp.NowPrice = j.TryGetValue("nowV", "");
                    temp.PositionSide = j.TryGetValue("posSide", "");
                    temp.Time = j.TryGetValue("time", "");
                    data.TransactionDetails.Add(temp);
                }
            }
            return data;
        }

        /// <summary>
        /// 解析无范围限制的查询行情（返回中的）数字的时候将前面可能出现的正负号去掉。
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string RemovePrefixChar(string str)
        {
            // Removes every '+' and '-' anywhere in the text, not only a leading sign: "-12.5"
            // becomes "12.5" and "+3" becomes "3".
            return str.Replace("+", "").Replace("-", "");
        }

        /// <summary>
        /// 解析没有范围限制的查询行情，返回数据并转换为TransactionPosition
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static TransactionPosition ParseTransactionPosition(IHttpResultInfo result)
        {
            // Fills one quote snapshot straight from the "data" object without checking the code
            // first; values stay strings, and when "data" is absent only the error fields are set.
            var json = result.JsonResponse;

            var data = new TransactionPosition();
            data.ErrorNo = json.TryGetValue("code", -1);
            data.ErrorInfo = json.TryGetValue("info", "");
            var j = json.GetJson("data");
            if (j != null)
            {
                data.ContractID = j.TryGetValue("contractID", 0);
                data.NowPrice = j.TryGetValue("nowV", "");
                data.UpDown = j.TryGetValue("upDown", "");
                data.UpDownRate = j.TryGetValue("upDownRate", "");
                data.BidPrice = j.TryGetValue("bidP", "");
                data.BidSize = j.TryGetValue("bids", "");
                data.AskPrice = j.TryGetValue("askP", "");
                data.AskSize = j.TryGetValue("asks", "");
                data.Position = j.TryGetValue("openInterest", "");
                data.CurrentHands = j.TryGetValue("currHands", "");
                data.WholeHands = j.TryGetValue("totalHands", "");
                data.OpenPrice = j.TryGetValue("openP", "");
                // Only the settlement, high, low, previous settlement, previous close and limit
                // prices pass through RemovePrefixChar; nowV, upDown, upDownRate and openP keep
                // their signs.
                data.SettlementPrice = RemovePrefixChar(j.TryGetValue("settlementPrice", ""));
                data.HighPirce = RemovePrefixChar(j.TryGetValue("highP", ""));
                data.LowPrice = RemovePrefixChar(j.TryGetValue("lowP", ""));
                data.Masukura = j.TryGetValue("masukura", "");
                data.OutSize = j.TryGetValue("outSize", "");
                data.OutSizeRatio = j.TryGetValue("outSizeRatio", "");
                data.InSize = j.TryGetValue("inSize", "");
                data.InSizeRatio = j.TryGetValue("inSizeRatio", "");

                data.PreSettlementPrice = RemovePrefixChar(j.TryGetValue("preSettlementPrice", ""));//前结算价
                data.PreClose = RemovePrefixChar(j.TryGetValue("preClose", ""));//前收盘
                data.UpLimitPrice = RemovePrefixChar(j.TryGetValue("upLimitPx", ""));//涨停价
                data.DownLimitPrice = RemovePrefixChar(j.TryGetValue("downLimitPx", ""));//跌停价
            }
            return data;
        }

        /// <summary>
        /// 获取分笔数据
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static FenBiDataModel ParseFenBiDataModel(IHttpResultInfo result)
        {
            // Builds the long/short split: totals, percentage text, star-sized grid widths and
            // per-row ratios. On a nonzero code it returns before Data is assigned.
            var json = result.JsonResponse;
            var data = new FenBiDataModel();
            data.ErrorNo = json.TryGetValue("code", -1);
            data.ErrorInfo = json.TryGetValue("info", "");
            if (data.ErrorNo != 0)
                return data;

            data.Data = new FenBiData();

            var j = json.GetJson("data");
            if (j != null)
            {
                data.Data.LongVol = j.TryGetValue("lVol", 0L);
                data.Data.LongRatio = j.TryGetValue("lRatio", "");
                data.Data.ShortVol = j.TryGetValue("sVol", 0L);
                data.Data.ShortRatio = j.TryGetValue("sRatio", "");

                double longGridLength;
                // The ratio text such as "62.5%" loses its trailing '%' and is parsed with the
                // current culture; if parsing fails the out value is 0.
                double.TryParse(data.Data.LongRatio.TrimEnd('%'), out longGridLength);

                double shortGridLength;
                double.TryParse(data.Data.ShortRatio.TrimEnd('%'), out shortGridLength);

                // Star units make the two widths share space in proportion: ratios "62.5%" and
                // "37.5%" give 62.5* and 37.5*, splitting the width 62.5 to 37.5.
                data.Data.LongGridLength = new GridLength(longGridLength, GridUnitType.Star);
                data.Data.ShortGridLength = new GridLength(shortGridLength, GridUnitType.Star);

                // The array is iterated without a null check, unlike the "data" object above.
                var arrayLongList = j.GetArray("longList");

                foreach (var longList in arrayLongList)
                {
                    var posSide = longList.TryGetValue("posSide", ""); //买卖方向
                    var ratio = Math.Round(Convert.ToDouble(longList.TryGetValue("ratio", "").TrimEnd('%')) / 100, 3);
                    var tuple = new Tuple<string, double>(posSide, ratio);
                    data.Data.LongList.Add(tuple);
                }

                var arrayShortList = j.GetArray("shortList");
                foreach (var shortList in arrayShortList)
                {
                    var posSide = shortList.TryGetValue("posSide", ""); //买卖方向
                    // Same conversion as the long list: percentage text to a fraction rounded to
                    // three decimals.
                    var ratio = Math.Round(Convert.ToDouble(shortList.TryGetValue("ratio", "").TrimEnd('%')) / 100, 3);

                    var tuple = new Tuple<string, double>(posSide, ratio);
                    data.Data.ShortList.Add(tuple);
                }
            }
            return data;
        }

        /// <summary>
        /// 与直播登录结果匹配
        /// </summary>
        public static LiveLoginModel ParseLiveLogin(IHttpResultInfo result)
        {
            // Reads the live-login fields from the top level of the response, not from a "data"
            // node, and only when error_no is 0; a missing error_no counts as -1 and skips them.
            var json = result.JsonResponse;

            var loginModel = new LiveLoginModel();
            loginModel.ErrorInfo = json.TryGetValue("error_info", "");
            loginModel.ErrorNo = json.TryGetValue("error_no", -1);
            if (loginModel.ErrorNo == 0)
            {
                loginModel.LiveType = json.TryGetValue("liveType", -1);
                loginModel.LiveToken = json.TryGetValue("liveToken", "");
                loginModel.AgentID = json.TryGetValue("agentID", -1);
            }
            return loginModel;
        }

        /// <summary>
        /// 解析品种的基础信息
        /// </summary>
        public static VarietyList PareseVarietyList(IHttpResultInfo result)
        {
            // Unlike the others, the code comes from GetInt with no default, so a missing "code"
            // is handled however that helper handles it.
            var json = result.JsonResponse;

            var varietyList = new VarietyList();
            varietyList.ErrorInfo = json.TryGetValue("info", "");
            varietyList.ErrorNo = json.GetInt("code");
            if (varietyList.ErrorNo == 0)
            {
                // The "type" value is cast without a range check, so a missing value gives
                // (ExchangeTabs)-1.
                varietyList.Exchange = (ExchangeTabs) json.TryGetValue("type", -1);
                varietyList.VarietyTypeInfos = new List<VarietyTypeInfo>();
                var array = json.GetArray("data");
                if (array != null)
                {
                    foreach (var varitytype in array)
                    {
                        var temp = new VarietyTypeInfo();
                        // Cast without the non-negative check used in ParseTradeContractWithPrice,
                        // so a missing exchange becomes (Exchange)-1.
                        temp.Exchange = (Exchange) varitytype.TryGetValue("exchange", -1);
                        temp.VarietyCode = varitytype.TryGetValue("varietyCode", "");
                        temp.VarietyID = varitytype.TryGetValue("varietyID", -1);
                        temp.VarietyName = varitytype.TryGetValue("varietyName", "");
                        varietyList.VarietyTypeInfos.Add(temp);
                    }
                }
            }

            return varietyList;
        }

        /// <summary>
        /// 是否是自选基本复用此结果
        /// </summary>
        public static WebZeroOrOneModel ParseIsUserStock(IHttpResultInfo result)
        {
            // The fallback error message is used only when error_info is absent; Num stays at its
            // default unless error_no is 0.
            var json = result.JsonResponse;

            var webResult = new WebZeroOrOneModel();
            webResult.ErrorInfo = json.TryGetValue("error_info", "查询是否自选失败");
            webResult.ErrorNo = json.TryGetValue("error_no", -1);
            if (webResult.ErrorNo == 0)
            {
                webResult.Num = json.TryGetValue("isUserStock", 0); //0：非自选，1：自选
            }

            return webResult;
        }

        /// <summary>
        /// 解析进入关于我们返回请求返回结果
        /// </summary>
        public static AboutUs ParseAboutUs(IHttpResultInfo result)
        {
            // Reads the company name, phone and website from the top level of the response when
            // error_no is 0.
            var json = result.JsonResponse;

            var aboutUs = new AboutUs();
            aboutUs.ErrorInfo = json.TryGetValue("error_info", "查询关于我们失败");
            aboutUs.ErrorNo = json.TryGetValue("error_no", -1);
            if (aboutUs.ErrorNo == 0)
            {
                aboutUs.CompanyName = json.TryGetValue("companyName", "");
                aboutUs.CustomerPhonte = json.TryGetValue("customerPhone", "");
                aboutUs.Website = json.TryGetValue("website", "");
            }

            return aboutUs;
        }

        /// <summary>
        /// 解析进入指数详细界面时返回的构成成分接口中返回的结果
        /// </summary>
        public static IndexComponentModel ParseIndexComponentModel(IHttpResultInfo result)
        {
            // Lists the components of an index; every row is tagged BoardCategory.Index whatever
            // the payload says.
            var json = result.JsonResponse;

            var indexComponentModel = new IndexComponentModel();
            indexComponentModel.ErrorInfo = json.TryGetValue("info", "查询指数构成成分接口失败");
            indexComponentModel.ErrorNo = json.TryGetValue("code", -1);
            if (indexComponentModel.ErrorNo == 0)
            {
                indexComponentModel.Data = new List<TransactionIndexDetail>();
                var array = json.GetArray("data");
                // No null check on the array here, so a missing "data" on a zero code depends on
                // what GetArray returns.
                foreach (var arrayData in array)
                {
                    var temp = new TransactionIndexDetail();
                    temp.BoardCategory = BoardCategory.Index;
                    temp.ContractId = arrayData.TryGetValue("contractID", 0);
                    temp.Symbol = arrayData.TryGetValue("symbol", "");
                    temp.ContractName = arrayData.TryGetValue("contractName", "");
                    temp.NowPrice = arrayData.TryGetValue("nowV", "");
                    temp.UpDownRate = arrayData.TryGetValue("upDownRate", "");
                    indexComponentModel.Data.Add(temp);
                }
            }

            return indexComponentModel;
        }

        /// <summary>
        /// 解析指标权限配置
        /// </summary>
        public static IndicatorPermissionModel ParseIndicatorPermissionModel(IHttpResultInfo result)
        {
            // Pairs three parallel arrays by index into a dictionary keyed by indicator id: ids
            // [3, 7], statuses [1, 0] and messages ["", "m"] give 3 with permission and 7 without
            // it, carrying "m". Any exception is only logged, so the model may come back with a
            // partial dictionary and ErrorNo still 0.
            var json = result.JsonResponse;

            var indicatorPermissionModel = new IndicatorPermissionModel();
            try
            {
                indicatorPermissionModel.ErrorInfo = json.TryGetValue("error_info", "查询指标权限接口失败");
                indicatorPermissionModel.ErrorNo = json.TryGetValue("error_no", -1);
                if (indicatorPermissionModel.ErrorNo == 0)
                {
                    indicatorPermissionModel.DicIndicator =
                        new Dictionary<int, IndicatorPermission>();
                    var data = json.GetJson("data");
                    var statusArr = data.GetObject("statusList");
                    var indicatorsArr = data.GetObject("indicatorIdList");
                    var messageArr = data.GetObject("messageList");

                    // The "as Object[]" casts give null for anything that is not an object array,
                    // and Array.ConvertAll then throws; that is caught below and logged.
                    var intStatusArr = Array.ConvertAll(statusArr as Object[], Convert.ToInt32);
                    var intIndicatorsArr =
                        Array.ConvertAll(indicatorsArr as Object[], Convert.ToInt32);
                    var strMessage = Array.ConvertAll(messageArr as Object[], Convert.ToString);

                    // All three arrays must have the same length; otherwise the error is logged
                    // and the empty dictionary is returned while ErrorNo stays 0.
                    if (intStatusArr.Length != intIndicatorsArr.Length
                        || intStatusArr.Length != strMessage.Length)
                    {
                        Logger.WriteLineError("indicatorsArr.length is not equal statusArr.lenth");
                        return indicatorPermissionModel;
                    }

                    for (int i = 0; i < intStatusArr.Length; i++)
                    {
                        var indicatorId = intIndicatorsArr[i];
                        var indicatorPermition = new IndicatorPermission();
                        indicatorPermition.IndicatorId = indicatorId;
                        // Only a status of exactly 1 grants permission; every other value counts
                        // as no permission.
                        indicatorPermition.HasPermission = intStatusArr[i] == 1;
                        indicatorPermition.NoPermissionMsg = strMessage[i];
                        // Dictionary.Add throws on a repeated id, which ends the loop via the
                        // catch and keeps the entries added so far.
                        indicatorPermissionModel.DicIndicator.Add(indicatorId, indicatorPermition);
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.WriteLineError(exp.ToString());
            }
            return indicatorPermissionModel;
        }

        /// <summary>
        /// 解析订单配置
        /// </summary>
        public static OrderConfigModel ParseOrderConfigModel(IHttpResultInfo result)
        {
            // Reads a two-level structure: each config entry carries its type, label and default
            // order type plus a nested "list" of allowed order types. A failure part way is logged
            // and the entries parsed so far are kept.
            var json = result.JsonResponse;

            var model = new OrderConfigModel();
            try
            {
                model.ErrorInfo = json.TryGetValue("error_info", "查询交易设置接口失败");
                model.ErrorNo = json.TryGetValue("error_no", -1);
                if (model.ErrorNo == 0)
                {
                    var orderConfig = json.GetArray("data");
                    foreach (var config in orderConfig)
                    {
                        OrderConfigEntity orderConfigEntity = new OrderConfigEntity();
                        orderConfigEntity.ConfigType = config.TryGetValue("configType", 0);
                        orderConfigEntity.ConfigTypeStr = config.TryGetValue("configTypeStr", "");
                        orderConfigEntity.DefaultOrderType = config.TryGetValue("orderType", 0);

                        // Each nested item is added to the LstOrderType collection of the config
                        // entry it belongs to.
                        var orderList = config.GetArray("list");
                        foreach (var item in orderList)
                        {
                            OrderTypeEntity orderItem = new OrderTypeEntity();
                            orderItem.OrderType = item.TryGetValue("orderType", 0);
                            orderItem.OrderTypeStr = item.TryGetValue("orderTypeStr", "");
                            orderConfigEntity.LstOrderType.Add(orderItem);
                        }
                        model.Data.Add(orderConfigEntity);
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.WriteLineError(exp.ToString());
            }
            return model;
        }

        /// <summary>
        /// 解析根据配置类型查询限价配置
        /// </summary>
        public static OrderConfigByTypeModel ParseOrderConfigByTypeModel(IHttpResultInfo result)
        {
            // Flat version of ParseOrderConfigModel: "data" is directly a list of order types for
            // one config type, and failures are logged with earlier rows kept.
            var json = result.JsonResponse;

            var model = new OrderConfigByTypeModel();
            try
            {
                model.ErrorInfo = json.TryGetValue("error_info", "根据委托类型查询可设置的委托类型接口失败");
                model.ErrorNo = json.TryGetValue("error_no", -1);
                if (model.ErrorNo == 0)
                {
                    var orderConfig = json.GetArray("data");
                    foreach (var config in orderConfig)
                    {
                        OrderTypeEntity orderItem = new OrderTypeEntity();
                        orderItem.OrderType = config.TryGetValue("orderType", 0);
                        orderItem.OrderTypeStr = config.TryGetValue("orderTypeStr", "");
                        model.Data.Add(orderItem);
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.WriteLineError(exp.ToString());
            }
            return model;
        }

        /// <summary>
        /// 查询行情预警设置解析
        /// </summary>
        public static GetEarlyWarnModel ParseGetMarketEarlyWarn(IHttpResultInfo result)
        {
            // Reads the warning settings from the top level of the response, not under "data";
            // there is no try block, so conversion errors reach the caller.
            var json = result.JsonResponse;

            var model = new GetEarlyWarnModel();
            model.ErrorInfo = json.TryGetValue("error_info", "查询设置的行情预警失败");
            model.ErrorNo = json.TryGetValue("error_no", -1);
            if (model.ErrorNo == 0)
            {
                model.Symbol = json.TryGetValue("symbol", "");
                model.ContratctId = json.TryGetValue("contractID", 0);
                model.Doc = json.TryGetValue("doc", "");
                model.ContractName = json.TryGetValue("contractName", "");
                model.LastPx = json.TryGetValue("lastPx", "");
                model.UpDownRate = json.TryGetValue("upDownRate", "");
                model.UpDownRateLimit = Convert.ToDouble(json.Get("upDownRateLimit"));
                // The price step defaults to 1 rather than 0 when the field is missing.
                model.PriceStep = json.TryGetValue("priceStep", 1D);
                var settingList = json.GetArray("userSettings");
                // Both a missing array and an empty one leave UserSetting as the model created it.
                if (settingList != null && settingList.Length > 0)
                {
                    foreach (var setting in settingList)
                    {
                        UserEarlyWarnSetting userSetting = new UserEarlyWarnSetting();
                        userSetting.ConditionId = setting.TryGetValue("conditionID", 0);
                        userSetting.ConditionName = setting.TryGetValue("conditionName", "");
                        // conditionValue is first read as text; if that is empty or missing the
                        // value is 0, otherwise it is read a second time as a double.
                        userSetting.CondititonValue = String.IsNullOrEmpty(setting.TryGetValue("conditionValue", "")) ? 0 : setting.TryGetValue("conditionValue", 0.0);
                        userSetting.Status = setting.TryGetValue("status", 0);
                        userSetting.Unit = setting.TryGetValue("unit", ""); 
                        model.UserSetting.Add(userSetting);
                    }
                }
            }
            return model;
        }
    }
}
