using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLineAttribute(3, "斜线", "\ue6a2")]
    public partial class SlantLineExAnnotation : LineAnnotation
    {
        private System.Windows.Shapes.Line _line;
        private System.Windows.Shapes.Line _ghostLine;

        public SlantLineExAnnotation()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // These part names must match the control template; a missing part fails here rather
            // than later during drawing.
            this.AnnotationRoot = this.GetAndAssertTemplateChild<System.Windows.Controls.Grid>("PART_LineAnnotationRoot");
            this._line = this.GetAndAssertTemplateChild<System.Windows.Shapes.Line>("PART_Line");
            this._ghostLine = this.GetAndAssertTemplateChild<System.Windows.Shapes.Line>("PART_GhostLine");
        }

        /// <summary>
        /// Called in response to the <see cref="P:SciChart.Charting.Visuals.Annotations.AnnotationBase.CoordinateCalculator" /> changing and raising the <see cref="E:SciChart.Charting.Visuals.Annotations.CoordinateCalculatorManager.SurfaceRedrawn" /> event
        /// </summary>
        /// <param name="coordinates">Contains the X,Y pixel coordinates of the Left, Right, Top and Bottom... or X1, Y1 and X2, Y2 pixel coordinates</param>
        protected override void PlaceAnnotation(AnnotationCoordinates coordinates)
        {
            // Slope and intercept of the line through both pixel points, used to extend it to the
            // surface edges. Example: (0,100) and (100,0) give k = -1, b = 100.
            var k = (coordinates.Y1Coord - coordinates.Y2Coord) / (coordinates.X1Coord - coordinates.X2Coord);
            var b = coordinates.Y1Coord - k * coordinates.X1Coord;

            // Equal X coordinates give an infinite slope and identical points give NaN (0/0); both
            // are drawn as a full-height vertical line.
            if (double.IsNaN(k) || double.IsInfinity(k))
            {
                //斜率无效的情况下，按照竖线处理
                this._line.X1 = coordinates.X1Coord;
                this._line.Y1 = 0;
                this._line.X2 = coordinates.X2Coord;
                this._line.Y2 = this.ParentSurface.ModifierSurface.ActualHeight;

                this._ghostLine.X1 = coordinates.X1Coord;
                this._ghostLine.Y1 = 0;
                this._ghostLine.X2 = coordinates.X2Coord;
                this._ghostLine.Y2 = this.ParentSurface.ModifierSurface.ActualHeight;
            }
            else
            {
                // Extend the line from the left edge (x = 0) to the right edge of the modifier
                // surface.
                double x1 = 0;
                double x2 = this.ParentSurface.ModifierSurface.ActualWidth;

                double y1 = k * x1 + b;
                double y2 = k * x2 + b;

                // If the extended line leaves the surface above or below, clamp y to that edge and
                // solve x from y = kx + b.
                if (y1 < 0 || y1 > this.ParentSurface.ModifierSurface.ActualHeight)
                {
                    y1 = y1 < 0 ? 0 : this.ParentSurface.ModifierSurface.ActualHeight;
                    x1 = (y1 - b) / k;
                }

                if (y2 < 0 || y2 > this.ParentSurface.ModifierSurface.ActualHeight)
                {
                    y2 = y2 < 0 ? 0 : this.ParentSurface.ModifierSurface.ActualHeight;
                    x2 = (y2 - b) / k;
                }

                this._line.X1 = x1;
                this._line.Y1 = y1;
                this._line.X2 = x2;
                this._line.Y2 = y2;

                // The ghost line always gets the same coordinates as the visible line.
                this._ghostLine.X1 = x1;
                this._ghostLine.Y1 = y1;
                this._ghostLine.X2 = x2;
                this._ghostLine.Y2 = y2;
            }
        }
    }
}
