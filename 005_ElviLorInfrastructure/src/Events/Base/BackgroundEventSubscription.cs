using System;
using System.Threading;

namespace ElviLor.Infrastructure.Events.Base
{
    /// <summary>
    /// 在线程池上执行的订阅
    /// </summary>
    public class BackgroundEventSubscription<TPayload> : EventSubscription<TPayload>
    {
        public BackgroundEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
            : base(actionReference, filterReference)
        {
        }

        /// <summary>
        /// 交给线程池执行
        /// </summary>
        protected override void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            ThreadPool.QueueUserWorkItem(state => action((TPayload)state), argument);
        }
    }
}
