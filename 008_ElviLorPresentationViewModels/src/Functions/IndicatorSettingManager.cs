/*
 * Keeps indicator settings across restarts. It reads default and user-defined JSON files into
 * static lists, merges them, and writes changed settings back. LoadSetting must run first: it
 * fills the default and user lists, then MergeUserDefine builds IndicatorMergedSettings, which
 * MainIndicator, OtherIndicator and the editing dialog read. Edits are queued as copies in
 * DirtyInidcatorSettings. SaveSetting then copies those edits into the matching merged entries and
 * writes to the user folder the ones that differ from their default. All state is static and
 * shared by every caller.
 */
namespace ElviLor.Presentation.ViewModels.Functions
{
    /// <summary>
    /// 在使用中发现，我写的配置逻辑有点难维护，晚上花1个小时，写一个简单的配置管理器，只是在项目重启后，目前的相关设置保存而已<br/>
    /// 主要考虑先解除对并行后的技术指标的阻碍
    /// </summary>
    using ElviLor.Core;
    using ElviLor.Infrastructure.Events;
    using ElviLor.Infrastructure.Events.CustomEvents;
    using ElviLor.Infrastructure.Models;
    using ElviLor.Infrastructure.Utilities;
    using ElviLor.Presentation.ViewModels.Common;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class IndicatorSettingManager
    {
        /// <summary>
        /// 缺省设置
        /// </summary>
        public static List<IndicatorSettingModel> IndicatorDefaultSettings
        {
            get;
            set;
        }

        /// <summary>
        /// 用户设置
        /// </summary>
        public static List<IndicatorSettingModel> IndicatorUserSettings
        {
            get;
            set;
        }

        /// <summary>
        /// 合并后配置
        /// </summary>
        public static List<IndicatorSettingModel> IndicatorMergedSettings
        {
            // Null until LoadSetting completes a merge, because the static constructor does not
            // create it; before that, MainIndicator and OtherIndicator return null.
            get;
            set;
        }

        /// <summary>
        /// 脏配置，有变化的配置
        /// </summary>
        public static List<IndicatorSettingModel> DirtyInidcatorSettings
        {
            // Entries are matched to merged and default settings by IndicatorType, not by Name.
            get;
            set;
        }

        /// <summary>
        /// Read by LoadSetting from the file at ServiceManager.IndicatorSupportedPath; it stays
        /// null while that file does not exist.
        /// </summary>
        public static SupportedIndicator SupportedIndicator
        {
            get;
            set;
        }

        public static List<IndicatorSettingModel> MainIndicator
        {
            get
            {
                if (IndicatorMergedSettings != null)
                {
                    // FindAll builds a new list on each get, but its items are the merged objects
                    // themselves, so in-place updates by UpdateMergeCache show through it.
                    return IndicatorMergedSettings.FindAll(x => x.IsForMain);
                }

                return null;
            }
        }

        public static List<IndicatorSettingModel> OtherIndicator
        {
            get
            {
                if (IndicatorMergedSettings != null)
                {
                    return IndicatorMergedSettings.FindAll(x => !x.IsForMain);
                }

                return null;
            }
        }

        static IndicatorSettingManager()
        {
            IndicatorDefaultSettings = new List<IndicatorSettingModel>();
            IndicatorUserSettings = new List<IndicatorSettingModel>();
            DirtyInidcatorSettings = new List<IndicatorSettingModel>();
        }

        private static IndicatorSettingModel ParseConfig(string jsonStr)
        {
            return JsonHelper.Deserialize<IndicatorSettingModel>(jsonStr);
        }

        /// <summary>
        /// Reads each file whole and appends every model that deserializes to non-null. Nothing is
        /// de-duplicated, so calling it twice for the same folder adds each default twice. An
        /// exception from opening or reading a file propagates to the caller.
        /// </summary>
        public static void AddDefautSetting(FileInfo[] fileInfo)
        {
            foreach (var fi in fileInfo)
            {
                using (var fs = File.OpenRead(fi.FullName))
                using (var sr = new StreamReader(fs))
                {
                    string jsonStr = sr.ReadToEnd();
                    var model = ParseConfig(jsonStr);
                    if (model != null)
                    {
                        IndicatorDefaultSettings.Add(model);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the supported-indicator file exists. The steps run in order: the
        /// supported list, the defaults from the Default subfolder of
        /// ServiceManager.IndicatorSetting, the user files, then the merge. Any exception is logged
        /// and ends loading, so lists already filled keep their entries and the merge is skipped.
        /// </summary>
        public static void LoadSetting()
        {
            if (File.Exists(ServiceManager.IndicatorSupportedPath))
            {
                try
                {
                    using (var fs = File.OpenRead(ServiceManager.IndicatorSupportedPath))
                    using (var sr = new StreamReader(fs))
                    {
                        string jsonStr = sr.ReadToEnd();
                        SupportedIndicator = JsonHelper.Deserialize<SupportedIndicator>(jsonStr);
                    }

                    string defaultSettingPath = Path.Combine(ServiceManager.IndicatorSetting, "Default");
                    if (Directory.Exists(defaultSettingPath))
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(defaultSettingPath);
                        var fileInfo = dirInfo.GetFiles();
                        AddDefautSetting(fileInfo);
                    }

                    if (Directory.Exists(ServiceManager.IndicatorUserDefinePath))
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(ServiceManager.IndicatorUserDefinePath);
                        var fileInfo = dirInfo.GetFiles();
                        foreach (var fi in fileInfo)
                        {
                            using (var fs = File.OpenRead(fi.FullName))
                            using (var sr = new StreamReader(fs))
                            {
                                string jsonStr = sr.ReadToEnd();
                                var model = ParseConfig(jsonStr);
                                if (model != null)
                                {
                                    IndicatorUserSettings.Add(model);
                                }
                            }
                        }
                    }

                    MergeUserDefine();
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("读取技术指标配置文件出错!" + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Builds the merged list from deep copies: every user setting first, then each default
        /// whose Name no user setting has. A user setting sharing a Name with a default but with a
        /// different parameter count is replaced by the default. For example, a user MA with 3
        /// parameters against a default with 2 is reset to the default's 2. Equal counts keep the
        /// user version, even when the values differ.
        /// </summary>
        private static void MergeUserDefine()
        {
            IndicatorMergedSettings = new List<IndicatorSettingModel>();
            foreach (var item in IndicatorUserSettings)
            {
                IndicatorSettingModel copy = item.DeepCopy();
                IndicatorMergedSettings.Add(copy);
            }
            IndicatorSettingModel loadCopy;
            foreach (var indicatorDefaultSetting in IndicatorDefaultSettings)
            {
                if (!IndicatorMergedSettings.Exists(x => x.Name == indicatorDefaultSetting.Name))
                {//如果用户配置还不存在
                    loadCopy = indicatorDefaultSetting.DeepCopy();
                    IndicatorMergedSettings.Add(loadCopy);
                }
                else
                {
                    var indicatorSettings = IndicatorMergedSettings.FirstOrDefault(x => x.Name == indicatorDefaultSetting.Name);
                    if (indicatorSettings == null || indicatorSettings.Parameters.Count == indicatorDefaultSetting.Parameters.Count)
                    {//如果用户配置已经存在,并且参数存在，则保持不变
                        continue;
                    }

                    var index = IndicatorMergedSettings.FindIndex(x => x.Name == indicatorDefaultSetting.Name);
                    IndicatorMergedSettings[index] = indicatorDefaultSetting.DeepCopy();
                }
            }

            UserCommon.SetMaMaxVaule();
        }

        /// <summary>
        /// 保存到用户配置文件夹中
        /// </summary>
        public static void SaveSetting()
        {
            // The user folder is created on first save so the File.Open below has a target
            // directory.
            if (!Directory.Exists(ServiceManager.IndicatorUserDefinePath))
            {
                Directory.CreateDirectory(ServiceManager.IndicatorUserDefinePath);
            }

            // Runs before the write loop, so merged entries take every queued edit, including
            // edits equal to their default that are not written.
            UpdateMergeCache();

            foreach (var indicatorSetting in DirtyInidcatorSettings)
            {
                // First throws InvalidOperationException if no default has this IndicatorType.
                // Only settings that differ from their default by IndicatorSettingModel.Equals are
                // written.
                if (!IndicatorDefaultSettings.First(x => x.IndicatorType == indicatorSetting.IndicatorType).Equals(indicatorSetting))
                {
                    indicatorSetting.IsUserDefine = true;
                    var json = JsonHelper.ObjectToJSON(indicatorSetting);
                    // The file name comes from Name, and FileMode.Create truncates an existing
                    // file, so a later save of the same setting replaces the earlier one.
                    using (var fs = File.Open(Path.Combine(ServiceManager.IndicatorUserDefinePath, indicatorSetting.Name + ".json"), FileMode.Create))
                    using (var sw = new StreamWriter(fs))
                    {
                        sw.Write(json);
                    }
                }
            }

            UserCommon.SetMaMaxVaule();
        }

        /// <summary>
        /// 更新IndicatorMergedSettings中改变过的数据
        /// </summary>
        private static void UpdateMergeCache()
        {
            IndicatorSettingModel dirty;
            foreach (var indicatorSetting in DirtyInidcatorSettings)
            {
                // Each queued copy is matched to its merged entry by IndicatorType, and that
                // entry's fields are overwritten in place. Code holding the merged object
                // therefore sees the change without re-reading the list. First throws if no merged
                // entry has the type.
                dirty = IndicatorMergedSettings.First(x => x.IndicatorType == indicatorSetting.IndicatorType);
                if (!dirty.Equals(indicatorSetting))
                {
                    dirty.Name = indicatorSetting.Name;
                    dirty.Title = indicatorSetting.Title;
                    dirty.Description = indicatorSetting.Description;
                    dirty.IsForMain = indicatorSetting.IsForMain;
                    dirty.IsUserDefine = indicatorSetting.IsUserDefine;
                    // The lists are cleared and refilled rather than replaced, so the merged entry
                    // keeps the same list instances. Parameters get new IndicatorParameter
                    // objects, while ColorHex and Place items are added as they are.
                    dirty.Parameters.Clear();
                    dirty.Place.Clear();
                    dirty.ColorHex.Clear();
                    foreach (var p in indicatorSetting.Parameters)
                    {
                        ElviLor.Infrastructure.Models.Parameter.IndicatorParameter para = new ElviLor.Infrastructure.Models.Parameter.IndicatorParameter();
                        para.Name = p.Name;
                        para.Value = p.Value;
                        para.Maxmum = p.Maxmum;
                        para.Minimum = p.Minimum;
                        dirty.Parameters.Add(para);
                    }

                    foreach (var p in indicatorSetting.ColorHex)
                    {
                        dirty.ColorHex.Add(p);
                    }

                    foreach (var p in indicatorSetting.Place)
                    {
                        dirty.Place.Add(p);
                    }

                    dirty.IndicatorType = indicatorSetting.IndicatorType;
                }
            }
        }
    }
}
