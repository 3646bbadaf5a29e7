/*
 * Maps chart periods to the A-share K-line type codes.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.SystemDictionary
{
    /// <summary>
    /// 枚举对照
    /// </summary>
    public static class EnumsHelper
    {
        /// <summary>
        /// K线周期对应的A股K线类型代码
        /// </summary>
        public static AStockKLineTypeEnum GetAstockKLine(MapTypeEnum mapType)
        {
            // Each listed period maps to its counterpart, for example Day gives Day; note that
            // SixtyMinutes maps to OneHour.
            switch (mapType)
            {
                case MapTypeEnum.OneMinute:
                    return AStockKLineTypeEnum.OneMinute;
                case MapTypeEnum.FiveMinutes:
                    return AStockKLineTypeEnum.FiveMinute;
                case MapTypeEnum.FifteenMinutes:
                    return AStockKLineTypeEnum.FifteenMinute;
                case MapTypeEnum.ThirtyMinutes:
                    return AStockKLineTypeEnum.ThirtyMinute;
                case MapTypeEnum.SixtyMinutes:
                    return AStockKLineTypeEnum.OneHour;
                case MapTypeEnum.Day:
                    return AStockKLineTypeEnum.Day;
                case MapTypeEnum.Week:
                    return AStockKLineTypeEnum.Week;
                case MapTypeEnum.Month:
                    return AStockKLineTypeEnum.Month;
                case MapTypeEnum.Year:
                    return AStockKLineTypeEnum.Year;
                // Any other MapTypeEnum value returns None instead of throwing, so callers must
                // check for it.
                default:
                    return AStockKLineTypeEnum.None;
            }
        }
    }
}
