/*
 * Coalesces bursts of Execute calls into periodic runs of one action. Execute only increments a
 * shared counter; a thread-pool timer checks it every lazyTime milliseconds, runs the action with
 * the given state if any calls arrived, then resets it to zero.
 */
using System;
using System.Threading;

namespace ElviLor.Presentation.ViewModels.Common.SciChartCommon
{
    public class LazyMergeExecutor : IDisposable
    {
        private Timer timer;
        private int counter;

        public LazyMergeExecutor(Action<object> action, object state = null, int lazyTime = 100)
        {
            if (lazyTime <= 0)
            {
                throw new ArgumentOutOfRangeException("lazyTime必须大于0");
            }

            // Due time 0 makes the first tick fire at once; later ticks follow every lazyTime ms.
            timer = new Timer(obj =>
            {
                // With lazyTime 100, three Execute calls in one interval yield one action call; an
                // idle interval runs nothing.
                if (counter <= 0)
                {
                    return;
                }
                action(obj);
                Interlocked.Exchange(ref counter, 0);
            }, state, 0, lazyTime);
        }


        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (timer == null)
            {
                return;
            }
            if (disposing)
            {
                timer.Dispose();
                timer = null;
            }
        }

        ~LazyMergeExecutor()
        {
            Dispose(false);
        }

        #endregion

        public void Execute()
        {
            Interlocked.Increment(ref counter);
        }
    }
}
