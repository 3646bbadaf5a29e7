using System.Collections.Generic;
using SciChart.Charting.Visuals.Axes;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart
{
    /// <summary>
    /// Y axis of an indicator pane: three ticks over the visible range, rounded with the pane's
    /// own value format (indicator values, not prices).
    /// </summary>
    public class IndicatorTickProvider : CommonTickProvider
    {
        private readonly BaseIndicatorPaneViewModel _vm;

        public IndicatorTickProvider(BaseIndicatorPaneViewModel vm)
            : base(3)
        {
            _vm = vm;
        }

        protected override IList<double> CalcMajorTicks(IAxisParams axis)
        {
            if (_vm == null || string.IsNullOrEmpty(_vm.YAxisTextFormatting) || axis == null || axis.VisibleRange == null)
            {
                return base.CalcMajorTicks(axis);
            }
            var range = axis.VisibleRange.AsDoubleRange();
            return CalcMajorTicks(range.Min, range.Max, _vm.YAxisTextFormatting);
        }
    }
}
