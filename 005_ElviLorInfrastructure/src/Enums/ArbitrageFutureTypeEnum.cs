namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 套利期货类型
    /// </summary>
    public enum ArbitrageFutureTypeEnum
    {
        /// <summary>
        /// The others are 4, 6 and 5, not in declaration order.
        /// </summary>
        None = 0,
        /// <summary>
        /// 期现套利
        /// </summary>
        Qixian = 4,

        /// <summary>
        /// 跨品种套利
        /// </summary>
        Kuapinzhong = 6,

        /// <summary>
        /// 现货中的期货
        /// </summary>
        Xianhuo = 5,
    }
}
