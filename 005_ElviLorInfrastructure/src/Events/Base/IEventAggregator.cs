namespace ElviLor.Infrastructure.Events.Base
{
    /// <summary>
    /// 事件聚合器
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        /// 获取T类型的事件
        /// </summary>
        /// <typeparam name="TEventType">事件的类</typeparam>
        /// <returns></returns>
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
