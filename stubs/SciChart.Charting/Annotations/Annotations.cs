// Stand-in for SciChart's annotations (SciChart is not served here): annotations keep their data
// positions (X1, Y1, X2, Y2) and settings as real dependency properties, convert between pixels
// and data values through their surface's axes, and collections keep their items; nothing is
// drawn. A collection saves and loads its annotations as XML: each one's type and X1/Y1/X2/Y2.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using SciChart.Charting.Numerics.CoordinateCalculators;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;

namespace SciChart.Charting.Visuals.Annotations
{
    /// <summary>
    /// Where a text annotation's Y1 sits on the text.
    /// </summary>
    public enum VerticalAnchorPoint
    {
        Top,
        Bottom
    }

    /// <summary>
    /// Where a line annotation's label sits.
    /// </summary>
    public enum LabelPlacement
    {
        Auto,
        TopLeft,
        BottomLeft
    }

    /// <summary>
    /// The pixel coordinates of an annotation's two points.
    /// </summary>
    public struct AnnotationCoordinates
    {
        public double X1Coord { get; set; }

        public double Y1Coord { get; set; }

        public double X2Coord { get; set; }

        public double Y2Coord { get; set; }
    }

    /// <summary>
    /// An annotation as collections hold it.
    /// </summary>
    public interface IAnnotation
    {
        bool IsSelected { get; set; }

        bool IsEditable { get; set; }
    }

    /// <summary>
    /// The annotations of a chart.
    /// </summary>
    public class AnnotationCollection : ObservableCollection<IAnnotation>, IXmlSerializable
    {
        private static readonly string[] PointNames = { "X1", "Y1", "X2", "Y2" };

        public AnnotationCollection()
        {
        }

        public AnnotationCollection(IEnumerable<IAnnotation> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Removes the items one by one, so whoever watches the collection sees each go.
        /// </summary>
        protected override void ClearItems()
        {
            for (int i = this.Count - 1; i >= 0; i--)
            {
                this.RemoveAt(i);
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the annotations WriteXml wrote: each is made from its type and given its points.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }

            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                var annotation = (AnnotationBase)Activator.CreateInstance(Type.GetType(reader.GetAttribute("Type"), true));
                foreach (string name in PointNames)
                {
                    string value = reader.GetAttribute(name);
                    if (value != null)
                    {
                        Type valueType = Type.GetType(reader.GetAttribute(name + "Type"), true);
                        object point = valueType == typeof(DateTime)
                            ? DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                            : Convert.ChangeType(value, valueType, CultureInfo.InvariantCulture);
                        annotation.SetValue(PointProperty(name), point);
                    }
                }

                this.Add(annotation);
                reader.Skip();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes one element per annotation: its type and its points with their value types.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (AnnotationBase annotation in this.OfType<AnnotationBase>())
            {
                writer.WriteStartElement("Annotation");
                writer.WriteAttributeString("Type", annotation.GetType().AssemblyQualifiedName);
                foreach (string name in PointNames)
                {
                    object point = annotation.GetValue(PointProperty(name));
                    if (point != null)
                    {
                        writer.WriteAttributeString(name, point is DateTime ? ((DateTime)point).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(point, CultureInfo.InvariantCulture));
                        writer.WriteAttributeString(name + "Type", point.GetType().FullName);
                    }
                }

                writer.WriteEndElement();
            }
        }

        private static DependencyProperty PointProperty(string name)
        {
            return name == "X1" ? AnnotationBase.X1Property : name == "Y1" ? AnnotationBase.Y1Property : name == "X2" ? AnnotationBase.X2Property : AnnotationBase.Y2Property;
        }
    }

    /// <summary>
    /// An element placed on a chart at data values: X1/Y1 and, for two-point annotations, X2/Y2.
    /// </summary>
    public abstract class AnnotationBase : ContentControl, IAnnotation
    {
        public static readonly DependencyProperty X1Property = DependencyProperty.Register(
            "X1", typeof(IComparable), typeof(AnnotationBase), new PropertyMetadata(null));

