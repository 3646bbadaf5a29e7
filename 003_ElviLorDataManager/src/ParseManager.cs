using System;
using System.Linq;
using ElviLor.Core;
using Newtonsoft.Json;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure;
using ElviLor.Core.ExtensionMethods;

using EnumerableHelper = ElviLor.Core.ExtensionMethods.EnumerableHelper;
using TaskHelper = ElviLor.Core.ExtensionMethods.TaskHelper;

using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.WebResposeModels.PosRanking;

using TrendInfoQueryResult = ElviLor.Infrastructure.Models.WebResposeModels.Trend.InfoQueryResult;

namespace ElviLor.DataManager
{
    /// <summary>
    /// Json解析方法类
    /// </summary>
    public static partial class ParseManager<T, TResult>
    {
        /// <summary>
        /// Fourteen-digit timestamp, such as 20240115093000.
        /// </summary>
        private const string LongDateTimeFormate = "yyyyMMddHHmmss";

        /// <summary>
        /// 解析方法
        /// </summary>
        public static Func<TResult, T> Parser = ParseString;

        #region 使用JSON.NET解析字符串数据

        private static Func<ElviLor.Infrastructure.Models.WebResposeModels.Trend.FutureKLineBar, DateTime> futureKLineBarTimeSelector = item =>
        {
            // Time packs date and clock as yyyyMMddHHmm. For example 202401150930 / 10000 gives
            // 20240115, formatted "2024-01-15", and % 10000 gives 930, formatted "09:30".
            var dt = Convert.ToDateTime((item.Time / 10000).ToString("####-##-##") + " " + (item.Time % 10000).ToString("00:00"));
            // Hours below 4 or above 12 are moved forward by 12 hours, so 01:30 becomes 13:30 and
            // 13:00 becomes 01:00 the next day. Hours 4 to 12 stay as they are.
            return dt.Hour < 4 || dt.Hour > 12 ? dt.AddHours(12) : dt;
        };
        private static Func<JsonString, AStockKLineBar> aStockKLineBarFactory = item => new AStockKLineBar(item);
        private static Func<AStockKLineBar, DateTime> aStockKLineBarTimeSelector = item => item.DateTime;
        /// <summary>
        /// Time is added as seconds after an hour offset: 8 hours when below 80000, 7 when below
        /// 140000, otherwise 6. For example, Time 3600 gives Date plus 09:00.
        /// </summary>
        private static Func<AStockRealTimeBar, DateTime> aStockRealTimeBarTimeSelector = item =>
            item.Time < 80000L ? item.Date.AddHours(8).AddSeconds(item.Time) :
            item.Time < 140000L ? item.Date.AddHours(7).AddSeconds(item.Time) : item.Date.AddHours(6).AddSeconds(item.Time);
        /// <summary>
        /// An empty SetSorting yields 0 here and in the last-value selector below.
        /// </summary>
        private static Func<PosRankData, long> firstSortingSelector = item => item.SetSorting.FirstOrDefault();
        private static Func<PosRankData, long> lastSortingSelector = item => item.SetSorting.LastOrDefault();
        #endregion
    }
}
