/*
 * Wraps a WPF Dispatcher behind IDispatcher. Each BeginInvoke and Invoke overload forwards to the
 * wrapped dispatcher after casting VDispatcherPriority to DispatcherPriority by underlying value,
 * so the two enums' numbers must line up. Two wrappers compare equal, and hash alike, when their
 * dispatchers run on the same managed thread. DoEvents uses that equality to decide whether to
 * pump directly or to marshal onto the wrapped dispatcher's thread.
 */
using System;
using System.Windows.Threading;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Core;

namespace ElviLor.Services.UIService
{
    public partial class DispatcherWrapper : IDispatcher
    {

        private readonly Dispatcher _impl;

        /// <summary>
        /// Equality goes by thread identity rather than by reference, so separate wrappers around
        /// the same dispatcher are interchangeable, for example as dictionary keys.
        /// </summary>
        protected bool Equals(DispatcherWrapper other)
        {
            return _impl.Thread.ManagedThreadId == other._impl.Thread.ManagedThreadId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact-type check keeps a derived wrapper from equalling a base wrapper, even
            // when both are on the same thread.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((DispatcherWrapper)obj);
        }

        public override int GetHashCode()
        {
            return _impl.Thread.ManagedThreadId.GetHashCode();
        }

        public static bool operator ==(DispatcherWrapper left, DispatcherWrapper right)
        {
            // This resolves to the static object.Equals, which returns true for two nulls, false
            // when only one side is null, and otherwise defers to the override above.
            return Equals(left, right);
        }

        public static bool operator !=(DispatcherWrapper left, DispatcherWrapper right)
        {
            return !Equals(left, right);
        }

        public Dispatcher Impl
        {
            get { return _impl; }
        }

        public DispatcherWrapper(Dispatcher dispatcher)
        {
            if (dispatcher == null) throw new ArgumentNullException("dispatcher");
            // Thread must be non-null because Equals and GetHashCode read its ManagedThreadId.
            if (dispatcher.Thread == null)
            {
                throw new System.InvalidOperationException("Not Possible");
            }
            _impl = dispatcher;
        }


        public bool CheckAccess()
        {
            return _impl.CheckAccess();
        }

        public void BeginInvoke(VDispatcherPriority priority, Action method)
        {
            // Queues the method at the given priority and returns without waiting; the
            // DispatcherOperation is discarded, so callers cannot observe completion.
            _impl.BeginInvoke((DispatcherPriority)priority, method);
        }

        public void BeginInvoke<T>(VDispatcherPriority priority, Action<T> method, T arg)
        {
            _impl.BeginInvoke((DispatcherPriority)priority, method, arg);
        }

        public void BeginInvoke<T1, T2>(VDispatcherPriority priority, Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            _impl.BeginInvoke((DispatcherPriority)priority, method, arg1, arg2);
        }

        public void BeginInvoke(VDispatcherPriority priority, Delegate method, params object[] args)
        {
            _impl.BeginInvoke(method, (DispatcherPriority)priority, args);
        }

        public void Invoke(Action method)
        {
            // Runs synchronously on the dispatcher thread through the Delegate overload; the empty
            // argument array matches the parameterless Action.
            _impl.Invoke(method, new object[] { });
        }

        public void Invoke<T>(Action<T> method, T arg)
        {
            _impl.Invoke(method, new object[] { arg });
        }

        public void Invoke<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            _impl.Invoke(method, new object[] { arg1, arg2 });
        }

        public void Invoke(Delegate method, params object[] args)
        {
            _impl.Invoke(method, args);
        }

        public void Invoke(VDispatcherPriority priority, Action method)
        {
            _impl.Invoke((DispatcherPriority)priority, method);
        }

        public void Invoke<T>(VDispatcherPriority priority, Action<T> method, T arg)
        {
            _impl.Invoke((DispatcherPriority)priority, method, arg);
        }

        public void Invoke<T1, T2>(VDispatcherPriority priority, Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            _impl.Invoke((DispatcherPriority)priority, method, arg1, arg2);
        }

        public TResult Invoke<TResult>(VDispatcherPriority priority, Func<TResult> method)
        {
            // Dispatcher.Invoke returns object, so the Func result is cast back to TResult.
            return (TResult)_impl.Invoke((DispatcherPriority)priority, method);
        }

        public void Invoke(VDispatcherPriority priority, Delegate method, params object[] args)
        {
            _impl.Invoke(method, (DispatcherPriority)priority, args);
        }

        public TResult Invoke<T, TResult>(VDispatcherPriority priority, Func<T, TResult> method, T arg)
        {
            return (TResult)_impl.Invoke((DispatcherPriority)priority, method, arg);
        }

        public object InvokeWithResult(VDispatcherPriority priority, Delegate method, params object[] args)
        {
            // Same as the typed overloads, but the delegate's return value comes back uncast, as
            // object.
            return _impl.Invoke(method, (DispatcherPriority)priority, args);
        }

        public void DoEvents(VDispatcherPriority priority)
        {
            var dispatcher = ServiceManager.CurrentDispatcher;
            // If ServiceManager.CurrentDispatcher is not equal to this wrapper,
            // IdleHelper.DoEvents is invoked synchronously on this dispatcher with the priority as
            // its argument. If it is equal, the helper is called directly, which avoids a nested
            // Invoke into the same thread.
            if (!Equals(this, dispatcher))
            {
                Invoke<DispatcherPriority>(IdleHelper.DoEvents, (DispatcherPriority)priority);
            }
            else
            {
                IdleHelper.DoEvents((DispatcherPriority)priority);
            }
        }
    }
}