        public static readonly DependencyProperty Y1Property = DependencyProperty.Register(
            "Y1", typeof(IComparable), typeof(AnnotationBase), new PropertyMetadata(null));

        public static readonly DependencyProperty X2Property = DependencyProperty.Register(
            "X2", typeof(IComparable), typeof(AnnotationBase), new PropertyMetadata(null));

        public static readonly DependencyProperty Y2Property = DependencyProperty.Register(
            "Y2", typeof(IComparable), typeof(AnnotationBase), new PropertyMetadata(null));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(AnnotationBase), new PropertyMetadata(false));

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
            "IsEditable", typeof(bool), typeof(AnnotationBase), new PropertyMetadata(true));

        public static readonly DependencyProperty IsHiddenProperty = DependencyProperty.Register(
            "IsHidden", typeof(bool), typeof(AnnotationBase), new PropertyMetadata(false));

        public static readonly DependencyProperty XAxisIdProperty = DependencyProperty.Register(
            "XAxisId", typeof(string), typeof(AnnotationBase), new PropertyMetadata(null));

        public static readonly DependencyProperty YAxisIdProperty = DependencyProperty.Register(
            "YAxisId", typeof(string), typeof(AnnotationBase), new PropertyMetadata(null));

        protected AnnotationBase()
        {
            this.Loaded += (sender, e) => this.OnAnnotationLoaded(sender, e);
        }

        public IComparable X1
        {
            get { return (IComparable)this.GetValue(X1Property); }
            set { this.SetValue(X1Property, value); }
        }

        public IComparable Y1
        {
            get { return (IComparable)this.GetValue(Y1Property); }
            set { this.SetValue(Y1Property, value); }
        }

        public IComparable X2
        {
            get { return (IComparable)this.GetValue(X2Property); }
            set { this.SetValue(X2Property, value); }
        }

        public IComparable Y2
        {
            get { return (IComparable)this.GetValue(Y2Property); }
            set { this.SetValue(Y2Property, value); }
        }

        public bool IsSelected
        {
            get { return (bool)this.GetValue(IsSelectedProperty); }
            set { this.SetValue(IsSelectedProperty, value); }
        }

        public bool IsEditable
        {
            get { return (bool)this.GetValue(IsEditableProperty); }
            set { this.SetValue(IsEditableProperty, value); }
        }

        public bool IsHidden
        {
            get { return (bool)this.GetValue(IsHiddenProperty); }
            set { this.SetValue(IsHiddenProperty, value); }
        }

        public string XAxisId
        {
            get { return (string)this.GetValue(XAxisIdProperty); }
            set { this.SetValue(XAxisIdProperty, value); }
        }

        public string YAxisId
        {
            get { return (string)this.GetValue(YAxisIdProperty); }
            set { this.SetValue(YAxisIdProperty, value); }
        }

        /// <summary>
        /// The surface whose Annotations hold this annotation; null while it is in none.
        /// </summary>
        public ISciChartSurface ParentSurface { get; private set; }

        public bool IsAttached
        {
            get { return this.ParentSurface != null; }
        }

        public IAxis XAxis
        {
            get { return this.ParentSurface?.XAxis; }
        }

        public IAxis YAxis
        {
            get { return this.ParentSurface?.YAxis; }
        }

        /// <summary>
        /// The root element of the template.
        /// </summary>
        protected FrameworkElement AnnotationRoot { get; set; }

        /// <summary>
        /// Moves the annotation so its first point is at point1 and its second at point2 (pixels
        /// on the surface).
        /// </summary>
        public void UpdatePosition(Point point1, Point point2)
        {
            if (this.XAxis == null || this.YAxis == null)
            {
                return;
            }

            IComparable[] first = this.FromCoordinates(point1);
            IComparable[] second = this.FromCoordinates(point2);
            this.X1 = first[0];
            this.Y1 = first[1];
            this.X2 = second[0];
            this.Y2 = second[1];
        }

