/*
 * Wraps a delegate reference as an IEventSubscription whose execution strategy unpacks the first
 * published argument and calls the handler with it on the publishing thread.
 */
using System;

namespace ElviLor.Infrastructure.Events.Base
{
    /// <summary>
    /// 在发布线程上执行的订阅
    /// </summary>
    public class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly IDelegateReference _actionReference;

        public EventSubscription(IDelegateReference actionReference)
        {
            _actionReference = actionReference;
        }

        /// <summary>
        /// 订阅的处理方法
        /// </summary>
        public Action<TPayload> Action
        {
            get { return (Action<TPayload>)_actionReference.Target; }
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// 以发布的参数执行处理方法
        /// </summary>
        public Action<object[]> GetExecutionStrategy()
        {
            // The delegate is read once, when the strategy is built, so InternalPublish fixes it
            // at snapshot time.
            Action<TPayload> action = Action;
            return arguments =>
            {
                TPayload argument = default(TPayload);
                // Null arguments, an empty array or a null first argument give default(TPayload),
                // for example 0 for int or null for a class. A first argument of another type
                // makes the cast throw InvalidCastException.
                if (arguments != null && arguments.Length > 0 && arguments[0] != null)
                {
                    argument = (TPayload)arguments[0];
                }
                action(argument);
            };
        }
    }
}
