/*
 * Box annotation that adds only its DrawLine attribute and the XAML content loaded at
 * construction.
 */
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(10, "箱体", "\uE6A0")]
    public partial class BoxExAnnotation : BoxAnnotation
    {
        public BoxExAnnotation()
        {
            InitializeComponent();
        }
    }
}