        /// <summary>
        /// The pixel points that drag the annotation, on the current positions.
        /// </summary>
        public Point[] GetBasePoints()
        {
            return this.GetBasePoints(this.GetCoordinates());
        }

        /// <summary>
        /// Recomputes the pixel positions with the calculators and places the annotation there.
        /// </summary>
        public virtual void Update(ICoordinateCalculator<double> xCoordinateCalculator, ICoordinateCalculator<double> yCoordinateCalculator)
        {
            var coordinates = new AnnotationCoordinates
            {
                X1Coord = ToCoordinate(this.X1, xCoordinateCalculator),
                Y1Coord = ToCoordinate(this.Y1, yCoordinateCalculator),
                X2Coord = ToCoordinate(this.X2, xCoordinateCalculator),
                Y2Coord = ToCoordinate(this.Y2, yCoordinateCalculator)
            };
            this.PlaceAnnotation(coordinates);
        }

        internal virtual void Attach(ISciChartSurface surface)
        {
            this.ParentSurface = surface;
        }

        internal virtual void Detach()
        {
            this.ParentSurface = null;
        }

        /// <summary>
        /// The data values (X, Y) at a pixel point of the surface.
        /// </summary>
        protected IComparable[] FromCoordinates(Point coordinates)
        {
            if (this.XAxis == null || this.YAxis == null)
            {
                throw new InvalidOperationException("The annotation has no axes: it is not on a chart.");
            }

            return new[] { this.XAxis.GetDataValue(coordinates.X), this.YAxis.GetDataValue(coordinates.Y) };
        }

        /// <summary>
        /// The four corners of the rectangle X1/Y1 - X2/Y2, clockwise from X1/Y1.
        /// </summary>
        protected virtual Point[] GetBasePoints(AnnotationCoordinates coordinates)
        {
            return new[]
            {
                new Point(coordinates.X1Coord, coordinates.Y1Coord),
                new Point(coordinates.X2Coord, coordinates.Y1Coord),
                new Point(coordinates.X2Coord, coordinates.Y2Coord),
                new Point(coordinates.X1Coord, coordinates.Y2Coord)
            };
        }

        /// <summary>
        /// Moves the base point at index (as GetBasePoints orders them) to newPoint.
        /// </summary>
        protected virtual void SetBasePoint(Point newPoint, int index, IAxis xAxis, IAxis yAxis)
        {
            IComparable x = xAxis.GetDataValue(newPoint.X);
            IComparable y = yAxis.GetDataValue(newPoint.Y);
            switch (index)
            {
                case 0:
                    this.X1 = x;
                    this.Y1 = y;
                    break;
                case 1:
                    this.X2 = x;
                    this.Y1 = y;
                    break;
                case 2:
                    this.X2 = x;
                    this.Y2 = y;
                    break;
                case 3:
                    this.X1 = x;
                    this.Y2 = y;
                    break;
            }
        }

        /// <summary>
        /// Lays the annotation out at the pixel coordinates; nothing is drawn here.
        /// </summary>
        protected virtual void PlaceAnnotation(AnnotationCoordinates coordinates)
        {
        }

        protected virtual void OnAnnotationLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The named part of the template; throws when the template has none.
        /// </summary>
        protected DependencyObject GetAndAssertTemplateChild(string childName)
        {
            DependencyObject child = this.GetTemplateChild(childName);
            if (child == null)
            {
                throw new InvalidOperationException("The template of " + this.GetType().Name + " has no part named " + childName + ".");
            }

            return child;
        }

        protected T GetAndAssertTemplateChild<T>(string childName) where T : DependencyObject
        {
            var child = this.GetAndAssertTemplateChild(childName) as T;
            if (child == null)
            {
                throw new InvalidOperationException("The part " + childName + " of " + this.GetType().Name + " is not a " + typeof(T).Name + ".");
            }

            return child;
        }

