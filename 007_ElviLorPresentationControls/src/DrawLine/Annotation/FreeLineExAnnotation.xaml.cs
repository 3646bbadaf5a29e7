/*
 * Line annotation used for chained free-form lines. BuildRelation joins this segment's start to a
 * source segment's end with two opposite one-way bindings: this X1/Y1 follow the source's X2/Y2,
 * and the source's X2/Y2 follow this X1/Y1.
 */
using System.Windows;
using System.Windows.Data;
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(13, "折线", "\uE6A4", MaxFreeDraw = int.MaxValue)]
    public partial class FreeLineExAnnotation : LineAnnotation, ICreateMultiAnnotation
    {
        public FreeLineExAnnotation()
        {
            InitializeComponent();
        }

        public void BuildRelation(AnnotationBase source, object state)
        {
            // With no source segment, no bindings are made and the segment stays independent.
            if (source == null)
            {
                return;
            }

            CreateDataBinding(this, X1Property, source, "X2");
            CreateDataBinding(this, Y1Property, source, "Y2");

            CreateDataBinding(source, X2Property, this, "X1");
            CreateDataBinding(source, Y2Property, this, "Y1");
        }

        /// <summary>
        /// Binds the target's property one-way to the named property path on source; SetBinding
        /// replaces any existing binding on that property.
        /// </summary>
        private void CreateDataBinding(AnnotationBase target, DependencyProperty targetProperty, AnnotationBase source, string sourceProperty)
        {
            var binding = new Binding
            {
                Mode = BindingMode.OneWay,
                Source = source,
                Path = new PropertyPath(sourceProperty)
            };

            target.SetBinding(targetProperty, binding);
        }
    }
}
