/*
 * Composite annotation that draws labelled vertical lines at Fibonacci offsets from its first
 * point's X value. How many lines there are depends on the pixel distance from that point to the
 * surface's right edge. Each placement computes the sequence and reuses child lines tagged with a
 * number. It creates and labels the missing lines, moves every line to its offset, and then
 * removes tagged lines whose number is no longer in the sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Data.Model;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(15, "斐波那契", "\uE6A6", DirectEnd = true)]
    public partial class FibonacciTimeExAnnotation : CompositeAnnotation
    {
        public FibonacciTimeExAnnotation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns only the first point as a base point, so the second point's coordinates play no
        /// part here.
        /// </summary>
        protected override Point[] GetBasePoints(AnnotationCoordinates coordinates)
        {
            return new[] { new Point(coordinates.X1Coord, coordinates.Y1Coord) };
        }

        protected override void PlaceAnnotation(AnnotationCoordinates coordinates)
        {
            base.PlaceAnnotation(coordinates);
            // The range runs from the first point's pixel X to the surface's right edge, and its
            // length rounded up bounds the sequence. For example, X1Coord 380 on a 500-pixel-wide
            // surface gives 120.
            var xRange = RangeFactory.NewRange(coordinates.X1Coord, ParentSurface.ModifierSurface.ActualWidth);
            var maxVal = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(xRange.Diff)));
            var fibonacciVal = CalcFibonacci(maxVal);
            foreach (var val in fibonacciVal)
            {
                // Lines are matched by their int Tag, so each number keeps a single line across
                // placements. The repeated 1 at the start of the sequence finds the line that was
                // just created.
                var line = Annotations.Select(w => w as VerticalLineAnnotation).FirstOrDefault(w => w.Tag is int && (int)w.Tag == val);
                if (line == null)
                {
                    line = new VerticalLineAnnotation();
                    line.VerticalAlignment = VerticalAlignment.Stretch;
                    Annotations.Add(line);

                    line.Tag = val;
                    line.Stroke = BorderBrush;
                    line.StrokeThickness = 1.5;
                    line.XAxisId = XAxisId;
                    line.YAxisId = YAxisId;

                    var label = new AnnotationLabel();
                    label.Background = new SolidColorBrush(Colors.Transparent);
                    label.Foreground = BorderBrush; 
                    label.Text = val.ToString();
                    label.LabelPlacement = LabelPlacement.BottomLeft;
                    label.BorderThickness = new Thickness();
                    label.FontSize = 10f;
                    // When the X axis is visible, the label moves from bottom-left to top-left.
                    if (XAxis != null && XAxis.Visibility == Visibility.Visible)
                    {
                        label.LabelPlacement = LabelPlacement.TopLeft;
                    }

                    line.AnnotationLabels.Add(label);
                }

                // The offset is added to X1 as a data value on every placement, so existing lines
                // follow the annotation when it moves.
                line.X1 = Convert.ToDouble(X1) + val;
            }

            // The list is copied before removal because the child collection cannot be changed
            // while it is being enumerated.
            foreach (var stale in Annotations.OfType<VerticalLineAnnotation>().Where(w => w.Tag is int && !fibonacciVal.Contains((int)w.Tag)).ToList())
            {
                Annotations.Remove(stale);
            }
        }

        /// <summary>
        /// Returns an empty list for zero or negative input. Otherwise the list starts 1, 1 and
        /// ends with the first value at or above maxVal: maxVal 10 gives 1, 1, 2, 3, 5, 8, 13.
        /// </summary>
        private List<int> CalcFibonacci(int maxVal)
        {
            var result = new List<int>();
            if (maxVal <= 0)
            {
                return new List<int>();
            }

            var val1 = 1;
            var val2 = 1;
            result.Add(val2);
            while (val2 < maxVal)
            {
                // The checked addition throws OverflowException instead of wrapping when maxVal is
                // near int.MaxValue.
                val2 = checked(val1 + val2);
                result.Add(val2);
                val1 = val2 - val1;
            }

            return result;
        }
    }
}
