/*
 * Builds, on the first GetAll call, a list of LineInfo entries describing the drawing tools. It
 * scans the executing assembly for concrete IAnnotation classes carrying DrawLineAttribute and
 * copies each attribute's values into a LineInfo. It caches that list in allLineInfo, so later
 * calls reuse it, and returns it ordered by LineType.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SciChart.Charting.Visuals.Annotations;
using ElviLor.Presentation.Controls.DrawLine.Annotation;
using ElviLor.Infrastructure.Interfaces.Services;
using System.Reflection;

namespace ElviLor.Presentation.Controls.DrawLine
{
    public class DrawLineService : IDrawLineService
    {
        private List<LineInfo> allLineInfo;

        private void Init()
        {
            this.allLineInfo = new List<LineInfo>();

            // Interfaces and abstract classes are excluded, so only types that can be instantiated
            // are listed.
            var types = Assembly.GetExecutingAssembly().GetTypes().Where(w => !w.IsInterface && typeof(IAnnotation).IsAssignableFrom(w) && !w.IsAbstract);

            foreach (var type in types)
            {
                var attribute = type.GetCustomAttributes(typeof(DrawLineAttribute), false).FirstOrDefault() as DrawLineAttribute;
                if (attribute == null)
                {
                    continue;
                }

                // The first class found for a LineType wins and later classes with the same number
                // are skipped, so the order GetTypes yields decides between duplicates.
                if (this.allLineInfo.Exists(e => e.LineType == attribute.LineType))
                {
                    continue;
                }

                var lineInfo = new LineInfo();
                lineInfo.MaxFreeDraw = attribute.MaxFreeDraw;
                lineInfo.IsAttachBeginEnd = attribute.IsAttachBeginEnd;
                lineInfo.AnnotationType = type;
                lineInfo.LineTip = attribute.LineTip;
                lineInfo.LineType = attribute.LineType;
                lineInfo.LineIcon = attribute.LineIcon;
                lineInfo.DirectEnd = attribute.DirectEnd;
                this.allLineInfo.Add(lineInfo);
            }
        }

        public List<LineInfo> GetAll()
        {
            // A null field means the scan has not run yet; it runs once and the result stays
            // cached.
            if (this.allLineInfo == null)
            {
                this.Init();
            }

            // Each call returns a new sorted list, so reordering or removing items in it leaves
            // the cache unchanged; types found as 6, 1, 5 come back as 1, 5, 6.
            return this.allLineInfo.OrderBy(o => o.LineType).ToList();
        }
    }
}
