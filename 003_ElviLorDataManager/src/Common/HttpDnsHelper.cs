namespace ElviLor.DataManager.Common
{
    /// <summary>
    /// HttpDns的开关：请求出现WebException后调用StopHttnDns停用，之后一律使用系统DNS。
    /// HttpDns is not in use (ApiBase.GetRequestIpUrl is a pass-through), so there is nothing to stop.
    /// </summary>
    public static class HttpDnsHelper
    {
        /// <summary>
        /// 停用HttpDns
        /// </summary>
        public static void StopHttnDns()
        {
        }
    }
}
