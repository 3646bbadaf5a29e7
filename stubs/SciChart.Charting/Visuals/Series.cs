// Stand-in for SciChart's renderable series, point markers, palette providers and 2D render
// context (SciChart is not served here): the series keep their data series, axes and colours;
// nothing is drawn. A vertical hit-test finds the data point under a pixel through the X axis.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Drawing.Common;

namespace SciChart.Charting.Visuals.RenderableSeries
{
    /// <summary>
    /// How a line is drawn across NaN values.
    /// </summary>
    public enum LineDrawMode
    {
        ClosedLines
    }

    /// <summary>
    /// The result of a hit-test on a series.
    /// </summary>
    public struct HitTestInfo
    {
        public IComparable XValue { get; set; }

        /// <summary>
        /// True when the point tested lies over the series' data.
        /// </summary>
        public bool IsWithinDataBounds { get; set; }
    }

    /// <summary>
    /// A series as the chart draws it.
    /// </summary>
    public interface IRenderableSeries
    {
        IDataSeries DataSeries { get; set; }

        IAxis XAxis { get; set; }

        IAxis YAxis { get; set; }

        Color Stroke { get; set; }

        /// <summary>
        /// The data point of the series in the vertical slice through the given pixel point.
        /// </summary>
        HitTestInfo VerticalSliceHitTest(Point rawPoint);
    }

    /// <summary>
    /// The base of renderable series.
    /// </summary>
    public abstract class BaseRenderableSeries : Control, IRenderableSeries
    {
        public IDataSeries DataSeries { get; set; }

        public IAxis XAxis { get; set; }

        public IAxis YAxis { get; set; }

        public Color Stroke { get; set; }

        /// <summary>
        /// The point at the pixel's X: on a category axis the nearest index, on others the
        /// nearest X value; outside the data the end point, with IsWithinDataBounds false.
        /// </summary>
        public virtual HitTestInfo VerticalSliceHitTest(Point rawPoint)
        {
            IDataSeries series = this.DataSeries;
            if (series == null || this.XAxis == null || series.Count == 0)
            {
                return new HitTestInfo();
            }

            double x = Convert.ToDouble(this.XAxis.GetDataValue(rawPoint.X));
            int index = (int)Math.Round(x);
            if (!(this.XAxis is CategoryDateTimeAxis))
            {
                index = 0;
                for (int i = 1; i < series.Count; i++)
                {
                    if (Math.Abs(AxisCore.ToDouble(series.XValues[i]) - x) < Math.Abs(AxisCore.ToDouble(series.XValues[index]) - x))
                    {
                        index = i;
                    }
                }

                index = x < AxisCore.ToDouble(series.XValues[0]) ? -1 : x > AxisCore.ToDouble(series.XValues[series.Count - 1]) ? series.Count : index;
            }

            return new HitTestInfo
            {
                XValue = (IComparable)series.XValues[Math.Max(0, Math.Min(series.Count - 1, index))],
                IsWithinDataBounds = index >= 0 && index < series.Count
            };
        }

        /// <summary>
        /// Asks the chart to redraw; there is no drawing here.
        /// </summary>
        public void OnInvalidateParentSurface()
        {
            this.InvalidateVisual();
        }
    }

    /// <summary>
    /// The series a chart makes for a series view model: it follows the view model's data series.
    /// </summary>
    internal class ViewModelRenderableSeries : BaseRenderableSeries
    {
        public ViewModelRenderableSeries(IRenderableSeriesViewModel viewModel)
        {
            this.DataSeries = viewModel.DataSeries;
            viewModel.PropertyChanged += (sender, e) => this.DataSeries = viewModel.DataSeries;
        }
    }
}

namespace SciChart.Drawing.Common
{
    public interface IPen2D
    {
    }

    public interface IBrush2D
    {
    }

    /// <summary>
    /// What a point marker draws with.
    /// </summary>
    public interface IRenderContext2D
    {
        IPen2D CreatePen(Color color, bool antiAliasing, float strokeThickness, double opacity, double[] strokeDashArray, PenLineCap strokeEndLineCap);

        IBrush2D CreateBrush(Color color, double opacity);

        void DrawEllipse(IPen2D strokePen, IBrush2D fillBrush, Point center, double width, double height);
    }
}

namespace SciChart.Charting.Visuals.PointMarkers
{
    /// <summary>
    /// A marker drawn at data points of a series.
    /// </summary>
    public abstract class BasePointMarker : ContentControl, IDisposable
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
            "Fill", typeof(Color), typeof(BasePointMarker), new PropertyMetadata(Colors.Transparent, OnMarkerPropertyChanged));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            "StrokeThickness", typeof(double), typeof(BasePointMarker), new PropertyMetadata(1d, OnMarkerPropertyChanged));

        public Color Fill
        {
            get { return (Color)this.GetValue(FillProperty); }
            set { this.SetValue(FillProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)this.GetValue(StrokeThicknessProperty); }
            set { this.SetValue(StrokeThicknessProperty, value); }
        }

        /// <summary>
        /// The series the marker draws for.
        /// </summary>
        public IRenderableSeries RenderableSeries { get; set; }

        /// <summary>
        /// Draws the marker at each center.
        /// </summary>
        public virtual void Draw(IRenderContext2D context, IEnumerable<Point> centers)
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Called when Fill or StrokeThickness changes.
        /// </summary>
        protected virtual void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnMarkerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BasePointMarker)d).OnPropertyChanged(d, e);
        }
    }

    /// <summary>
    /// A point marker drawn from a cached bitmap.
    /// </summary>
    public abstract class BitmapSpriteBase : BasePointMarker
    {
    }

    /// <summary>
    /// A round point marker (the theme's NormalPointMarker and SelectedPointMarker).
    /// </summary>
    public class EllipsePointMarker : BitmapSpriteBase
    {
    }
}

namespace SciChart.Charting.Visuals.PaletteProviders
{
    /// <summary>
    /// Colours series points one by one.
    /// </summary>
    public interface IPaletteProvider
    {
        void OnBeginSeriesDraw(IRenderableSeries rSeries);
    }

    public interface IFillPaletteProvider : IPaletteProvider
    {
        /// <summary>
        /// The fill of the point at index; null keeps the series' own.
        /// </summary>
        Brush OverrideFillBrush(IRenderableSeries rSeries, int index, IPointMetadata metadata);
    }

    public interface IStrokePaletteProvider : IPaletteProvider
    {
        /// <summary>
        /// The stroke of the point at index; null keeps the series' own.
        /// </summary>
        Color? OverrideStrokeColor(IRenderableSeries rSeries, int index, IPointMetadata metadata);
    }
}
