namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    /// <summary>
    /// Proxy settings as plain data; unlike the reply models it has no base class. Port defaults to
    /// 0 when not supplied.
    /// </summary>
    public class ProxyData
    {
        /// <summary>
        /// 代理ip
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Pwd { get; set; }

        /// <summary>
        /// 代理等级
        /// </summary>
        public int Grade { get; set; }
    }

}
