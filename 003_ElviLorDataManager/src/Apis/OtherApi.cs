/*
 * Posts a client exception log and reads or likes discussion topics, reporting each response
 * through a callback Action and returning whether sending started. The exception log sends a
 * key/value dictionary with PostAsync after resolving its URL via GetRequestIpUrl against
 * UserSiteBody. The discussion methods post a JsonString body with PostAsyncOther straight to
 * their ApiUrls address, without that resolution step.
 */
using System;
using System.Collections.Generic;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Models.WebResposeModels.Discuss;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Core;

namespace ElviLor.DataManager.Apis
{
    public class OtherApi : ApiBase
    {
        #region 异常统计相关

        //异常捕获统计
        public static bool SendExceptionLog(string exception, Action action)
        {
            // The whole exception text is sent under the single key "errorLog".
            try
            {
                Dictionary<string, string> paramBody = new Dictionary<string, string>();
                paramBody.Add("errorLog", exception);
                var callback = new AsyncCallback(OnDataBackBase<WebResposeBaseModel>);
                AsyncResultData resultData = new AsyncResultData();
                // The typed OnDataBackBase<WebResposeBaseModel> callback is paired with an
                // Action<WebResposeBaseModel> Tag, so the parameterless action is wrapped in a
                // lambda that discards the model.
                resultData.Tag = new Action<WebResposeBaseModel>(model => action());
                string siteBody;
                // This resolves against UserSiteBody rather than the HqSiteBody used throughout
                // ArbitrateApi.
                string url = GetRequestIpUrl(ApiUrls.Url_Log, ApiUrls.UserSiteBody, out siteBody);
                return Common.HttpUtility.PostAsync(callback, url, paramBody, resultData, null, siteBody);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        #endregion

        /// <summary>
        /// 根据品种ID获取讨论等内容
        /// </summary>
        /// <param name="action"></param>
        /// <param name="contractId"></param>
        /// <param name="userToken"></param>
        /// <param name="minTopicId">讨论ID</param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static bool GetDisscussByContractId(Action<ContractDiscussionModel> action,string contractId,string userToken,int minTopicId = 0, int pageSize = 20)
        {
            try
            {
                // Keys are sent with the casing shown, contractID and minTopicID. When the caller
                // omits them, minTopicId 0 and pageSize 20 are sent.
                JsonString json = new JsonString();
                json.Set("contractID", contractId);
                json.Set("userToken", userToken);
                json.Set("minTopicID", minTopicId);
                json.Set("pageSize", pageSize);
                var callback = new AsyncCallback(OnDataBackBase<ContractDiscussionModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.PostAsyncOther(callback, ApiUrls.GetDisscussByContractId,json.ToString(), resultData,15000,"",true);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 点赞
        /// </summary>
        /// <param name="action"></param>
        /// <param name="topicId"></param>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public static bool UpdateLikedByTopicId(Action<WebResposeBaseModel> action, int topicId,string userToken)
        {
            try
            {
                // Posts topicID and userToken as JSON to ApiUrls.UpdateLieked and hands the
                // WebResposeBaseModel response to action.
                JsonString json = new JsonString();
                json.Set("topicID", topicId);
                json.Set("userToken", userToken);
                var callback = new AsyncCallback(OnDataBackBase<WebResposeBaseModel>);
                AsyncResultData resultData = new AsyncResultData();
                resultData.Tag = action;
                return Common.HttpUtility.PostAsyncOther(callback, ApiUrls.UpdateLieked,json.ToString(), resultData,15000,"",true);
            }
            catch (Exception ex)
            {
                Logger.WriteLineInfo(ex.ToString());
                return false;
            }
        }
    }
}
