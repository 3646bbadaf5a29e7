/*
 * Line annotation that joins to a source segment through BuildRelation. This X1/Y1 follow the
 * source's X2/Y2, and the source's X2/Y2 follow this X1/Y1, through two opposite one-way bindings.
 */
using System.Windows;
using System.Windows.Data;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Core.Framework;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(12, "三角形", "\uE6AC", IsAttachBeginEnd = true, MaxFreeDraw = 2)]
    public partial class TriangleExAnnotation : LineAnnotation, ICreateMultiAnnotation
    {
        public TriangleExAnnotation()
        {
            InitializeComponent();
        }

        public void BuildRelation(AnnotationBase source, object state)
        {
            // A null source means no bindings are made, and the state argument is not used.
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
        /// Builds a one-way binding that reads the named property path on source and applies it to
        /// the target's property, replacing any binding already set there.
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
