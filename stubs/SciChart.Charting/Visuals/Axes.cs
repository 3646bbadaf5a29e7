// Stand-in for SciChart's axes, tick providers, label providers and coordinate calculators
// (SciChart is not served here): an axis keeps its visible range and text format for real and
// converts between data values and pixels over its own size; it draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting.Numerics.CoordinateCalculators;
using SciChart.Charting.Visuals.Events;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;

namespace SciChart.Charting.Numerics.CoordinateCalculators
{
    /// <summary>
    /// Converts between data values and pixel coordinates along one axis.
    /// </summary>
    public interface ICoordinateCalculator<T>
    {
        double GetCoordinate(T dataValue);

        T GetDataValue(double pixelCoordinate);
    }
}

namespace SciChart.Charting.Visuals.Events
{
    /// <summary>
    /// Raised when an axis' visible range changes.
    /// </summary>
    public class VisibleRangeChangedEventArgs : EventArgs
    {
        public VisibleRangeChangedEventArgs(IRange newRange)
        {
            this.NewVisibleRange = newRange;
        }

        public IRange NewVisibleRange { get; private set; }
    }
}

namespace SciChart.Charting.Visuals.Axes
{
    /// <summary>
    /// What tick and label providers see of an axis.
    /// </summary>
    public interface IAxisParams
    {
        IRange VisibleRange { get; set; }
    }

    /// <summary>
    /// An axis of a chart.
    /// </summary>
    public interface IAxis : IAxisParams
    {
        string TextFormatting { get; set; }

        Visibility Visibility { get; set; }

        /// <summary>
        /// Widens (positive) or narrows (negative) the visible range by the given fractions of its
        /// size at the min and the max end.
        /// </summary>
        void ZoomBy(double minFraction, double maxFraction);

        /// <summary>
        /// The pixel coordinate of a data value.
        /// </summary>
        double GetCoordinate(IComparable value);

        /// <summary>
        /// The data value at a pixel coordinate.
        /// </summary>
        IComparable GetDataValue(double pixelCoordinate);
    }

    /// <summary>
    /// An axis: its visible range and text format; values map linearly onto its width (X) or its
    /// height, top down (Y).
    /// </summary>
    public abstract class AxisCore : Control, IAxis
    {
        public static readonly DependencyProperty VisibleRangeProperty = DependencyProperty.Register(
            "VisibleRange", typeof(IRange), typeof(AxisCore), new PropertyMetadata(null, OnVisibleRangeChanged));

        public static readonly DependencyProperty TextFormattingProperty = DependencyProperty.Register(
            "TextFormatting", typeof(string), typeof(AxisCore), new PropertyMetadata(null));

        public static readonly DependencyProperty IsXAxisProperty = DependencyProperty.Register(
            "IsXAxis", typeof(bool), typeof(AxisCore), new PropertyMetadata(true));

        public event EventHandler<VisibleRangeChangedEventArgs> VisibleRangeChanged;

        public IRange VisibleRange
        {
            get { return (IRange)this.GetValue(VisibleRangeProperty); }
            set { this.SetValue(VisibleRangeProperty, value); }
        }

        public string TextFormatting
        {
            get { return (string)this.GetValue(TextFormattingProperty); }
            set { this.SetValue(TextFormattingProperty, value); }
        }

        /// <summary>
        /// True for a horizontal axis.
        /// </summary>
        public bool IsXAxis
        {
            get { return (bool)this.GetValue(IsXAxisProperty); }
            set { this.SetValue(IsXAxisProperty, value); }
        }

        public void ZoomBy(double minFraction, double maxFraction)
        {
            IRange range = this.VisibleRange;
            if (range == null)
            {
                return;
            }

            DoubleRange current = range.AsDoubleRange();
            double diff = current.Max - current.Min;
            this.VisibleRange = RangeLike(range, current.Min - (diff * minFraction), current.Max + (diff * maxFraction));
        }

        public double GetCoordinate(IComparable value)
        {
            return this.GetCalculator().GetCoordinate(this.ToDataValue(value));
        }

        public IComparable GetDataValue(double pixelCoordinate)
        {
            return this.GetCalculator().GetDataValue(pixelCoordinate);
        }

        /// <summary>
        /// The surface whose axis this is; set by the surface.
        /// </summary>
        internal ISciChartSurface ParentSurface { get; set; }

        /// <summary>
        /// A value as a number (a date as its OLE automation date).
        /// </summary>
        internal static double ToDouble(object value)
        {
            return value is DateTime ? ((DateTime)value).ToOADate() : Convert.ToDouble(value);
        }

        /// <summary>
        /// The axis value of a data value.
        /// </summary>
        protected virtual double ToDataValue(IComparable value)
        {
            return ToDouble(value);
        }

