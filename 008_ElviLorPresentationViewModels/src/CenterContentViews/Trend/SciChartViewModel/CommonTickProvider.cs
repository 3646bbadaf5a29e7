/*
 * Produces evenly spaced major tick values for a SciChart numeric axis. GetMajorTicks calls
 * CalcMajorTicks(axis), which reads the visible range and the axis text format. That overload then
 * calls CalcMajorTicks(min, max, format), which splits the range into TickCount - 1 steps and
 * always ends on max. Subclasses can override either overload. Any exception is logged, and the
 * base NumericTickProvider's ticks are returned instead.
 */
using System;
using System.Collections.Generic;
using ElviLor.Core;
using ElviLor.Infrastructure.Extensions;
using SciChart.Charting.Numerics.TickProviders;
using SciChart.Charting.Visuals.Axes;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel
{
    public class CommonTickProvider: NumericTickProvider
    {
        
        
        
        /// <summary>
        /// Upper bound on the ticks produced: at most TickCount - 1 ticks below max, plus max
        /// itself. The constructor overwrites the default of 5.
        /// </summary>
        public int TickCount = 5;
        
        
        /// <summary>
        /// When false, the step is rounded by passing it through the axis text format before the
        /// ticks are laid out.
        /// </summary>
        private readonly bool _skipFormat;
        
        
        public CommonTickProvider(int tickCount, bool skipFormat = false)
        {

            TickCount = tickCount;
            _skipFormat = skipFormat;
        }

      
        public override IList<double> GetMajorTicks(IAxisParams axis)
        {
            try
            {
                return CalcMajorTicks(axis);
            }
            catch (Exception e)
            {
                Logger.WriteLineError("CommonTickProvider"+e.ToString());
                return base.GetMajorTicks(axis);
            }
            
        
        
        }

        protected virtual IList<double> CalcMajorTicks(IAxisParams axis)
        {
            // A missing axis or range, or a non-positive TickCount, yields no ticks rather than an
            // exception.
            if (axis == null || axis.VisibleRange == null || TickCount<=0)
            {
               
                return new List<double>();
            }
        
            var min = Convert.ToDouble(axis.VisibleRange.Min);
            var max = Convert.ToDouble(axis.VisibleRange.Max);
            var format = "0.00";
            // Only an AxisCore supplies a format; any other axis keeps "0.00".
            var ax = axis as AxisCore;
            if (ax != null)
            {
                format = ax.TextFormatting;
            }

           
        
            return CalcMajorTicks(min, max,format);

           

        }

        protected virtual IList<double> CalcMajorTicks(double min, double max, string format = "0.00")
        {
            if (max <= min || TickCount<=0)
            {
                return new List<double>();
            }
            //计算最大值与最小值的差值
            var delta = max - min;
            //将差值切割称 tickCount份
            var interval = delta.Divide(TickCount - 1);
            if (!_skipFormat)
            {
                // For example, min 0, max 10 and TickCount 4 give a step of 3.333…, which "0.00"
                // turns into 3.33. The resulting ticks are 0, 3.33, 6.66 and then 10.
                interval = Convert.ToDouble(interval.ToString(format));
            }
            
            var ticks = new List<double>();
           
            for (var i = 0; i < TickCount - 1; i++)
            {
                //获取(0-最大值)之间此刻坐标对应的值
                var  tick = min + interval * i;
                // Max is appended unconditionally below, so any stepped tick at or past max is
                // dropped to avoid a duplicate or out-of-range tick. With TickCount 1 the loop is
                // skipped and only max is returned.
                if (tick<max)
                {
                    ticks.Add(tick); 
                }
                    
                
            }
            ticks.Add(max);
            return ticks;
        }
    }
}
