namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 交易柜台类型
    /// </summary>
    public enum TradeCounterType
    {
        /// <summary>
        /// These are sequential codes written in binary, not flags: DD (3) equals CTP | HS, so
        /// values cannot be combined.
        /// </summary>
        None = 0,

        /// <summary>
        /// CTP
        /// </summary>
        CTP = 0b_0000_0001,

        /// <summary>
        /// 恒生电子
        /// </summary>
        HS = 0b_0000_0010,

        /// <summary>
        /// 东大期货
        /// </summary>
        DD = 0b_0000_0011,

        /// <summary>
        /// 金石丹
        /// </summary>
        JSD = 0b_0000_0100,

        /// <summary>
        /// 飞马
        /// </summary>
        FM = 0b_0000_0101
      
    }
}
