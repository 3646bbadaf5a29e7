/*
 * Computes ticks for the volume pane: four ticks spread from zero to the largest value in the
 * pane's VolumePrices series, using CommonTickProvider's even split. Computing the ticks also
 * forces the axis range to that span. With no pane model or no data, the base calculation from the
 * axis's own visible range is used.
 */
using System.Collections.Generic;
using System.Linq;
using SciChart.Charting.Visuals.Axes;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    public class RealTimeVolumeTickProvider:CommonTickProvider
    {
        readonly RealTimeVolumePaneViewModel vm;
        /// <summary>
        /// Four ticks in total: zero, two inner ticks and the maximum.
        /// </summary>
        public RealTimeVolumeTickProvider(RealTimeVolumePaneViewModel vm):
            base(4)
        {
            this.vm = vm;
        }

        protected override IList<double> CalcMajorTicks(IAxisParams axis)
        {
            if (vm == null || vm.VolumePrices == null || vm.VolumePrices.Count <= 0)
            {
                return base.CalcMajorTicks(axis);
            }
            var max = vm.VolumePrices.YValues.Max();
            var min = 0;
            // Side effect: each tick request pins the axis visible range to 0..max. For example,
            // max 8000 with "0.00" gives the ticks 0, 2666.67, 5333.34 and 8000.
            axis.VisibleRange.SetMinMax(min, max);
            var format = "0.00";
            var ax = axis as AxisCore;
            if (ax != null)
            {
                format = ax.TextFormatting;
            }

            var doubles = CalcMajorTicks(min, max, format);
            
            return doubles;

        }

    }
}
