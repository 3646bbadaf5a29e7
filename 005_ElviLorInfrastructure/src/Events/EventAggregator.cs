using System;
using System.Collections.Generic;
using System.Windows.Threading;
using ElviLor.Infrastructure.Events.Base;

namespace ElviLor.Infrastructure.Events
{
    /// <summary>
    /// 事件聚合器，每种事件一个实例
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private static readonly Lazy<EventAggregator> LazyInstance = new Lazy<EventAggregator>(() => new EventAggregator());
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly Dispatcher _uiDispatcher;

        /// <summary>
        /// 全局实例；在界面线程上第一次取用，其 Dispatcher 用于 UIThread 订阅
        /// </summary>
        public static EventAggregator Instance
        {
            get { return LazyInstance.Value; }
        }

        /// <summary>
        /// 事件聚合器构造函数，记下当前线程的 Dispatcher
        /// </summary>
        public EventAggregator()
        {
            _uiDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// 获取T类型的事件
        /// </summary>
        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existingEvent;
                if (!_events.TryGetValue(typeof(TEventType), out existingEvent))
                {
                    existingEvent = new TEventType { UIDispatcher = _uiDispatcher };
                    _events[typeof(TEventType)] = existingEvent;
                }
                return (TEventType)existingEvent;
            }
        }
    }
}
