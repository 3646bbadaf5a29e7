/*
 * Draws a channel of two linked lines, each stretched across the chart surface. BuildRelation
 * pairs a new line with an existing one: the existing line stays the master, and the new one
 * becomes a follower placed 40 pixels to one side, with a single handle at its midpoint. Dragging
 * a master end moves the follower's matching end by the same data offset. Dragging the follower
 * rebuilds it parallel to the master, at the dragged point's distance.
 */
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.Controls.Common.SciChartCommon;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLineAttribute(7, "通道线", "\uE6AE", MaxFreeDraw = 2)]
    public partial class ChannelLineExAnnotation : LineAnnotation, ICreateMultiAnnotation
    {
        public ChannelLineExAnnotation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stays true unless BuildRelation makes this instance the follower. It picks the branch
        /// taken in GetBasePoints and SetBasePoint.
        /// </summary>
        private bool isMaster = true;
        /// <summary>
        /// BuildRelation sets this on both instances, so each one points at the other.
        /// </summary>
        private ChannelLineExAnnotation relativeAnnotaion = null;

        public ChannelLineExAnnotation RelativeAnnotaion
        {
            get { return relativeAnnotaion; }
            set { this.relativeAnnotaion = value; }
        }

        /// <summary>
        /// The follower merges its handles into one at their average, so ends (0,0) and (10,4) give
        /// a single handle at (5,2).
        /// </summary>
        protected override Point[] GetBasePoints(AnnotationCoordinates coordinates)
        {
            var basePints = base.GetBasePoints(coordinates);
            if (this.isMaster)
            {
                return basePints;
            }
            else
            {
                var avgPoint = new Point();
                avgPoint.X = basePints.Average(s => s.X);
                avgPoint.Y = basePints.Average(s => s.Y);
                return new Point[] { avgPoint };
            }
        }

        protected override void SetBasePoint(Point newPoint, int index, IAxis xAxis, IAxis yAxis)
        {
            var xyValue = this.FromCoordinates(newPoint);
            // Offsets are data-unit moves, read from the current X1/Y1 or X2/Y2 before
            // base.SetBasePoint overwrites them. Index 0 moves the first end, indexes 1 and 2 the
            // second, and index 3 pairs X1 with Y2. For example, dragging index 0 from X1 = 100 to
            // 103 gives offSetX1 = 3.
            double offSetX1 = 0, offSetX2 = 0, offSetY1 = 0, offSetY2 = 0;

            switch (index)
            {
                case 0:
                    offSetX1 = Convert.ToDouble(xyValue[0]) - Convert.ToDouble(base.X1);
                    offSetY1 = Convert.ToDouble(xyValue[1]) - Convert.ToDouble(base.Y1);
                    break;

                case 1:
                    offSetX2 = Convert.ToDouble(xyValue[0]) - Convert.ToDouble(base.X2);
                    offSetY2 = Convert.ToDouble(xyValue[1]) - Convert.ToDouble(base.Y2);
                    break;

                case 2:
                    offSetX2 = Convert.ToDouble(xyValue[0]) - Convert.ToDouble(base.X2);
                    offSetY2 = Convert.ToDouble(xyValue[1]) - Convert.ToDouble(base.Y2);
                    break;

                case 3:
                    offSetX1 = Convert.ToDouble(xyValue[0]) - Convert.ToDouble(base.X1);
                    offSetY2 = Convert.ToDouble(xyValue[1]) - Convert.ToDouble(base.Y2);
                    break;
            }

            base.SetBasePoint(newPoint, index, xAxis, yAxis);
            if (this.isMaster)
            {
                if (this.relativeAnnotaion == null)
                {
                    return;
                }

                // Shifting the partner's end by the same delta as the master's matching end keeps
                // the two lines parallel in data units.
                relativeAnnotaion.X1 = Convert.ToDouble(relativeAnnotaion.X1) + offSetX1;
                relativeAnnotaion.Y1 = Convert.ToDouble(relativeAnnotaion.Y1) + offSetY1;

                relativeAnnotaion.X2 = Convert.ToDouble(relativeAnnotaion.X2) + offSetX2;
                relativeAnnotaion.Y2 = Convert.ToDouble(relativeAnnotaion.Y2) + offSetY2;
            }
            else
            {
                // In the follower branch, the distance to the master segment becomes the channel
                // width. With the master from (0,0) to (10,0) and a point at (5,3), dist is 3 and
                // the follower becomes (0,3) to (10,3). The ends written here replace the ones
                // base.SetBasePoint just set.
                var postion = relativeAnnotaion.GetBasePoints();
                var dirVector = postion[1] - postion[0];
                dirVector.Normalize();
                Point closePoint;
                // The distance is measured to the segment, not to the infinite line. A point at
                // (13,4) clamps to the end (10,0) and gives 5, so the follower lands 5 pixels
                // away, not 4.
                var dist = FindDistanceToSegment(newPoint, postion[0], postion[1], out closePoint);

                // IsLeft swaps between the two perpendiculars so that the offset points toward the
                // dragged point. For a master from (0,0) to (10,0), a point with y = 3 gives the
                // offset (0,1).
                var offsetVector = new Vector(dirVector.Y, -dirVector.X);
                if (IsLeft(postion[0], postion[1], newPoint))
                {
                    offsetVector = new Vector(-dirVector.Y, dirVector.X);
                }

                Point relativePoint0 = postion[0] + offsetVector * dist;
                var xy0 = this.FromCoordinates(relativePoint0);
                base.X1 = xy0[0];
                base.Y1 = xy0[1];

                Point relativePoint1 = postion[1] + offsetVector * dist;
                var xy1 = this.FromCoordinates(relativePoint1);
                base.X2 = xy1[0];
                base.Y2 = xy1[1];
            }
        }

        protected override void PlaceAnnotation(AnnotationCoordinates coordinates)
        {
            // Slope and intercept in pixels. Equal X coordinates give an infinite k, and
            // coinciding ends give NaN (0/0); both cases take the vertical branch.
            double k = (coordinates.Y1Coord - coordinates.Y2Coord) / (coordinates.X1Coord - coordinates.X2Coord);
            double b = coordinates.Y1Coord - k * coordinates.X1Coord;

            // 与左右两边的交点
            Line l = Utility.FindChild<Line>(this, "PART_Line"); // 实际线对象
            Line l2 = Utility.FindChild<Line>(this, "PART_GhostLine"); // 模拟线对象

            if (double.IsNaN(k) || double.IsInfinity(k))
            {
                l.X1 = coordinates.X1Coord;
                l.Y1 = 0D;
                l.X2 = coordinates.X2Coord;
                l.Y2 = this.ParentSurface.ModifierSurface.ActualHeight;
                l2.X1 = coordinates.X1Coord;
                l2.Y1 = 0D;
                l2.X2 = coordinates.X2Coord;
                l2.Y2 = this.ParentSurface.ModifierSurface.ActualHeight;
            }
            else
            {
                // The line is extended to x = 0 and x = width. An end that falls outside the
                // height is clamped to the top or bottom edge, and its x is recomputed from y = kx
                // + b. For example, ends (10,10) and (20,20) on a 200 by 100 surface run from
                // (0,0) to (100,100).
                double x1 = 0;
                double x2 = this.ParentSurface.ModifierSurface.ActualWidth;
                double y1 = k * x1 + b;
                double y2 = k * x2 + b;

                if (y1< 0 || y1 > this.ParentSurface.ModifierSurface.ActualHeight)
                {
                    y1 = y1 < 0 ? 0 : this.ParentSurface.ModifierSurface.ActualHeight;
                    x1 = (y1 - b) / k;
                }

                if (y2 <0 || y2 > this.ParentSurface.ModifierSurface.ActualHeight)
                {
                    y2 = y2 < 0 ? 0 : this.ParentSurface.ModifierSurface.ActualHeight;
                    x2 = (y2 - b) / k;
                }
            

                l.X1 = x1;
                l.Y1 = y1;
                l.X2 = x2;
                l.Y2 = y2;
                l2.X1 = x1;
                l2.Y1 = y1;
                l2.X2 = x2;
                l2.Y2 = y2;
            }
        }

        /// <summary>
        /// Links to the annotation only if it is a channel line. The link is made before the state
        /// check, so a state that is not a modifier pairs the two lines but leaves this one
        /// unplaced.
        /// </summary>
        public void BuildRelation(AnnotationBase annotaion, object state)
        {
            this.relativeAnnotaion = annotaion as ChannelLineExAnnotation;

            if (this.relativeAnnotaion == null)
            {
                return;
            }

            this.isMaster = false;
            this.relativeAnnotaion.RelativeAnnotaion = this;

            var modifier = state as CustomAnnotationCreateModifier;
            if (modifier == null)
            {
                return;
            }

            // This event fires even when the axis check below skips placement.
            modifier.RaiseAnnotationCreated();

            if (this.XAxis == null || this.YAxis == null)
            {
                return;
            }

            Point[] basePoints = null;
            // A failure to read the master's points is logged, and this line stays unplaced.
            try
            {
                basePoints = this.relativeAnnotaion.GetBasePoints();
            }
            catch (System.Exception ex)
            {
                Core.Logger.WriteLineError(ex.ToString());
            }

            if (basePoints == null)
            {
                return;
            }

            // The follower starts 40 pixels along (dir.Y, -dir.X). A master from (0,0) to (10,0)
            // yields (0,-40) to (10,-40), above it on screen because pixel Y grows downward.
            var dirVector = basePoints[1] - basePoints[0];
            dirVector.Normalize();
            var offsetVector = new Vector(dirVector.Y, -dirVector.X);

            Point p0 = basePoints[0] + offsetVector * 40;
            var xy0 = this.FromCoordinates(p0);
            this.X1 = xy0[0];
            this.Y1 = xy0[1];

            Point p1 = basePoints[1] + offsetVector * 40;
            var xy1 = this.FromCoordinates(p1);
            this.X2 = xy1[0];
            this.Y2 = xy1[1];
        }

        /// <summary>
        /// t is the projection of pt onto p1-p2 as a fraction of its length, clamped so that t &lt;
        /// 0 picks p1 and t &gt; 1 picks p2.
        /// </summary>
        private double FindDistanceToSegment(Point pt, Point p1, Point p2, out Point closest)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            if ((dx == 0) && (dy == 0))
            {
                // It's a point not a line segment.
                closest = p1;
                dx = pt.X - p1.X;
                dy = pt.Y - p1.Y;
                return Math.Sqrt(dx * dx + dy * dy);
            }

            // Calculate the t that minimizes the distance.
            double t = ((pt.X - p1.X) * dx + (pt.Y - p1.Y) * dy) /
                (dx * dx + dy * dy);

            // See if this represents one of the segment's
            // end points or a point in the middle.
            if (t < 0)
            {
                closest = new Point(p1.X, p1.Y);
                dx = pt.X - p1.X;
                dy = pt.Y - p1.Y;
            }
            else if (t > 1)
            {
                closest = new Point(p2.X, p2.Y);
                dx = pt.X - p2.X;
                dy = pt.Y - p2.Y;
            }
            else
            {
                closest = new Point(p1.X + t * dx, p1.Y + t * dy);
                dx = pt.X - closest.X;
                dy = pt.Y - closest.Y;
            }

            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Tests the sign of the cross product; a point on the line gives false. For p1 (0,0) and
        /// p2 (10,0) the product is 10·pt.Y, so points with a larger pixel Y return true.
        /// </summary>
        private bool IsLeft(Point p1, Point p2, Point pt)
        {
            return (((p2.X - p1.X) * (pt.Y - p1.Y)) - ((p2.Y - p1.Y) * (pt.X - p1.X))) > 0;
        }
    }
}
