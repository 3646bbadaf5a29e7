/*
 * Line annotation drawn as a ray that starts at the first point, passes through the second and
 * ends at the edge of the modifier surface. OnApplyTemplate has to fetch the template's line and
 * ghost line before placement, because PlaceAnnotation writes the same endpoints into both. It
 * skips the base placement and works out the edge point and a dash pattern itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ElviLor.Infrastructure.Extensions;
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(4, "射线", "\uE6A5")]
    public partial class RayLineExAnnotation : LineAnnotation
    {
        private Line _line;
        private Line _ghostLine;

        public RayLineExAnnotation()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            AnnotationRoot = GetAndAssertTemplateChild<Grid>("PART_LineAnnotationRoot");
            _line = GetAndAssertTemplateChild<Line>("PART_Line");
            _ghostLine = GetAndAssertTemplateChild<Line>("PART_GhostLine");
        }

        protected override void PlaceAnnotation(AnnotationCoordinates coordinates)
        {
            _line.X1 = coordinates.X1Coord;
            _line.Y1 = coordinates.Y1Coord; 
            _ghostLine.X1 = coordinates.X1Coord;
            _ghostLine.Y1 = coordinates.Y1Coord;

            // Slope and intercept are in pixels. If both X coords are equal, the slope becomes
            // infinite, or NaN when the points coincide.
            var k = (coordinates.Y1Coord - coordinates.Y2Coord) / (coordinates.X1Coord - coordinates.X2Coord);
            var b = coordinates.Y1Coord - k * coordinates.X1Coord;
            if (double.IsNaN(k) || double.IsInfinity(k))
            {
                // A vertical ray runs to the top edge when the second point is above the first,
                // otherwise to the bottom edge; coinciding points therefore run downward.
                if (coordinates.Y2Coord < coordinates.Y1Coord)
                {
                    _line.Y2 = 0;
                    _ghostLine.Y2 = 0;
                }
                else
                {
                    _line.Y2 = ParentSurface.ModifierSurface.ActualHeight;
                    _ghostLine.Y2 = ParentSurface.ModifierSurface.ActualHeight; 
                }

                _line.X2 = coordinates.X1Coord;
                _ghostLine.X2 = coordinates.X1Coord; 
                return;
            }

            var x = ParentSurface.ModifierSurface.ActualWidth;
            // The ray heads for the right edge unless the second point lies to the left of the
            // first.
            if (coordinates.X2Coord < coordinates.X1Coord)
            {
                x = 0;
            }

            var y = k * x + b;
            // If the line leaves through the top or bottom first, y is clamped and x is solved
            // from it. For example, k 2, b 0, width 500, height 400 gives y 1000, clamped to 400
            // with x 200.
            if (y < 0 || y > ParentSurface.ModifierSurface.ActualHeight)
            {
                y = y < 0 ? 0 : ParentSurface.ModifierSurface.ActualHeight;
                x = (y - b) / k;
            }

            _line.X2 = x;
            _line.Y2 = y;
            _ghostLine.X2 = x;
            _ghostLine.Y2 = y;

            // The first dash covers the segment between the two points, divided by StrokeThickness
            // because WPF dash lengths scale with thickness. Entries of 2 follow for the rest of
            // the ray, one per two pixels of extension.
            var list = new List<double>();
            var offsetLen = Math.Sqrt(Math.Pow(coordinates.X2Coord - coordinates.X1Coord, 2) + Math.Pow(coordinates.Y2Coord - coordinates.Y1Coord, 2));
            list.Add(offsetLen.Divide(StrokeThickness, 0));
            var len = Math.Sqrt(Math.Pow(_line.X2 - _line.X1, 2) + Math.Pow(_line.Y2 - _line.Y1, 2));
            var diff = len - offsetLen;
            for (var i = 0; i < diff; i += 2)
            {
                list.Add(2);
            }

            StrokeDashArray = new DoubleCollection(list);
        }
    }
}
