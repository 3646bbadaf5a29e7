/*
 * Registers SciChart's horizontal line annotation as drawing tool type 1 through its
 * DrawLineAttribute.
 */
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLineAttribute(1, "横线", "\ue6a1")]
    public partial class HorizontalLineExAnnotation : HorizontalLineAnnotation
    {
        public HorizontalLineExAnnotation()
        {
            this.InitializeComponent();
        }
    }
}
