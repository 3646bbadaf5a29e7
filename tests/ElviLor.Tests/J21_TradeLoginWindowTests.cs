using System.Collections.Generic;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Presentation.ViewModels.Trade;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J21: the trade login window lists the futures companies loaded at start-up and the chosen
    /// company's counters, whose addresses go to the address window; its address check
    /// (TradeAddrSelectViewModel.CheckPing, run when that window is shown) asks each address
    /// whether it is connected, lists the reachable ones first and chooses one of them.
    /// </summary>
    [Collection("LocalSites")]
    public class J21_TradeLoginWindowTests
    {
        [Fact]
        public void J21_LoginWindowListsCompaniesAndCountersAndChecksItsInputs()
        {
            MainDispatcher.Ensure();
            TradeApi.CompanysModel.ComapyInfos.Clear();
            TradeApi.CompanysModel.ComapyInfos.Add(new CompanyInfo { BrokerType = 7, CompanyName = "测试期货" });

            var vm = new TradeLoginViewModel();
            Assert.Equal(7, vm.SelectedCompany.BrokerType);
            // The counter query of the chosen company carries the token of IUiService (WPF) and
            // is encrypted with the withheld key; the counters come in from the reply step.
            UserSite.Back(vm, "OnQryCounterBack", DecryptedReply.Parse<TradeCounterModel>("{\"error_no\":0,\"error_info\":\"\",\"counterList\":[" +
                "{\"counterID\":3,\"counterName\":\"CTP主席\",\"tradeCounter\":1,\"apiList\":[{\"apiAddr\":\"http://a.example/\",\"apiName\":\"电信\",\"apiInfoId\":31},{\"apiAddr\":\"http://b.example/\",\"apiName\":\"联通\",\"apiInfoId\":32}]}]}"));
            Assert.True(MainDispatcher.WaitFor(() => vm.SelectedCounter != null));
            Assert.Equal(3, vm.SelectedCounter.CounterId);
            Assert.Equal(2, vm.AddrSelectViewModel.AddrList.Count);
            Assert.Equal(31, vm.AddrSelectViewModel.CurrentAddr.ApiInfoId);

            vm.AccountId = "80012345";
            vm.LoginCommand.Execute(null);
            Assert.Equal("资金账户和密码都不能为空", vm.ErrorInfo);
        }

        [Fact]
        public void J21_AddressCheckPutsTheConnectedAddressFirstAndChoosesIt()
        {
            MainDispatcher.Ensure();
            LocalSites.Reply("up/gateway/system/testconnect.ashx", "{\"status\":\"Connected\"}");
            LocalSites.Reply("busy/gateway/system/testconnect.ashx", "{\"status\":\"Closed\"}");
            var site = "http://127.0.0.1:" + LocalSites.HttpPort + "/";
            var down = new TradeApiEntity { ApiName = "down", ApiAddr = site + "down/", ApiInfoId = 1 };
            var busy = new TradeApiEntity { ApiName = "busy", ApiAddr = site + "busy/", ApiInfoId = 2 };
            var up = new TradeApiEntity { ApiName = "up", ApiAddr = site + "up/", ApiInfoId = 3 };

            var vm = new TradeAddrSelectViewModel();
            vm.SetAddrList(new List<TradeApiEntity> { down, busy, up });
            Assert.Same(down, vm.CurrentAddr);

            vm.CheckPing();
            Assert.True(vm.IsLoading);
            Assert.True(MainDispatcher.WaitFor(() => !vm.IsLoading));

            Assert.Equal(new[] { up, down, busy }, vm.AddrList);
            Assert.Same(up, vm.CurrentAddr);
        }
    }
}
