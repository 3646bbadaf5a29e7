using System;
using System.Collections.Generic;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.Infrastructure.Models.WebResposeModels;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.PosRanking
{
    /// <summary>
    /// What the position ranking and the warehouse receipts share: the reply check, the hand-over
    /// to the main dispatcher and the chart line of values over time.
    /// </summary>
    internal static class PosDataHelper
    {
        /// <summary>
        /// True, after logging it under the caller's name, when the reply failed: none came, it
        /// carries an error number, or its data is missing.
        /// </summary>
        public static bool Failed(WebResposeBaseModel model, object data, string caller)
        {
            if (model != null && model.ErrorNo == 0 && data != null)
                return false;
            Logger.WriteLineError(caller + "():" + (model == null ? "<null>" : model.ErrorInfo));
            return true;
        }

        public static void OnMain(Action action)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, action);
        }

        /// <summary>
        /// A line series of the values over their times.
        /// </summary>
        public static IRenderableSeriesViewModel Line(IEnumerable<DateTime> times, IEnumerable<double> values)
        {
            var data = new XyDataSeries<DateTime, double>();
            data.Append(times, values);
            return new LineRenderableSeriesViewModel { DataSeries = data };
        }
    }
}