        private ICoordinateCalculator<double> GetCalculator()
        {
            DoubleRange range = this.VisibleRange == null ? new DoubleRange(0, 1) : this.VisibleRange.AsDoubleRange();
            // An axis set as the surface's property is not laid out itself: it spans the surface.
            var element = this.ActualWidth > 0 || this.ParentSurface == null ? this : (FrameworkElement)this.ParentSurface;
            double size = this.IsXAxis ? element.ActualWidth : element.ActualHeight;
            return new LinearCoordinateCalculator(range.Min, range.Max, size, !this.IsXAxis);
        }

        private static IRange RangeLike(IRange range, double min, double max)
        {
            var doubleRange = range as DoubleRange;
            return doubleRange != null ? new DoubleRange(min, max) : RangeFactory.NewRange(min, max);
        }

        private static void OnVisibleRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axis = (AxisCore)d;
            axis.VisibleRangeChanged?.Invoke(axis, new VisibleRangeChangedEventArgs((IRange)e.NewValue));
        }
    }

    /// <summary>
    /// The base of concrete axes.
    /// </summary>
    public abstract class AxisBase : AxisCore
    {
    }

    /// <summary>
    /// An axis over numeric values.
    /// </summary>
    public class NumericAxis : AxisBase
    {
    }

    /// <summary>
    /// An X axis over the points' indexes (its visible range is in indexes): a date maps to the
    /// index it has in the first series of the surface.
    /// </summary>
    public class CategoryDateTimeAxis : AxisBase
    {
        protected override double ToDataValue(IComparable value)
        {
            IRenderableSeries series = this.ParentSurface?.RenderableSeries.FirstOrDefault();
            return value is DateTime && series?.DataSeries != null ? series.DataSeries.XValues.IndexOf(value) : ToDouble(value);
        }
    }

    /// <summary>
    /// Maps [min, max] linearly onto [0, size] pixels, or onto [size, 0] when flipped (Y axes grow
    /// upwards).
    /// </summary>
    internal class LinearCoordinateCalculator : ICoordinateCalculator<double>
    {
        private readonly double min;
        private readonly double max;
        private readonly double size;
        private readonly bool flipped;

        public LinearCoordinateCalculator(double min, double max, double size, bool flipped)
        {
            this.min = min;
            this.max = max;
            this.size = size;
            this.flipped = flipped;
        }

        public double GetCoordinate(double dataValue)
        {
            if (this.max == this.min)
            {
                return 0;
            }

            double coordinate = (dataValue - this.min) / (this.max - this.min) * this.size;
            return this.flipped ? this.size - coordinate : coordinate;
        }

        public double GetDataValue(double pixelCoordinate)
        {
            if (this.size == 0)
            {
                return this.min;
            }

            double coordinate = this.flipped ? this.size - pixelCoordinate : pixelCoordinate;
            return this.min + (coordinate / this.size * (this.max - this.min));
        }
    }
}

namespace SciChart.Charting.Visuals.Axes.LabelProviders
{
    /// <summary>
    /// Turns axis values into label text.
    /// </summary>
    public interface ILabelProvider
    {
        string FormatLabel(IComparable dataValue);

        string FormatCursorLabel(IComparable dataValue);
    }

    /// <summary>
    /// Writes numbers in their general format.
    /// </summary>
    public class NumericLabelProvider : ILabelProvider
    {
        public virtual string FormatLabel(IComparable dataValue)
        {
            return dataValue == null ? string.Empty : dataValue.ToString();
        }

        public virtual string FormatCursorLabel(IComparable dataValue)
        {
            return this.FormatLabel(dataValue);
        }
    }
}

namespace SciChart.Charting.Numerics.TickProviders
{
    using SciChart.Charting.Visuals.Axes;

    /// <summary>
    /// Chooses the major tick values of a numeric axis.
    /// </summary>
    public class NumericTickProvider
    {
        /// <summary>
        /// About ten ticks at a round step (1, 2 or 5 times a power of ten) over the visible
        /// range, from the first multiple of the step at or above its min.
        /// </summary>
        public virtual IList<double> GetMajorTicks(IAxisParams axis)
        {
            var ticks = new List<double>();
            if (axis == null || axis.VisibleRange == null)
            {
                return ticks;
            }

            DoubleRange range = axis.VisibleRange.AsDoubleRange();
            double diff = range.Max - range.Min;
            if (!(diff > 0) || double.IsInfinity(diff))
            {
                return ticks;
            }

            double rough = diff / 10;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            double step = magnitude * (rough / magnitude >= 5 ? 5 : rough / magnitude >= 2 ? 2 : 1);
            for (double tick = Math.Ceiling(range.Min / step) * step; tick <= range.Max; tick += step)
            {
                ticks.Add(tick);
            }

            return ticks;
        }
    }
}
