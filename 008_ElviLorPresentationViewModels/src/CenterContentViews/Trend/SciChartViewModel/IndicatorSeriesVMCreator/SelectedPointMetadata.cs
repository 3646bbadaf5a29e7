/*
 * Attaches a plain selection flag to single SciChart data points through the IPointMetadata
 * contract.
 */
using System.ComponentModel;
using SciChart.Charting.Model.DataSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.IndicatorSeriesVMCreator
{
    public class SelectedPointMetadata : IPointMetadata
    {
        #region IPointMetadata members

        /// <summary>
        /// Auto-property with no extra logic; it defaults to false, so each new point starts
        /// unselected.
        /// </summary>
        public bool IsSelected { get; set; }

        #endregion

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
