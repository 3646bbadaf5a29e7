/*
 * Holds one API call's parsed JSON body together with its HttpApiType. The parse methods receive
 * it as IHttpResultInfo and read JsonResponse from it.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.DataManager.Common
{
    public class HttpResultInfo : IHttpResultInfo
    {
        private JsonString _jsonResponse;
        private HttpApiType _apiType;

        #region properties

        public JsonString JsonResponse
        {
            get { return _jsonResponse; }
            set { _jsonResponse = value; }
        }
        /// <summary>
        /// 数据访问AIP类型
        /// </summary>
        public HttpApiType ApiType
        {
            get { return _apiType; }
            set { _apiType = value; }
        }
        #endregion
    }
}
