 
namespace System.Windows.Threading
{
    public interface IDispatcher
    {
        /// <summary>
        /// Returns true when the caller is on this dispatcher's thread, so work can run directly
        /// instead of being posted.
        /// </summary>
        bool CheckAccess();
 
        void BeginInvoke(VDispatcherPriority priority, Action method);
 
        void BeginInvoke<T>(VDispatcherPriority priority, Action<T> method, T arg);
 
        void BeginInvoke<T1, T2>(VDispatcherPriority priority, Action<T1, T2> method, T1 arg1, T2 arg2);
 
        void BeginInvoke(VDispatcherPriority priority, Delegate method, params object[] args);
 
        /// <summary>
        /// Invoke overloads without a priority block the caller until the method has run on the
        /// dispatcher thread.
        /// </summary>
        void Invoke(Action method);
 
        void Invoke<T>(Action<T> method, T arg);
 
        void Invoke<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2);
 
        void Invoke(Delegate method, params object[] args);
 
        void Invoke(VDispatcherPriority priority, Action method);
 
        void Invoke<T>(VDispatcherPriority priority, Action<T> method, T arg);
 
        void Invoke<T1, T2>(VDispatcherPriority priority, Action<T1, T2> method, T1 arg1, T2 arg2);
 
        void Invoke(VDispatcherPriority priority, Delegate method, params object[] args);
 
        TResult Invoke<TResult>(VDispatcherPriority priority, Func<TResult> method);
 
        TResult Invoke<T, TResult>(VDispatcherPriority priority, Func<T, TResult> method, T arg);
 
        /// <summary>
        /// Returns the delegate's result as object, unlike the void Invoke overload with the same
        /// parameters.
        /// </summary>
        object InvokeWithResult(VDispatcherPriority priority, Delegate method, params object[] args);
 
        /// <summary>
        /// Creates an ActionDispatcherTimer. Caller should call BeginInvoke() to schedule the timeout action.
        /// </summary>
        /// <param name="delayTime"></param>
        /// <param name="priority"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        IDelayAction CreateDelayAction(TimeSpan delayTime, VDispatcherPriority priority, Action action);
 
        /// <summary>
        /// Creates an ActionDispatcherTimer. Caller should call BeginInvoke() to schedule the timeout action.
        /// </summary>
        /// <param name="delayAsMs"></param>
        /// <param name="priority"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        IDelayAction CreateDelayAction(int delayAsMs, VDispatcherPriority priority, Action action);
 
        /// <summary>
        /// The timer's Tick handler is raised through this dispatcher.
        /// </summary>
        IDispatcherTimer CreateTimer();
 
        /// <summary>
        /// Executes actions on dispatcher with a lower priority than VDispatcherPriority.Normal until the given delay has been consumed.
        /// </summary>
        /// <param name="intervalAsSeconds">The length of the interval, in seconds.</param>
        void UnsafeWait(double intervalAsSeconds, VDispatcherPriority priority = VDispatcherPriority.Background, bool dispatchProtection = true);
 
        /// <summary>
        /// Executes actions on dispatcher with the given priority. Default is VDispatcherPriority.Background
        /// </summary>
        void DoEvents(VDispatcherPriority priority = VDispatcherPriority.Background);
    }
}
