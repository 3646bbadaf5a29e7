using System.IO;
using System.Linq;
using System.Reflection;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Presentation.ViewModels.Functions;
using ElviLor.Presentation.ViewModels.IndicatorSetting;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J11: the indicator settings the client ships under Configs\IndicatorSetting load through
    /// IndicatorSettingManager as TrendViewModel loads them, and give the panes their indicators
    /// and the settings dialog its default parameters.
    /// </summary>
    public class J11_IndicatorSettingsTests
    {
        [Fact]
        public void J11_ShippedIndicatorSettingsLoadIntoThePanesAndTheDialog()
        {
            IndicatorSettingManager.LoadSetting();

            Assert.NotNull(IndicatorSettingManager.SupportedIndicator);
            // The price pane starts on Price; an indicator pane starts on VOL.
            Assert.Contains(IndicatorSettingManager.MainIndicator, x => x.IndicatorType == IndicatorType.Price);
            Assert.Contains(IndicatorSettingManager.OtherIndicator, x => x.IndicatorType == IndicatorType.VOL);
            Assert.Equal(new[] { 12, 26, 9 }, ParameterGenerator.Generate(IndicatorType.MACD).Select(p => p.ParameterValue));
            // One MA line per theme colour MA1..MA5LineColor.
            Assert.Equal(new[] { 5, 10, 20, 30, 60 }, ParameterGenerator.GenerateDefault(IndicatorType.MA).Select(p => p.ParameterValue));
        }

        [Fact]
        public void J11_AnEditOfAnIndicatorWhoseUserFileIsOutOfDateLeavesItsDefault()
        {
            // A user file with one parameter fewer than the shipped default gives way to the default.
            var file = Path.Combine(ServiceManager.IndicatorUserDefinePath, "KDJ.json");
            Directory.CreateDirectory(ServiceManager.IndicatorUserDefinePath);
            File.WriteAllText(file, "{\"Name\":\"KDJ\",\"IndicatorType\":\"KDJ\",\"Parameters\":[{\"Name\":\"N\",\"Value\":\"14\"},{\"Name\":\"M1\",\"Value\":\"3\"}]}");
            try
            {
                IndicatorSettingManager.LoadSetting();
                // The settings dialog queues a copy of the merged entry with the edited values.
                var edit = IndicatorSettingManager.IndicatorMergedSettings.First(x => x.IndicatorType == IndicatorType.KDJ).DeepCopy();
                edit.Parameters[0].Value = "20";
                IndicatorSettingManager.DirtyInidcatorSettings.Add(edit);
                // SaveSetting's first step; its last (the MA lines' maximum) needs WPF.
                typeof(IndicatorSettingManager).GetMethod("UpdateMergeCache", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

                Assert.Equal(new[] { 20, 3, 3 }, ParameterGenerator.Generate(IndicatorType.KDJ).Select(p => p.ParameterValue));
                Assert.Equal(new[] { 9, 3, 3 }, ParameterGenerator.GenerateDefault(IndicatorType.KDJ).Select(p => p.ParameterValue));
            }
            finally
            {
                IndicatorSettingManager.DirtyInidcatorSettings.Clear();
                File.Delete(file);
            }
        }
    }
}
