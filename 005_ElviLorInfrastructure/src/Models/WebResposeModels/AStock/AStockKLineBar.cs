/*
 * A K-line bar for A-share data that extends BaseKLineBar with a previous close and a Value
 * figure, and fills the shared fields through the base constructor.
 */
using System;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    public class AStockKLineBar : BaseKLineBar
    {
        public double PreClose { get; set; }
        /// <summary>
        /// 当前成交量  
        /// </summary>
        public double Value { get; set; }

        public AStockKLineBar()
        {
            
        }
        public AStockKLineBar(DateTime time, double high, double open, double low, double close, double value, double volume, string upDown, string upDownRate,double preClose)
            :base(time,high,open,low,close,volume,upDown,upDownRate)
        {
            // The base constructor takes every argument except value and preClose, so those two
            // are set here.
            Value = value;
            PreClose = preClose;
        }
    }
}
