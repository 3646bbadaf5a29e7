namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 止盈，止损枚举
    /// </summary>
    public enum StopTypeEnum
    {
        /// <summary>
        /// 止盈
        /// </summary>
        StopProfit =1,
        /// <summary>
        /// 止损
        /// </summary>
        StopLoss =2,
       
    }
}
