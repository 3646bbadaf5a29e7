using System;
using System.Windows.Threading;

namespace ElviLor.Infrastructure.Events.Base
{
    /// <summary>
    /// 在界面线程上执行的订阅
    /// </summary>
    public class DispatcherEventSubscription<TPayload> : EventSubscription<TPayload>
    {
        private readonly Dispatcher _dispatcher;

        public DispatcherEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, Dispatcher dispatcher)
            : base(actionReference, filterReference)
        {
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// 异步交给界面线程执行
        /// </summary>
        protected override void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            _dispatcher.BeginInvoke(action, argument);
        }
    }
}
