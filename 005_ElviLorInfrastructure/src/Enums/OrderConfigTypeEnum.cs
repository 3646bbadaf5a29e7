namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 下单类型
    /// </summary>
    public enum OrderConfigTypeEnum
    {

        /// <summary>
        /// 手动下单
        /// </summary>
        ManualOrder = 1,
        /// <summary>
        /// 快平委托
        /// </summary>
        QuickCloseOrder = 2,
        /// <summary>
        /// 止盈
        /// </summary>
        StopProfitOrder = 3,
        /// <summary>
        /// 止损
        /// </summary>
        StopLossOrder = 4,
        /// <summary>
        /// 反手
        /// </summary>
        BackHandOrder = 5,
    }
}
