namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// Http服务器链接类型
    /// </summary>
    public enum HttpApiType
    {
        /// <summary>
        /// kline服务器
        /// </summary>
        KLine = 1,

        /// <summary>
        /// 期货服务器
        /// </summary>
        Future = 2,
       
      
    }
}
