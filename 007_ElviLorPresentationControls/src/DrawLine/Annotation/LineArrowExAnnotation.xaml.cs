using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    /// <summary>
    /// Displays an arrow on the chart. This is defined by an X1, Y1 and X2, Y2 coordinate pair. This annotation can be used to anotate individual candles or points within your chart.
    /// </summary>
    [DrawLineAttribute(6, "箭头", "\ue6a3")]
    public partial class LineArrowExAnnotation : LineArrowAnnotation
    {
        /// <summary>
        /// LineType 6 puts the arrow last among these tools; InitializeComponent loads the paired
        /// XAML.
        /// </summary>
        public LineArrowExAnnotation()
        {
            this.InitializeComponent();
        }
    }
}
