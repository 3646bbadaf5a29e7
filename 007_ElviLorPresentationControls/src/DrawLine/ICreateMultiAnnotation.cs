/*
 * Contract for relating a source annotation to other annotations, using caller-supplied state.
 */
using SciChart.Charting.Visuals.Annotations;


namespace ElviLor.Presentation.Controls.DrawLine
{
    public interface ICreateMultiAnnotation
    {
        void BuildRelation(AnnotationBase source, object state);
    }
}
