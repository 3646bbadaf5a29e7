/*
 * Shows a vertical ruler whose label gives the Y distance between its two ends, recomputed on
 * every Update.
 */
using ElviLor.Infrastructure.Extensions;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Numerics.CoordinateCalculators;
using SciChart.Data.Model;
using System;
using System.Windows;
using SciChart.Charting.Visuals.Axes;
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(9, "垂直标尺", "\uE6AF")]
    public partial class MeasureYExAnnotation : CompositeAnnotation
    {
        public MeasureYExAnnotation()
        {
            InitializeComponent();
        }

        public override void Update(ICoordinateCalculator<double> xCoordCalc, ICoordinateCalculator<double> yCoordCalc)
        {
            base.Update(xCoordCalc, yCoordCalc);

            if (this.Y1.CompareTo(this.Y2) > 0)
            {
                this.MeasureText.VerticalAnchorPoint = VerticalAnchorPoint.Top;
                this.MeasureText.Margin = new Thickness(0, 5, 0, 0);
            }
            else
            {
                this.MeasureText.VerticalAnchorPoint = VerticalAnchorPoint.Bottom;
                this.MeasureText.Margin = new Thickness(0, -5, 0, 0);
            }

            // The smaller Y is taken as the lower bound, so Y1 = 8.5 and Y2 = 2 give a Diff of
            // 6.5.
            IRange range = this.Y1.CompareTo(this.Y2) > 0 ? RangeFactory.NewRange(this.Y2, this.Y1) : RangeFactory.NewRange(this.Y1, this.Y2);

            string format = "0.###";
            this.MeasureText.Text = range.Diff.ToString().ToDouble(0).ToString(format);
        }
    }
}
