/*
 * Custom annotation that adds only its DrawLine attribute and the XAML content loaded at
 * construction.
 */
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(17, "下箭头", "\uE6AB")]
    public partial class DownArrowAnnotation : CustomAnnotation
    {
        public DownArrowAnnotation()
        {
            InitializeComponent();
        }
    }
}
