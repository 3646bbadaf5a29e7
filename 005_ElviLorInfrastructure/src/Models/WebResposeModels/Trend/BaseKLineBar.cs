/*
 * Base candlestick bar holding time, high, open, low and close prices, volume, the change amount
 * and percent as strings, and a colour flag; AStockKLineBar derives from it.
 */
using System;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trend
{
    public class BaseKLineBar
    {
        /// <summary>
        /// 时间 DateTime
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// 高
        /// </summary>
        public double High { get; set; }
        /// <summary>
        /// 开盘  
        /// </summary>
        public double Open { get; set; }


        /// <summary>
        /// 昨收价格 
        /// </summary>
        public double Price { get; set; }


        /// <summary>
        /// 最低
        /// </summary>
        public double Low { get; set; }

        /// <summary>
        /// 收盘
        /// </summary>
        public double Close { get; set; }


        /// <summary>
        /// 成交量
        /// </summary>
        public double Volume { get; set; }

        /// <summary>
        /// 涨跌（元）
        /// </summary>
        public string UpDown { get; set; }

        /// <summary>
        /// 涨跌（%）
        /// </summary>
        public string UpDownRate { get; set; }

        /// <summary>
        /// Leaves every property at its default, for callers that set properties one by one.
        /// </summary>
        public BaseKLineBar()
        {
            
        }

        /// <summary>
        /// Sets every property except Price and IsUpOrDown, which keep their defaults (0 and the
        /// enum's zero value) until assigned.
        /// </summary>
        public BaseKLineBar(DateTime time,double high,double open,double low,double close,double volume,string upDown,string upDownRate)
        {
            Time = time;
            High = high;
            Open = open;
            Low = low;
            Close = close;
            Volume = volume;
            UpDown = upDown;
            UpDownRate = upDownRate;
        }

        /// <summary>
        /// Neither constructor sets this, so callers must assign it separately.
        /// </summary>
        public QuotaColorEnum IsUpOrDown { get; set; }
    }
}
