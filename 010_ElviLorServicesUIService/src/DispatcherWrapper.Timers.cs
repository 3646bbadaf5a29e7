using System;
using System.Windows.Threading;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Services.UIService
{
    /// <summary>
    /// Delayed actions, timers and waits, all run through the wrapped dispatcher.
    /// </summary>
    public partial class DispatcherWrapper
    {
        public IDelayAction CreateDelayAction(TimeSpan delayTime, VDispatcherPriority priority, Action action)
        {
            return new DelayAction(_impl, delayTime, (DispatcherPriority)priority, action);
        }

        public IDelayAction CreateDelayAction(int delayAsMs, VDispatcherPriority priority, Action action)
        {
            return CreateDelayAction(TimeSpan.FromMilliseconds(delayAsMs), priority, action);
        }

        public IDispatcherTimer CreateTimer()
        {
            return new DispatcherTimerWrapper(new DispatcherTimer(DispatcherPriority.Normal, _impl));
        }

        /// <summary>
        /// With dispatch protection, a call from another thread waits on this dispatcher's thread
        /// through a blocking Invoke; otherwise the wait runs on the calling thread.
        /// </summary>
        public void UnsafeWait(double intervalAsSeconds, VDispatcherPriority priority = VDispatcherPriority.Background, bool dispatchProtection = true)
        {
            if (dispatchProtection && !_impl.CheckAccess())
            {
                _impl.Invoke(new Action(() => IdleHelper.UnsafeWait(intervalAsSeconds, (DispatcherPriority)priority)));
            }
            else
            {
                IdleHelper.UnsafeWait(intervalAsSeconds, (DispatcherPriority)priority);
            }
        }
    }

    /// <summary>
    /// Runs an action once on a dispatcher after a delay; BeginInvoke starts (or restarts) the
    /// wait and Cancel drops it.
    /// </summary>
    public class DelayAction : IDelayAction
    {
        private readonly DispatcherTimer _timer;
        private readonly Action _action;

        public DelayAction(Dispatcher dispatcher, TimeSpan delayTime, DispatcherPriority priority, Action action)
        {
            if (action == null) throw new ArgumentNullException("action");
            _action = action;
            _timer = new DispatcherTimer(priority, dispatcher) { Interval = delayTime };
            _timer.Tick += OnTick;
        }

        public object Tag { get; set; }

        public bool Pending { get; private set; }

        public void BeginInvoke()
        {
            _timer.Stop();
            Pending = true;
            _timer.Start();
        }

        public void Cancel()
        {
            _timer.Stop();
            Pending = false;
        }

        private void OnTick(object sender, EventArgs e)
        {
            _timer.Stop();
            Pending = false;
            _action();
        }
    }

    /// <summary>
    /// IDispatcherTimer over a WPF DispatcherTimer.
    /// </summary>
    public class DispatcherTimerWrapper : IDispatcherTimer
    {
        private readonly DispatcherTimer _timer;

        public DispatcherTimerWrapper(DispatcherTimer timer)
        {
            _timer = timer;
        }

        public event EventHandler Tick
        {
            add { _timer.Tick += value; }
            remove { _timer.Tick -= value; }
        }

        public TimeSpan Interval
        {
            get { return _timer.Interval; }
            set { _timer.Interval = value; }
        }

        public bool IsEnabled
        {
            get { return _timer.IsEnabled; }
            set { _timer.IsEnabled = value; }
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }
    }
}
