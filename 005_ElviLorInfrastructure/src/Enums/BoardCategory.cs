namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 系统标的种类
    /// </summary>
    public enum BoardCategory
    {
        /// <summary>
        /// Each member is one bit, though the enum lacks Flags.
        /// </summary>
        None = 0,
      
        /// <summary>
        /// 期货
        /// </summary>
        Future = 0b_0000_0001,

        /// <summary>
        /// A股
        /// </summary>
        AStock = 0b_0000_0010,
        /// <summary>
        /// 指数
        /// </summary>
        Index = 0b_0000_0100,
        /// <summary>
        /// 期权
        /// </summary>
        Option = 0b_0000_1000,
        /// <summary>
        /// 外汇
        /// </summary>
        CURRENCY = 0b_0001_0000,
        /// <summary>
        /// 大盘
        /// </summary>
        Market = 0b_0010_0000,

    }
}
