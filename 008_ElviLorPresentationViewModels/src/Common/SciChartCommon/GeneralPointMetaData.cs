/*
 * Attaches per-point metadata to chart data series: a selection flag plus two display strings
 * passed in at construction, exposed through the charting library's IPointMetadata interface.
 */
using System.ComponentModel;

namespace ElviLor.Presentation.ViewModels.Common.SciChartCommon
{
    using SciChart.Charting.Model.DataSeries;

    public class GeneralPointMetaData : IPointMetadata, INotifyPropertyChanged
    {
        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Implementation of IPointMetadata
        public bool IsSelected { get; set; }
        public string Updown { get; set; }
        public string UpdownRate { get; set; }
        #endregion
        /// <summary>
        /// Stores both strings as given, with no validation; IsSelected starts false.
        /// </summary>
        public GeneralPointMetaData(string updown, string updownRate)
        {
            this.Updown = updown;
            this.UpdownRate = updownRate;
        }
    }
}
