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

    }
}
