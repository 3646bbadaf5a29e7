using System.Collections.Generic;
using System.Linq;
using SciChart.Charting.Numerics.TickProviders;
using SciChart.Charting.Visuals.Axes;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    /// <summary>
    /// Places y-axis ticks only at the price levels that have labels in PriceRightAxisY, so the
    /// grid lines meet the percentage labels of the right axis.
    /// </summary>
    public class RealTimeAxisYTickProvider : NumericTickProvider
    {
        public Dictionary<double, string> PriceRightAxisY { get; set; }

        public override IList<double> GetMajorTicks(IAxisParams axis)
        {
            if (PriceRightAxisY == null)
                return new List<double>();
            return PriceRightAxisY.Keys.OrderBy(x => x).ToList();
        }
    }
}
