// Stand-in for SciChart's ranges (SciChart is not served here): a range keeps its min and max for
// real and gives their difference.
using System;

namespace SciChart.Data.Model
{
    /// <summary>
    /// A min/max pair, e.g. the visible part of an axis.
    /// </summary>
    public interface IRange
    {
        IComparable Min { get; set; }

        IComparable Max { get; set; }

        /// <summary>
        /// Max minus Min.
        /// </summary>
        IComparable Diff { get; }

        /// <summary>
        /// Sets both ends and returns this range.
        /// </summary>
        IRange SetMinMax(double min, double max);

        /// <summary>
        /// The range with both ends as doubles.
        /// </summary>
        DoubleRange AsDoubleRange();

        /// <summary>
        /// Whether the value lies between Min and Max, both ends included.
        /// </summary>
        bool IsValueWithinRange(IComparable value);
    }

    /// <summary>
    /// A range of doubles.
    /// </summary>
    public class DoubleRange : IRange
    {
        public DoubleRange(double min, double max)
        {
            this.Min = min;
            this.Max = max;
        }

        public double Min { get; set; }

        public double Max { get; set; }

        public double Diff
        {
            get { return this.Max - this.Min; }
        }

        IComparable IRange.Min
        {
            get { return this.Min; }
            set { this.Min = Convert.ToDouble(value); }
        }

        IComparable IRange.Max
        {
            get { return this.Max; }
            set { this.Max = Convert.ToDouble(value); }
        }

        IComparable IRange.Diff
        {
            get { return this.Diff; }
        }

        public IRange SetMinMax(double min, double max)
        {
            this.Min = min;
            this.Max = max;
            return this;
        }

        public DoubleRange AsDoubleRange()
        {
            return this;
        }

        public bool IsValueWithinRange(IComparable value)
        {
            var x = Convert.ToDouble(value);
            return x >= this.Min && x <= this.Max;
        }

        public override bool Equals(object obj)
        {
            var other = obj as DoubleRange;
            return other != null && other.Min.Equals(this.Min) && other.Max.Equals(this.Max);
        }

        public override int GetHashCode()
        {
            return this.Min.GetHashCode() ^ (this.Max.GetHashCode() * 397);
        }
    }

    /// <summary>
    /// A range of dates; its Diff is a TimeSpan.
    /// </summary>
    internal class DateRange : IRange
    {
        public DateRange(DateTime min, DateTime max)
        {
            this.Min = min;
            this.Max = max;
        }

        public IComparable Min { get; set; }

        public IComparable Max { get; set; }

        public IComparable Diff
        {
            get { return (DateTime)this.Max - (DateTime)this.Min; }
        }

        public IRange SetMinMax(double min, double max)
        {
            this.Min = DateTime.FromOADate(min);
            this.Max = DateTime.FromOADate(max);
            return this;
        }

        public DoubleRange AsDoubleRange()
        {
            return new DoubleRange(((DateTime)this.Min).ToOADate(), ((DateTime)this.Max).ToOADate());
        }

        public bool IsValueWithinRange(IComparable value)
        {
            return value.CompareTo(this.Min) >= 0 && value.CompareTo(this.Max) <= 0;
        }
    }

    /// <summary>
    /// Makes a range for two values of the same kind.
    /// </summary>
    public static class RangeFactory
    {
        /// <summary>
        /// A DateTime pair gives a date range, any other pair a DoubleRange.
        /// </summary>
        public static IRange NewRange(IComparable min, IComparable max)
        {
            if (min is DateTime && max is DateTime)
            {
                return new DateRange((DateTime)min, (DateTime)max);
            }

            return new DoubleRange(Convert.ToDouble(min), Convert.ToDouble(max));
        }
    }
}
