namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 条件单时间有效类型
    /// </summary>
    public enum ConOrderTimeValidTypeEnum
    {
        /// <summary>
        /// 当前交易日有效
        /// </summary>
        CurrentTradingDayValid = 0b_0000_0000,

        /// <summary>
        /// 长期有效
        /// </summary>
        ForverValid = 0b_0000_0001,


    }
}
