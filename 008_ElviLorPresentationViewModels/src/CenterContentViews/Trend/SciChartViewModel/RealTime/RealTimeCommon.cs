/*
 * Static helpers for the intraday price pane. CalculateAverage fills missing AveragePrice values
 * on the bars. CalculateAxisY then combines prices, averages and the previous price into a
 * price-to-label dictionary for the right axis, symmetric around prePrice, with percentage labels.
 * BaseRealTimeViewModel.ShowData calls them in that order. No state is kept beyond constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    public class RealTimeCommon
    
    {
      
     /// <summary>
     /// The span between the highest and lowest value is divided by this to get the padding added
     /// beyond the extremes.
     /// </summary>
     static readonly int  DeltaMargin=20;
     
        /// <summary>
        /// Values below this are treated as zero throughout.
        /// </summary>
        private const double ZeroValue = 0.001;
      
        /// <summary>
        /// Null or empty bars give null. Otherwise prePrice is always a key labelled "0.00%", with
        /// up to two levels on each side plus an upper and a lower limit.
        /// </summary>
        public static Dictionary<double, string> CalculateAxisY(IList<IRealTimeBar> bars, int decimalPalce, double prePrice)
        {
            if (bars == null || bars.Count == 0)
            {
                return null;
            }
            var priceY = new Dictionary<double, string>();
            var maxAvrPrice = bars.Max(x => (double) x.AveragePrice);
            var minAvrPrice = bars.Min(x => (double) x.AveragePrice);
            var maxPrice = bars.Max(x => x.Price);
            var minPrice = bars.Min(x => x.Price);

            // If the average extreme comes out NaN, the price extreme alone is used.
            var maxValue = double.IsNaN(maxAvrPrice) ? maxPrice : Math.Max(maxAvrPrice, maxPrice);
            var minValue = double.IsNaN(minAvrPrice) ? minPrice : Math.Min(minAvrPrice, minPrice);

           
            // Without a previous price, and with a near-zero low, the band is centred on the high
            // instead. For example, max 12 with 2 decimals gives delta 0.3, range 11.1 to 12.9,
            // and prePrice 12.
            if (minValue < ZeroValue && prePrice < ZeroValue && maxValue > ZeroValue)
            {
                prePrice = maxValue;
                double delta = decimalPalce == 0 ? 3 : 0.3;
                minValue = maxValue - 3 * delta;
                maxValue = maxValue + 3 * delta;
            }

           

            var eachMargin = Math.Round((maxValue - minValue) / DeltaMargin, decimalPalce);

            // For example, a span of 0.05 with 2 decimals gives 0.0025, which rounds to 0. The
            // full span of 0.05 is then used as the margin.
            if (Math.Abs(eachMargin) < ZeroValue)
            {
                eachMargin = Math.Round(maxValue - minValue, decimalPalce);
            }
            double deltaValue;
            // Takes the farther extreme from prePrice, so one distance mirrored on both sides
            // covers every value.
            if (prePrice > minValue && prePrice < maxValue)
            {
                deltaValue = Math.Max(maxValue - prePrice, prePrice - minValue);
            }
            else if (prePrice >= maxValue)
            {
                deltaValue = prePrice - minValue;

            }
            else
            {
                deltaValue = maxValue - prePrice;

            }


            // Example: min 9, max 11, prePrice 10, 2 decimals. The margin is 0.1 and delta is 1,
            // so the upper limit is 11.1 and the lower limit is 8.9.
            var upperLimitValue = Math.Round(prePrice + deltaValue + eachMargin, decimalPalce);
            var lowerLimitValue = Math.Round(prePrice - deltaValue - eachMargin, decimalPalce);


          

            // The upper distance split in three. In the example above, 1.1 / 3 gives 0.3667.
            var intervalValue = (upperLimitValue - prePrice) / 3;
            if (intervalValue < ZeroValue)
            {
                // Flat data equal to prePrice leaves upper = lower = prePrice. For example, prices
                // all 10 with prePrice 10 use a step of 0.5, giving levels 10.5, 11, 9.5 and 9.
                intervalValue = prePrice * 0.05;
            }

           

           

            priceY.Add(prePrice, "0.00%");
            // ContainsKey checks keep rounding-induced duplicates from throwing on Add.
            if (!priceY.ContainsKey(upperLimitValue))
            {
                priceY.Add(upperLimitValue,
                    "+" + (((upperLimitValue - prePrice)/prePrice)*100).ToString("f2") +
                    "%");

            }
            if (!priceY.ContainsKey(lowerLimitValue))
            {
                priceY.Add(lowerLimitValue,
                    "-" + ((Math.Abs(lowerLimitValue - prePrice)/prePrice)*100).ToString("f2") +
                    "%");

            }

          
            //y轴分成4份，取三个点,用于除最上与最下两点
            for (var i = 1; i < IntervalCount; i++)
            {
                // In the example, i = 1 gives 10.37 "+3.70%" and 9.63 "-3.70%", and i = 2 gives
                // 10.73 and 9.27. The negative label reuses the positive point's distance, so each
                // pair shows the same percentage.
                var tempDoublePos = Math.Round((prePrice + intervalValue*i), decimalPalce);
                var tempDoubleNeg = Math.Round((prePrice - intervalValue*i), decimalPalce);
               

                var   tempStrPos = "+" + ((Math.Abs(tempDoublePos - prePrice)/prePrice)*100).ToString("f2") + "%";
                var tempStrNeg = "-" + ((Math.Abs(tempDoublePos - prePrice)/prePrice)*100).ToString("f2") + "%";
                if (!priceY.ContainsKey(tempDoublePos))
                {
                    priceY.Add(tempDoublePos,tempStrPos);

                }
                if (!priceY.ContainsKey(tempDoubleNeg))
                {
                    priceY.Add(tempDoubleNeg,tempStrNeg);

                }
                
            }

            return priceY;
        }

        /// <summary>
        /// A value of 3 makes the loop above run for i = 1 and 2, giving two inner levels per side.
        /// </summary>
        private const int IntervalCount = 3;
       
        /// <summary>
        /// Fills AveragePrice only on bars that lack one. Futures use turnover over volume; every
        /// other category uses a running mean of price. A null model or bar list does nothing.
        /// </summary>
        public static void CalculateAverage(BaseRealTimeModel model, BoardCategory category = BoardCategory.Future)
        {
            if (model == null || model.RealTimerBars == null)
            {
                return;
            }
            if (category == BoardCategory.Future)
            {
                CalcFutureAveragePrice(model);
              
            }
            else
            {
                CalcAStockAveragePrice(model);
            }
        }

        /// <summary>
        /// Keeps running turnover and volume in each bar's CurrentTotalValue and
        /// CurrentTotalVolume. A bar lacking an average reads the previous bar's totals, so earlier
        /// bars must already carry theirs. Bars that already have an average are left untouched,
        /// including their totals.
        /// </summary>
        private static void CalcFutureAveragePrice(BaseRealTimeModel model)
        {
            var decimalPlace = model.DecimalPlace;
            for (var i = 0; i < model.RealTimerBars.Count; i++)
            {

                if (model.RealTimerBars[i].AveragePrice == null)
                {
                    var preTotalValue = i == 0 ? 0 : model.RealTimerBars[i - 1].CurrentTotalValue;
                    var preTotalVolume = i == 0 ? 0 : model.RealTimerBars[i - 1].CurrentTotalVolume;
                    var totalValue = model.RealTimerBars[i].Value + preTotalValue;
                    var totalVolume = model.RealTimerBars[i].Volume + preTotalVolume;

                    model.RealTimerBars[i].CurrentTotalValue = totalValue;
                    model.RealTimerBars[i].CurrentTotalVolume = totalVolume;
                    // If either running total is near zero, AveragePrice is NaN, which
                    // CalculateAxisY tolerates.
                    if (totalValue < ZeroValue || totalVolume < ZeroValue)
                    {
                        
                        model.RealTimerBars[i].AveragePrice = double.NaN;
                    }
                    else
                    {
                        // For example, totals of 5,000,000 and 1,000 with 2 decimals give
                        // 5,000,000 / 1,000 / 100 = 50.00.
                        model.RealTimerBars[i].AveragePrice = Math.Round(totalValue/totalVolume/Math.Pow(10, decimalPlace),
                            decimalPlace);
                    }
                    

                }
                
            }
        }

        private static void CalcAStockAveragePrice(BaseRealTimeModel model)
        {
            var decimalPlace = model.DecimalPlace;
            double preAMount = 0;
            // Seeds the running sum of prices from the CurrentTotalValue of the last bar that
            // already has an average; the end of this method stores that sum on the last bar.
            var preData = model.RealTimerBars.LastOrDefault(x => x.AveragePrice != null);
            if (preData != null)
            {
                preAMount = preData.CurrentTotalValue;
            }
          
            for (var i = 0; i < model.RealTimerBars.Count; i++)
            {
                var  realdata = model.RealTimerBars[i];
                if (model.RealTimerBars[i].AveragePrice == null)
                {
                    // For example, an earlier sum of 33 over bars 10, 11 and 12, followed by a new
                    // fourth bar at 13, gives a sum of 46 and an average of 46 / 4 = 11.5.
                    preAMount += realdata.Price;
                    if (i == 0)
                    {
                        // At the first bar the sum restarts from its own price, discarding any
                        // seed.
                        preAMount =realdata.Price;
                       
                        realdata.AveragePrice = realdata.Price;
                        
                    }
                    if (i > 0)
                    {
                        realdata.AveragePrice = Math.Round(preAMount/(i + 1),
             
                          decimalPlace);
                    }
                   
                    
                   
                    
                    
                   
                }
                
            }
            if (model.RealTimerBars.Count > 0)
            {
                // Stores the running sum for the next call's seed.
                model.RealTimerBars.Last().CurrentTotalValue = preAMount;
            }
        }
    }
}
