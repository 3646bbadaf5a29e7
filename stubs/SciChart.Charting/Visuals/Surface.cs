// Stand-in for SciChart's chart surfaces (SciChart is not served here): a surface keeps its axes,
// series, annotations and modifiers, hands its annotations and modifiers to each other and passes
// WPF mouse and key events on to its modifiers as the real surface does; it draws nothing. Its
// series take its axes; an axis with no visible range gets the data's extent at the first render
// or mouse event that finds data (SciChart's default auto-range). SeriesBinding makes a series per series view model. The
// runtime licence key is only kept: nothing is validated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Utility;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Utility.Mouse;
using SciChart.Data.Model;

namespace SciChart.Charting.Utility
{
    /// <summary>
    /// Sent to a surface's modifiers after the surface has rendered.
    /// </summary>
    public class SciChartRenderedMessage
    {
    }
}

namespace SciChart.Charting.Visuals
{
    /// <summary>
    /// An element with a size that points can be made relative to.
    /// </summary>
    public interface IHitTestable
    {
        double ActualWidth { get; }

        double ActualHeight { get; }
    }

    /// <summary>
    /// The layer over a chart where modifiers put their elements (cursors, tooltips).
    /// </summary>
    public interface IChartModifierSurface : IHitTestable
    {
        UIElementCollection Children { get; }

        /// <summary>
        /// Removes every element.
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// A chart surface as modifiers and annotations see it.
    /// </summary>
    public interface ISciChartSurface
    {
        IAxis XAxis { get; set; }

        IAxis YAxis { get; set; }

        ObservableCollection<IRenderableSeries> RenderableSeries { get; }

        AnnotationCollection Annotations { get; set; }

        IChartModifierSurface ModifierSurface { get; }
    }

    /// <summary>
    /// A 2D chart: axes, series, annotations and a modifier.
    /// </summary>
    public class SciChartSurface : ContentControl, ISciChartSurface
    {
        public static readonly DependencyProperty XAxisProperty = DependencyProperty.Register(
            "XAxis", typeof(IAxis), typeof(SciChartSurface), new PropertyMetadata(null, OnAxisChanged));

        public static readonly DependencyProperty YAxisProperty = DependencyProperty.Register(
            "YAxis", typeof(IAxis), typeof(SciChartSurface), new PropertyMetadata(null, OnAxisChanged));

        public static readonly DependencyProperty RenderableSeriesProperty = DependencyProperty.Register(
            "RenderableSeries", typeof(ObservableCollection<IRenderableSeries>), typeof(SciChartSurface), new PropertyMetadata(null, OnRenderableSeriesChanged));

        public static readonly DependencyProperty AnnotationsProperty = DependencyProperty.Register(
            "Annotations", typeof(AnnotationCollection), typeof(SciChartSurface), new PropertyMetadata(null, OnAnnotationsChanged));

        public static readonly DependencyProperty ChartModifierProperty = DependencyProperty.Register(
            "ChartModifier", typeof(IChartModifier), typeof(SciChartSurface), new PropertyMetadata(null, OnChartModifierChanged));

        private static string runtimeLicenseKey;

        private readonly ModifierCanvas modifierSurface = new ModifierCanvas();

        public SciChartSurface()
        {
            this.RenderableSeries = new ObservableCollection<IRenderableSeries>();
            this.Annotations = new AnnotationCollection();
            this.Content = this.modifierSurface;
            this.Focusable = true;
        }

        /// <summary>
        /// Raised each time the surface has rendered.
        /// </summary>
        public event EventHandler Rendered;

        public IAxis XAxis
        {
            get { return (IAxis)this.GetValue(XAxisProperty); }
            set { this.SetValue(XAxisProperty, value); }
        }

        public IAxis YAxis
        {
            get { return (IAxis)this.GetValue(YAxisProperty); }
            set { this.SetValue(YAxisProperty, value); }
        }

        public ObservableCollection<IRenderableSeries> RenderableSeries
        {
            get { return (ObservableCollection<IRenderableSeries>)this.GetValue(RenderableSeriesProperty); }
            set { this.SetValue(RenderableSeriesProperty, value); }
        }

        public AnnotationCollection Annotations
        {
            get { return (AnnotationCollection)this.GetValue(AnnotationsProperty); }
            set { this.SetValue(AnnotationsProperty, value); }
        }

