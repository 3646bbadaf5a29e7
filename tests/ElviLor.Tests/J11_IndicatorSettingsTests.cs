using System.Linq;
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
    }
}
