namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 交易所
    /// </summary>
///交易市场枚举
    public enum Market
    {
        /// <summary>
        ///    其他
        /// </summary>
        Others = 0,

        /// <summary>
        ///   上交所SH
        /// </summary>
        SH = 1,

        /// <summary>
        ///   深交所SZ
        /// </summary>
        SZ = 2,

   
        /// <summary>
        ///   港交所HK
        /// </summary>
        HK = 3,

        /// <summary>
        ///   美交所US
        /// </summary>
        US = 4

    }
}
