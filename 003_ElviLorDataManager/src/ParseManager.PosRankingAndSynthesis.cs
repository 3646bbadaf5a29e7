/*
 * Turns the JSON held in an IHttpResultInfo into view models for a spot-price chart,
 * exchange/variety/contract lists, position rankings, a warehouse-bill chart, an industry index
 * list and contract discussions. Each method first reads a status code and message, and fills Data
 * only when that code is 0. Chart parsers walk their JSON array from last to first, so stored
 * points are in reverse server order. They track the minimum and maximum as they go and build a
 * sparse dictionary of x-axis labels at the start, the thirds and the end. The two ranking-list
 * parsers catch, log and return whatever was filled. The other parsers let exceptions reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate;
using ElviLor.Infrastructure.Models.WebResposeModels.Discuss;
using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.Models.WebResposeModels.PosRanking;
using ElviLor.Infrastructure.Models.WebResposeModels.PosBill;
using ElviLor.Infrastructure.Utilities;


namespace ElviLor.DataManager
{
    public static partial class ParseManager<T, TResult>
    {
        #region quote
        /// <summary>
        /// Builds the spot chart in three stages: header fields from data, then one FutureSpotData
        /// per spotShare entry, then x-axis labels. Data stays null when code is not 0.
        /// </summary>
        public static XianhuoChartDataModel ParseXianhuoChartDataModel(Common.IHttpResultInfo result)
        {
            JsonString resultJson = result.JsonResponse;
            XianhuoChartDataModel returned = new XianhuoChartDataModel();
            // A missing code reads as -1 and so counts as failure. ErrorInfo keeps the server's
            // info, or the default message, even on success.
            returned.ErrorNo = resultJson.TryGetValue<int>("code", -1);
            returned.ErrorInfo = resultJson.TryGetValue<string>("info", "获取现货详情(图表)数据失败");
            if (returned.ErrorNo != 0)
                return returned;


            JsonString data = resultJson.GetJson("data");
            returned.Data = new ArbitrateChartData();

            returned.Data.ContractId = data.TryGetValue<int>("contractID", 0);
            returned.Data.Symbol = data.TryGetValue<string>("symbol", ""); ;
            returned.Data.ContractName = data.TryGetValue<string>("contractName", ""); ;
            returned.Data.UpDown = data.TryGetValue<string>("upDown", ""); 
            returned.Data.UpDownRate = data.TryGetValue<string>("upDownRate", ""); ;
            returned.Data.DecimalPlace = data.TryGetValue<int>("place", 0);
            returned.Data.BasisDiff = data.TryGetValue<string>("nowV", ""); ;
            JsonString[] spotShare = data.GetArray("spotShare", false);
            // A null or empty spotShare ends parsing here, so Data holds only the header fields
            // and no axis labels are built, even when the server sent them.
            if (spotShare == null || spotShare.Length <= 0)
                return returned;

            //add details 
            int decimalPlace = returned.Data.DecimalPlace;
            // Prices arrive as scaled integers. With place 2, a nowV of 12345 becomes 12345 / 100
            // = 123.45, rounded to 2 digits.
            double t = Math.Pow(10, decimalPlace);
            // Walking from the last entry to the first stores FutureSpotData in reverse server
            // order, so index 0 holds the last JSON entry.
            for (int i = spotShare.Length - 1; i >= 0; i--)
            {
                JsonString jsonString = spotShare[i];
                FutureSpotData details = new FutureSpotData();
                details.SpotNowV = Math.Round(jsonString.TryGetValue<double>("nowV", 0) / t, decimalPlace);
                // Timestamps are parsed with LongDateTimeFormate under the current culture, the
                // same way as in the other chart parsers below.
                details.TimeStamp = jsonString.GetDateTime("timeStamp", LongDateTimeFormate, CultureInfo.CurrentCulture);

                // A MinPrice of 0 counts as unset, so the first point seeds it. MaxPrice can only
                // rise from its starting value.
                if (returned.Data.MinPrice == 0)
                {
                    returned.Data.MinPrice = details.SpotNowV;
                }
                if (details.SpotNowV > returned.Data.MaxPrice)
                {
                    returned.Data.MaxPrice = details.SpotNowV;
                }
                if (returned.Data.MinPrice > details.SpotNowV)
                {
                    returned.Data.MinPrice = details.SpotNowV;
                }

                returned.Data.FutureSpotData.Add(details);

            }


            //add axisxcollection 
            object[] axisTexts = data.GetObject("timeaxistext") as object[];
            object[] axisIndexs = data.GetObject("timeaxisindex") as object[];
            // Server-supplied labels take precedence. axisTexts[i] is keyed by the matching
            // timeaxisindex entry, so the index array must be at least as long as the text array.
            if (axisTexts != null && axisTexts.Length > 0)
            {
                for (int i = 0; i < axisTexts.Length; i++)
                {
                    returned.Data.AxisXCollection.Add(Convert.ToInt32(axisIndexs[i]), axisTexts[i].ToString());
                }
            }
            else
            {
                // In the fallback, keys are 1-based point positions: the first point is at key 1
                // and the last at spotShare.Length.
                if (spotShare.Length > 0)
                {
                    returned.Data.AxisXCollection.Add(1, returned.Data.FutureSpotData[0].TimeStamp.ToString());

                    if (spotShare.Length > 7)
                    {
                        // For more than 7 points, labels go at one-third and two-thirds. With 9
                        // points gapValue is 3, giving keys 4 and 7 for points 3 and 6, so the
                        // full key set is 1, 4, 7 and 9.
                        int step = 3;
                        int gapValue = spotShare.Length / 3;
                        for (int i = 1; i < step; i++)
                        {
                            int key = i * gapValue;
                            returned.Data.AxisXCollection.Add(key + 1, returned.Data.FutureSpotData[key].TimeStamp.ToString());
                        }
                    }
                    else
                    {
                        // With 7 or fewer points there is one middle label. With a single point
                        // the key is 0 + 1 = 1, which matches the first label and overwrites it.
                        int key = spotShare.Length / 2;
                        returned.Data.AxisXCollection[key + 1] = returned.Data.FutureSpotData[key].TimeStamp.ToString();
                    }
                    // The last label is written with the indexer, so it replaces any earlier label
                    // at that key. With 2 points the middle key is 1 + 1 = 2, and this line
                    // overwrites it with the second point's time.
                    returned.Data.AxisXCollection[spotShare.Length] = returned.Data.FutureSpotData[spotShare.Length - 1].TimeStamp.ToString();
                }
            }

            return returned;
        }
        #endregion

        #region PosRanking
        /// <summary>
        /// Builds a three-level tree of exchange, variety and contract symbol from data, then reads
        /// the preselected exchange, contract and variety from selection.
        /// </summary>
        public static PosExchangeDataModel ParsePosExchangeDataModel(Common.IHttpResultInfo response)
        {
            JsonString respondString = response.JsonResponse;
            PosExchangeDataModel returned = new PosExchangeDataModel();
            returned.ErrorInfo = respondString.TryGetValue("info", "获取持仓排行品种信息失败");
            returned.ErrorNo = respondString.TryGetValue("code", -1);
            if (returned.ErrorNo == 0)
            {
                JsonString[] data = respondString.GetArray("data", false);
                returned.Data = new List<PosExchangeData>(data.Length);

                // Any exception in the walk is logged, and the partly filled model is returned
                // with ErrorNo still 0.
                try
                {
                    foreach (JsonString exchangeListData in data)
                    {
                        PosExchangeData posExchangeData =
                            new PosExchangeData();
                        posExchangeData.ExchageId = exchangeListData.TryGetValue<int>("exchange", 0);
                        posExchangeData.ExchangeName =
                            exchangeListData.TryGetValue<string>("exchangeName", "");

                        JsonString[] positionVarietyList =
                            exchangeListData.GetArray("positionVarietyList", false);
                        // Varieties and symbols are appended in the order received, so list
                        // positions mirror the JSON.
                        foreach (JsonString positionVariety in positionVarietyList)
                        {
                            PosVarietyData varietyData =
                                new PosVarietyData();
                            varietyData.VarietyId =
                                positionVariety.TryGetValue<int>("vid", 0);
                            varietyData.VarietyName = positionVariety.TryGetValue<string>("varietyName", "");
                            JsonString[] positionSymbolList =
                                positionVariety.GetArray("positionSymbolList", false);
                            foreach (JsonString jsonString in positionSymbolList)
                            {
                                PosContractData data1 = new PosContractData();
                                data1.Symbol =
                                    jsonString.TryGetValue<string>("symbol", "");
                                data1.ContractName =
                                    jsonString.TryGetValue<string>("contractName", "");

                                varietyData.Data.Add(data1);
                            }

                            posExchangeData.Data.Add(varietyData);
                        }
                        returned.Data.Add(posExchangeData);
                    }
                    //selection
                    JsonString selection =
                        respondString.GetJson("selection");
                    // Selection is read after the tree, so an exception while walking the tree
                    // leaves these fields at their defaults.
                    returned.SelectExchange = selection.TryGetValue<int>("exchange", 0);
                    returned.SelectSymbol = selection.TryGetValue<string>("symbol", "");
                    returned.SelectContractName = selection.TryGetValue<string>("contractName", "");
                    returned.SelectVarietyId = selection.TryGetValue<int>("vid", 0);
                }
                catch (Exception ex)
                {
                    Core.Logger.WriteLineError("ParsePosExchangeDataModel():" + ex);
                }
            }
            return returned;
        }

        /// <summary>
        /// Produces one long/short volume pair per timestamp in reverse server order, the overall
        /// minimum and maximum across both series, and up to four x-axis labels. Nothing here
        /// catches exceptions.
        /// </summary>
        public static PosRankChartDataModel ParsePosRankChartDataModel(Common.IHttpResultInfo response)
        {
            JsonString respondString = response.JsonResponse;
            PosRankChartDataModel returned = new PosRankChartDataModel();
            returned.ErrorNo = respondString.TryGetValue("code", -1);
            returned.ErrorInfo = respondString.TryGetValue("info", "获取持仓排行图表信息失败");
            if (returned.ErrorNo == 0)
            {
                JsonString[] data = respondString.GetArray("data", false);
                int count = data.Length;
                returned.Data = new List<PosRankChartData>(count);
                returned.AxisXCollection = new Dictionary<int, string>();
                // Max starts at double.MinValue and Min at double.MaxValue so that the first point
                // sets both. With no points they keep these extremes.
                returned.MaxValue = double.MinValue;
                returned.MinValue = double.MaxValue;

                for (int i = count - 1; i >= 0; i--)
                {
                    var jsonString = data[i];
                    double bVolume = jsonString.TryGetValue("bVolume", 0.0);
                    double sVolume = jsonString.TryGetValue("sVolume", 0.0);
                    DateTime time = jsonString.GetDateTime("timeStamp", LongDateTimeFormate, CultureInfo.CurrentCulture);
                    PosRankChartData one = new PosRankChartData(bVolume, sVolume, time);

                    double tempMax;
                    double tempMin;
                    // Only the larger of the pair can raise MaxValue and only the smaller can
                    // lower MinValue. That is enough, since the larger is never below the smaller.
                    if (bVolume > sVolume)
                    {
                        tempMax = bVolume;
                        tempMin = sVolume;
                    }
                    else
                    {
                        tempMax = sVolume;
                        tempMin = bVolume;
                    }


                    if (tempMax > returned.MaxValue)
                        returned.MaxValue = tempMax;
                    if (tempMin < returned.MinValue)
                        returned.MinValue = tempMin;

                    returned.Data.Add(one);

                }

                if (count > 0)
                {
                    // Keys here are 0-based indexes, except the first label, which sits at key 1.
                    // With 9 points gapValue is 3 and the labels land at keys 1, 3, 6 and 8 for
                    // Data[0], Data[3], Data[6] and Data[8].
                    int gapValue = count / 3;

                    returned.AxisXCollection[1] = returned.Data[0].Time.ToString();
                    // With fewer than 3 points gapValue is 0, so both passes write key 0 from
                    // Data[0]. With 2 points the last line then replaces key 1 with Data[1]'s
                    // time.
                    for (int i = 1; i < 3; i++)
                    {
                        int key = i * gapValue;
                        returned.AxisXCollection[key] = returned.Data[key].Time.ToString();
                    }
                    returned.AxisXCollection[count - 1] = returned.Data[count - 1].Time.ToString();
                }

            }

            return returned;
        }



        /// <summary>
        /// Fills one row per ranking entry, then derives a weighted buy:sell share string for each
        /// row and the largest share in MaxRate. Exceptions are logged and the partly filled model
        /// is returned.
        /// </summary>
        public static PosRankDataModel ParsePosRankDataModel(Common.IHttpResultInfo response)
        {
            JsonString respondString = response.JsonResponse;
            PosRankDataModel returned = new PosRankDataModel();

            returned.ErrorInfo = respondString.TryGetValue("info", "获取持仓排行榜信息失败");
            returned.ErrorNo = respondString.TryGetValue("code", -1);
            if (returned.ErrorNo == 0)
            {
                JsonString[] data = respondString.GetArray("data", false);

                // Rows keep server order. Rank comes from the rank field, not from the position in
                // the array.
                returned.Data = new List<PosRankData>(data.Length);
                try
                {
                    foreach (JsonString posRankData in data)
                    {
                        PosRankData rankData = new PosRankData();
                        int rankResult = posRankData.TryGetValue<int>("rank", 0);
                        rankData.Rank = rankResult;
                        rankData.BCompanyName =
                            posRankData.TryGetValue<string>("bCompanyName", "");
                        rankData.BVolume =
                            posRankData.TryGetValue<long>("bVolume", 0);
                        rankData.BUpDown =
                            posRankData.TryGetValue<string>("bUpDown", "");
                        rankData.SCompanyName =
                            posRankData.TryGetValue<string>("sCompanyName", "");
                        rankData.SVolume =
                            posRankData.TryGetValue<long>("sVolume", 0);
                        rankData.SUpDown =
                            posRankData.TryGetValue<string>("sUpDown", "");
                        returned.Data.Add(rankData);
                    }
                    if (data.Length > 0)
                    {
                        // The weight is row count + 1 - rank, so with 20 rows rank 1 weighs 20 and
                        // rank 20 weighs 1.
                        int tempLentgh = data.Length + 1;
                        long maxBVolume = returned.Data.Max(x => x.BVolume);
                        long maxSVolume = returned.Data.Max(x => x.SVolume);
                        // One shared maximum across both sides keeps buy and sell shares on the
                        // same scale.
                        double maxVolume = maxSVolume > maxBVolume ? maxSVolume : maxBVolume;

                        foreach (PosRankData posRankData in returned.Data)
                        {
                            int gap = tempLentgh - posRankData.Rank;
                            // Example: BVolume 5000 and SVolume 8000 with maxVolume 10000 and
                            // weight 20 give 10 and 16, stored as Rate "10:16". If every volume is
                            // 0, maxVolume is 0 and both shares are NaN, which never raises
                            // MaxRate.
                            double bRank = Math.Round((posRankData.BVolume * 1.0 / maxVolume * gap), 2);
                            double sRank = Math.Round((posRankData.SVolume * 1.0 / maxVolume * gap), 2);
                            double tempRate = bRank > sRank ? bRank : sRank;
                            if (tempRate > returned.MaxRate)
                                returned.MaxRate = tempRate;

                            // string.Format uses the current culture here, so the decimal
                            // separator in Rate follows that culture.
                            posRankData.Rate = string.Format("{0}:{1}", bRank, sRank);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Core.Logger.WriteLineError("ParsePosRankDataModel():" + ex);
                }
            }
            return returned;
        }



        /// <summary>
        /// Reads the variety header, then the dailyStockShare series of (volume, time) pairs. The
        /// series is stored in reverse server order with min/max tracking and the same label scheme
        /// as ParsePosRankChartDataModel. Exceptions are not caught.
        /// </summary>
        public static PosBillChartDataModel ParsePosBillChartDataModel(Common.IHttpResultInfo response)
        {
            JsonString respondString = response.JsonResponse;
            PosBillChartDataModel returned = new PosBillChartDataModel();
            returned.ErrorInfo = respondString.TryGetValue("info", "获取仓单图表信息失败");
            returned.ErrorNo = respondString.TryGetValue("code", -1);
            if (returned.ErrorNo == 0)
            {
                JsonString data = respondString.GetJson("data");
                returned.VarietyId = data.TryGetValue<int>("vid", 0);
                returned.VarietyName = data.TryGetValue<string>("varietyName", "");
                // The header volume stays as server text, while the series volumes below are
                // parsed as doubles.
                returned.Volume = data.TryGetValue<string>("volume", "");
                returned.UpDown = data.TryGetValue<string>("upDown", "");
                returned.Unit = data.TryGetValue<string>("unit", "");

                JsonString[] dailyStockShare = data.GetArray("dailyStockShare", false);

                int count = dailyStockShare.Length;
                returned.Data = new List<Tuple<double, DateTime>>(count);
                returned.AxisXCollection = new Dictionary<int, string>();
                // With the same seeding as the rank chart, an empty series leaves MaxValue at
                // double.MinValue and MinValue at double.MaxValue.
                returned.MaxValue = double.MinValue;
                returned.MinValue = double.MaxValue;
                for (int i = count - 1; i >= 0; i--)
                {
                    JsonString temp = dailyStockShare[i];
                    double value = temp.TryGetValue<double>("volume", 0);
                    DateTime time = temp.GetDateTime("timeStamp", LongDateTimeFormate, CultureInfo.CurrentCulture);
                    if (value > returned.MaxValue)
                        returned.MaxValue = value;
                    if (value < returned.MinValue)
                        returned.MinValue = value;
                    Tuple<double, DateTime> one = new Tuple<double, DateTime>(value, time);
                    returned.Data.Add(one);

                }
                if (count > 0)
                {
                    // With 6 points gapValue is 2, giving keys 1, 2, 4 and 5 for Data[0], Data[2],
                    // Data[4] and Data[5].
                    int gapValue = count / 3;

                    returned.AxisXCollection[1] = returned.Data[0].Item2.ToString();
                    for (int i = 1; i < 3; i++)
                    {
                        int key = i * gapValue;
                        returned.AxisXCollection[key] = returned.Data[key].Item2.ToString();
                    }
                    returned.AxisXCollection[count - 1] = returned.Data[count - 1].Item2.ToString();
                }

            }

            return returned;
        }


        #endregion

        #region synthesis
        /// <summary>
        /// Maps each data.industryIndex entry to a SynIndustryData in server order. Prices and
        /// changes stay as strings, and FutureType stays as an int.
        /// </summary>
        public static SynthesisDataModel ParseSynthesisDataModel(Common.IHttpResultInfo response)
        {
            JsonString respondString = response.JsonResponse;
            SynthesisDataModel returned = new SynthesisDataModel();
            returned.ErrorInfo = respondString.TryGetValue("info", "获取综合页归类指数信息失败");
            returned.ErrorNo = respondString.TryGetValue("code", -1);
            if (returned.ErrorNo == 0)
            {
                JsonString data = respondString.GetJson("data");

                //parse industryindex
                JsonString[] industryIndex = data.GetArray("industryIndex", false);
                returned.IndusData = new List<SynIndustryData>(industryIndex.Length);
                foreach (JsonString item in industryIndex)
                {
                    SynIndustryData synIndustryData = new SynIndustryData();
                    synIndustryData.ContractId = item.TryGetValue<int>("contractID", 0);
                    synIndustryData.Symbol = item.TryGetValue<string>("symbol", "");
                    synIndustryData.ContractName = item.TryGetValue<string>("contractName", "");
                    synIndustryData.NowV = item.TryGetValue<string>("nowV", "");
                    synIndustryData.UpDown = item.TryGetValue<string>("upDown", "");
                    synIndustryData.UpDownRate = item.TryGetValue<string>("upDownRate", "");
                    synIndustryData.FutureType = item.TryGetValue<int>("futureType", 0);

                    returned.IndusData.Add(synIndustryData);
                }
            }

            return returned;
        }
        #endregion

        #region discussion
        /// <summary>
        /// 将合约讨论列表返回数据解析成ContractDiscussionModel对象
        /// </summary>
        /// <param name="response">数据访问返回层数据</param>
        /// <returns>合约讨论列表</returns>
        public static ContractDiscussionModel ParseContractDiscussionModel(Common.IHttpResultInfo response)
        {
            JsonString respondString = response.JsonResponse;
            ContractDiscussionModel returned = new ContractDiscussionModel();
            // This endpoint reports status under error_no and error_info rather than code and
            // info. A missing error_no again reads as -1 and counts as failure.
            returned.ErrorInfo = respondString.TryGetValue("error_info", "获取合约对应的社区列表失败");
            returned.ErrorNo = respondString.TryGetValue("error_no", -1);
            if (returned.ErrorNo == 0)
            {
                JsonString data = respondString.GetJson("data");
                JsonString[] pageData = data.GetArray("pageData", false);

                // An absent or empty pageData leaves Data as the model created it. Otherwise
                // entries are appended in server order.
                if (pageData != null && pageData.Length > 0)
                {
                    foreach (var item in pageData)
                    {
                        ContractDiscussionEntity one =
                            new ContractDiscussionEntity();
                        one.TopicId = item.TryGetValue<int>("topicID", 0);
                        one.UserId = item.TryGetValue<int>("userID", 0);
                        one.UserName = item.TryGetValue<string>("userName", "");
                        one.HeadPic = item.TryGetValue<string>("headPic", "");
                        // Only an isLiked of exactly 1 counts as liked. A 0, a missing key or any
                        // other number gives false.
                        one.IsLiked = item.TryGetValue<int>("isLiked", 0) == 1;
                        one.Title = item.TryGetValue<string>("title", "");
                        // The title is shown only when it is non-empty, which includes the default
                        // used for a missing title.
                        one.IsShowTitle = !string.IsNullOrEmpty(one.Title);
                        one.Content = item.TryGetValue<string>("content", "");
                        one.LikeCount = item.TryGetValue<int>("likedCount", 0);
                        one.CommentCount = item.TryGetValue<int>("commentCount", 0);

                        one.Time = item.TryGetValue<string>("time", "");
                        // images is read only for its length, which sets IsShowPic. The image
                        // entries themselves are not stored.
                        JsonString[] images = item.GetArray("images", false);
                        one.IsShowPic = images.Length > 0;
                        returned.Data.Add(one);

                    }
                }

            }
            return returned;
        }
        #endregion

    }
}
