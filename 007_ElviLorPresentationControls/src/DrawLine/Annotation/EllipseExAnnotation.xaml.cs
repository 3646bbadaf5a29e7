/*
 * Builds on BoxAnnotation and adds only its DrawLine attribute and the XAML content loaded at
 * construction.
 */
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(11, "椭圆", "\uE69D")]
    public partial class EllipseExAnnotation : BoxAnnotation
    {
        public EllipseExAnnotation()
        {
            InitializeComponent();
        }
    }
}
