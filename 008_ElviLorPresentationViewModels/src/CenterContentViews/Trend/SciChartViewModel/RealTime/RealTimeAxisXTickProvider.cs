/*
 * Places x-axis major ticks at each key of AxisXCollection minus one. For example, keys 1, 61 and
 * 121 give ticks 0, 60 and 120, in the dictionary's enumeration order. The axis range is not
 * consulted, and a null collection gives no ticks.
 */
using System.Collections.Generic;
using System.Linq;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using SciChart.Charting.Numerics.TickProviders;
using SciChart.Charting.Visuals.Axes;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    public class RealTimeAxisXTickProvider:NumericTickProvider
    {

        public Dictionary<int ,string> AxisXCollection { get; set; }

        public override IList<double> GetMajorTicks(IAxisParams axis)
        {
            if (AxisXCollection == null)
                return new List<double>();
            var index = AxisXCollection.Keys.ToList().Select(item => item - 1).Select(dummy => (double)dummy).ToList();
            return index.ToList();

        }  
    }
}
