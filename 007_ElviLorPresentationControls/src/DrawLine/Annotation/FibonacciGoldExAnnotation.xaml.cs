/*
 * Composite annotation that, on every placement, labels each child horizontal line with the Y-axis
 * data value at that line's fractional position between the two placed points. Children that are
 * not horizontal lines are skipped.
 */
using System;
using System.Linq;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Core.Framework;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(14, "黄金线", "\uE699")]
    public partial class FibonacciGoldExAnnotation : CompositeAnnotation
    {
        public FibonacciGoldExAnnotation()
        {
            InitializeComponent();
        }

        protected override void PlaceAnnotation(AnnotationCoordinates coordinates)
        {
            base.PlaceAnnotation(coordinates);

            var offset = coordinates.Y2Coord - coordinates.Y1Coord;
            var lines = Annotations.Select(s => s as HorizontalLineAnnotation).Where(w => w != null).ToList();
            foreach (var annotation in lines)
            {
                // Y1 is read as a fraction of the pixel span: with Y1Coord 100, Y2Coord 300 and Y1
                // 0.5, the label shows the data value at pixel 200.
                annotation.LabelValue = YAxis.GetDataValue(coordinates.Y1Coord + offset * Convert.ToDouble(annotation.Y1));
            }
        }
    }
}
