// Stand-in for SciChart's chart modifiers (SciChart is not served here): modifiers are attached
// to a surface and get its mouse and key events; the annotation-creation modifier creates and
// places annotations for real. Cursors draw nothing here.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using SciChart.Charting.Utility;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Core.Utility.Mouse;

namespace SciChart.Charting.ChartModifiers
{
    /// <summary>
    /// Which mouse action a modifier reacts to.
    /// </summary>
    public enum ExecuteOn
    {
        None,
        MouseLeftButton,
        MouseMove
    }

    /// <summary>
    /// A behaviour attached to a chart surface that receives its mouse and key events.
    /// </summary>
    public interface IChartModifier
    {
        ISciChartSurface ParentSurface { get; set; }

        void OnAttached();

        void OnDetached();

        void OnModifierMouseDown(ModifierMouseArgs e);

        void OnModifierMouseMove(ModifierMouseArgs e);

        void OnModifierMouseUp(ModifierMouseArgs e);

        void OnModifierMouseWheel(ModifierMouseArgs e);

        void OnModifierDoubleClick(ModifierMouseArgs e);

        void OnModifierKeyDown(ModifierKeyArgs e);

        void OnMasterMouseLeave(ModifierMouseArgs e);

        void OnParentSurfaceMouseLeave();

        void OnParentSurfaceRendered(SciChartRenderedMessage e);
    }

    /// <summary>
    /// The base of chart modifiers. Events reach a modifier only while it is enabled.
    /// </summary>
    public abstract class ChartModifierBase : ContentControl, IChartModifier
    {
        public static readonly DependencyProperty ExecuteOnProperty = DependencyProperty.Register(
            "ExecuteOn", typeof(ExecuteOn), typeof(ChartModifierBase), new PropertyMetadata(ExecuteOn.MouseLeftButton));

        private ISciChartSurface parentSurface;

        protected ChartModifierBase()
        {
            this.DataContextChanged += (sender, e) => this.OnDataContextChanged(sender, e);
            this.IsEnabledChanged += (sender, e) => this.OnIsEnabledChanged();
        }

        public ExecuteOn ExecuteOn
        {
            get { return (ExecuteOn)this.GetValue(ExecuteOnProperty); }
            set { this.SetValue(ExecuteOnProperty, value); }
        }

        /// <summary>
        /// The surface the modifier is attached to; while attached, the modifier shares the
        /// surface's DataContext.
        /// </summary>
        public ISciChartSurface ParentSurface
        {
            get
            {
                return this.parentSurface;
            }

            set
            {
                this.parentSurface = value;
                var surface = value as FrameworkElement;
                if (surface != null)
                {
                    this.SetBinding(DataContextProperty, new Binding("DataContext") { Source = surface });
                }
                else
                {
                    BindingOperations.ClearBinding(this, DataContextProperty);
                }
            }
        }

        public IChartModifierSurface ModifierSurface
        {
            get { return this.ParentSurface?.ModifierSurface; }
        }

        public IAxis XAxis
        {
            get { return this.ParentSurface?.XAxis; }
        }

        public virtual void OnAttached()
        {
        }

        public virtual void OnDetached()
        {
        }

        public virtual void OnModifierMouseDown(ModifierMouseArgs e)
        {
        }

        public virtual void OnModifierMouseMove(ModifierMouseArgs e)
        {
        }

        public virtual void OnModifierMouseUp(ModifierMouseArgs e)
        {
        }

        public virtual void OnModifierMouseWheel(ModifierMouseArgs e)
        {
        }

        public virtual void OnModifierDoubleClick(ModifierMouseArgs e)
        {
        }

        public virtual void OnModifierKeyDown(ModifierKeyArgs e)
        {
        }

        public virtual void OnMasterMouseLeave(ModifierMouseArgs e)
        {
        }

        public virtual void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
        }

        void IChartModifier.OnParentSurfaceMouseLeave()
        {
            this.OnParentSurfaceMouseLeave();
        }

        protected virtual void OnParentSurfaceMouseLeave()
        {
        }

