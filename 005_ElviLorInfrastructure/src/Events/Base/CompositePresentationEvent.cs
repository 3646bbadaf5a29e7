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
        /// <param name="threadOption">在哪个线程上执行</param>
        /// <param name="keepSubscriberReferenceAlive">false 时只弱引用订阅者</param>
        /// <param name="filter">过滤条件，为空时都执行</param>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = true, Predicate<TPayload> filter = null)
        {
            IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            IDelegateReference filterReference = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive);
            EventSubscription<TPayload> subscription;
            switch (threadOption)
            {
                case ThreadOption.UIThread:
                    if (UIDispatcher == null)
                    {
                        throw new InvalidOperationException("No UI dispatcher to run UIThread subscriptions on.");
                    }
                    subscription = new DispatcherEventSubscription<TPayload>(actionReference, filterReference, UIDispatcher);
                    break;
                case ThreadOption.BackgroundThread:
                    subscription = new BackgroundEventSubscription<TPayload>(actionReference, filterReference);
                    break;
                default:
                    subscription = new EventSubscription<TPayload>(actionReference, filterReference);
                    break;
            }
            return InternalSubscribe(subscription);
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
            lock (Subscriptions)
            {
                var eventSubscription = Subscriptions.Cast<EventSubscription<TPayload>>().FirstOrDefault(evt => evt.Action == subscriber);
                if (eventSubscription != null)
                {
                    Subscriptions.Remove(eventSubscription);
                }
            }
        }

        /// <summary>
        /// 是否订阅了该处理方法
        /// </summary>
        public virtual bool Contains(Action<TPayload> subscriber)
        {
            lock (Subscriptions)
            {
                return Subscriptions.Cast<EventSubscription<TPayload>>().Any(evt => evt.Action == subscriber);
            }
        }
    }
}
