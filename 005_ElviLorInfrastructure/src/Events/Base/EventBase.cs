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
        /// 界面线程的 Dispatcher，UIThread 订阅在它上面执行
        /// </summary>
        public System.Windows.Threading.Dispatcher UIDispatcher { get; set; }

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
            eventSubscription.SubscriptionToken = new SubscriptionToken();
            lock (_subscriptions)
            {
                _subscriptions.Add(eventSubscription);
            }
            return eventSubscription.SubscriptionToken;
        }

        /// <summary>
        /// 发布给所有订阅，目标已被回收的订阅随之移除
        /// </summary>
        protected virtual void InternalPublish(params object[] arguments)
        {
            foreach (var executionStrategy in PruneAndReturnStrategies())
            {
                executionStrategy(arguments);
            }
        }

        /// <summary>
        /// 是否有该标识的订阅
        /// </summary>
        public virtual bool Contains(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(evt => evt.SubscriptionToken.Equals(token));
            }
        }

        private List<Action<object[]>> PruneAndReturnStrategies()
        {
            var returnList = new List<Action<object[]>>();
            lock (_subscriptions)
            {
                for (var i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    var listItem = _subscriptions[i].GetExecutionStrategy();
                    if (listItem == null)
                    {
                        _subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        returnList.Insert(0, listItem);
                    }
                }
            }
            return returnList;
        }
    }
}
