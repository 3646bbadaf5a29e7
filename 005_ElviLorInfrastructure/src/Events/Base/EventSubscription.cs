using System;

namespace ElviLor.Infrastructure.Events.Base
{
    /// <summary>
    /// 在发布线程上执行的订阅
    /// </summary>
    public class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly IDelegateReference _actionReference;
        private readonly IDelegateReference _filterReference;

        public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
        {
            _actionReference = actionReference;
            _filterReference = filterReference;
        }

        /// <summary>
        /// 订阅的处理方法，已被回收时为 null
        /// </summary>
        public Action<TPayload> Action
        {
            get { return (Action<TPayload>)_actionReference.Target; }
        }

        /// <summary>
        /// 过滤条件，已被回收时为 null
        /// </summary>
        public Predicate<TPayload> Filter
        {
            get { return _filterReference == null ? null : (Predicate<TPayload>)_filterReference.Target; }
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// 处理方法或过滤条件已被回收时返回 null，订阅随之移除
        /// </summary>
        public Action<object[]> GetExecutionStrategy()
        {
            Action<TPayload> action = Action;
            Predicate<TPayload> filter = Filter;
            if (action == null || (_filterReference != null && filter == null))
            {
                return null;
            }
            return arguments =>
            {
                TPayload argument = default(TPayload);
                if (arguments != null && arguments.Length > 0 && arguments[0] != null)
                {
                    argument = (TPayload)arguments[0];
                }
                if (filter == null || filter(argument))
                {
                    InvokeAction(action, argument);
                }
            };
        }

        /// <summary>
        /// 执行处理方法
        /// </summary>
        protected virtual void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            action(argument);
        }
    }
}
