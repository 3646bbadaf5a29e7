using System;
using NIM;

namespace ElviLor.DataManager.Apis
{
    /// <summary>
    /// 客服聊天（NIM）：历史消息和H5页面地址
    /// </summary>
    public class NIMApi : ApiBase
    {
        /// <summary>
        /// H5页面根地址（用户中心站点，不带结尾的"/"），页面路径接在后面
        /// </summary>
        public static string Host
        {
            get { return ApiUrls.BaseUserUrl.TrimEnd('/'); }
        }

        /// <summary>
        /// 查询与客服账号的历史消息：早于endTimeMs（毫秒，0为现在）的最多count条，最新的在前
        /// </summary>
        public static void GetHistoryMessages(string staffAccount, Action<NIMIMMessage[]> callback, long endTimeMs, int count)
        {
            TalkAPI.QueryMessageHistory(staffAccount, endTimeMs, count, callback);
        }
    }
}
