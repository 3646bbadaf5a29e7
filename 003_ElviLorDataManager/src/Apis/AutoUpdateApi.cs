/*
 * Client self-update support that asks the server for update information, keeps the download state
 * in a JSON file under the user data root, and reports update results. Each call catches its own
 * exceptions and logs them. GetUpdateInfo returns null on failure and leaves the reason in the
 * static Error. The config calls fail quietly, returning null or doing nothing. SendUpdateLog
 * hands the result code to UsersApi.
 */
using System;
using System.IO;
using ElviLor.Core;
using ElviLor.DataManager.Common;
using ElviLor.DataManager.Models;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using Newtonsoft.Json;

namespace ElviLor.DataManager.Apis
{
    /// <summary>
    /// 客户端升级：查询更新信息、记录下载信息、上报升级日志
    /// </summary>
    public class AutoUpdateApi : ApiBase
    {
        /// <summary>
        /// Kept directly under ServiceManager.UserDataRootPath, not in the Update download folder.
        /// </summary>
        private const string UpdateConfigFileName = "UpdateConfig.json";

        /// <summary>
        /// 更新包下载目录
        /// </summary>
        public static string DownloadDirectory
        {
            get { return Path.Combine(ServiceManager.UserDataRootPath, "Update"); }
        }

        /// <summary>
        /// 最近一次失败的原因
        /// </summary>
        public static string Error { get; private set; }

        private static string UpdateConfigFilePath
        {
            get { return Path.Combine(ServiceManager.UserDataRootPath, UpdateConfigFileName); }
        }

        /// <summary>
        /// 同步查询更新信息；失败返回null，原因见Error
        /// </summary>
        public static UpdateInfo GetUpdateInfo()
        {
            try
            {
                string site;
                // Returns the URL to call and fills site, which is passed on with the GET request.
                string url = GetRequestIpUrl(ApiUrls.GetPcUpdateInfoUrl, ApiUrls.UserSiteBody, out site);
                // The reply is encrypted with dkey, like the update-log reply of the same site.
                var content = HttpUtility.HttpGet(url, site);
                // The reply is decoded with dkey before it is parsed as JSON; a decoding or
                // parsing failure lands in the catch below.
                var info = UpdateInfo.Parse(new JsonString(HttpUtility.DecodeParam(content, dkey)));
                // A reply that arrives but carries a nonzero error number counts as failure. For
                // example, Error_No 3 with some Error_Info gives an Error text ending in that info
                // and "(3)".
                if (info.Error_No != 0)
                {
                    Error = string.Format("获取更新信息失败:{0}({1})", info.Error_Info, info.Error_No);
                    return null;
                }
                // Cleared on success, so a caller checking Error after a non-null result never
                // sees an older failure. Error is static, though, so concurrent calls overwrite
                // each other's reason.
                Error = null;
                return info;
            }
            catch (Exception ex)
            {
                Error = "获取更新信息失败:" + ex.Message;
                Logger.WriteLineError("GetUpdateInfo:" + ex);
                return null;
            }
        }

        /// <summary>
        /// 读取上次记录的下载信息；没有时返回null
        /// </summary>
        public static UpdateConfig GetUpdateConfig()
        {
            try
            {
                // A missing file means nothing has been saved yet and is not logged.
                if (!File.Exists(UpdateConfigFilePath))
                    return null;
                // A file that cannot be read or parsed is logged and also gives null, so callers
                // cannot tell it apart from no file.
                return JsonConvert.DeserializeObject<UpdateConfig>(File.ReadAllText(UpdateConfigFilePath));
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("GetUpdateConfig:" + ex);
                return null;
            }
        }

        /// <summary>
        /// 保存下载信息
        /// </summary>
        public static void SaveUpdateConfig(UpdateConfig config)
        {
            try
            {
                // Created first because the config file sits directly in that root, which may not
                // exist yet on a fresh install.
                Directory.CreateDirectory(ServiceManager.UserDataRootPath);
                File.WriteAllText(UpdateConfigFilePath, JsonConvert.SerializeObject(config, Formatting.Indented));
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller gets no sign that the config was not saved.
                Logger.WriteLineError("SaveUpdateConfig:" + ex);
            }
        }

        /// <summary>
        /// 上报升级日志
        /// </summary>
        public static WebResposeBaseModel SendUpdateLog(string lastVersion, string updateUrl, int spendSeconds, UpdateLogType type)
        {
            try
            {
                // The enum is sent as its number, 0 for Success through 5 for FileNameError.
                return UsersApi.SendUpdateLog(lastVersion, updateUrl, spendSeconds, (int)type);
            }
            catch (Exception ex)
            {
                // On an exception the caller gets null instead of a response model.
                Logger.WriteLineError("SendUpdateLog:" + ex);
                return null;
            }
        }
    }
}
