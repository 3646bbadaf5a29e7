/*
 * Turns HTTP responses into typed result models for stock watchlists, message-center lists, and
 * spread lists and charts (futures against spot, and cross-product). Every parser reads the JSON
 * body from the response and fills an error code and error text first. It maps rows only when the
 * code is 0, so callers check ErrorNo before using Data. List parsers copy each element of the
 * "data" array into one entity per row. The two chart parsers instead read a single "data" object,
 * scale integer prices by the decimal-place count, track the price range and build x-axis labels.
 * The methods keep only locals between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate;
using ElviLor.Infrastructure.Models.WebResposeModels.MsgCenter;
using ElviLor.Infrastructure.Utilities;
using Newtonsoft.Json;

namespace ElviLor.DataManager
{
    public static partial class ParseManager<T, TResult>
    {
        #region 解析沪深数据

        /// <summary>
        /// 接口解析：数据转沪深自选实体类
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static AStockUserSelectionModel ParseAStockUserSelectionModel(IHttpResultInfo response)
        {
            // The fallbacks matter: a body with no error_no yields -1, so a missing code counts as
            // failure and no rows are read, while the default text still gives the caller a
            // message to show.
            var jsonData = response.JsonResponse;
            var aSInfoModel = new AStockUserSelectionModel
            {
                ErrorInfo = jsonData.TryGetValue("error_info", "获取沪深自选列表失败"),
                ErrorNo = jsonData.TryGetValue("error_no", -1)
            };
            // Rows are parsed only for code 0; on any other code the model is returned with just
            // the two error fields set.
            if (aSInfoModel.ErrorNo == 0)
            {
                JsonString[] array = jsonData.GetArray("data", false);
                // Index is a 1-based position: the first element (i = 0) gets Index 1 and the
                // third gets Index 3.
                for (int i = 0; i < array.Count(); i++)
                {
                    var item = array[i];
                    // The numeric market code is cast straight to AStockDetailCategory, so an
                    // unknown number still becomes an enum value rather than failing; prices,
                    // volumes and rates stay as the server's strings, with no number parsing here.
                    var aSInfo = new AStockEntity
                    {
                        Index = i + 1,
                        ContractId = item.TryGetValue("innercode", 0),
                        Symbol = item.TryGetValue("stockcode", ""),
                        ContractName = item.TryGetValue("stockname", ""),
                        Market = (AStockDetailCategory)item.TryGetValue("market", 0),
                        NowV = item.TryGetValue("nowv", ""),
                        UpDown = item.TryGetValue("updown", ""),
                        UpDownRate = item.TryGetValue("updownrate", ""),
                        Ask1P = item.TryGetValue("ask1p", ""),
                        Bid1P = item.TryGetValue("bid1p", ""),
                        LiTotalVolume = item.TryGetValue("litotalvolumetrade", ""),
                        LiTotalValue = item.TryGetValue("litotalvaluetrade", ""),
                        HighP = item.TryGetValue("highp", ""),
                        LowP = item.TryGetValue("lowp", ""),
                        OpenP = item.TryGetValue("openp", ""),
                        PreClose = item.TryGetValue("preclose", ""),
                        TurnOverRate = item.TryGetValue("turnoverrate", ""),
                        Qratio = item.TryGetValue("qratio", ""),
                        InnerVol = item.TryGetValue("innervol", ""),
                        OuterVol = item.TryGetValue("outervol", "")
                    };
                    // Rows are appended in the same order the server sent them.
                    aSInfoModel.Data.Add(aSInfo);
                }
            }
            return aSInfoModel;
        }


        /// <summary>
        /// 接口解析：数据转沪深导航页自选实体类
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static AStockUserNavigationSelectionModel ParseAStockUserNavigationSelectionModel(IHttpResultInfo response)
        {
            var jsonData = response.JsonResponse;
            var aSInfoModel = new AStockUserNavigationSelectionModel()
            {
                ErrorInfo = jsonData.TryGetValue("error_info", "获取沪深导航页自选列表失败"),
                ErrorNo = jsonData.TryGetValue("error_no", -1)
            };
            if (aSInfoModel.ErrorNo == 0)
            {
                JsonString[] array = jsonData.GetArray("data", false);
                for (int i = 0; i < array.Count(); i++)
                {
                    var item = array[i];
                    // Navigation entries keep only five fields, and the current price "nowv" lands
                    // in LastPrice here rather than in NowV as in the full watchlist.
                    var aSInfo = new AStockNavigationContract
                    {
                        ContractId = item.TryGetValue("innercode", 0),
                        Symbol = item.TryGetValue("stockcode", ""),
                        ContractName = item.TryGetValue("stockname", ""),
                        LastPrice = item.TryGetValue("nowv", ""),
                        UpDownRate = item.TryGetValue("updownrate", "") //涨跌幅
                    };
                    aSInfoModel.Data.Add(aSInfo);
                }
            }
            return aSInfoModel;
        }

        #endregion

        #region 解析消息中心数据：消息列表、消息设置列表对应的数据

        /// <summary>
        /// 解析返回的消息设置列表数据
        /// </summary>
        /// <returns></returns>
        public static MsgSetListModel ParseMsgSetListModel(IHttpResultInfo result)
        {
            JsonString jsonData = result.JsonResponse;
            MsgSetListModel msgSetList = new MsgSetListModel()
            {
                ErrorInfo = jsonData.TryGetValue("error_info", "客户端获取消息设置列表失败"),
                ErrorNo = jsonData.TryGetValue("error_no", -1)
            };
            // Unlike the watchlist parsers, the message parsers return immediately on a non-zero
            // code.
            if (msgSetList.ErrorNo != 0) return msgSetList;
            JsonString[] array = jsonData.GetArray("data", false);
            // A null or empty "data" array is not treated as an error: the model comes back with
            // ErrorNo 0 and no rows added.
            if (array == null || array.Length <= 0) return msgSetList;
            foreach (var item in array)
            {
                var msgSet = new MsgSet
                {
                    FromUserId = item.TryGetValue("FromUserID", 0),
                    MsgDescribe = item.TryGetValue("MsgDescribe", ""),
                    IsOn = item.TryGetValue("IsOn", 0)
                };

                msgSetList.Data.Add(msgSet);
            }
            return msgSetList;
        }

        /// <summary>
        /// 解析返回的消息中心列表数据
        /// </summary>
        /// <returns></returns>
        public static MsgCategoryListModel ParseMsgCategoryListModel(IHttpResultInfo result)
        {
            JsonString jsonData = result.JsonResponse;
            MsgCategoryListModel msgCategoryList = new MsgCategoryListModel()
            {
                ErrorInfo = jsonData.TryGetValue("error_info", "客户端获取消息中心列表失败"),
                ErrorNo = jsonData.TryGetValue("error_no", -1)
            };
            if (msgCategoryList.ErrorNo != 0) return msgCategoryList;
            JsonString[] array = jsonData.GetArray("data", false);
            if (array == null || array.Length <= 0) return msgCategoryList;
            foreach (var item in array)
            {
                var msgCategory = new MsgCategory()
                {
                    TitleContent = item.TryGetValue("TitleContent", ""),
                    FromUserId = item.TryGetValue("FromUserID", 0),
                    PushTime = item.TryGetValue("PushTime", ""),
                    UnReadCount = item.TryGetValue("UnReadCount", ""),
                    MsgDescribe = item.TryGetValue("MsgDescribe", ""),
                    Icon = item.TryGetValue("IsOn", "")
                };
                int unReadCount;
                // The unread flag is derived from the count string, which may carry a '+' marker:
                // "99+" trims to "99" and parses to 99, so the flag is true. "0" gives false, and
                // a missing, non-numeric or negative value also gives false because the parse or
                // the > 0 test fails. Trim removes '+' only at the ends, so "9+9" still fails to
                // parse.
                msgCategory.IsShowUnReadFlag = msgCategory.UnReadCount != null
                    && int.TryParse(msgCategory.UnReadCount.Trim('+'), out unReadCount) && unReadCount > 0;
                msgCategoryList.Data.Add(msgCategory);
            }
            return msgCategoryList;
        }

        /// <summary>
        /// 解析返回的单类消息列表数据
        /// </summary>
        /// <returns></returns>
        public static MsgListByCategoryIdModel ParseMsgListByCategoryIdModel(IHttpResultInfo result)
        {
            JsonString jsonData = result.JsonResponse;
            // The fallback text names the method, so a failure that carries no server message
            // still points to this parser.
            MsgListByCategoryIdModel msgListById = new MsgListByCategoryIdModel()
            {
                ErrorInfo = jsonData.TryGetValue("error_info", "ParseMsgListByCategoryIdModel():客户端获取错误信息失败"),
                ErrorNo = jsonData.TryGetValue("error_no", -1)
            };
            if (msgListById.ErrorNo != 0) return msgListById;
            // Total is read before the emptiness check, so a successful response with no rows
            // still reports the server's total.
            msgListById.Total = jsonData.TryGetValue("total", 0);
            JsonString[] array = jsonData.GetArray("data", false);
            if (array == null || array.Length <= 0) return msgListById;
            foreach (var item in array)
            {
                var singleMsg = new SingleMsg
                {
                    FromUserId = item.TryGetValue("FromUserID", 0),
                    Title = item.TryGetValue("Title", ""),
                    TitleContent = item.TryGetValue("TitleContent", ""),
                    PushType = item.TryGetValue("PushType", 0),
                    PushTime = item.TryGetValue("PushTime", "")
                };
                msgListById.Data.Add(singleMsg);
            }
            return msgListById;
        }
        #endregion

        #region 期现
        /// <summary>
        /// 解析返回的期现数据
        /// </summary>
        /// <returns></returns>
        public static QixianDataModel ParseQixianDataModel(IHttpResultInfo result)
        {
            JsonString jsonData = result.JsonResponse;
            // Spread endpoints report status under "info" and "code" rather than "error_info" and
            // "error_no"; a missing code still defaults to -1.
            QixianDataModel msgListById = new QixianDataModel()
            {
                ErrorInfo = jsonData.TryGetValue("info", "获取期现数据失败"),
                ErrorNo = jsonData.TryGetValue("code", -1)
            };
            if (msgListById.ErrorNo != 0) return msgListById;
            JsonString[] array = jsonData.GetArray("data", false);
            if (array == null || array.Length <= 0) return msgListById;
            // Data is replaced with a list presized to the row count only when rows exist; on
            // empty data the model keeps whatever Data it was constructed with.
            msgListById.Data = new List<QixianData>(array.Length);
            foreach (JsonString item in array)
            {
                var singleMsg = new QixianData
                {
                    ContractId = item.TryGetValue("contractID", 0),
                    Symbol = item.TryGetValue("symbol", ""),
                    ContractName = item.TryGetValue("contractName", ""),
                    UpDown = item.TryGetValue("upDown", ""),
                    UpDownRate = item.TryGetValue("upDownRate", ""),
                    FutureType = (ArbitrageFutureTypeEnum)item.TryGetValue("futureType", 0)

                };
                msgListById.Data.Add(singleMsg);
            }
            return msgListById;
        }
        /// <summary>
        /// 解析返回的现货数据
        /// </summary>
        /// <returns></returns>
        public static XianhuoDataModel ParseXianhuoDataModel(IHttpResultInfo result)
        {
            JsonString jsonData = result.JsonResponse;
            XianhuoDataModel msgListById = new XianhuoDataModel
            {
                ErrorInfo = jsonData.TryGetValue("info", "获取现货数据列表失败"),
                ErrorNo = jsonData.TryGetValue("code", -1)
            };
            if (msgListById.ErrorNo != 0) return msgListById;
            JsonString[] array = jsonData.GetArray("data", false);
            if (array == null || array.Length <= 0) return msgListById;
            msgListById.Data = new List<QixianData>(array.Length);
            foreach (JsonString item in array)
            {
                // Spot rows reuse QixianData, and the spot price "spotPx" is stored in UpDown, so
                // readers of UpDown get a price here rather than a change.
                var singleMsg = new QixianData
                {
                    ContractId = item.TryGetValue("contractID", 0),
                    Symbol = item.TryGetValue("symbol", ""),
                    ContractName = item.TryGetValue("contractName", ""),
                    UpDown = item.TryGetValue("spotPx", ""),
                    UpDownRate = item.TryGetValue("upDownRate", ""),
                    FutureType = (ArbitrageFutureTypeEnum)item.TryGetValue("futureType", 0)
                };
                msgListById.Data.Add(singleMsg);
            }
            return msgListById;
        }

        /// <summary>
        /// Parses one futures-against-spot chart. It reads header fields from the "data" object,
        /// then the "futureSpotShares" series scaled by 10^place. It also records the overall high
        /// and low across both price lines and builds x-axis labels keyed by point index.
        /// </summary>
        public static ArbitrateChartDataModel ParseArbitrateChartDataModel(IHttpResultInfo result)
        {
            JsonString jsonData = result.JsonResponse;
            ArbitrateChartDataModel msgListById = new ArbitrateChartDataModel()
            {
                ErrorInfo = jsonData.TryGetValue("info", "获取期现详情(图表)数据失败"),
                ErrorNo = jsonData.TryGetValue("code", -1)
            };
            if (msgListById.ErrorNo != 0) return msgListById;


            // Unlike the list parsers, "data" is a single object here; the braces that follow only
            // scope the chart-building steps.
            JsonString item = jsonData.GetJson("data");
            {
                // DecimalPlace comes from "place" and later drives both the scaling and the
                // rounding of every series price.
                msgListById.Data = new ArbitrateChartData()
                {
                    ContractId = item.TryGetValue("contractID", 0),
                    Symbol = item.TryGetValue("symbol", ""),
                    ContractName = item.TryGetValue("contractName", ""),
                    UpDown = item.TryGetValue("upDown", ""),
                    UpDownRate = item.TryGetValue("upDownRate", ""),
                    DecimalPlace = item.TryGetValue("place", 0),
                    Scount = item.TryGetValue("scount", 0),
                    BasisDiff = item.GetValue<string>("basisDiff", ""),
                    BasisDiffRate = item.GetValue<string>("basisDiffRate", "")
                    //FutureSpotData是ArbitrateChartData()的对象属性

                };

                JsonString[] array = item.GetArray("futureSpotShares", false);
                // With no series points the header is returned without range or axis labels, so
                // MaxPrice and MinPrice keep the values the model started with.
                if (array == null || array.Length <= 0) return msgListById;

                // The same count is the digits argument of Math.Round, which throws
                // ArgumentOutOfRangeException for values below 0 or above 15.
                int dataCount = msgListById.Data.DecimalPlace;
                // Prices arrive as integers scaled by 10^place. With place = 2, futureNowV 350012
                // becomes 350012 / 100 = 3500.12, rounded to 2 decimals; with place = 0 the
                // divisor is 1 and values pass through unchanged.
                double val = Math.Pow(10, dataCount);
                // Walking backward reverses the order: source element n-1 becomes
                // FutureSpotData[0] and source element 0 ends up last. Every index used below
                // refers to this reversed list.
                for (int i = array.Length - 1; i >= 0; i--)//从后往前遍历
                {
                    var futuerSpotJSon = array[i];
                    // Timestamps are parsed with the shared LongDateTimeFormate pattern under the
                    // current culture, and basisNowV is scaled and rounded exactly like the two
                    // prices.
                    var futureSpotData = new FutureSpotData()
                    {
                        FutureNowV = Math.Round(futuerSpotJSon.TryGetValue<double>("futureNowV", 0) / val, dataCount),
                        SpotNowV = Math.Round(futuerSpotJSon.TryGetValue<double>("spotNowV", 0) / val, dataCount),
                        TimeStamp = futuerSpotJSon.GetDateTime("timeStamp", LongDateTimeFormate, CultureInfo.CurrentCulture),
                        BasicNowV = Math.Round(futuerSpotJSon.TryGetValue<double>("basisNowV", 0) / val, dataCount),
                    };

                    double maxPrice, minPrice;
                    // The higher and lower of the two prices at this point feed the chart's
                    // vertical range; on a tie both take the spot price.
                    if (futureSpotData.FutureNowV > futureSpotData.SpotNowV)
                    {
                        maxPrice = futureSpotData.FutureNowV;
                        minPrice = futureSpotData.SpotNowV;
                    }
                    else
                    {
                        maxPrice = futureSpotData.SpotNowV;
                        minPrice = futureSpotData.FutureNowV;
                    }

                    if (maxPrice > msgListById.Data.MaxPrice)
                    {
                        msgListById.Data.MaxPrice = maxPrice;
                    }

                    // A MinPrice of 0 counts as not yet set, so the first point always seeds it
                    // and afterwards only lower values replace it. Take points (3500, 3490) then
                    // (3510, 3495), with MaxPrice starting at 0: the result is MinPrice 3490 and
                    // MaxPrice 3510.
                    if (minPrice < msgListById.Data.MinPrice || msgListById.Data.MinPrice == 0)
                    {
                        msgListById.Data.MinPrice = minPrice;
                    }

                    msgListById.Data.FutureSpotData.Add(futureSpotData);
                }

                // The results are cast with as, so a value that is not an object array leaves
                // axisText or axisIndex null instead of throwing.
                var axisText = item.GetObject("timeaxistext") as object[];//缺省值为null
                var axisIndex = item.GetObject("timeaxisindex") as object[];

                // When the server supplies labels, text i is stored under the position given by
                // index i, so axisIndex must have at least as many entries as axisText.
                if (axisText != null && axisText.Length > 0)
                {
                    for (int i = 0; i < axisText.Length; i++)
                    {
                        msgListById.Data.AxisXCollection.Add(Convert.ToInt32(axisIndex[i]), axisText[i].ToString());
                    }
                }
                else
                {
                    // Otherwise four labels are generated from the series itself, under key 1, key
                    // segmentCount, key 2 × segmentCount and the last index.
                    if (array.Length > 0)
                    {
                        // segmentCount uses integer division: 10 points give 3, so labels go under
                        // keys 1, 3, 6 and 9. With fewer than 3 points it is 0, and the loop
                        // writes key 0 twice.
                        int segmentCount = array.Length / 3;    //固定4个坐标轴，等分个时段
                        // Key 1 takes the time of FutureSpotData[0], which after the reversal is
                        // the last element of the source array.
                        msgListById.Data.AxisXCollection.Add(1, msgListById.Data.FutureSpotData[0].TimeStamp.ToString());
                        for (int i = 1; i < 3; i++)     //生成两个坐标轴时间，转化为时间
                        {
                            int seacrhItem = i * segmentCount;
                            // Each of these keys takes the time of the point with the same index
                            // in FutureSpotData.
                            msgListById.Data.AxisXCollection[seacrhItem] = msgListById.Data.FutureSpotData[seacrhItem].TimeStamp.ToString();
                        }
                        // The last point's time goes under key array.Length - 1; with exactly 2
                        // points that is key 1, which is assigned a second time here.
                        msgListById.Data.AxisXCollection[array.Length - 1] = msgListById.Data.FutureSpotData[array.Length - 1].TimeStamp.ToString();
                    }
                }
            }

            return msgListById;
        }

        #endregion

        #region 跨品种与跨期

        /// <summary>
        /// 解析返回的跨品种数据
        /// </summary>
        /// <returns></returns>
        public static KuapinzhongDataModel ParseKuapinzhongDataModel(IHttpResultInfo result)
        {
            JsonString jsonData = result.JsonResponse;
            // Cross-product rows also reuse QixianData, and the current price "nowV" is stored in
            // UpDown.
            KuapinzhongDataModel msgListById = new KuapinzhongDataModel()
            {
                ErrorInfo = jsonData.TryGetValue("info", "获取跨品种列表失败"),
                ErrorNo = jsonData.TryGetValue("code", -1)
            };
            if (msgListById.ErrorNo != 0) return msgListById;
            JsonString[] array = jsonData.GetArray("data", false);
            if (array == null || array.Length <= 0) return msgListById;
            msgListById.Data = new List<QixianData>(array.Length);
            foreach (JsonString item in array)
            {
                var singleMsg = new QixianData
                {
                    ContractId = item.TryGetValue("contractID", 0),
                    Symbol = item.TryGetValue("symbol", ""),
                    ContractName = item.TryGetValue("contractName", ""),
                    UpDown = item.TryGetValue("nowV", ""),
                    UpDownRate = item.TryGetValue("upDownRate", ""),
                    FutureType = (ArbitrageFutureTypeEnum)item.TryGetValue("futureType", 0)

                };
                msgListById.Data.Add(singleMsg);
            }
            return msgListById;
        }


        /// <summary>
        /// Parses a cross-product chart with the same steps as ParseArbitrateChartDataModel but
        /// from differently named fields. "quoteShares" holds the series, the two legs' prices are
        /// onePrice and twoPrice, and their difference is priceDiff.
        /// </summary>
        public static KuapinzhongChartDataModel ParseKuapinzhongChartDataModel(IHttpResultInfo result)
        {
            JsonString jsonData = result.JsonResponse;
            KuapinzhongChartDataModel msgListById = new KuapinzhongChartDataModel()
            {
                ErrorInfo = jsonData.TryGetValue("info", "获取期现详情(图表)数据失败"),
                ErrorNo = jsonData.TryGetValue("code", -1)
            };
            if (msgListById.ErrorNo != 0) return msgListById;


            JsonString item = jsonData.GetJson("data");
            // The header mapping differs: BasisDiff holds "nowV", BasisDiffRate holds "indicator",
            // and HandRatio is read only in this parser.
            msgListById.Data = new ArbitrateChartData()
            {
                ContractId = item.TryGetValue("contractID", 0),
                Symbol = item.TryGetValue("symbol", ""),
                ContractName = item.TryGetValue("contractName", ""),
                UpDown = item.TryGetValue("upDown", ""),
                UpDownRate = item.TryGetValue("upDownRate", ""),
                DecimalPlace = item.TryGetValue("place", 0),
                Scount = item.TryGetValue("scount", 0),
                BasisDiff = item.GetValue<string>("nowV", ""),//与期现接口返回数据项不一样，但含义和显示一样
                BasisDiffRate = item.GetValue<string>("indicator", ""),
                HandRatio = item.TryGetValue<string>("handRatio", ""),
                //FutureSpotData是ArbitrateChartData()的对象属性

            };

            JsonString[] array = item.GetArray("quoteShares", false);
            // Same early return as the futures chart: no points means no range and no axis labels.
            if (array == null || array.Length <= 0) return msgListById;

            int dataCount = msgListById.Data.DecimalPlace;
            double val = Math.Pow(10, dataCount);
            // The walk is reversed again, so source element n-1 becomes FutureSpotData[0].
            for (int i = array.Length - 1; i >= 0; i--)//从后往前遍历
            {
                var futuerSpotJSon = array[i];
                // Leg one goes into FutureNowV and leg two into SpotNowV, each divided by 10^place
                // and rounded; with place = 1, onePrice 52345 gives 5234.5.
                var futureSpotData = new FutureSpotData()
                {
                    FutureNowV = Math.Round(futuerSpotJSon.TryGetValue<double>("onePrice", 0) / val, dataCount),//与期现接口返回数据项不一样，但含义和显示一样
                    SpotNowV = Math.Round(futuerSpotJSon.TryGetValue<double>("twoPrice", 0) / val, dataCount),
                    TimeStamp = futuerSpotJSon.GetDateTime("timeStamp", LongDateTimeFormate, CultureInfo.CurrentCulture),
                    BasicNowV = Math.Round(futuerSpotJSon.TryGetValue<double>("priceDiff", 0) / val, dataCount)
                };

                double maxPrice, minPrice;
                // Range tracking is identical: the larger leg may raise MaxPrice, the smaller may
                // lower MinPrice, and a MinPrice of 0 is treated as unset.
                if (futureSpotData.FutureNowV > futureSpotData.SpotNowV)
                {
                    maxPrice = futureSpotData.FutureNowV;
                    minPrice = futureSpotData.SpotNowV;
                }
                else
                {
                    maxPrice = futureSpotData.SpotNowV;
                    minPrice = futureSpotData.FutureNowV;
                }

                if (maxPrice > msgListById.Data.MaxPrice)
                {
                    msgListById.Data.MaxPrice = maxPrice;
                }

                if (minPrice < msgListById.Data.MinPrice || msgListById.Data.MinPrice == 0)
                {
                    msgListById.Data.MinPrice = minPrice;
                }

                msgListById.Data.FutureSpotData.Add(futureSpotData);
            }

            var axisText = item.GetObject("timeaxistext") as object[];//缺省值为null
            var axisIndex = item.GetObject("timeaxisindex") as object[];

            // Server labels, when present, are used instead of generated ones; axisIndex must
            // cover every index of axisText.
            if (axisText != null && axisText.Length > 0)
            {
                for (int i = 0; i < axisText.Length; i++)
                {
                    msgListById.Data.AxisXCollection.Add(Convert.ToInt32(axisIndex[i]), axisText[i].ToString());
                }
            }
            else
            {
                if (array.Length > 0)
                {
                    // Generated labels follow the same rule: with 7 points segmentCount is 2, and
                    // keys 1, 2, 4 and 6 are filled from FutureSpotData[0], [2], [4] and [6].
                    int segmentCount = array.Length / 3;    //固定4个坐标轴，等分个时段
                    msgListById.Data.AxisXCollection.Add(1, msgListById.Data.FutureSpotData[0].TimeStamp.ToString());
                    for (int i = 1; i < 3; i++)     //生成两个坐标轴时间，转化为时间
                    {
                        int seacrhItem = i * segmentCount;
                        msgListById.Data.AxisXCollection[seacrhItem] = msgListById.Data.FutureSpotData[seacrhItem].TimeStamp.ToString();
                    }
                    msgListById.Data.AxisXCollection[array.Length - 1] = msgListById.Data.FutureSpotData[array.Length - 1].TimeStamp.ToString();
                }
            }
            return msgListById;
        }
        #endregion

    }
}
