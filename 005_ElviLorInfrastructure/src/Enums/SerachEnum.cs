namespace ElviLor.Infrastructure.Enums
{
   
    /// <summary>
    /// 搜索类型
    /// </summary>
    public enum SerachEnum
    {
        /// <summary>
        /// 搜索代码（行情）
        /// </summary>
        SerarchQuote = 1,
        /// <summary>
        /// 搜索代码（交易）
        /// </summary>
        SerachTrade =2,
        /// <summary>
        /// 全局搜索
        /// </summary>
        All = 3,
        /// <summary>
        /// 分红
        /// </summary>
        Dividend = 4,
        /// <summary>
        /// 分时
        /// </summary>
        RealTime = 6,
    }
}
