// Stand-in for SciChart's data series (SciChart is not served here): the series keep their X and Y
// values for real, so code that reads them back sees what it put in; nothing is drawn, so the
// per-point metadata (read only by a renderer's palette) is not kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SciChart.Core.Framework;

namespace SciChart.Charting.Model.DataSeries
{
    /// <summary>
    /// Data attached to one point of a series.
    /// </summary>
    public interface IPointMetadata : INotifyPropertyChanged
    {
        bool IsSelected { get; set; }
    }

    /// <summary>
    /// A series of points, seen without its value types.
    /// </summary>
    public interface IDataSeries
    {
        string SeriesName { get; set; }

        int Count { get; }

        IList XValues { get; }

        IList YValues { get; }

        void Clear();

        /// <summary>
        /// Holds change notifications until the returned object is disposed.
        /// </summary>
        IUpdateSuspender SuspendUpdates();
    }

    /// <summary>
    /// What every series holds: X values and Y values, index by index.
    /// </summary>
    public abstract class DataSeries<TX, TY> : IDataSeries
        where TX : IComparable
        where TY : IComparable
    {
        private readonly List<TX> xValues = new List<TX>();
        private readonly List<TY> yValues = new List<TY>();

        /// <summary>
        /// Taken by every change, so a series can be filled on one thread and read on another.
        /// </summary>
        protected readonly object SyncRoot = new object();

        public string SeriesName { get; set; }

        public int Count
        {
            get { return this.xValues.Count; }
        }

        public IList<TX> XValues
        {
            get { return this.xValues; }
        }

        public IList<TY> YValues
        {
            get { return this.yValues; }
        }

        IList IDataSeries.XValues
        {
            get { return this.xValues; }
        }

        IList IDataSeries.YValues
        {
            get { return this.yValues; }
        }

        public virtual void Clear()
        {
            lock (this.SyncRoot)
            {
                this.xValues.Clear();
                this.yValues.Clear();
            }
        }

        /// <summary>
        /// Nothing is drawn here, so there is no redraw to hold back until the suspender is
        /// disposed.
        /// </summary>
        public IUpdateSuspender SuspendUpdates()
        {
            return new UpdateSuspender();
        }

        protected void AppendPoint(TX x, TY y)
        {
            this.xValues.Add(x);
            this.yValues.Add(y);
        }

        protected void InsertPoint(int index, TX x, TY y)
        {
            this.xValues.Insert(index, x);
            this.yValues.Insert(index, y);
        }

        protected static List<T> ToList<T>(IEnumerable<T> values)
        {
            return values == null ? new List<T>() : values.ToList();
        }

        protected static void CheckSameCount(int count, params int[] otherCounts)
        {
            if (otherCounts.Any(c => c != count))
            {
                throw new InvalidOperationException("Every value list of a series must have the same count.");
            }
        }

        private sealed class UpdateSuspender : IUpdateSuspender
        {
            public void Dispose()
            {
            }
        }
    }

    /// <summary>
    /// A series of X/Y points.
    /// </summary>
    public class XyDataSeries<TX, TY> : DataSeries<TX, TY>
        where TX : IComparable
        where TY : IComparable
    {
        public void Append(TX x, TY y)
        {
            lock (this.SyncRoot)
            {
                this.AppendPoint(x, y);
            }
        }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> y)
        {
            this.Append(x, y, null);
        }

        /// <summary>
        /// Appends the points pairwise; metadata may be null.
        /// </summary>
        public void Append(IEnumerable<TX> x, IEnumerable<TY> y, IEnumerable<IPointMetadata> pointMetadata)
        {
            List<TX> xs = ToList(x);
            List<TY> ys = ToList(y);
            List<IPointMetadata> ms = pointMetadata == null ? null : pointMetadata.ToList();
            CheckSameCount(xs.Count, ys.Count, ms == null ? xs.Count : ms.Count);
            lock (this.SyncRoot)
            {
                for (int i = 0; i < xs.Count; i++)
                {
                    this.AppendPoint(xs[i], ys[i]);
                }
            }
        }

