/*
 * Typed front end over EventBase: Subscribe wraps the handler in a strong DelegateReference inside
 * an EventSubscription and hands it to InternalSubscribe, and Publish passes the payload to
 * InternalPublish.
 */
using System;
using System.Linq;

namespace ElviLor.Infrastructure.Events.Base
{
    /// <summary>
    /// 带负载的事件：订阅、发布、取消订阅
    /// </summary>
    /// <typeparam name="TPayload">负载类型</typeparam>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        /// <summary>
        /// 订阅
        /// </summary>
        /// <param name="action">处理方法</param>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return InternalSubscribe(new EventSubscription<TPayload>(new DelegateReference(action)));
        }

        /// <summary>
        /// 发布
        /// </summary>
        public virtual void Publish(TPayload payload)
        {
            InternalPublish(payload);
        }

        /// <summary>
        /// 取消该处理方法的订阅（按目标与方法比较）
        /// </summary>
        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            // Locks the subscription list and removes only the first matching entry, so a handler
            // subscribed twice needs two calls; no match leaves the list unchanged.
            lock (Subscriptions)
            {
                var eventSubscription = Subscriptions.Cast<EventSubscription<TPayload>>().FirstOrDefault(evt => evt.Action == subscriber);
                if (eventSubscription != null)
                {
                    Subscriptions.Remove(eventSubscription);
                }
            }
        }
    }
}