        protected virtual void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnIsEnabledChanged()
        {
        }

        /// <summary>
        /// Whether the pressed buttons fit what the modifier executes on.
        /// </summary>
        protected bool MatchesExecuteOn(MouseButtons mouseButtons, ExecuteOn executeOn)
        {
            switch (executeOn)
            {
                case ExecuteOn.MouseLeftButton:
                    return (mouseButtons & MouseButtons.Left) != 0;
                case ExecuteOn.MouseMove:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Turns a point relative to the parent surface into one relative to the given element.
        /// </summary>
        public Point GetPointRelativeTo(Point point, IHitTestable relativeTo)
        {
            var from = this.ParentSurface as UIElement;
            var to = relativeTo as UIElement;
            if (from == null || to == null || ReferenceEquals(from, to))
            {
                return point;
            }

            try
            {
                return from.TranslatePoint(point, to);
            }
            catch (InvalidOperationException)
            {
                // The two are not in one visual tree (yet), so there is nothing to translate by.
                return point;
            }
        }
    }

    /// <summary>
    /// Several modifiers acting as one: every event goes to each enabled child.
    /// </summary>
    [ContentProperty("ChildModifiers")]
    public class ModifierGroup : ChartModifierBase
    {
        public ModifierGroup()
        {
            this.ChildModifiers = new ObservableCollection<IChartModifier>();
            this.ChildModifiers.CollectionChanged += this.OnChildModifiersChanged;
        }

        public ObservableCollection<IChartModifier> ChildModifiers { get; private set; }

        /// <summary>
        /// The child modifiers, which are logical children of the group.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get { return this.ChildModifiers.GetEnumerator(); }
        }

        public override void OnAttached()
        {
            this.ForEachChild(m =>
            {
                m.ParentSurface = this.ParentSurface;
                m.OnAttached();
            });
        }

        public override void OnDetached()
        {
            this.ForEachChild(m =>
            {
                m.OnDetached();
                m.ParentSurface = null;
            });
        }

        public override void OnModifierMouseDown(ModifierMouseArgs e)
        {
            this.ForEachEnabledChild(m => m.OnModifierMouseDown(e));
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            this.ForEachEnabledChild(m => m.OnModifierMouseMove(e));
        }

        public override void OnModifierMouseUp(ModifierMouseArgs e)
        {
            this.ForEachEnabledChild(m => m.OnModifierMouseUp(e));
        }

        public override void OnModifierMouseWheel(ModifierMouseArgs e)
        {
            this.ForEachEnabledChild(m => m.OnModifierMouseWheel(e));
        }

        public override void OnModifierDoubleClick(ModifierMouseArgs e)
        {
            this.ForEachEnabledChild(m => m.OnModifierDoubleClick(e));
        }

        public override void OnModifierKeyDown(ModifierKeyArgs e)
        {
            this.ForEachEnabledChild(m => m.OnModifierKeyDown(e));
        }

        public override void OnMasterMouseLeave(ModifierMouseArgs e)
        {
            this.ForEachEnabledChild(m => m.OnMasterMouseLeave(e));
        }

        public override void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
            this.ForEachChild(m => m.OnParentSurfaceRendered(e));
        }

        protected override void OnParentSurfaceMouseLeave()
        {
            this.ForEachEnabledChild(m => m.OnParentSurfaceMouseLeave());
        }

        private void ForEachChild(Action<IChartModifier> action)
        {
            foreach (IChartModifier modifier in this.ChildModifiers)
            {
                action(modifier);
            }
        }

        private void ForEachEnabledChild(Action<IChartModifier> action)
        {
            foreach (IChartModifier modifier in this.ChildModifiers)
            {
                var element = modifier as UIElement;
                if (element == null || element.IsEnabled)
                {
                    action(modifier);
                }
            }
        }

        private void OnChildModifiersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (IChartModifier modifier in e.OldItems ?? new IChartModifier[0])
            {
                this.RemoveLogicalChild(modifier);
            }

