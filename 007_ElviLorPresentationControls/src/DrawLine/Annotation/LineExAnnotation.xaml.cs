/*
 * Exposes SciChart's line annotation as drawing tool type 5 through its DrawLineAttribute.
 */
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLineAttribute(5, "线段", "\ue69f")]
    public partial class LineExAnnotation : LineAnnotation
    {
        public LineExAnnotation()
        {
            this.InitializeComponent();
        }
    }
}
