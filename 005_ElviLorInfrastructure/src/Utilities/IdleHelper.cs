/*
 * Runs nested dispatcher message loops so the UI thread can pause for a time or flush queued work
 * while still handling messages. Wait pushes a DispatcherFrame and keeps re-posting IsContinue at
 * the given priority until the elapsed tick count reaches the interval. UnsafeWait instead lets a
 * DispatcherTimer clear the frame through OnTimeout, and a CancelToken can end it early. DoEvents
 * posts ExitFrame at the given priority so the frame ends once higher-priority work has drained,
 * and an optional Send-priority timer can force the exit. DispatcherMonitor wraps each DoEvents,
 * logging slow runs and, once any run exceeds 500 ms, recording completed operations in later
 * runs.
 */
using System;
using System.Security.Permissions;
using System.Windows.Threading;
using ElviLor.Core;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Reflection;
using System.Threading;

namespace ElviLor.Infrastructure.Utilities
{
	public class IdleHelper
	{
		//懒得搞到设置里面了
		static bool DoEventsAllowTimeOut = false;

		/// <summary>
		/// 等待一段时间(会处理消息事件)
		/// </summary>
		/// <param name="intervals">等待的时间[单位:秒]</param>
		/// <param name="priority">该任务执行等级[需注意:本函数自身运行在执行等级[Send]中,由此可知priority必须低于Send]</param>
		public static void Wait(double intervals,DispatcherPriority priority)
		{
			try
			{
				DispatcherFrame frame = new DispatcherFrame();
				// The start tick goes into the token so IsContinue measures from the same moment
				// as the overrun check below.
				int oldTicks = Environment.TickCount;
				DispatcherOperationCallback callback = new DispatcherOperationCallback(IsContinue);
				WaitToken token = new WaitToken(intervals, oldTicks, frame, priority);
				// 因为callback的执行优先级需要低于priority,否则callback永远不得执行,所以用了priority字段
                Dispatcher.CurrentDispatcher.BeginInvoke(token.Priority, callback, token);
				Logger.WriteLineInfo("IdleHelper.Wait start in {0}", Environment.TickCount);
                // Blocks here, still pumping messages, until IsContinue sets Continue to false.
                Dispatcher.PushFrame(frame);
                int now = Environment.TickCount;
				Logger.WriteLineInfo("IdleHelper.Wait end in {0}", now);
				int threadSecond = 500;//1/2秒的通讯时间已经足够了
                // Int subtraction of TickCount values stays correct across wraparound; e.g.
                // intervals 2 allows up to 2500 ms before the overrun is logged.
                if (now - oldTicks > intervals * 1000 + threadSecond)
                {
                    Logger.WriteLineError("IdleHelper.Wait(p:{0}) spent too much time, expect:{1} ms, actual:{2} ms", priority, (int)(intervals * 1000), now - oldTicks);
                }
			}
			catch(Exception ex)
			{
				// Exceptions are logged and not rethrown, so the caller returns as if the wait had
				// finished.
				Logger.WriteLineError("Exception happens on Wait.\r\n{0}", ex);
			}
		}
		/// <summary>
		///  等待一段时间(会处理消息事件)
		///  默认使用较低优先级Background
		/// </summary>
		/// <param name="intervals">等待的时间[单位:秒]</param>
		public static void Wait(double intervals)
		{
			Wait(intervals, DispatcherPriority.Background);
		}
		/// <summary>
		/// 等待一段时间(不处理消息事件,但会释放CPU资源给其他现场,待重新获得调度后才会结束该函数,所以请务必判断函数执行前后时刻是否满足要求)
		/// </summary>
		/// <param name="intervals"></param>
		/// <param name="priority"></param>
        public static void UnsafeWait(double intervals, DispatcherPriority priority = DispatcherPriority.Background)
        {
            // Passes no token, so this wait cannot be cancelled.
            UnsafeWait(intervals, null, priority);
        }

        /// <summary>
        /// 用于取消UnsafeWait
        /// 当前实现的问题在于需要提前构造CancelToken类，与待等待的Frame锁关联
        /// 只能等待一次(UnsafeWait只能调用一次)
        /// </summary>
        public class CancelToken
        {
            //存储关联的资源
            DispatcherTimer _timer;
            DispatcherFrame _frame;
            //当前Wait是否被据需取消
            bool canceled;