        private AnnotationCoordinates GetCoordinates()
        {
            return new AnnotationCoordinates
            {
                X1Coord = ToCoordinate(this.X1, this.XAxis),
                Y1Coord = ToCoordinate(this.Y1, this.YAxis),
                X2Coord = ToCoordinate(this.X2, this.XAxis),
                Y2Coord = ToCoordinate(this.Y2, this.YAxis)
            };
        }

        private static double ToCoordinate(IComparable value, ICoordinateCalculator<double> calculator)
        {
            return value == null || calculator == null ? double.NaN : calculator.GetCoordinate(Convert.ToDouble(value));
        }

        private static double ToCoordinate(IComparable value, IAxis axis)
        {
            return value == null || axis == null ? double.NaN : axis.GetCoordinate(value);
        }
    }

    /// <summary>
    /// An annotation drawn as a line: stroke settings, and its two points as base points.
    /// </summary>
    public abstract class LineAnnotationBase : AnnotationBase
    {
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(LineAnnotationBase), new PropertyMetadata(null));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            "StrokeThickness", typeof(double), typeof(LineAnnotationBase), new PropertyMetadata(1d));

        public static readonly DependencyProperty StrokeDashArrayProperty = DependencyProperty.Register(
            "StrokeDashArray", typeof(DoubleCollection), typeof(LineAnnotationBase), new PropertyMetadata(null));

        public Brush Stroke
        {
            get { return (Brush)this.GetValue(StrokeProperty); }
            set { this.SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)this.GetValue(StrokeThicknessProperty); }
            set { this.SetValue(StrokeThicknessProperty, value); }
        }

        public DoubleCollection StrokeDashArray
        {
            get { return (DoubleCollection)this.GetValue(StrokeDashArrayProperty); }
            set { this.SetValue(StrokeDashArrayProperty, value); }
        }

        /// <summary>
        /// The line's two ends: X1/Y1, then X2/Y2.
        /// </summary>
        protected override Point[] GetBasePoints(AnnotationCoordinates coordinates)
        {
            return new[]
            {
                new Point(coordinates.X1Coord, coordinates.Y1Coord),
                new Point(coordinates.X2Coord, coordinates.Y2Coord)
            };
        }

        protected override void SetBasePoint(Point newPoint, int index, IAxis xAxis, IAxis yAxis)
        {
            base.SetBasePoint(newPoint, index == 1 ? 2 : index, xAxis, yAxis);
        }
    }

    /// <summary>
    /// A line from X1/Y1 to X2/Y2.
    /// </summary>
    public class LineAnnotation : LineAnnotationBase
    {
    }

    /// <summary>
    /// A line from X1/Y1 to X2/Y2 with an arrow head at X2/Y2.
    /// </summary>
    public class LineArrowAnnotation : LineAnnotationBase
    {
    }

    /// <summary>
    /// A line across the whole chart that carries labels.
    /// </summary>
    [ContentProperty("AnnotationLabels")]
    public abstract class LineAnnotationWithLabelsBase : LineAnnotationBase
    {
        public static readonly DependencyProperty LabelValueProperty = DependencyProperty.Register(
            "LabelValue", typeof(IComparable), typeof(LineAnnotationWithLabelsBase), new PropertyMetadata(null));

        public static readonly DependencyProperty LabelTemplateProperty = DependencyProperty.Register(
            "LabelTemplate", typeof(DataTemplate), typeof(LineAnnotationWithLabelsBase), new PropertyMetadata(null));

        protected LineAnnotationWithLabelsBase()
        {
            this.AnnotationLabels = new ObservableCollection<AnnotationLabel>();
        }

        public ObservableCollection<AnnotationLabel> AnnotationLabels { get; private set; }

        /// <summary>
        /// The value the labels show.
        /// </summary>
        public IComparable LabelValue
        {
            get { return (IComparable)this.GetValue(LabelValueProperty); }
            set { this.SetValue(LabelValueProperty, value); }
        }

        public DataTemplate LabelTemplate
        {
            get { return (DataTemplate)this.GetValue(LabelTemplateProperty); }
            set { this.SetValue(LabelTemplateProperty, value); }
        }
    }

    /// <summary>
    /// A horizontal line at Y1.
    /// </summary>
    public class HorizontalLineAnnotation : LineAnnotationWithLabelsBase
    {
        /// <summary>
        /// The line's Y value (Y1).
        /// </summary>
        public IComparable YValue
        {
            get { return this.Y1; }
            set { this.Y1 = value; }
        }
    }

    /// <summary>
    /// A vertical line at X1.
    /// </summary>
    public class VerticalLineAnnotation : LineAnnotationWithLabelsBase
    {
    }

    /// <summary>
    /// A label shown on a line annotation.
    /// </summary>
    public class AnnotationLabel : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(AnnotationLabel), new PropertyMetadata(null));

        public static readonly DependencyProperty LabelPlacementProperty = DependencyProperty.Register(
            "LabelPlacement", typeof(LabelPlacement), typeof(AnnotationLabel), new PropertyMetadata(LabelPlacement.Auto));

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        public LabelPlacement LabelPlacement
        {
            get { return (LabelPlacement)this.GetValue(LabelPlacementProperty); }
            set { this.SetValue(LabelPlacementProperty, value); }
        }
    }

    /// <summary>
    /// A box from X1/Y1 to X2/Y2 (or at X1/Y1 with its own size) showing its content.
    /// </summary>
    public class BoxAnnotation : AnnotationBase
    {
    }

    /// <summary>
    /// Text at X1/Y1.
    /// </summary>
    public class TextAnnotation : AnnotationBase
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(TextAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty VerticalAnchorPointProperty = DependencyProperty.Register(
            "VerticalAnchorPoint", typeof(VerticalAnchorPoint), typeof(TextAnnotation), new PropertyMetadata(VerticalAnchorPoint.Top));

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        public VerticalAnchorPoint VerticalAnchorPoint
        {
            get { return (VerticalAnchorPoint)this.GetValue(VerticalAnchorPointProperty); }
            set { this.SetValue(VerticalAnchorPointProperty, value); }
        }
    }

    /// <summary>
    /// Any content placed at X1/Y1.
    /// </summary>
    public class CustomAnnotation : AnnotationBase
    {
    }

    /// <summary>
    /// An annotation made of child annotations, which share its surface.
    /// </summary>
    [ContentProperty("Annotations")]
    public class CompositeAnnotation : AnnotationBase
    {
        private AnnotationCollection annotations;

        public CompositeAnnotation()
        {
            this.Annotations = new AnnotationCollection();
        }

        /// <summary>
        /// The child annotations.
        /// </summary>
        public AnnotationCollection Annotations
        {
            get
            {
                return this.annotations;
            }

            set
            {
                if (this.annotations != null)
                {
                    this.annotations.CollectionChanged -= this.OnAnnotationsChanged;
                    foreach (IAnnotation annotation in this.annotations)
                    {
                        (annotation as AnnotationBase)?.Detach();
                    }
                }

                this.annotations = value ?? new AnnotationCollection();
                this.annotations.CollectionChanged += this.OnAnnotationsChanged;
                if (this.ParentSurface != null)
                {
                    foreach (IAnnotation annotation in this.annotations)
                    {
                        (annotation as AnnotationBase)?.Attach(this.ParentSurface);
                    }
                }
            }
        }

        internal override void Attach(ISciChartSurface surface)
        {
            base.Attach(surface);
            foreach (IAnnotation annotation in this.Annotations)
            {
                (annotation as AnnotationBase)?.Attach(surface);
            }
        }

        internal override void Detach()
        {
            base.Detach();
            foreach (IAnnotation annotation in this.Annotations)
            {
                (annotation as AnnotationBase)?.Detach();
            }
        }

        private void OnAnnotationsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (object annotation in e.OldItems)
                {
                    (annotation as AnnotationBase)?.Detach();
                }
            }

            if (e.NewItems != null && this.ParentSurface != null)
            {
                foreach (object annotation in e.NewItems)
                {
                    (annotation as AnnotationBase)?.Attach(this.ParentSurface);
                }
            }
        }
    }
}
