using System;
using System.Collections.Concurrent;
using System.Linq;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;

namespace ElviLor.DataManager.Common
{
    /// <summary>
    /// HttpDns：通过HttpDns服务（ApiUrls.AliDnsAddress）解析站点IP，结果按Ttl缓存。
    /// 请求出现WebException后调用StopHttnDns停用，之后一律使用系统DNS。
    /// </summary>
    public static class HttpDnsHelper
    {
        private static readonly ConcurrentDictionary<string, HttpDnsResult> Cache = new ConcurrentDictionary<string, HttpDnsResult>();
        private static volatile bool stopped;

        /// <summary>
        /// 是否启用HttpDns
        /// </summary>
        public static bool Enabled
        {
            get { return !stopped; }
        }

        /// <summary>
        /// 站点的IP；停用、解析失败或没有结果时返回null（使用系统DNS）
        /// </summary>
        public static string GetIp(string site)
        {
            if (stopped || string.IsNullOrEmpty(site))
                return null;
            HttpDnsResult result;
            if (!Cache.TryGetValue(site, out result) || (DateTime.Now - result.ReqTime).TotalSeconds >= result.Ttl)
            {
                result = UsersApi.GetIpListBySite(site);
                if (result == null || result.Ips == null || result.Ips.Count == 0)
                {
                    Cache.TryRemove(site, out _);
                    return null;
                }
                result.ReqTime = DateTime.Now;
                Cache[site] = result;
            }
            return result.Ips.FirstOrDefault();
        }

        /// <summary>
        /// 停用HttpDns并清空缓存
        /// </summary>
        public static void StopHttnDns()
        {
            if (stopped)
                return;
            stopped = true;
            Cache.Clear();
            Logger.WriteLineInfo("HttpDns stopped, falling back to system DNS");
        }
    }
}