            foreach (IChartModifier modifier in e.NewItems ?? new IChartModifier[0])
            {
                this.AddLogicalChild(modifier);
            }

            if (e.NewItems == null || this.ParentSurface == null)
            {
                return;
            }

            foreach (IChartModifier modifier in e.NewItems)
            {
                modifier.ParentSurface = this.ParentSurface;
                modifier.OnAttached();
            }
        }
    }

    /// <summary>
    /// A crosshair following the mouse. It draws nothing here.
    /// </summary>
    public class CursorModifier : ChartModifierBase
    {
        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            this.HandleMouseEvent(e);
        }

        /// <summary>
        /// Moves the crosshair to the mouse point.
        /// </summary>
        protected virtual void HandleMouseEvent(ModifierMouseArgs e)
        {
        }

        /// <summary>
        /// Removes the crosshair.
        /// </summary>
        protected virtual void ClearAll()
        {
        }
    }

    /// <summary>
    /// Draws a new annotation of AnnotationType with the mouse: the first click places both ends,
    /// moving drags the second end, the next click finishes it.
    /// </summary>
    public class AnnotationCreationModifier : ChartModifierBase
    {
        public static readonly DependencyProperty AnnotationTypeProperty = DependencyProperty.Register(
            "AnnotationType", typeof(Type), typeof(AnnotationCreationModifier), new PropertyMetadata(null));

        public static readonly DependencyProperty AnnotationStyleProperty = DependencyProperty.Register(
            "AnnotationStyle", typeof(Style), typeof(AnnotationCreationModifier), new PropertyMetadata(null));

        private Point startPoint;

        /// <summary>
        /// Raised when an annotation has been finished.
        /// </summary>
        public event EventHandler AnnotationCreated;

        public Type AnnotationType
        {
            get { return (Type)this.GetValue(AnnotationTypeProperty); }
            set { this.SetValue(AnnotationTypeProperty, value); }
        }

        public Style AnnotationStyle
        {
            get { return (Style)this.GetValue(AnnotationStyleProperty); }
            set { this.SetValue(AnnotationStyleProperty, value); }
        }

        /// <summary>
        /// The annotation being drawn; null between two annotations.
        /// </summary>
        public AnnotationBase Annotation { get; protected set; }

        public override void OnModifierMouseUp(ModifierMouseArgs e)
        {
            if (this.AnnotationType == null || !e.IsMaster || !this.MatchesExecuteOn(e.MouseButtons, this.ExecuteOn))
            {
                return;
            }

            if (this.Annotation != null)
            {
                this.OnAnnotationCreated();
                return;
            }

            this.Annotation = this.CreateAnnotation(this.AnnotationType, this.AnnotationStyle);
            if (this.Annotation == null)
            {
                return;
            }

            this.startPoint = this.GetPointRelativeTo(e.MousePoint, this.ModifierSurface);
            this.Annotation.UpdatePosition(this.startPoint, this.startPoint);
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            if (this.Annotation == null || !e.IsMaster)
            {
                return;
            }

            this.Annotation.UpdatePosition(this.startPoint, this.GetPointRelativeTo(e.MousePoint, this.ModifierSurface));
        }

        /// <summary>
        /// Makes an annotation of the type with the style and adds it to the surface.
        /// </summary>
        protected virtual AnnotationBase CreateAnnotation(Type annotationType, Style annotationStyle)
        {
            var annotation = (AnnotationBase)Activator.CreateInstance(annotationType);
            if (annotationStyle != null)
            {
                annotation.Style = annotationStyle;
            }

            if (this.ParentSurface != null)
            {
                if (this.ParentSurface.Annotations == null)
                {
                    this.ParentSurface.Annotations = new AnnotationCollection();
                }

                this.ParentSurface.Annotations.Add(annotation);
            }

            return annotation;
        }

        /// <summary>
        /// Raises AnnotationCreated, then forgets the finished annotation.
        /// </summary>
        protected virtual void OnAnnotationCreated()
        {
            this.AnnotationCreated?.Invoke(this, EventArgs.Empty);
            this.Annotation = null;
        }
    }
}