        public IChartModifier ChartModifier
        {
            get { return (IChartModifier)this.GetValue(ChartModifierProperty); }
            set { this.SetValue(ChartModifierProperty, value); }
        }

        public IChartModifierSurface ModifierSurface
        {
            get { return this.modifierSurface; }
        }

        /// <summary>
        /// Keeps the runtime licence key. The stand-in validates no key and makes none valid.
        /// </summary>
        public static void SetRuntimeLicenseKey(string key)
        {
            runtimeLicenseKey = key;
        }

        /// <summary>
        /// The content and the modifier: the modifier is a logical child of the surface.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                IEnumerator children = base.LogicalChildren;
                while (children != null && children.MoveNext())
                {
                    yield return children.Current;
                }

                if (this.ChartModifier != null)
                {
                    yield return this.ChartModifier;
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            this.AutoRangeOnce();
            this.ChartModifier?.OnParentSurfaceRendered(new SciChartRenderedMessage());
            this.Rendered?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            this.Focus();
            this.ChartModifier?.OnModifierMouseDown(this.ToModifierArgs(e, ToButtons(e.ChangedButton), 0));
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            this.ChartModifier?.OnModifierMouseUp(this.ToModifierArgs(e, ToButtons(e.ChangedButton), 0));
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            this.ChartModifier?.OnModifierDoubleClick(this.ToModifierArgs(e, ToButtons(e.ChangedButton), 0));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.ChartModifier?.OnModifierMouseMove(this.ToModifierArgs(e, PressedButtons(e), 0));
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            this.ChartModifier?.OnModifierMouseWheel(this.ToModifierArgs(e, PressedButtons(e), e.Delta));
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            IChartModifier modifier = this.ChartModifier;
            if (modifier == null)
            {
                return;
            }

            modifier.OnParentSurfaceMouseLeave();
            modifier.OnMasterMouseLeave(this.ToModifierArgs(e, PressedButtons(e), 0));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            this.ChartModifier?.OnModifierKeyDown(new ModifierKeyArgs { Key = e.Key, IsMaster = true });
        }

        /// <summary>
        /// Gives each axis without a visible range the extent of the first series' data.
        /// </summary>
        private void AutoRangeOnce()
        {
            // Only the first series' data sets the ranges here; SciChart's auto-range takes the
            // extent of every series on the surface.
            IDataSeries data = this.RenderableSeries?.FirstOrDefault()?.DataSeries;
            if (data == null || data.Count == 0)
            {
                return;
            }

            if (this.XAxis != null && this.XAxis.VisibleRange == null)
            {
                // The X range runs from the first to the last X value, so it matches the data's
                // extent only if the X values are sorted; a SciChart data series works out the
                // true minimum and maximum of its X values.
                this.XAxis.VisibleRange = this.XAxis is CategoryDateTimeAxis ? new DoubleRange(0, data.Count - 1) : RangeFactory.NewRange((IComparable)data.XValues[0], (IComparable)data.XValues[data.Count - 1]);
            }

            if (this.YAxis != null && this.YAxis.VisibleRange == null)
            {
                IEnumerable<double> ys = data.YValues.Cast<object>().Select(Convert.ToDouble);
                this.YAxis.VisibleRange = new DoubleRange(ys.Min(), ys.Max());
            }
        }

        /// <summary>
        /// The modifiers' view of a mouse event; the axes get their ranges first, as the data may
        /// have come after the last render.
        /// </summary>
        private ModifierMouseArgs ToModifierArgs(MouseEventArgs e, MouseButtons buttons, int delta)
        {
            this.AutoRangeOnce();
            return new ModifierMouseArgs
            {
                MousePoint = e.GetPosition(this),
                MouseButtons = buttons,
                Delta = delta,
                IsMaster = true,
                Source = this
            };
        }

        private static MouseButtons ToButtons(MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Left:
                    return MouseButtons.Left;
                case MouseButton.Right:
                    return MouseButtons.Right;
                default:
                    return MouseButtons.None;
            }
        }

        private static MouseButtons PressedButtons(MouseEventArgs e)
        {
            MouseButtons buttons = MouseButtons.None;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                buttons |= MouseButtons.Left;
            }

            if (e.RightButton == MouseButtonState.Pressed)
            {
                buttons |= MouseButtons.Right;
            }

            return buttons;
        }

