/*
 * These tests write the real settings files at the paths ServiceManager gives. Each one first
 * reads the current content, or null when the file is absent, and puts it back in a finally block
 * through Restore. The first test round-trips a configuration and a one-entry backup-centre list
 * through ConfigManager. The second changes the skin and checks the event published on the shared
 * EventAggregator.Instance, the current skin and its theme header. It also checks the skin habit
 * record, both in memory and as saved in UserHabit.json.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using Newtonsoft.Json;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// Local settings: the configuration, the backup centres and the chosen skin.
    /// </summary>
    public class Infrastructure_ConfigJsonTests
    {
        [Fact]
        public void ConfigManagerSavesAndLoadsSettingsAndBackupCenters()
        {
            var settingFile = ServiceManager.AppConfigUserFilePath;
            var centersFile = ServiceManager.AppBackupCenterFilePath;
            // Null stands for "there was no file", which Restore turns back into a delete, so a
            // run on a fresh machine leaves no file behind.
            var oldSetting = File.Exists(settingFile) ? File.ReadAllText(settingFile) : null;
            var oldCenters = File.Exists(centersFile) ? File.ReadAllText(centersFile) : null;
            try
            {
                ConfigManager.UserDefinConfig = new AppConfig { IsKLineGuideShow = true };
                ConfigManager.SaveSetting();
                // Clearing the static before LoadSetting makes the next assertion depend on what
                // was read from disk rather than on the object assigned above.
                ConfigManager.UserDefinConfig = null;
                ConfigManager.LoadSetting();
                Assert.True(ConfigManager.UserDefinConfig.IsKLineGuideShow);

                var centers = new BackupCentersModel();
                centers.Data.Add(new BackupUrls { Name = "备用1", BackupUrl = "http://127.0.0.1:8080/", IsCheck = true });
                ConfigManager.SaveBackupCenters(centers);
                var loaded = ConfigManager.LoadBackupCenters();
                Assert.Single(loaded.Data);
                Assert.Equal("http://127.0.0.1:8080/", loaded.Data[0].BackupUrl);
                Assert.True(loaded.Data[0].IsCheck);
            }
            finally
            {
                Restore(settingFile, oldSetting);
                Restore(centersFile, oldCenters);
            }
        }

        [Fact]
        public void ChangedSkinIsPublishedAndSavedAsTheThemeLoaderReadsIt()
        {
            var habitFile = Path.Combine(ServiceManager.UserDataRootPath, "UserHabit.json");
            var oldHabits = File.Exists(habitFile) ? File.ReadAllText(habitFile) : null;
            var published = new List<int>();
            System.Action<int> onSkin = published.Add;
            // The handler is kept in a variable so that finally can unsubscribe that same
            // delegate; the aggregator is a shared singleton and would otherwise keep adding to
            // this test's list.
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(onSkin);
            try
            {
                ClientConfig.ChangeThemeSkin(SkinEnum.WhiteSkin);

                Assert.Equal(new[] { (int)SkinEnum.WhiteSkin }, published);
                Assert.Equal((int)SkinEnum.WhiteSkin, ClientConfig.CurrThemeSkin);
                Assert.Equal("White", ClientConfig.GetThemeHeader(ClientConfig.CurrThemeSkin));
                // ResourcesHelper.LoadThemes reads the saved skin back this way at the next start.
                var habit = UserHabitMap.GetHabitByType(UserHabitType.SkinInfo);
                Assert.Equal((int)SkinEnum.WhiteSkin, new JsonString(habit.HabitInfo).TryGetValue<int>("skin"));
                var saved = JsonHelper.Deserialize<List<UserHabit>>(File.ReadAllText(habitFile)).Single(h => h.HabitType == UserHabitType.SkinInfo);
                Assert.Equal(habit.HabitInfo, saved.HabitInfo);
            }
            finally
            {
                EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Unsubscribe(onSkin);
                // The skin is switched back after unsubscribing, so this publish does not reach
                // the list. It comes before Restore because changing the skin saves the habit file
                // (read back above), and a later save would overwrite the restored content.
                ClientConfig.ChangeThemeSkin(SkinEnum.BlackSkin);
                Restore(habitFile, oldHabits);
            }
        }

        /// <summary>
        /// Writes the earlier text back, or deletes the file when there was none before the test.
        /// </summary>
        private static void Restore(string path, string content)
        {
            if (content == null)
            {
                File.Delete(path);
            }
            else
            {
                File.WriteAllText(path, content);
            }
        }
    }
}
