using System;
using System.Collections.Generic;
using System.Threading;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Presentation.ViewModels.Trade;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J21: the trade login's address check (TradeAddrSelectViewModel.CheckPing, which the address
    /// window runs when it is shown) asks each address of the chosen counter whether it is
    /// connected; the reachable ones come first and one of them is chosen.
    /// </summary>
    [Collection("LocalSites")]
    public class J21_TradeAddressCheckTests
    {
        [Fact]
        public void J21_AddressCheckPutsTheConnectedAddressFirstAndChoosesIt()
        {
            LocalSites.Reply("up/gateway/system/testconnect.ashx", "{\"status\":\"Connected\"}");
            LocalSites.Reply("busy/gateway/system/testconnect.ashx", "{\"status\":\"Closed\"}");
            var site = "http://127.0.0.1:" + LocalSites.HttpPort + "/";
            var down = new TradeApiEntity { ApiName = "down", ApiAddr = site + "down/", ApiInfoId = 1 };
            var busy = new TradeApiEntity { ApiName = "busy", ApiAddr = site + "busy/", ApiInfoId = 2 };
            var up = new TradeApiEntity { ApiName = "up", ApiAddr = site + "up/", ApiInfoId = 3 };

            // The check reports back through the dispatcher of the thread that made the view
            // model, so the view model is made on a thread that runs its dispatcher.
            var dispatcherType = Type.GetType("System.Windows.Threading.Dispatcher, WindowsBase, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true);
            var checkedEvent = new ManualResetEventSlim();
            TradeAddrSelectViewModel vm = null;
            var uiThread = new Thread(() =>
            {
                vm = new TradeAddrSelectViewModel();
                vm.SetAddrList(new List<TradeApiEntity> { down, busy, up });
                Assert.Same(down, vm.CurrentAddr);
                vm.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "IsLoading" && !vm.IsLoading)
                        checkedEvent.Set();
                };
                vm.CheckPing();
                dispatcherType.GetMethod("Run").Invoke(null, null);
            }) { IsBackground = true };
            uiThread.SetApartmentState(ApartmentState.STA);
            uiThread.Start();
            Assert.True(checkedEvent.Wait(TimeSpan.FromSeconds(60)));

            Assert.False(vm.IsLoading);
            Assert.Equal(new[] { up, down, busy }, vm.AddrList);
            Assert.Same(up, vm.CurrentAddr);
        }
    }
}
