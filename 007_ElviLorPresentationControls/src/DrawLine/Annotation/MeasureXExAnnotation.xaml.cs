/*
 * Shows a horizontal ruler whose label gives the X distance between its two ends, recomputed on
 * every Update.
 */
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Numerics.CoordinateCalculators;
using SciChart.Data.Model;
using System;
using System.Windows;
using SciChart.Charting.Visuals.Axes;
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(8, "水平标尺", "\uE6B0")]
    public partial class MeasureXExAnnotation : CompositeAnnotation
    {
        public MeasureXExAnnotation()
        {
            InitializeComponent();
        }

        public override void Update(ICoordinateCalculator<double> xCoordCalc, ICoordinateCalculator<double> yCoordCalc)
        {
            base.Update(xCoordCalc, yCoordCalc);

            // The label's anchor and margin flip with the order of Y1 and Y2, keeping a 5-pixel
            // gap from the ends either way.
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

            // Ordering the bounds first keeps Diff non-negative, so X1 = 30 and X2 = 12 give 18,
            // shown with default formatting.
            IRange range = this.X1.CompareTo(this.X2) > 0 ? RangeFactory.NewRange(this.X2, this.X1) : RangeFactory.NewRange(this.X1, this.X2);

            this.MeasureText.Text = range.Diff.ToString();
        }
    }
}
