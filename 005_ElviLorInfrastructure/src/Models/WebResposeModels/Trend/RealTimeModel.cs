/*
 * Keeps the bars of a real-time trend chart and works out each new bar's running totals and
 * average price from the bar before it. AddBar numbers a bar, computes its average and appends it
 * to both Bars and the base's RealTimerBars. UpdateTimeStamp then copies the newest bar's time
 * into LastTimeStamp.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ElviLor.Infrastructure.Interfaces;
using System;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trend
{
    public class RealTimeModel : BaseRealTimeModel
    {
        int _count;

        ObservableCollection<RealTimeBar> _bars;

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public ObservableCollection<RealTimeBar> Bars
        {
            get
            {
                return _bars;
            }
            set
            {
                _bars = value;
            }
        }

        public override void UpdateTimeStamp()
        {
            // LastTimeStamp is left unchanged when Bars is null or empty.
            if (Bars != null && Bars.Count > 0)
            {
                LastTimeStamp = Bars.Last().TimeStamp;
            }
        }

        /// <summary>
        /// 添加一小节
        /// </summary>
        /// <param name="ibar"></param>
        /// <returns>添加成功</returns>
        public override bool AddBar(IRealTimeBar ibar)
        {
            if (Bars != null)
            {
                // Indexes are one-based, so with three bars stored the new bar gets 4. The average
                // must be computed before Add, because CalculateAverage reads Bars.Last() as the
                // previous bar.
                var index = Bars.Count + 1;
                ibar.Index = index;
                var bar = ibar as RealTimeBar;
                CalculateAverage(ref bar);
                Bars.Add(bar);
                RealTimerBars.Add(bar);
                return true;
            }
            return false;
        }

        void CalculateAverage(ref RealTimeBar bar)
        {
            //计算均价
            if (Bars != null && Bars.Count > 0)
            {
                var srcBar = Bars.Last();
                // If there is no previous bar, or it has no average, the new bar keeps its own
                // totals and average.
                if (srcBar.AveragePrice.HasValue)//起始分时图分钟的均价为空
                {
                    bar.CurrentTotalValue = srcBar.CurrentTotalValue + bar.Value;
                    bar.CurrentTotalVolume = srcBar.CurrentTotalVolume + bar.Volume;

                    // Both totals being zero would make the division 0 / 0, so the current price
                    // is used as the average instead.
                    if (bar.CurrentTotalValue == 0 && bar.CurrentTotalVolume == 0)
                    {
                        //当前's交易量为0, 那么当前均价就是当前分时价
                        bar.AveragePrice = bar.Price;
                    }
                    else
                    {
                        // Divides the running value by the running volume, then by
                        // 10^DecimalPlace, and rounds to that many places. For example, 25000 / 10
                        // / 100 gives 25 when DecimalPlace is 2.
                        bar.AveragePrice = Math.Round(bar.CurrentTotalValue / bar.CurrentTotalVolume / Math.Pow(10, DecimalPlace), DecimalPlace);
                    }
                }
            }
        }

    }
}
