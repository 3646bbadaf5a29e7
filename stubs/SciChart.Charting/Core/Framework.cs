// Stand-in for SciChart's update suspension (SciChart is not served here).
using System;

namespace SciChart.Core.Framework
{
    /// <summary>
    /// Returned by SuspendUpdates; disposing it ends the suspension.
    /// </summary>
    public interface IUpdateSuspender : IDisposable
    {
    }
}
