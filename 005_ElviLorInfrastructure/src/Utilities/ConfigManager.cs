/*
 * Persists two JSON files through Newtonsoft.Json: the user's AppConfig and a BackupCentersModel
 * list, at paths taken from ServiceManager. Every public method goes through the private Load<T>
 * or Save, which catch and log exceptions. Callers therefore see a missing or unreadable file only
 * as null, and never learn of a failed write. UserDefinConfig is the shared in-memory copy; it
 * stays null until LoadSetting runs or a caller assigns it.
 */
using System;
using System.IO;
using ElviLor.Core;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.WebResposeModels;
using Newtonsoft.Json;

namespace ElviLor.Infrastructure.Utilities
{
    /// <summary>
    /// 本地配置：用户配置（app.json）与备用服务器列表
    /// </summary>
    public static class ConfigManager
    {
        /// <summary>
        /// 用户配置
        /// </summary>
        public static AppConfig UserDefinConfig { get; set; }

        /// <summary>
        /// 读取用户配置；没有用户配置时读安装目录下的默认配置
        /// </summary>
        public static void LoadSetting()
        {
            // Each fallback is taken when Load returns null: an absent file, a parse error, or
            // content that is the JSON literal null.
            UserDefinConfig = Load<AppConfig>(ServiceManager.AppConfigUserFilePath)
                              ?? Load<AppConfig>(ServiceManager.AppConfigDefaultFilePath)
                              ?? new AppConfig();
        }

        /// <summary>
        /// 保存用户配置
        /// </summary>
        public static void SaveSetting()
        {
            // A null config is written as a fresh AppConfig, but UserDefinConfig itself stays
            // null.
            Save(ServiceManager.AppConfigUserFilePath, UserDefinConfig ?? new AppConfig());
        }

        /// <summary>
        /// 保存备用服务器列表
        /// </summary>
        public static void SaveBackupCenters(BackupCentersModel model)
        {
            Save(ServiceManager.AppBackupCenterFilePath, model);
        }

        /// <summary>
        /// 读取备用服务器列表，没有时为 null
        /// </summary>
        public static BackupCentersModel LoadBackupCenters()
        {
            return Load<BackupCentersModel>(ServiceManager.AppBackupCenterFilePath);
        }

        private static T Load<T>(string path) where T : class
        {
            try
            {
                return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : null;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ConfigManager load {0} failed:{1}", path, ex.Message);
                return null;
            }
        }

        private static void Save(string path, object value)
        {
            try
            {
                // Creates the parent folder first so that writing into a folder that does not
                // exist yet succeeds.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented));
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ConfigManager save {0} failed:{1}", path, ex.Message);
            }
        }
    }
}
