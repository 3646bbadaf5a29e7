using System;
using System.Diagnostics;
using ElviLor.Core;

namespace ElviLor.Infrastructure
{
    /// <summary>
    /// about to the performance of timing class auxiliary class
    /// </summary>
    public class Performance : ProfilerBase, IDisposable
    {
        /// <summary>
        /// Times a labelled step; meant for a using block, so the end entry is written even when
        /// the step throws.
        /// </summary>
        readonly Stopwatch _watch;

        /// <summary>
        /// Constructor, initialization Stopwatch, start counter
        /// </summary>
        /// <param name="flag">label</param>
        public Performance(string flag) : base(flag)
        {
            _watch = Stopwatch.StartNew();
            if (IsEnabled)
            {
                Logger.WriteLineInfo("{0} Start.", Message);
            }
        }

        private static bool IsEnabled
        {
            get { return (Profiler.ProfilerLevel & ProfilerEnum.Performance) != 0; }
        }

        /// <summary>
        /// Close timer, output logs
        /// </summary>
        public void Dispose()
        {
            _watch.Stop();
            if (IsEnabled)
            {
                Logger.WriteLineInfo("{0} End. Consume Time: {1} ms", Message, _watch.Elapsed.TotalMilliseconds);
            }
        }
    }

    /// <summary>
    /// 记录哪些类型的性能信息
    /// </summary>
    public static class Profiler
    {
        /// <summary>
        /// 记录级别
        /// </summary>
        public static ProfilerEnum ProfilerLevel { get; set; }
    }
}
