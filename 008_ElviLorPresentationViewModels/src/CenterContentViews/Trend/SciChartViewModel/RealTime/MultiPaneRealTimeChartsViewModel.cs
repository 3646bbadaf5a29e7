/*
 * Holds the two panes of an intraday chart and keeps them in step with the parent's data. LoadData
 * rebuilds both panes from scratch. UpdateData walks a newer snapshot bar by bar, updating points
 * already plotted and appending the rest, then resizes the x range and moves the right axis to the
 * parent's latest labels. UpdateData falls back to LoadData while either pane is missing, so the
 * first update after a load that returned early builds the whole chart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Interfaces;
using SciChart.Data.Model;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    /// <summary>
    /// The panes of an intraday chart: the price pane (price and average lines) and the volume
    /// pane, built from the parent's current data and right axis.
    /// </summary>
    public class MultiPaneRealTimeChartsViewModel : ViewModel, IMultiPaneChartViewModel
    {
        /// <summary>
        /// Stays 0 to 0 until data is loaded.
        /// </summary>
        private IRange _xVisibleRange = new DoubleRange(0, 0);

        public MultiPaneRealTimeChartsViewModel(BaseRealTimeViewModel parentViewModel)
        {
            ParentViewModel = parentViewModel;
            ChartPaneViewModels = new ObservableCollection<BaseChartPaneViewModel>();
        }

        public BaseRealTimeViewModel ParentViewModel { get; private set; }

        public ObservableCollection<BaseChartPaneViewModel> ChartPaneViewModels { get; private set; }

        public bool IsActive
        {
            get { return ParentViewModel.IsActive; }
        }

        /// <summary>
        /// Bar indexes of the whole session (the slots not traded yet included).
        /// </summary>
        public IRange XVisibleRange
        {
            get { return _xVisibleRange; }
            set
            {
                _xVisibleRange = value;
                RaisePropertyChanged(() => XVisibleRange);
            }
        }

        public RealTimePaneViewModel RealTimePaneViewModel { get; private set; }

        public RealTimeVolumePaneViewModel RealTimeVolumePaneViewModel { get; private set; }

        /// <summary>
        /// Builds both panes from the parent's current data.
        /// </summary>
        public void LoadData()
        {
            Clear();
            var data = ParentViewModel.CurrentRealTimeData;
            // With no bars or no right axis this returns with no panes. The next UpdateData then
            // tries a full load.
            if (data == null || data.RealTimerBars == null || data.RealTimerBars.Count == 0 || ParentViewModel.PriceRightAxisY == null) return;

            // The range spans the larger of the session's TotalCount and the bars held. With 240
            // slots and 90 bars it gives 0 to 239, because indexes start at zero.
            XVisibleRange = new DoubleRange(0, Math.Max(data.TotalCount, data.RealTimerBars.Count) - 1);

            RealTimePaneViewModel = new RealTimePaneViewModel(this);
            RealTimePaneViewModel.Add(data);
            ChartPaneViewModels.Add(RealTimePaneViewModel);

            RealTimeVolumePaneViewModel = new RealTimeVolumePaneViewModel(this);
            ChartPaneViewModels.Add(RealTimeVolumePaneViewModel);

            // Annotations are set up only after both panes are in the list.
            foreach (var pane in ChartPaneViewModels)
            {
                DrawLineToolViewModel.Instance.InitAnnotation(pane);
            }
        }

        /// <summary>
        /// A refreshed snapshot of the same session: bars already shown are updated, the new ones
        /// appended, and the right axis follows the parent's new one.
        /// </summary>
        public void UpdateData(IList<IRealTimeBar> oldBars, IList<IRealTimeBar> newBars)
        {
            if (RealTimePaneViewModel == null || RealTimeVolumePaneViewModel == null)
            {
                LoadData();
                return;
            }
            // The pane's series is pointed at the new snapshot before any points are changed.
            RealTimePaneViewModel.RealTimeSerices = ParentViewModel.CurrentRealTimeData;
            for (var i = 0; i < newBars.Count; i++)
            {
                var bar = newBars[i];
                // The first bar compares with itself, and later bars with the bar before them in
                // the new snapshot. The result is passed to AppendBar as the previous price.
                var previous = i == 0 ? bar.Price : newBars[i - 1].Price;
                // Bars are matched by position. The first oldBars.Count bars are treated as
                // already plotted: with 90 old and 93 new, bars 0–89 are updated and 90–92
                // appended.
                if (i < oldBars.Count)
                {
                    RealTimePaneViewModel.RealTimeLineSeries.Update(bar.Time, bar.Price);
                    RealTimePaneViewModel.RealTimeAverageLineSeries.Update(bar.Time, AverageOf(bar));
                    RealTimeVolumePaneViewModel.UpdateBar(bar);
                }
                else
                {
                    RealTimePaneViewModel.RealTimeLineSeries.Append(bar.Time, bar.Price);
                    RealTimePaneViewModel.RealTimeAverageLineSeries.Append(bar.Time, AverageOf(bar));
                    RealTimeVolumePaneViewModel.AppendBar(bar, previous);
                }
            }

            var data = ParentViewModel.CurrentRealTimeData;
            XVisibleRange = new DoubleRange(0, Math.Max(data.TotalCount, newBars.Count) - 1);
            var axisY = ParentViewModel.PriceRightAxisY;
            // A missing or empty axis leaves the labels, ticks and y range as they were.
            if (axisY != null && axisY.Count > 0)
            {
                RealTimePaneViewModel.RightAxisYLabelProvider.RightAxisY = axisY;
                var tickProvider = RealTimePaneViewModel.AxisYTickProvider as RealTimeAxisYTickProvider;
                if (tickProvider != null) tickProvider.PriceRightAxisY = axisY;
                // The y range runs from the lowest to the highest labelled price, so it matches
                // RealTimeAxisYTickProvider, which draws ticks only at those keys.
                RealTimePaneViewModel.YVisibleRange = new DoubleRange(axisY.Keys.Min(), axisY.Keys.Max());
            }
        }

        public void Clear()
        {
            ChartPaneViewModels.Clear();
            RealTimePaneViewModel = null;
            RealTimeVolumePaneViewModel = null;
        }

        /// <summary>
        /// As the price pane plots it: a bar without an average price sits at 0.
        /// </summary>
        private static double AverageOf(IRealTimeBar bar)
        {
            return bar.AveragePrice.HasValue ? bar.AveragePrice.Value : 0;
        }
    }
}
