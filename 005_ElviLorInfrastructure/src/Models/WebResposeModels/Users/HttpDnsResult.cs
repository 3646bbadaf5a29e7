using System;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    public class HttpDnsResult
    {
        /// <summary>
        /// ReqTime is stamped from the local clock at construction, so it records when this client
        /// built the result.
        /// </summary>
        public HttpDnsResult()
        {
            // Any later assignment, such as one made during deserialization, replaces this stamp.
            ReqTime = DateTime.Now;
        }

        /// <summary>
        /// 用户HttpDns域名
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// 域名解析结果有效时间，单位为秒
        /// </summary>
        public int Ttl { get; set; }

        /// <summary>
        /// 域名解析结果缓存在HTTPDns服务的有效剩余时间，单位为秒
        /// </summary>
        public int Origin_ttl { get; set; }

        /// <summary>
        /// 域名对应的IP地址（数组）
        /// </summary>
        public List<string> Ips { set; get; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime ReqTime { get; set; }
    }
}
