using System;
using System.Diagnostics;

namespace ElviLor.FileCopy
{
    /// <summary>
    /// about to the performance of timing class auxiliary class
    /// </summary>
    public class Performance : IDisposable
    {
        /// <summary>
        /// Flag to identify the type of
        /// </summary>
        public readonly string Flag;
        /// <summary>
        /// Times a labelled step; meant for a using block, so the end entry is written even when
        /// the step throws.
        /// </summary>
        readonly Stopwatch _watch;

        /// <summary>
        /// Constructor, initialization Stopwatch, start counter
        /// </summary>
        /// <param name="flag">label</param>
        public Performance(string flag)
        {
            Flag = flag;
            _watch = new Stopwatch();
            _watch.Start();
            Program.WriteLog(string.Format("{0} Start.", Flag));
        }

        /// <summary>
        /// Close timer, output logs
        /// </summary>
        public void Dispose()
        {
            // Elapsed is read before Stop; the logged time includes the start log write and the
            // step itself.
            var ts = _watch.Elapsed;
            _watch.Stop();
            Program.WriteLog(string.Format("{0} End. Consume Time: {1} ms", Flag, ts.TotalMilliseconds));
        }
    }
}
