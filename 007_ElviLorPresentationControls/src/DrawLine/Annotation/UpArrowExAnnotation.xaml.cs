/*
 * Custom annotation that adds only its DrawLine attribute and the XAML content loaded at
 * construction.
 */
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(16, "上箭头", "\uE6AD")]
    public partial class UpArrowExAnnotation : CustomAnnotation
    {
        public UpArrowExAnnotation()
        {
            InitializeComponent();
        }
    }
}
