using ElviLor.Core;

namespace ElviLor.DataManager.Common
{
    /// <summary>
    /// HttpDns的开关：请求出现WebException后调用StopHttnDns停用，之后一律使用系统DNS。
    /// </summary>
    public static class HttpDnsHelper
    {
        private static volatile bool stopped;

        /// <summary>
        /// 停用HttpDns
        /// </summary>
        public static void StopHttnDns()
        {
            if (stopped)
                return;
            stopped = true;
            Logger.WriteLineInfo("HttpDns stopped, falling back to system DNS");
        }
    }
}
