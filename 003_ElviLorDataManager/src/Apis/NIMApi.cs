/*
 * Endpoints for the customer-service chat: the chat configuration is fetched asynchronously over
 * HTTP and handed to a callback, and message history is delegated to the NIM TalkAPI. Host gives
 * the base address that H5 page paths are appended to.
 */
using System;
using ElviLor.Core;
using ElviLor.DataManager.Common;
using ElviLor.DataManager.Models;
using NIM;

namespace ElviLor.DataManager.Apis
{
    /// <summary>
    /// 客服聊天（NIM）：聊天配置、历史消息和H5页面地址
    /// </summary>
    public class NIMApi : ApiBase
    {
        /// <summary>
        /// H5页面根地址（用户中心站点，不带结尾的"/"），页面路径接在后面
        /// </summary>
        public static string Host
        {
            // Trimming the slash keeps a page path that starts with "/" from producing a double
            // slash after the host.
            get { return ApiUrls.BaseUserUrl.TrimEnd('/'); }
        }

        /// <summary>
        /// 获取客服聊天配置（不加密的GET请求，用户Token在查询串中）
        /// </summary>
        /// <param name="userToken">用户标识Token</param>
        /// <param name="action">回调方法</param>
        /// <returns></returns>
        public static bool GetNIMConfig(string userToken, Action<NIMConfig> action)
        {
            try
            {
                // The shared response handler parses the reply as NIMConfig and passes it to the
                // action kept in the result's Tag.
                var asyncFun = new AsyncCallback(OnDataBackBase<NIMConfig>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                string site;
                // The token is escaped so characters such as "&" or "+" cannot break the query
                // string; a null token throws here and ends in the catch.
                string url = GetRequestIpUrl(ApiUrls.Url_GetNIMConfig + "&userToken=" + Uri.EscapeDataString(userToken), ApiUrls.UserSiteBody, out site);
                // The return value only says whether the request was started; the config itself
                // arrives later through the action.
                return HttpUtility.GetAsync(asyncFun, url, DefualtTimeOut, reasult, site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                // Returning false means the action will not be called for this request.
                return false;
            }
        }

        /// <summary>
        /// 查询与客服账号的历史消息：早于endTimeMs（毫秒，0为现在）的最多count条，最新的在前
        /// </summary>
        public static void GetHistoryMessages(string staffAccount, Action<NIMIMMessage[]> callback, long endTimeMs, int count)
        {
            // No exception handling here, so anything thrown by TalkAPI reaches the caller.
            TalkAPI.QueryMessageHistory(staffAccount, endTimeMs, count, callback);
        }
    }
}
