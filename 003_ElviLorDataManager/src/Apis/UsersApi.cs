/*
 * Client-side wrappers for the user-account, message-center, early-warning, watchlist, feedback
 * and network-timing HTTP calls. Most methods follow one path: they put named fields into a
 * JsonString, encode the JSON with HttpUtility.EncodeParam and dkey, place the result under
 * ParamStr in a form dictionary, get the address and site from GetRequestIpUrl, and start an
 * asynchronous GET or POST. The callback for that request receives an AsyncResultData whose Tag
 * holds the caller's action. These methods return only whether the request was started, and the
 * parsed model reaches the caller later through the action. A few methods instead block and return
 * a parsed model or a millisecond timing directly. The encoding key dkey, the field name ParamStr
 * and DefualtTimeOut are static members resolved through ApiBase, because this class declares none
 * of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.LocalConfig;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Utilities;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Models.Parameter;
using ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn;
using ElviLor.Infrastructure.Models.WebResposeModels.MsgCenter;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;


namespace ElviLor.DataManager.Apis
{
    /// <summary>
    /// Holds no fields of its own, and every method is static and builds a fresh request. Where a
    /// call needs a userToken, the caller must supply one it already holds, such as one taken from
    /// a login response.
    /// </summary>
    public class UsersApi : ApiBase
    {
        /// <summary>
        /// 获取用户注册页面模型
        /// </summary>
        /// <param name="action">回调方法</param>
        /// <returns></returns>
        public static bool QryUserRegisterPage(Action<UserRegisterPageModel> action)
        {
            // Any exception thrown while building or starting the request is logged and becomes a
            // false return. In that case this method never hands the action to HttpUtility, so the
            // action is not called from here.
            try
            {
                // The generic argument chooses the model the callback builds. Every method in this
                // class keeps it equal to the model type of the action placed in Tag, here
                // UserRegisterPageModel.
                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<UserRegisterPageModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                string site;
                // GetRequestIpUrl turns the ApiUrls constant and ApiUrls.UserSiteBody into the
                // address to call. It also sets the out value site, which is handed to HttpUtility
                // together with the request.
                string url = GetRequestIpUrl(ApiUrls.Url_UserQryReaPage, ApiUrls.UserSiteBody, out site);
                // This call is a plain GET with no body, so the URL and site are the only inputs
                // the server sees.
                return HttpUtility.GetAsync(asyncFun, url, DefualtTimeOut, reasult, site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取关于我们信息
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool AboutUs(string userToken, Action<AboutUs> action)
        {
            try
            {
                // The token is the only field sent. A null token is still passed to JsonString
                // unchanged.
                JsonString p = new JsonString();
                p.Set("userToken", userToken);
                // The server receives only this encoded form of the JSON, under the single form
                // key ParamStr. The plain JSON text is not posted.
                var proContent = HttpUtility.EncodeParam(p.ToString(), dkey);

                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, proContent);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<AboutUs>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_AboutUs, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, DefualtTimeOut, site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取备份
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetBackupCenters(Action<BackupCentersModel> action)
        {
            try
            {
                // Unlike the other calls, this one uses OnDataBackBase rather than the
                // WithEncryption callback. It also calls Url_BackupCenters directly with a null
                // site and does not go through GetRequestIpUrl.
                var asyncFun = new AsyncCallback(OnDataBackBase<BackupCentersModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                return HttpUtility.GetAsync(asyncFun, ApiUrls.Url_BackupCenters, DefualtTimeOut, reasult, null);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取用户常用登录地址
        /// </summary>
        /// <param name="action">回调方法</param>
        /// <returns></returns>
        public static bool GetUsualAddress(Action<UserAddressInfoModel> action)
        {
            try
            {
                // Builds the same bodiless GET as the registration-page query, so no token or
                // other field is sent.
                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<UserAddressInfoModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_GetAddrInfo, ApiUrls.UserSiteBody, out site);
                return HttpUtility.GetAsync(asyncFun, url, DefualtTimeOut, reasult, site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="userToken">用户标识Token</param>
        /// <param name="action">回调方法</param>
        /// <returns></returns>
        public static bool GetUserInfo(string userToken, Action<UserInfoModel> action)
        {
            try
            {
                // The request is built from the token alone. The response is decoded and parsed as
                // UserInfoModel before the action is called.
                var dic = new JsonString();
                dic.Set("userToken", userToken);

                string pro = HttpUtility.EncodeParam(dic.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<UserInfoModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_UserInfo, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, DefualtTimeOut, site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 设置用户头像
        /// </summary>
        /// <param name="userToken">用户标识Token</param>
        /// <param name="headFile">头像二进制转为Base64字符串的值</param>
        /// <param name="extensionName">头像文件扩展名，如：.jpg</param>
        /// <param name="action">回调方法</param>
        /// <returns></returns>
        public static bool SetUserHeadPic(Action<TupleDataModel> action, string userToken, string headFile, string extensionName)
        {
            try
            {
                // The upload carries two parts: this encoded JSON with the token and a generated
                // file name, and the raw headFile string.
                var dic = new JsonString();
                dic.Set("userToken", userToken);
                // A new Guid is drawn on every call, and the extension is appended exactly as
                // given, including its dot. For example, ".jpg" produces a name such as "<new
                // guid>.jpg", so repeated uploads never reuse a name.
                dic.Set("fileName", Guid.NewGuid() + extensionName);
                string pro = HttpUtility.EncodeParam(dic.ToString(), dkey);

                // The body is joined by hand instead of through a dictionary. The encoded JSON
                // goes under param and the Base64 image text under headFile, both inserted as they
                // are, and the result is posted as one string through PostAsyncOther.
                string param = string.Format("param={0}&headFile={1}", pro, headFile);

                // TupleAsyncResultData adds DataEnum beside Tag. This request is marked SetHead
                // and paired with OnTupleDataBackWithEncryption instead of the usual callback.
                var reasult = new TupleAsyncResultData();
                reasult.Tag = action;
                reasult.DataEnum = TupleDataModelEnum.SetHead;

                var asyncFun = new AsyncCallback(OnTupleDataBackWithEncryption<TupleDataModel>);

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_SetUserHead, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsyncOther(asyncFun, url, param, reasult, DefualtTimeOut, site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 用户注册
        /// </summary>
        /// <param name="mobile">手机号码</param>
        /// <param name="verifyCode">验证码</param>
        /// <param name="password">密码</param>
        /// <param name="action">回调方法</param>
        /// <param name="invitationCode">邀请码</param>
        /// <returns></returns>
        public static bool UserRegister(string mobile, string verifyCode, string password, Action<WebResposeBaseModel> action, string invitationCode = "")
        {
            try
            {
                // All four keys are always written. When no invitation code is given,
                // invitationCode is sent with its default empty-string value rather than left out.
                JsonString j = new JsonString();
                j.Set("mobile", mobile);
                j.Set("verifyCode", verifyCode);
                j.Set("password", password);
                j.Set("invitationCode", invitationCode);

                var prCnt = HttpUtility.EncodeParam(j.ToString(), dkey);

                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, prCnt);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_UserRegister, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, DefualtTimeOut, site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 检查某些指标是否有使用权限
        /// </summary>
        /// <param name="userToken">用户标识Token</param>
        /// <param name="list">指标 Id 列表</param>
        /// <param name="action">回调方法</param>
        /// <returns></returns>
        public static bool CheckIndicatorPermission(string userToken, List<int> list, Action<IndicatorPermissionModel> action)
        {
            try
            {
                JsonString p = new JsonString();
                p.Set("userToken", userToken);
                // The List<int> is handed to JsonString as the list object itself. An empty list
                // is still sent, and a null list is passed through unchanged.
                p.Set("indicatorIdList", list);

                var prCnt = HttpUtility.EncodeParam(p.ToString(), dkey);

                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, prCnt);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<IndicatorPermissionModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_CheckIndictorsPermissons, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, DefualtTimeOut, site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// Calls Url_CheckVrifyCode directly with a fixed 15000 ms timeout and an empty site,
        /// without GetRequestIpUrl. verifyCodeType is sent as the enum's integer, so a member whose
        /// value is 2 is written as the number 2, while GetVerifyCode sends the same value as the
        /// string "2".
        /// </summary>
        public static bool CheckVerifyCode(VerifyCodeType codeType, string token, string code, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString j = new JsonString();
                j.Set("verifyCodeToken", token);
                j.Set("verifyCodeType", (int)codeType);
                j.Set("verifyCode", code);

                var prCnt = HttpUtility.EncodeParam(j.ToString(), dkey);

                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, prCnt);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string url = ApiUrls.Url_CheckVrifyCode;
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, 15000, "");
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="mobile">手机号</param>
        /// <param name="password">密码</param>
        /// <param name="action">回调方法</param>
        /// <returns></returns>
        public static bool UserLogin(string mobile, string password, Action<UserLoginModel> action, out string errorInfo)
        {
            // Assigned before the try so the out parameter has a value on every path. On success
            // it stays empty, and the catch blocks overwrite it with a message.
            errorInfo = string.Empty;
            try
            {
                JsonString j = new JsonString();
                j.Set("mobile", mobile);
                j.Set("password", password);

                var prCnt = HttpUtility.EncodeParam(j.ToString(), dkey);

                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, prCnt);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<UserLoginModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_UserLogin, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, DefualtTimeOut, site);
            }
            catch (WebException webExcp)
            {
                // Only exceptions thrown before PostAsync returns arrive here. A DNS failure
                // (WebExceptionStatus.NameResolutionFailure) gets its own message, and every other
                // WebException status gets the general network message.
                if (webExcp.Status == WebExceptionStatus.NameResolutionFailure)
                {
                    errorInfo = "未能解析远程名,请检查您的网络或DNS配置";
                }
                else
                {
                    errorInfo = "网络异常,请检查您的网络设置";
                }
                // The message and the full exception are both logged, and false tells the caller
                // that no login request is pending.
                Logger.WriteLineError(
                   "UserLogin Http Request {0},{1}", errorInfo, webExcp.ToString());
                return false;
            }
            catch (Exception excp)
            {
                // Any non-network exception, for example one raised while encoding, gets the
                // third, local-error message.
                errorInfo = "客户端本地登录异常，请联系客服人员";
                Logger.WriteLineError(
                    "UserLogin Http Request {0},{1}", errorInfo, excp.ToString());
                return false;
            }
        }


        /// <summary>
        /// 忘记密码重置密码
        /// </summary>
        /// <param name="verifytoken">校验token</param>
        /// <param name="mobile">电话号码</param>
        /// <param name="password">密码</param>
        /// <param name="action">回调方法</param>
        /// <returns></returns>
        public static bool FogotSetPassword(string verifytoken, string mobile, string password, Action<WebResposeBaseModel> action)
        {
            try
            {
                // Like CheckVerifyCode, this uses the ApiUrls address directly with a 15000 ms
                // timeout and an empty site.
                string url = ApiUrls.Url_ResetPassword;
                // A null mobile becomes "", so the JSON always carries a string for mobile. The
                // token and password are passed through unchanged.
                mobile = mobile ?? "";
                JsonString j = new JsonString();
                j.Set("verifyCodeToken", verifytoken);
                j.Set("mobile", mobile);
                j.Set("password", password);

                var prCnt = HttpUtility.EncodeParam(j.ToString(), dkey);

                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, prCnt);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, 15000, "");
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }

        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="verifyCodeType">验证码类型</param>
        /// <param name="mobile">手机</param>
        /// <param name="action">回调方法</param>
        /// <returns></returns>
        public static bool GetVerifyCode(VerifyCodeType verifyCodeType, string mobile, Action<WebResposeBaseModel> action)
        {
            try
            {
                JsonString j = new JsonString();
                j.Set("mobile", mobile);
                // The enum is cast to int and then turned into its decimal string. An enum value
                // of 3 therefore goes out as "3".
                j.Set("verifyCodeType", ((int)verifyCodeType).ToString());

                var prCnt = HttpUtility.EncodeParam(j.ToString(), dkey);

                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, prCnt);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_GetVerifyCode, ApiUrls.UserSiteBody, out site);
                // Only site is given by name, so the timeout is whatever default PostAsync
                // declares rather than DefualtTimeOut.
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }

        }

        /// <summary>
        /// 获取仿真账号
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool LiveLogin(string userToken, Action<LiveLoginModel> action, string accountId = null, int brokerType = -1)
        {
            try
            {
                // Only userToken is always sent. The two optional arguments are added only when
                // they differ from their defaults.
                JsonString j = new JsonString();
                j.Set("userToken", userToken);
                // A null accountId leaves the accountID key out entirely. For example,
                // LiveLogin(t, a) sends just userToken, while LiveLogin(t, a, "x", 3) also sends
                // accountID "x" and brokerType 3.
                if (accountId != null)
                {
                    j.Set("accountID", accountId);
                }
                // -1 serves as "not given", so a real brokerType of -1 cannot be sent through this
                // method.
                if (brokerType != -1)
                {
                    j.Set("brokerType", brokerType);
                }
                string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);
                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<LiveLoginModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_LiveLogin, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 设置用户市场预警提醒
        /// </summary>
        /// <param name="token"></param>
        /// <param name="contractId"></param>
        /// <param name="userSetting"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool SetUserMarketEarlyWarn(string token, int contractId, List<SetUserEarlyWarnParams> userSetting, Action<WebResposeBaseModel> action)
        {
            try
            {
                // The settings list is handed to JsonString as an object next to the integer
                // contractID, and the reply is read only as a WebResposeBaseModel.
                JsonString j = new JsonString();
                j.Set("userToken", token);
                j.Set("contractID", contractId);
                j.Set("userSettings", userSetting);
                string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);
                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_SetMarketEarlyWarn, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 根据合约编号获取市场预警提醒信息
        /// </summary>
        /// <param name="token"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetUserMarketEarlyWarn(string token, int contractId, Action<GetEarlyWarnModel> action)
        {
            try
            {
                // Fetches the warnings for one contract, sending the same token and contractID
                // pair used by the delete call.
                JsonString j = new JsonString();
                j.Set("userToken", token);
                j.Set("contractID", contractId);
                string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);
                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<GetEarlyWarnModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_GetMarketEarlyWarn, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 根据合约编号删除市场预警提醒信息
        /// </summary>
        /// <param name="token"></param>
        /// <param name="contractId"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool DeleteUserMarketEarlyWarn(string token, int contractId, Action<WebResposeBaseModel> action)
        {
            try
            {
                // Deleting is keyed by contract only, so the server receives no per-setting
                // selection from this call.
                JsonString j = new JsonString();
                j.Set("userToken", token);
                j.Set("contractID", contractId);
                string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);
                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_DeleteMarketEarlyWarn, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取用户所有市场预警提醒
        /// </summary>
        /// <param name="token"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetUserAllMarketEarlyWarn(string token, Action<GetAllEarlyWranModel> action)
        {
            try
            {
                // Sends only the token, and the response is parsed into GetAllEarlyWranModel.
                JsonString j = new JsonString();
                j.Set("userToken", token);
                string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);
                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<GetAllEarlyWranModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_GetAllMarketEarlyWarn, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取用户消息列表
        /// </summary>
        /// <param name="userToken">用户Token</param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetMsgSetList(string userToken, Action<MsgSetListModel> action)
        {
            try
            {
                // Each message-center call, this one included, sends the client version from
                // ApiUrls.GetVersion together with the token.
                string version = ApiUrls.GetVersion();
                var j = new JsonString();
                j.Set("version", version);
                j.Set("userToken", userToken);

                var proContent = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, proContent);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<MsgSetListModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_SetMsgList, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 设置消息推送开关
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="setList">按消息类别（FromUserID来区分）的推送开关设置列表</param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool SetMsgSwitch(string userToken, List<MsgSet> setList, Action<WebResposeBaseModel> action)
        {
            try
            {
                // The version is read again on every call rather than being stored in this class.
                string version = ApiUrls.GetVersion();
                var j = new JsonString();
                j.Set("version", version);
                j.Set("userToken", userToken);
                // Builds a map keyed by FromUserId as a string and valued by IsOn, so two entries
                // with FromUserId 5 (on) and 8 (off) become "5": true and "8": false. A duplicate
                // FromUserId throws ArgumentException, and a null list throws
                // ArgumentNullException. Either one is caught below, logged and returned as false
                // before any request starts.
                var dic = setList.ToDictionary(set => set.FromUserId.ToString(), set => set.IsOn);
                j.Set("settings", dic);
                var proContent = HttpUtility.EncodeParam(j.ToString(), dkey);

                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, proContent);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_SetMsgSwitch, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取消息类别列表
        /// </summary>
        /// <param name="userToken">用户Token</param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetMsgCategoryList(string userToken, Action<MsgCategoryListModel> action)
        {
            try
            {
                // Requests the category list with the same version and token fields as the other
                // message-center calls.
                string version = ApiUrls.GetVersion();
                var j = new JsonString();
                j.Set("version", version);
                j.Set("userToken", userToken);

                var proContent = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, proContent);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<MsgCategoryListModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_GetMsgList, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 发送升级日志
        /// </summary>
        /// <returns></returns>
        public static WebResposeBaseModel SendUpdateLog(string version, string url, int time, int result)
        {
            // Runs synchronously with no try, so an exception from PostData or DecodeParam reaches
            // the caller. The JSON body is posted as plain text without EncodeParam, but the reply
            // is still decoded with dkey.
            var dic = new JsonString();
            dic.Set("toVersion", version);
            dic.Set("updateUrl", url);
            dic.Set("spendTime", time);
            dic.Set("result", result);

            string site;
            string url2 = GetRequestIpUrl(ApiUrls.PostLogUrl, ApiUrls.UserSiteBody, out site);
            var content = HttpUtility.PostData(url2, dic.ToString(), isSyncPost: true, site1: site);

            var strJson = HttpUtility.DecodeParam(content, dkey);
            // The result is null when no parser has been registered with ParseManager for
            // WebResposeBaseModel.
            return ParseManager<WebResposeBaseModel, string>.Parser?.Invoke(strJson);
        }

        /// <summary>
        ///  根据FromUserId请求消息列表
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="fromUserId"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public static bool GetMsgListByCategoryId(string userToken, int fromUserId, int pageSize, int page, Action<MsgListByCategoryIdModel> action)
        {
            try
            {
                // page and pageSize are sent exactly as given, with no range check, so zero or
                // negative values reach the server unchanged.
                string version = ApiUrls.GetVersion();
                var j = new JsonString();
                j.Set("version", version);
                j.Set("userToken", userToken);
                j.Set("fromUserID", fromUserId);
                j.Set("pageSize", pageSize);
                j.Set("page", page);

                var proContent = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, proContent);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<MsgListByCategoryIdModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_GetMsgByCategoryId, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新用户未读消息数量
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="fromUserId"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool RefreshMsgUnReadCount(string userToken, int fromUserId, Action<WebResposeBaseModel> action)
        {
            try
            {
                // Identifies the category to refresh only by fromUserID. The reply carries no
                // count, only a WebResposeBaseModel.
                string version = ApiUrls.GetVersion();
                var j = new JsonString();
                j.Set("version", version);
                j.Set("userToken", userToken);
                j.Set("fromUserID", fromUserId);

                var proContent = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, proContent);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_RefreshUnReadCountMsg, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 用户点击发送按纽，发起反馈请求
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static WebResposeBaseModel SendFeedBack(UserFeedBackParameter parameter)
        {
            // Has no try, so a null parameter or a failure while encoding or posting throws to the
            // caller instead of returning false.
            var j = new JsonString();
            j.Set("userToken", parameter.Token);                        // 用户Token
            j.Set("content", parameter.Content);                        // 反馈内容
            j.Set("contractInfo", parameter.ContractInfo);              // 合约备注信息
            j.Set("printScreenFileName", parameter.PrintScreenFileName);// 截屏文件名称
            j.Set("logDataFileName", parameter.LogDataFileName);        // 反馈日志文件名称

            var prCnt = HttpUtility.EncodeParam(j.ToString(), dkey);
            // Only the JSON part is encoded with dkey. The screenshot and log payloads are placed
            // in the body exactly as the parameter holds them.
            var paramDic = new Dictionary<string, string>
            {
                {ParamStr, prCnt},                              // 反馈请求参数
                {"printScreen", parameter.PrintScreen},         // 截屏图片文件流
                {"logData", parameter.LogData},                 // 反馈日志文件流
            };
            string site;
            string url = GetRequestIpUrl(ApiUrls.UserFeedBackUrl, ApiUrls.UserSiteBody, out site);
            var loopValue = new System.Text.StringBuilder();
            // num separates the first pair from the rest. With three keys A, B and C the loop
            // yields "A=a&B=b&C=c", with no leading or trailing ampersand.
            int num = 0;
            foreach (string str in paramDic.Keys)
            {
                if (num > 0)
                    loopValue.AppendFormat("&{0}={1}", str, paramDic[str]);
                else
                    loopValue.AppendFormat("{0}={1}", str, paramDic[str]);
                ++num;
            }
            string param = loopValue.ToString();
            // This call is synchronous and blocks for up to 100000 ms, which is longer than any
            // other call here because it uploads the screenshot and log streams.
            var content = HttpUtility.PostData(url, param, 100000, site1: site, isSyncPost: true);
            // The reply is decoded with the same dkey used for the request.
            var decodeParam = HttpUtility.DecodeParam(content, dkey);
            // Returns null instead of throwing when no parser for WebResposeBaseModel is
            // registered.
            return ParseManager<WebResposeBaseModel, string>.Parser == null ? (WebResposeBaseModel)null : ParseManager<WebResposeBaseModel, string>.Parser(decodeParam);
        }


        public static int CheckNetResponseTime()
        {
            // Runs synchronously without a try, and returns whatever HttpUtility.GetResponseTime
            // reports for the resolved check URL.
            string URL = ApiUrls.UserCheckNetUrl;
            string site;
            string urlNew = GetRequestIpUrl(URL, ApiUrls.UserSiteBody, out site);
            return HttpUtility.GetResponseTime(urlNew, site);
        }

        /// <summary>
        /// 设置股票排序
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="groupId"></param>
        /// <param name="seqData"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool SetUserStockSeq(string userToken, int groupId, List<Tuple<int, int>> seqData, Action<WebResposeBaseModel> action)
        {
            // Has no try, so a null seqData or a failure while starting the post throws to the
            // caller.
            var j = new JsonString();
            j.Set("userToken", userToken);
            j.Set("groupID", groupId);

            // seqData is written by hand as a JSON fragment that starts with a comma and ends with
            // the closing brace of the whole object. Pairs (10,1) and (20,2) give
            // ,"seqData":[{"contractID":10,"sequence":1},{"contractID":20,"sequence":2}]}
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(512);
            stringBuilder.Append(",\"seqData\":[");
            foreach (var item in seqData)
            {
                string replace = string.Format("{{\"contractID\":{0},\"sequence\":{1}}},", item.Item1, item.Item2);
                stringBuilder.Append(replace);
            }
            // Each element adds a trailing comma, and this drops the last one. An empty list skips
            // the removal and yields ,"seqData":[]}
            if (seqData.Count > 0)
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            stringBuilder.Append("]}");


            string parameter = j.ToString();
            // The last character of the JsonString output is dropped before the fragment is
            // appended, which relies on that output ending in the object's closing brace. For
            // example, {"userToken":"t","groupID":7} becomes
            // {"userToken":"t","groupID":7,"seqData":[...]}
            string value = parameter.Remove(parameter.Length - 1, 1) + stringBuilder;
            var prCnt = HttpUtility.EncodeParam(value, dkey);

            var paramDic = new Dictionary<string, string>();
            paramDic.Add(ParamStr, prCnt);

            var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
            var reasult = new AsyncResultData();
            reasult.Tag = action;

            string site;
            string url = GetRequestIpUrl(ApiUrls.URL_SetUserStockSeq, ApiUrls.UserSiteBody, out site);
            return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
        }

        /// <summary>
        /// 发送用户操作事件
        /// </summary>
        /// <param name="lstPoint">操作统计集合</param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool SendUserActionEvent(IEnumerable<UserCountPoint> lstPoint, Action<WebResposeBaseModel> action)
        {
            try
            {
                // The whole collection is serialized with Newtonsoft.Json using indented,
                // camel-case property names, so a property named EventId would be written as
                // eventId. The text does not pass through EncodeParam or dkey.
                string jsonParam = Newtonsoft.Json.JsonConvert.SerializeObject(lstPoint, Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings()
                                                {
                                                    ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
                                                });

                // Uses OnDataBackBase without decryption. The body is sent through PostAsyncOther
                // with isEncodBase64 set instead of the ParamStr form.
                var asyncFun = new AsyncCallback(OnDataBackBase<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                string site;
                string url = GetRequestIpUrl(ApiUrls.URL_UserActionAdd, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsyncOther(asyncFun, url, jsonParam, reasult, site: site, isEncodBase64: true);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        public static HttpDnsResult GetIpListBySite(string site)
        {
            try
            {
                // site fills the format placeholder of ApiUrls.AliDnsAddress, and the result is
                // fetched with a blocking GET that has a 15000 ms timeout.
                string url = string.Format(ApiUrls.AliDnsAddress, site);
                var result = HttpUtility.HttpGet(url, "", 15000);
                // Without a registered parser the method falls through to null, so a null result
                // can mean a missing parser, a failed request, or a parser that itself returned
                // null.
                if (ParseManager<HttpDnsResult, string>.Parser != null)
                {
                    return ParseManager<HttpDnsResult, string>.Parser(result);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at info level rather than as errors and also end in null.
                Logger.WriteLineInfo(ex.ToString());
            }
            return null;
        }

        public static bool GetUserSelectionList(string userToken, string columns, Action<UserSelectionListModel> action)
        {
            try
            {
                // Sends the token and the caller's columns string unchanged to
                // Url_GetUserSelection.
                var j = new JsonString();
                j.Set("userToken", userToken);
                j.Set("columns", columns);

                string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<UserSelectionListModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_GetUserSelection, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        public static bool GetUserRecommendSelectionData(string userToken, string columns, Action<UserRecommendSelectionDataModel> action)
        {
            try
            {
                // Sends the same fields to the same Url_GetUserSelection address as
                // GetUserSelectionList. Only the model the callback builds differs.
                var j = new JsonString();
                j.Set("userToken", userToken);
                j.Set("columns", columns);
                string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<UserRecommendSelectionDataModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_GetUserSelection, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        public static bool IsUserStock(string userToken, int contractId, Action<WebZeroOrOneModel> action, int? exchange = null)
        {
            try
            {
                var j = new JsonString();
                j.Set("userToken", userToken);
                j.Set("contractID", contractId);
                // exchange is written only when a value is given. Without it the request carries
                // just userToken and contractID.
                if (exchange != null)
                {
                    j.Set("exchange", exchange.Value);
                }
                string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebZeroOrOneModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_IsUserStock, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        public static bool AddToSelection(string userToken, string ids, int groupId, Action<WebResposeBaseModel> action)
        {
            try
            {
                var j = new JsonString();
                j.Set("userToken", userToken);
                // ids goes out as one string under contractID, and groupID is turned into a string
                // as well, so the server receives both as text.
                j.Set("contractID", ids);
                j.Set("groupID", groupId.ToString());

                string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_AddToSelection, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        public static bool DeleteUserSelectionContract(string userToken, int contractId, Action<WebResposeBaseModel> action)
        {
            try
            {
                var j = new JsonString();
                j.Set("userToken", userToken);
                // Here the single contract id is also converted to a string, unlike IsUserStock,
                // which sends contractID as a number.
                j.Set("contractID", contractId.ToString());

                string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
                var paramDic = new Dictionary<string, string>();
                paramDic.Add(ParamStr, pro);

                var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<WebResposeBaseModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;

                string site;
                string url = GetRequestIpUrl(ApiUrls.Url_DeleteUserSelection, ApiUrls.UserSiteBody, out site);
                return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
                return false;
            }
        }

        public static bool GetUserSelectionGroup(string userToken, Action<UserSelectionGroupList> action)
        {
            // Has no try, so exceptions from encoding or from starting the post reach the caller.
            var j = new JsonString();
            j.Set("userToken", userToken);

            string pro = HttpUtility.EncodeParam(j.ToString(), dkey);
            var paramDic = new Dictionary<string, string>();
            paramDic.Add(ParamStr, pro);
            // A fixed packType value is added as a second form field, as a string, next to the
            // encoded ParamStr field.
            paramDic.Add("packType", (1002).ToString());

            var asyncFun = new AsyncCallback(OnDataBackBaseWithEncryption<UserSelectionGroupList>);
            var reasult = new AsyncResultData();
            reasult.Tag = action;

            string site;
            string url = GetRequestIpUrl(ApiUrls.Url_GetUserSelectionGroup, ApiUrls.UserSiteBody, out site);
            return HttpUtility.PostAsync(asyncFun, url, paramDic, reasult, site: site);
        }

        /// <summary>
        /// 获取代理服务器列表
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static bool GetProxyList(Action<ProxyDataModel> action)
        {
            try
            {
                // Calls Url_GetProxyList directly with an empty site and the unencrypted
                // OnDataBackBase callback.
                var asyncFun = new AsyncCallback(OnDataBackBase<ProxyDataModel>);
                var reasult = new AsyncResultData();
                reasult.Tag = action;
                var result = HttpUtility.GetAsync(asyncFun, ApiUrls.Url_GetProxyList, DefualtTimeOut, reasult, "");
                return result;
            }
            catch (Exception excp)
            {
                Logger.WriteLineError(excp.ToString());
            }
            return false;
        }

        /// <summary>
        /// Measures one request to UserCheckNetUrl through the given proxy and returns its duration
        /// in milliseconds, or a fixed fallback value.
        /// </summary>
        public static int GetProxyResponseTime(ProxyData proxyModel)
        {
            // A missing proxy returns 7000 without sending anything, which is a different value
            // from the 10000 used for failed requests.
            if (proxyModel == null)
            {
                Logger.WriteLineError("GetProxyResponseTime proxyModel is null");
                return 7000;
            }

            string URL = ApiUrls.UserCheckNetUrl;
            DateTime startTime = DateTime.Now; //定义请求开始时间
            // This stays the result whenever no successful timing is taken, whether because of a
            // non-200 status or an exception.
            int time = 10000;
            try
            {
                // Uses UserCheckNetUrl as it stands, without GetRequestIpUrl, and gives the
                // request a 3000 ms timeout.
                HttpWebRequest request = WebRequest.Create(URL) as HttpWebRequest;
                request.Timeout = 3000;
                // The proxy's host and port build the WebProxy, and its Name and Pwd become the
                // credentials sent to it.
                var proxy = new WebProxy(proxyModel.Host, proxyModel.Port);
                proxy.Credentials = new NetworkCredential(proxyModel.Name, proxyModel.Pwd);
                request.Proxy = proxy;
                // HttpWebRequest.GetResponse throws a WebException for error statuses, so those
                // cases end in the catch with 10000. The using block disposes the response on
                // every path.
                using (HttpWebResponse respond = (HttpWebResponse)request.GetResponse())
                {
                    if ((int)respond.StatusCode != 200)//只有请求服务器成功才能计算请求响应时间
                    {
                        return time;
                    }
                    DateTime endTime = DateTime.Now;//请求结束时间
                    // The elapsed time runs from just before the request is created until the
                    // response headers arrive, so it includes connecting through the proxy. A
                    // reply received after 250 ms returns 250.
                    time = (int)(endTime - startTime).TotalMilliseconds;//请求持续时间
                    return time;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a timeout or a refused proxy connection, is logged and
                // returns the 10000 fallback.
                Logger.WriteLineError(ex.ToString());
                return time;
            }
        }
    }
}