        private static void OnAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var surface = (SciChartSurface)d;
            var axis = e.NewValue as AxisCore;
            if (axis != null)
            {
                // A property value is outside the element tree: its bindings read the surface's DataContext.
                axis.ParentSurface = surface;
                axis.SetBinding(FrameworkElement.DataContextProperty, new Binding("DataContext") { Source = surface });
            }

            surface.OnSeriesCollectionChanged(null, null);
        }

        private static void OnRenderableSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var surface = (SciChartSurface)d;
            var oldSeries = e.OldValue as ObservableCollection<IRenderableSeries>;
            if (oldSeries != null)
            {
                oldSeries.CollectionChanged -= surface.OnSeriesCollectionChanged;
            }

            var newSeries = e.NewValue as ObservableCollection<IRenderableSeries>;
            if (newSeries != null)
            {
                newSeries.CollectionChanged += surface.OnSeriesCollectionChanged;
            }

            surface.OnSeriesCollectionChanged(null, null);
        }

        /// <summary>
        /// Hands the surface's axes to each of its series.
        /// </summary>
        private void OnSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (IRenderableSeries series in this.RenderableSeries ?? Enumerable.Empty<IRenderableSeries>())
            {
                series.XAxis = this.XAxis;
                series.YAxis = this.YAxis;
            }
        }

        private static void OnAnnotationsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var surface = (SciChartSurface)d;
            var oldAnnotations = e.OldValue as AnnotationCollection;
            if (oldAnnotations != null)
            {
                oldAnnotations.CollectionChanged -= surface.OnAnnotationCollectionChanged;
                foreach (IAnnotation annotation in oldAnnotations)
                {
                    (annotation as AnnotationBase)?.Detach();
                }
            }

            var newAnnotations = e.NewValue as AnnotationCollection;
            if (newAnnotations != null)
            {
                newAnnotations.CollectionChanged += surface.OnAnnotationCollectionChanged;
                foreach (IAnnotation annotation in newAnnotations)
                {
                    (annotation as AnnotationBase)?.Attach(surface);
                }
            }
        }

        private void OnAnnotationCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            if (e.OldItems != null)
            {
                foreach (object annotation in e.OldItems)
                {
                    (annotation as AnnotationBase)?.Detach();
                }
            }

            if (e.NewItems != null)
            {
                foreach (object annotation in e.NewItems)
                {
                    (annotation as AnnotationBase)?.Attach(this);
                }
            }
        }

        private static void OnChartModifierChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var surface = (SciChartSurface)d;
            var oldModifier = e.OldValue as IChartModifier;
            if (oldModifier != null)
            {
                oldModifier.OnDetached();
                oldModifier.ParentSurface = null;
                surface.RemoveLogicalChild(oldModifier);
            }

            var newModifier = e.NewValue as IChartModifier;
            if (newModifier != null)
            {
                surface.AddLogicalChild(newModifier);
                newModifier.ParentSurface = surface;
                newModifier.OnAttached();
            }
        }

        private class ModifierCanvas : Canvas, IChartModifierSurface
        {
            public void Clear()
            {
                this.Children.Clear();
            }
        }
    }

    /// <summary>
    /// A donut chart: one segment per item of ItemsSource; it draws nothing here.
    /// </summary>
    public class SciChartDonutSurface : ItemsControl
    {
    }

    /// <summary>
    /// Binds a surface's RenderableSeries to a collection of series view models: the surface gets
    /// one series per view model, kept in step with the collection.
    /// </summary>
    public class SeriesBinding : MarkupExtension
    {
        public SeriesBinding(string path)
        {
            this.Path = path;
        }

        public string Path { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding(this.Path) { Converter = new SeriesConverter() }.ProvideValue(serviceProvider);
        }

        private class SeriesConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                var viewModels = value as IEnumerable;
                var series = new ObservableCollection<IRenderableSeries>();
                if (viewModels == null)
                {
                    return series;
                }

                NotifyCollectionChangedEventHandler fill = (sender, e) =>
                {
                    series.Clear();
                    foreach (IRenderableSeriesViewModel viewModel in viewModels)
                    {
                        series.Add(new ViewModelRenderableSeries(viewModel));
                    }
                };
                fill(null, null);
                var notifying = viewModels as INotifyCollectionChanged;
                if (notifying != null)
                {
                    notifying.CollectionChanged += fill;
                }

                return series;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