            /// <summary>
            /// 关联遍历
            /// </summary>
            internal void Associate(DispatcherTimer timer, DispatcherFrame frame)
            {
                if (timer == null) throw new ArgumentNullException("timer");
                if (frame == null) throw new ArgumentNullException("frame");
                // Cancel uses both of these, so Associate must have run before Cancel is called.
                _timer = timer;
                _frame = frame;
            }
            //据需取消
            public void Cancel()
            {
                // Set so that, after UnsafeWait returns, the caller can tell a cancelled wait from
                // an elapsed one.
                Canceled = true;
                _timer.Stop();
                // Stopping the timer first keeps OnTimeout from firing later; the pushed frame
                // exits when control returns to its loop.
                _frame.Continue = false;
            }
            /// <summary>
            /// 该Wait是否被据需取消
            /// </summary>
            public bool Canceled
            {
                get { return canceled; }
                private set { canceled = value; }
            }
        }
        /// <summary>
        /// 可据需取消的UnsafeWait
        /// </summary>
        public static void UnsafeWait(double intervals, CancelToken cancelToken, DispatcherPriority priority = DispatcherPriority.Background)
        {
            try
            {
                DispatcherFrame frame = new DispatcherFrame();
                // The timer's priority is the caller's, so its Tick is dispatched only when
                // nothing of higher priority is queued.
                DispatcherTimer timer = new DispatcherTimer(priority);
                timer.Interval = TimeSpan.FromSeconds(intervals);
                // Tag carries the frame to OnTimeout, a single handler shared by every wait.
                timer.Tag = frame;
                if (cancelToken != null)
                {
                    cancelToken.Associate(timer, frame);
                }
                timer.Tick += OnTimeout;
                timer.Start();

                int oldTicks = Environment.TickCount;

                // Blocks, pumping messages, until OnTimeout or CancelToken.Cancel clears Continue.
                Dispatcher.PushFrame(frame);

                int now = Environment.TickCount;
                Logger.WriteLineInfo("IdleHelper.UnsafeWait end in {0}", now);
                int threadSecond = 500;//1/2秒的通讯时间已经足够了
                int spentTime = now - oldTicks;
                if (spentTime > intervals * 1000 + threadSecond)
                {
                    Logger.WriteLineError("IdleHelper.UnsafeWait(p:{0}) spent too much time, expect:{1} ms, actual:{2} ms", priority, (int)(intervals * 1000), spentTime);
                    // Integer division: the stack trace is added only from 6000 ms on; e.g. 5999
                    // ms gives 5 and is skipped.
                    if (spentTime / 1000 > 5)
                    {
                        StackTrace st = new StackTrace();
                        Logger.ForceWriteLine("Stack:\r\n{0}", st);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("Exception happens on UnsafeWait.\r\n{0}", ex);
            }
        }

        /// <summary>
        /// Stops the timer so the wait ends on its first tick, then releases the frame taken from
        /// Tag.
        /// </summary>
        private static void OnTimeout(object sender,EventArgs e)
        {
            DispatcherTimer timer = (DispatcherTimer)sender;
            timer.Stop();
            DispatcherFrame frame = (DispatcherFrame)timer.Tag;
            frame.Continue = false;
        }

		/// <summary>
		/// 处理事件
		/// </summary>
		/// <param name="priority">该任务执行等级[需注意:本函数自身运行在执行等级[Send]中,由此可知priority必须低于Send]</param>
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents(DispatcherPriority priority = DispatcherPriority.Background)
        {
            try
            {
                Logger.WriteLineInfo("Do events start");
                DispatcherFrame frame = new DispatcherFrame();
                //如果阻塞时间较长(超过TimeOut)，则强制关闭(requestImmediate必须优先级设置高)
                int allowTime = 500;//1/2秒的通讯时间已经足够了
                // Send priority lets the timeout tick run ahead of the queued work it is meant to
                // cut short.
                DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Send);
                // 500 × 1.5 gives a 750 ms timeout.
                timer.Interval = TimeSpan.FromMilliseconds(allowTime * 1.5);
                timer.Tag = frame;
                timer.Tick += OnDoEventsTimeout;
                // Disposing the monitor after PushFrame returns logs how long the flush took.
                using (var monitor = new DispatcherMonitor(string.Format("DoEvents, p:{0}", priority)))
                {
                    // ExitFrame runs only once nothing of higher priority is queued, so pushing
                    // the frame drains that work first.
                    Dispatcher.CurrentDispatcher.BeginInvoke(priority, new DispatcherOperationCallback(ExitFrame), new DoEventsContext(timer, frame));
                    if (DoEventsAllowTimeOut)
                    {
                        timer.Start();
                    }
                    Dispatcher.PushFrame(frame);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("Exception happens on DoEvents.\r\n{0}", ex);
            }
        }

        /// <summary>
        /// The forced exit reuses ExitFrame; because the timer is stopped first, ExitFrame logs the
        /// forced-end message.
        /// </summary>
        private static void OnDoEventsTimeout(object sender, EventArgs e)
        {
            DispatcherTimer timer = (DispatcherTimer)sender;
            DispatcherFrame frame = (DispatcherFrame)timer.Tag;
            timer.Stop();
            ExitFrame(new DoEventsContext(timer, frame));
        }

        internal class DoEventsContext
        {
            public DispatcherTimer Timer { get; private set; }
            public DispatcherFrame Frame { get; private set; }
            public DoEventsContext(DispatcherTimer timer, DispatcherFrame frame)
            {
                Timer = timer;
                Frame = frame;
            }
            
        }
        private static object ExitFrame(object context)
        {
            DoEventsContext dec = (DoEventsContext)context;
            DispatcherFrame frame = dec.Frame;
            // This check makes a second call do nothing, whichever of the posted callback and the
            // timeout runs later.
            if (frame.Continue)
            {
                // An enabled timer means the posted callback ran before the timeout, so the timer
                // is stopped here.
                if (dec.Timer.IsEnabled)
                {
                    dec.Timer.Stop();
                    Logger.WriteLineInfo("Do events end");
                }
                else
                {
                    Logger.ForceWriteLine("Do events force end");
                }
                frame.Continue = false;
            }
            return null;
        }

        public class DispatcherMonitor : IDisposable
        {
            readonly string _description;
            readonly int _monitorThreadholdInMs;
            readonly int _operationsThreshold;
            Dispatcher _current;
            int _startTime;
            List<string> _monitorInfo;
            FieldInfo _methodType;
            /// <summary>
            /// Static and shared by every monitor: once true, each later monitor hooks
            /// OperationCompleted.
            /// </summary>
            static bool _observed;

            static private void ObserveOperations(bool onIt)
            {
                _observed = onIt;
            }

            public DispatcherMonitor(string description)
            {
                _monitorThreadholdInMs = 500;
                // With the threshold at 0, hooking depends on _observed alone.
                _operationsThreshold = 0;
                _monitorInfo = new List<string>();
                _description = description;
                _startTime = Environment.TickCount;
                _current = Dispatcher.CurrentDispatcher;
                if (_current != null && (_observed || _operationsThreshold > 0))
                {
                    // Reads DispatcherOperation's private _method field by reflection so Monitor
                    // can name the delegate each operation ran.
                    _methodType = typeof(DispatcherOperation).GetField("_method", BindingFlags.Instance | BindingFlags.NonPublic);
                    _current.Hooks.OperationCompleted += OnOperationCompleted;
                }
            }

            private void OnOperationCompleted(object sender, DispatcherHookEventArgs e)
            {
                if (e.Operation != null)
                    Monitor(e.Operation.GetType(), e.Operation);
            }

            public void Dispose()
            {
                if (_current != null)
                {
                    if (_observed || _operationsThreshold > 0)
                    {
                        // Unhooks before reporting so the dispatcher stops calling into this
                        // monitor after disposal.
                        _current.Hooks.OperationCompleted -= OnOperationCompleted;
                    }
                    var now = Environment.TickCount;
                    int accTime = now - _startTime;
                    if (accTime > _monitorThreadholdInMs)
                    {
                        Logger.ForceWriteLine("IdleHelper.DispatcherMonitor({0}), time:{1} ms\r\n", _description, accTime);
                        // Turns on recording for later monitors; since _observed is now true, the
                        // report below is always written, with zero items if this monitor was not
                        // hooked.
                        ObserveOperations(true);//太大就开吧
                        if (_observed || (_operationsThreshold > 0 && _monitorInfo.Count > _operationsThreshold))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat("IdleHelper.DispatcherMonitor({0}), time:{1} ms, observed items:{2}\r\n", _description, accTime, _monitorInfo.Count);
                            for (int i = 0; i < _monitorInfo.Count; i++)
                            {
                                sb.AppendLine(_monitorInfo[i]);
                            }
                            Logger.ForceWriteLine("{0}", sb.ToString());
                        }
                    }
                }
            }
            public void Monitor(Type t, object obj)
            {
                Delegate d = _methodType.GetValue(obj) as Delegate;
                if (d != null && d.Target != null)
                {
                    DateTime dt = DateTime.Now;
                    // Each entry holds the time with three-digit milliseconds, then the delegate's
                    // target and method; delegates with a null Target are skipped.
                    _monitorInfo.Add(string.Format("[{0},{1}]-{2},{3}", dt.ToLongTimeString(), dt.Millisecond.ToString("d3"), d.Target, d.Method));
                }
            }
        }
        #region private class.

        /// <summary>
        /// Carries one Wait call's start tick, interval, frame and priority between its repeated
        /// IsContinue callbacks.
        /// </summary>
        internal class WaitToken
        {
            public DispatcherFrame Frame { get; private set; }
            public double Intervals { get; private set; }
            public int OldTicks { get; private set; }
            public DispatcherPriority Priority { get; private set; }
            public WaitToken(double intervals, int original, DispatcherFrame frame, DispatcherPriority priority)
            {
                Intervals = intervals;
                OldTicks = original;
                Frame = frame;
                Priority = priority;
            }
        }
        private static object IsContinue(object data)
        {
            WaitToken token = (WaitToken)data;
            // E.g. intervals 1.5 with 1200 ms elapsed: 1200 < 1500, so the frame continues and the
            // check is posted again.
            bool test = (Environment.TickCount - token.OldTicks) < (token.Intervals * 1000);
            token.Frame.Continue = test;
            if (test)
            {
                // Re-posting at the same priority lets queued work of higher priority run between
                // checks.
                Dispatcher.CurrentDispatcher.BeginInvoke(token.Priority, new DispatcherOperationCallback(IsContinue), data);
            }
            return null;
        }
        #endregion
    }
}
