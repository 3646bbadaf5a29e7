/*
 * Registers a vertical line annotation as drawing tool type 2; once loaded, it moves its label to
 * the top-left corner whenever an X axis is attached but not visible.
 */
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Data.Model;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLineAttribute(2, "竖线", "\ue69c")]
    public partial class VerticalLineExAnnotation : VerticalLineAnnotation
    {
        public VerticalLineExAnnotation()
        {
            this.InitializeComponent();
        }

        protected override void OnAnnotationLoaded(object sender, RoutedEventArgs e)
        {
            base.OnAnnotationLoaded(sender, e);
			
			// Nothing changes without an X axis or with a visible one; both hidden and collapsed
			// axes lead to TopLeft.
			if (this.XAxis == null || this.XAxis.Visibility == Visibility.Visible) return;

            this.vlAnnotationLabel.LabelPlacement = LabelPlacement.TopLeft;
        }
    }
}
