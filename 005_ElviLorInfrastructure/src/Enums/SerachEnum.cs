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
    }
}
