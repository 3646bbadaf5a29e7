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
        /// <summary>
        /// 通用
        /// </summary>
        General = 3,
        /// <summary>
        /// Asmx 转发
        /// </summary>
        AsmxTransmit = 4,
        /// <summary>
        /// 资讯
        /// </summary>
        News = 5,
       
      
    }
}
