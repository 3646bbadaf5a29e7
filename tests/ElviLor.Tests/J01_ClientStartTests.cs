using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.DrawLine;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Services.UIService;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J01, the client's start on the part that runs here: the window configuration UiServiceImpl
    /// reads when InitializeServices creates it, and the data steps of App.InitData that load no WPF.
    /// </summary>
    [Collection("LocalSites")]
    public class J01_ClientStartTests
    {
        [Fact]
        public void J01_WindowConfigurationListsEveryWindowTheCodeAsksFor()
        {
            // Read as UiServiceImpl reads it, from the Resources folder of the program.
            var items = XDocument.Load(Path.Combine(ServiceManager.ResoucesPath, "WindowTypeConfiguration.xml"))
                .Root.Elements("WindowTypeMapItem").ToDictionary(x => (string)x.Attribute("TypeKey"));
            var keys = Enum.GetNames(typeof(Windows)).Concat(new[]
            {
                TradeApi.tradeMainWindowName, TradeApi.tradeLoginName, TradeApi.RightBottomBox, UserCommon.DayRealTimeWinKey,
                "CyneVioMsgBox", "AutoCloseMsgBox", "SetMarketEarlyWarn"
            });
            var uiServiceAssembly = typeof(UiServiceImpl).Assembly;
            var controlsAssembly = typeof(DrawLineService).Assembly;
            var uiService = uiServiceAssembly.GetName().Name;
            var controls = controlsAssembly.GetName().Name;
            foreach (var key in keys)
            {
                Assert.True(items.ContainsKey(key), key);
                var item = items[key];
                var typeName = (string)item.Attribute("TypeName");
                Assert.Equal(typeName.StartsWith(uiService + ".") ? uiService : controls, (string)item.Attribute("AssemblyName"));
                Assert.True(IsDefined(typeName.StartsWith(uiService + ".") ? uiServiceAssembly : controlsAssembly, typeName), typeName);
                bool.Parse((string)item.Attribute("Cacheable"));
            }
            // MainWindow asks for the same box on every move and size change.
            Assert.Equal("true", (string)items["AutoCloseMsgBox"].Attribute("Cacheable"));
        }

        /// <summary>
        /// Whether the assembly defines the type; a window's WPF base does not load here, which
        /// GetType reports by throwing, while it returns null for a name the assembly lacks.
        /// </summary>
        private static bool IsDefined(System.Reflection.Assembly assembly, string typeName)
        {
            try
            {
                return assembly.GetType(typeName, false) != null;
            }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
            {
                return e.Message.Contains("'Presentation");
            }
        }

        [Fact]
        public void J01_InitDataLoadsTheSettingsAndTheContractListFromTheServer()
        {
            LocalSites.Reply("hqfut/MktData/contractList.ashx",
                "{\"code\":0,\"info\":\"\",\"data\":[{\"contractID\":9101,\"symbol\":\"rb9101\",\"contractName\":\"RB 9101\",\"exchange\":\"NONE\",\"futureType\":2}]}");
            LocalSites.Reply("hqstock/MktData/stockList.ashx", "{\"code\":0,\"info\":\"\",\"data\":[]}");

            // App.InitData and its pool step GetContractList; the history steps (UserCommon) load
            // PresentationCore and do not run here.
            ConfigManager.LoadSetting();
            string msg;
            Assert.True(ContractSearch.UpDateContractList(out msg), msg);

            Assert.NotNull(ConfigManager.UserDefinConfig);
            var contract = Assert.Single(DataCache.ContractList[BoardCategory.Future], c => c.ContractId == 9101);
            Assert.Equal("RB 9101", contract.ContractName);
            Assert.Equal(ContractTypeEnum.Main, contract.ContractType);
        }
    }
}
