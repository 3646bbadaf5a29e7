/*
 * Base view model for an intraday real-time chart. It holds the latest bar model, the right-axis
 * price labels and a MultiPaneRealTimeChartsViewModel that draws the panes. Derived classes pass
 * each reply to ShowData. ShowData fills the averages, computes the axis labels and publishes both
 * through property change on the calling thread. It then queues pane work on the dispatcher, which
 * either rebuilds the panes or extends them with the new bars.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    public class BaseRealTimeViewModel:ActivableViewModel
    {
        #region private field

        private BaseRealTimeModel _currentRealTimeData;
       
       
        /// <summary>
        /// Keys are axis prices and values are percentage labels, as built by
        /// RealTimeCommon.CalculateAxisY.
        /// </summary>
        private Dictionary<double, string> _priceRightAxisY;
      
        private MultiPaneRealTimeChartsViewModel _multiPaneChartsViewModel;
       

      #endregion

      #region public property

        public BaseRealTimeModel CurrentRealTimeData
        {
            get { return _currentRealTimeData; }
            set
            {
                _currentRealTimeData = value;
                RaisePropertyChanged(() => CurrentRealTimeData);
            }
        }

        public Dictionary<double, string> PriceRightAxisY
        {
            get { return _priceRightAxisY; }
            set { _priceRightAxisY = value;
                RaisePropertyChanged(() => PriceRightAxisY);
            }
        }

        public ObservableCollection<IRealTimeBar> Bars
        {
            get
            {
                if (CurrentRealTimeData!=null)
	            {
                    // Each read builds a fresh collection copied from RealTimerBars, so adding to
                    // it does not change the model.
                    return new ObservableCollection<IRealTimeBar>(CurrentRealTimeData.RealTimerBars);
	            }
                return null;
               
            }
        }

        public MultiPaneRealTimeChartsViewModel MultiPaneChartsViewModel
        {
            get { return _multiPaneChartsViewModel; }
            set
            {
                _multiPaneChartsViewModel = value;
                RaisePropertyChanged(() => MultiPaneChartsViewModel);
            }
        }

 

      #endregion

        public BaseRealTimeViewModel(ActivableViewModel parent):
            base()
        {
            // Created once per view model and handed this instance.
            _multiPaneChartsViewModel = new MultiPaneRealTimeChartsViewModel(this);
           
           
           
        }

        /// <summary>
        /// Shows a reply: the averages and the right axis are worked out on the thread the reply
        /// arrives on, the panes are built (a new session) or extended (the same session, more
        /// bars) on the dispatcher, unless isCurrent says by then that the reply is stale.
        /// </summary>
        protected void ShowData(BaseRealTimeModel model, BoardCategory category, double prePrice, Func<bool> isCurrent)
        {
            // An empty reply returns early, leaving the previously shown data in place.
            if (model == null || model.RealTimerBars == null || model.RealTimerBars.Count == 0) return;
            // Must run before the axis calculation, which reads each bar's AveragePrice.
            RealTimeCommon.CalculateAverage(model, category);
            var axisY = RealTimeCommon.CalculateAxisY(model.RealTimerBars, model.DecimalPlace, prePrice);
            // Captured before CurrentRealTimeData is overwritten, because the same-session test
            // and UpdateData both need the previous bars.
            var old = CurrentRealTimeData;
            // Same contract, same trade day, and no fewer bars. For example, 120 old bars followed
            // by 121 new ones is extended in place, while 100 bars or a different date triggers a
            // full rebuild.
            var sameSession = old != null && old.RealTimerBars != null && old.ContractId == model.ContractId
                              && old.TradeDate.Date == model.TradeDate.Date && model.RealTimerBars.Count >= old.RealTimerBars.Count;
            // Model and axis are stored before the dispatch, so they are in place even when the
            // isCurrent check below skips pane work.
            CurrentRealTimeData = model;
            PriceRightAxisY = axisY;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    // Evaluated when the queued work runs, not when the reply arrived, so a reply
                    // superseded in the meantime does not touch the panes.
                    if (!isCurrent()) return;
                    if (sameSession)
                    {
                        MultiPaneChartsViewModel.UpdateData(old.RealTimerBars, model.RealTimerBars);
                    }
                    else
                    {
                        MultiPaneChartsViewModel.LoadData();
                    }
                }
                catch (Exception ex)
                {
                    // Logged here rather than left to escape from the dispatcher callback.
                    Logger.WriteLineError("BaseRealTimeViewModel.ShowData(): " + ex);
                }
            }));
        }
    }
}