        /// <summary>
        /// Sets the Y value of the point whose X value is x; nothing happens when there is none.
        /// </summary>
        public void Update(TX x, TY y)
        {
            lock (this.SyncRoot)
            {
                int index = this.XValues.IndexOf(x);
                if (index >= 0)
                {
                    this.YValues[index] = y;
                }
            }
        }

        public void Insert(int index, TX x, TY y)
        {
            lock (this.SyncRoot)
            {
                this.InsertPoint(index, x, y);
            }
        }

        public void InsertRange(int startIndex, IEnumerable<TX> x, IEnumerable<TY> y)
        {
            List<TX> xs = ToList(x);
            List<TY> ys = ToList(y);
            CheckSameCount(xs.Count, ys.Count);
            lock (this.SyncRoot)
            {
                for (int i = 0; i < xs.Count; i++)
                {
                    this.InsertPoint(startIndex + i, xs[i], ys[i]);
                }
            }
        }
    }

    /// <summary>
    /// A series of X points with two Y values each.
    /// </summary>
    public class XyyDataSeries<TX, TY> : DataSeries<TX, TY>
        where TX : IComparable
        where TY : IComparable
    {
    }

    /// <summary>
    /// A series of open/high/low/close bars; only the close values are kept (YValues), as nothing
    /// here draws the bars.
    /// </summary>
    public class OhlcDataSeries<TX, TY> : DataSeries<TX, TY>
        where TX : IComparable
        where TY : IComparable
    {
        public void Append(TX x, TY open, TY high, TY low, TY close, IPointMetadata pointMetadata)
        {
            lock (this.SyncRoot)
            {
                this.InsertBar(this.Count, x, open, high, low, close);
            }
        }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> open, IEnumerable<TY> high, IEnumerable<TY> low, IEnumerable<TY> close)
        {
            this.Append(x, open, high, low, close, null);
        }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> open, IEnumerable<TY> high, IEnumerable<TY> low, IEnumerable<TY> close, IEnumerable<IPointMetadata> pointMetadata)
        {
            lock (this.SyncRoot)
            {
                this.InsertBars(this.Count, x, open, high, low, close, pointMetadata);
            }
        }

        /// <summary>
        /// Sets the bar whose X value is x; nothing happens when there is none.
        /// </summary>
        public void Update(TX x, TY open, TY high, TY low, TY close)
        {
            lock (this.SyncRoot)
            {
                int index = this.XValues.IndexOf(x);
                if (index < 0)
                {
                    return;
                }

                this.YValues[index] = close;
            }
        }

        public void Insert(int index, TX x, TY open, TY high, TY low, TY close, IPointMetadata pointMetadata)
        {
            lock (this.SyncRoot)
            {
                this.InsertBar(index, x, open, high, low, close);
            }
        }

        public void InsertRange(int startIndex, IEnumerable<TX> x, IEnumerable<TY> open, IEnumerable<TY> high, IEnumerable<TY> low, IEnumerable<TY> close, IEnumerable<IPointMetadata> pointMetadata)
        {
            lock (this.SyncRoot)
            {
                this.InsertBars(startIndex, x, open, high, low, close, pointMetadata);
            }
        }

        private void InsertBars(int startIndex, IEnumerable<TX> x, IEnumerable<TY> open, IEnumerable<TY> high, IEnumerable<TY> low, IEnumerable<TY> close, IEnumerable<IPointMetadata> pointMetadata)
        {
            List<TX> xs = ToList(x);
            List<TY> os = ToList(open);
            List<TY> hs = ToList(high);
            List<TY> ls = ToList(low);
            List<TY> cs = ToList(close);
            List<IPointMetadata> ms = pointMetadata == null ? null : pointMetadata.ToList();
            CheckSameCount(xs.Count, os.Count, hs.Count, ls.Count, cs.Count, ms == null ? xs.Count : ms.Count);
            for (int i = 0; i < xs.Count; i++)
            {
                this.InsertBar(startIndex + i, xs[i], os[i], hs[i], ls[i], cs[i]);
            }
        }

        private void InsertBar(int index, TX x, TY open, TY high, TY low, TY close)
        {
            this.InsertPoint(index, x, close);
        }
    }
}
