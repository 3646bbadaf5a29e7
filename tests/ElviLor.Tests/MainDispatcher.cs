using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.Core.Interfaces;

namespace ElviLor.Tests
{
    /// <summary>
    /// The main dispatcher the view model tests need: one thread running queued work first in,
    /// first out (priorities are not ordered), so view models hand their replies to "the UI
    /// thread" as they do in the client. Mono's WindowsBase dispatcher does not run its queue.
    /// </summary>
    internal static class MainDispatcher
    {
        private static readonly object Lock = new object();

        public static void Ensure()
        {
            lock (Lock)
            {
                // The tests wait on pool threads while replies come back on pool threads; a
                // larger floor keeps the replies from waiting for the pool to grow.
                int workers, ports;
                ThreadPool.GetMinThreads(out workers, out ports);
                ThreadPool.SetMinThreads(Math.Max(workers, 64), Math.Max(ports, 64));
                if (ServiceManager.MainDispatcher == null)
                    ServiceManager.AssignDispatcherProvider(new Provider(new QueueDispatcher()));
            }
        }

        /// <summary>Waits, at most 10 s, until the condition holds when run on the dispatcher.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            return SpinWait.SpinUntil(() => ServiceManager.MainDispatcher.Invoke(VDispatcherPriority.Background, condition), 10000);
        }

        private sealed class Provider : IDispatcherProvider
        {
            public Provider(IDispatcher main)
            {
                Main = main;
            }

            public IDispatcher Main { get; private set; }

            public IDispatcher DispatcherFromCurrentThread()
            {
                return Main;
            }
        }

        private sealed class QueueDispatcher : IDispatcher
        {
            private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
            private readonly Thread _thread;

            public QueueDispatcher()
            {
                _thread = new Thread(() =>
                {
                    foreach (var work in _queue.GetConsumingEnumerable())
                    {
                        // A failing work item is written out and the queue goes on, so one test's
                        // failure does not stop the next test's replies.
                        try
                        {
                            work();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("MainDispatcher: " + e);
                        }
                    }
                }) { IsBackground = true, Name = "MainDispatcher" };
                _thread.Start();
            }

            public bool CheckAccess()
            {
                return Thread.CurrentThread == _thread;
            }

            private object Run(Delegate method, object[] args)
            {
                if (CheckAccess())
                    return method.DynamicInvoke(args);
                object result = null;
                Exception error = null;
                using (var done = new ManualResetEventSlim())
                {
                    _queue.Add(() =>
                    {
                        try
                        {
                            result = method.DynamicInvoke(args);
                        }
                        catch (Exception e)
                        {
                            error = e;
                        }
                        done.Set();
                    });
                    done.Wait();
                }
                if (error != null)
                    throw error;
                return result;
            }

            public void BeginInvoke(VDispatcherPriority priority, Action method) { _queue.Add(method); }
            public void BeginInvoke<T>(VDispatcherPriority priority, Action<T> method, T arg) { _queue.Add(() => method(arg)); }
            public void BeginInvoke<T1, T2>(VDispatcherPriority priority, Action<T1, T2> method, T1 arg1, T2 arg2) { _queue.Add(() => method(arg1, arg2)); }
            public void BeginInvoke(VDispatcherPriority priority, Delegate method, params object[] args) { _queue.Add(() => method.DynamicInvoke(args)); }
            public void Invoke(Action method) { Run(method, null); }
            public void Invoke<T>(Action<T> method, T arg) { Run(method, new object[] { arg }); }
            public void Invoke<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2) { Run(method, new object[] { arg1, arg2 }); }
            public void Invoke(Delegate method, params object[] args) { Run(method, args); }
            public void Invoke(VDispatcherPriority priority, Action method) { Run(method, null); }
            public void Invoke<T>(VDispatcherPriority priority, Action<T> method, T arg) { Run(method, new object[] { arg }); }
            public void Invoke<T1, T2>(VDispatcherPriority priority, Action<T1, T2> method, T1 arg1, T2 arg2) { Run(method, new object[] { arg1, arg2 }); }
            public void Invoke(VDispatcherPriority priority, Delegate method, params object[] args) { Run(method, args); }
            public TResult Invoke<TResult>(VDispatcherPriority priority, Func<TResult> method) { return (TResult)Run(method, null); }
            public TResult Invoke<T, TResult>(VDispatcherPriority priority, Func<T, TResult> method, T arg) { return (TResult)Run(method, new object[] { arg }); }
            public object InvokeWithResult(VDispatcherPriority priority, Delegate method, params object[] args) { return Run(method, args); }

            // Timers, delayed actions and frame pumping belong to a window's dispatcher; the view
            // models under test use none of them.
            public IDelayAction CreateDelayAction(TimeSpan delayTime, VDispatcherPriority priority, Action action) { throw new NotSupportedException(); }
            public IDelayAction CreateDelayAction(int delayAsMs, VDispatcherPriority priority, Action action) { throw new NotSupportedException(); }
            public IDispatcherTimer CreateTimer() { throw new NotSupportedException(); }
            public void UnsafeWait(double intervalAsSeconds, VDispatcherPriority priority = VDispatcherPriority.Background, bool dispatchProtection = true) { throw new NotSupportedException(); }
            public void DoEvents(VDispatcherPriority priority = VDispatcherPriority.Background) { throw new NotSupportedException(); }
        }
    }
}
