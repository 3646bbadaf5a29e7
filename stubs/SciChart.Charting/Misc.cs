// Stand-in for SciChart's effect settings and viewport managers (SciChart is not served here).
namespace SciChart.Charting.Common.MarkupExtensions
{
    /// <summary>
    /// Chart-wide visual effect settings.
    /// </summary>
    public class EffectManager
    {
        private static readonly EffectManager instance = new EffectManager();

        private EffectManager()
        {
            this.EnableDropShadows = true;
        }

        public static EffectManager Instance
        {
            get { return instance; }
        }

        public bool EnableDropShadows { get; set; }
    }
}

namespace SciChart.Charting.ViewportManagers
{
    /// <summary>
    /// Decides a chart's visible ranges.
    /// </summary>
    public interface IViewportManager
    {
    }

    /// <summary>
    /// Leaves the visible ranges to the axes' own settings.
    /// </summary>
    public class DefaultViewportManager : IViewportManager
    {
    }
}
