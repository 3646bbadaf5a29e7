/*
 * Message for a quote subscribe or unsubscribe event: a list of contract ids and the event type,
 * with no logic. ContactList is null until assigned, and SubscribeEventType holds its enum's zero
 * value by default.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models
{
    /// <summary>
    /// 行情订阅事件消息
    /// </summary>
    public class QuoteSubscribeEventArgs
    {
        private List<long> _contactList;
        /// <summary>
        /// 订阅或退订合约的id列表
        /// </summary>
        public List<long> ContactList 
        {
            get { return _contactList; }
            set { _contactList = value; }
        }
        private SubscribeEventType _subscribeEventType;
        /// <summary>
        /// 事件类型
        /// </summary>
        public SubscribeEventType SubscribeEventType 
        {
            get { return _subscribeEventType; }
            set { _subscribeEventType = value; }
        }
    }
}
