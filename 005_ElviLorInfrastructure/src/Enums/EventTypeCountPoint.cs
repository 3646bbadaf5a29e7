namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 交易统计点事件类型（其余下单处直接传 101）
    /// </summary>
    public enum EventTypeCountPoint
    {
        /// <summary>
        /// 交易下单
        /// </summary>
        TradeClick = 101
    }
}
