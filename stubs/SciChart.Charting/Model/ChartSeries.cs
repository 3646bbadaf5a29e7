// Stand-in for SciChart's series view models (SciChart is not served here): they keep the data
// series and the look settings a chart would draw them with, and report changes to bindings.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.PaletteProviders;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;

namespace SciChart.Charting.Model.ChartSeries
{
    /// <summary>
    /// A series as a view model describes it.
    /// </summary>
    public interface IRenderableSeriesViewModel : INotifyPropertyChanged
    {
        DataSeries.IDataSeries DataSeries { get; set; }

        Color? Stroke { get; set; }
    }

    /// <summary>
    /// What every series view model holds.
    /// </summary>
    public abstract class BaseRenderableSeriesViewModel : IRenderableSeriesViewModel
    {
        private DataSeries.IDataSeries dataSeries;
        private Color? stroke;
        private int strokeThickness = 1;
        private bool antiAliasing = true;
        private string yAxisId;
        private IPaletteProvider paletteProvider;
        private BasePointMarker pointMarker;
        private BasePointMarker selectedPointMarker;

        public event PropertyChangedEventHandler PropertyChanged;

        public DataSeries.IDataSeries DataSeries
        {
            get { return this.dataSeries; }
            set { this.Set(ref this.dataSeries, value); }
        }

        public Color? Stroke
        {
            get { return this.stroke; }
            set { this.Set(ref this.stroke, value); }
        }

        public int StrokeThickness
        {
            get { return this.strokeThickness; }
            set { this.Set(ref this.strokeThickness, value); }
        }

        public bool AntiAliasing
        {
            get { return this.antiAliasing; }
            set { this.Set(ref this.antiAliasing, value); }
        }

        /// <summary>
        /// The id of the Y axis the series is drawn against.
        /// </summary>
        public string YAxisId
        {
            get { return this.yAxisId; }
            set { this.Set(ref this.yAxisId, value); }
        }

        public IPaletteProvider PaletteProvider
        {
            get { return this.paletteProvider; }
            set { this.Set(ref this.paletteProvider, value); }
        }

        public BasePointMarker PointMarker
        {
            get { return this.pointMarker; }
            set { this.Set(ref this.pointMarker, value); }
        }

        public BasePointMarker SelectedPointMarker
        {
            get { return this.selectedPointMarker; }
            set { this.Set(ref this.selectedPointMarker, value); }
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class LineRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
        private LineDrawMode drawNaNAs;

        public LineDrawMode DrawNaNAs
        {
            get { return this.drawNaNAs; }
            set { this.Set(ref this.drawNaNAs, value); }
        }
    }

    public class ColumnRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
        private double dataPointWidth = 0.4;
        private Brush fill;

        /// <summary>
        /// The column width as a fraction of the space per point.
        /// </summary>
        public double DataPointWidth
        {
            get { return this.dataPointWidth; }
            set { this.Set(ref this.dataPointWidth, value); }
        }

        public Brush Fill
        {
            get { return this.fill; }
            set { this.Set(ref this.fill, value); }
        }
    }

    public class MountainRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
        private Brush fill;

        public Brush Fill
        {
            get { return this.fill; }
            set { this.Set(ref this.fill, value); }
        }
    }

    public class StackedMountainRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
        private Brush fill;

        public Brush Fill
        {
            get { return this.fill; }
            set { this.Set(ref this.fill, value); }
        }
    }
}

namespace SciChart.Charting.Model.DataSeries
{
    /// <summary>
    /// A candlestick series view model. Kept in this namespace because the files that use it
    /// import only SciChart.Charting.Model.DataSeries.
    /// </summary>
    public class CandlestickRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
        private double dataPointWidth = 0.4;
        private Brush fillUp;
        private Brush fillDown;
        private Color strokeUp;
        private Color strokeDown;

        public double DataPointWidth
        {
            get { return this.dataPointWidth; }
            set { this.Set(ref this.dataPointWidth, value); }
        }

        public Brush FillUp
        {
            get { return this.fillUp; }
            set { this.Set(ref this.fillUp, value); }
        }

        public Brush FillDown
        {
            get { return this.fillDown; }
            set { this.Set(ref this.fillDown, value); }
        }

        public Color StrokeUp
        {
            get { return this.strokeUp; }
            set { this.Set(ref this.strokeUp, value); }
        }

        public Color StrokeDown
        {
            get { return this.strokeDown; }
            set { this.Set(ref this.strokeDown, value); }
        }
    }
}
