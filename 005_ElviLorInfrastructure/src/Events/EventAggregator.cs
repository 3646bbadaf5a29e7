/*
 * Hands out one shared event object per event type from a lazily built global instance. Each event
 * is created on its first request, so publishers and subscribers asking for the same type meet on
 * the same object.
 */
using System;
using System.Collections.Generic;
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

        /// <summary>
        /// 全局实例
        /// </summary>
        public static EventAggregator Instance
        {
            get { return LazyInstance.Value; }
        }

        /// <summary>
        /// 获取T类型的事件
        /// </summary>
        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            // The lock makes look-up and insertion one step, so two threads asking for a new type
            // at once still get a single instance.
            lock (_events)
            {
                EventBase existingEvent;
                if (!_events.TryGetValue(typeof(TEventType), out existingEvent))
                {
                    existingEvent = new TEventType();
                    _events[typeof(TEventType)] = existingEvent;
                }
                // The cast cannot fail, because each key is only ever stored with an instance of
                // that same type.
                return (TEventType)existingEvent;
            }
        }
    }
}
