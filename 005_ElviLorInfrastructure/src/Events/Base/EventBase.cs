/*
 * Keeps a per-event list of subscriptions and hands each published argument array to every one of
 * them. Subclasses call InternalSubscribe to register and get back a token, and InternalPublish to
 * dispatch. Both methods lock the same list, so registering and publishing may come from different
 * threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Infrastructure.Events.Base
{
    /// <summary>
    /// 事件基类，保存订阅并发布
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

        /// <summary>
        /// 当前的订阅
        /// </summary>
        protected ICollection<IEventSubscription> Subscriptions
        {
            get { return _subscriptions; }
        }

        /// <summary>
        /// 加入订阅，返回其标识
        /// </summary>
        protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            if (eventSubscription == null)
            {
                throw new ArgumentNullException("eventSubscription");
            }
            // Any token already on the subscription is replaced; the caller gets the fresh one.
            eventSubscription.SubscriptionToken = new SubscriptionToken();
            lock (_subscriptions)
            {
                _subscriptions.Add(eventSubscription);
            }
            return eventSubscription.SubscriptionToken;
        }

        /// <summary>
        /// 发布给所有订阅
        /// </summary>
        protected virtual void InternalPublish(params object[] arguments)
        {
            List<Action<object[]>> strategies;
            lock (_subscriptions)
            {
                // Strategies are copied under the lock and run after it is released. A handler
                // that subscribes while being called therefore does not change the list being
                // enumerated; the new subscription is first called on the next publish.
                strategies = _subscriptions.Select(evt => evt.GetExecutionStrategy()).ToList();
            }
            foreach (var executionStrategy in strategies)
            {
                // Handlers run in subscription order on the publishing thread, and an exception
                // from one stops the rest.
                executionStrategy(arguments);
            }
        }
    }
}
