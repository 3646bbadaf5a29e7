// Stand-in for SciChart: ElviLor imports these namespaces but names no type in them; the internal
// markers only make the namespaces exist.
namespace SciChart.Charting.Model.ChartDataSeries
{
    internal static class NamespaceMarker
    {
    }
}

namespace SciChart.Charting.Numerics.TextFormatting
{
    internal static class NamespaceMarker
    {
    }
}

namespace SciChart.Charting.Visuals.SeriesSelection
{
    internal static class NamespaceMarker
    {
    }
}

namespace SciChart.Core.Model
{
    internal static class NamespaceMarker
    {
    }
}

namespace SciChart.Data.Model.DataSeries
{
    internal static class NamespaceMarker
    {
    }
}
