using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.Presentation.ViewModels.Trade.StopOrder;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J26: a stop-profit order set on a long position: a trigger price on the wrong side of the
    /// last price and a lot count above the position are refused before anything is sent, and the
    /// counter's refusal (handed in from the reply step; its replies are encrypted with the
    /// withheld key) is shown on the form. The running stop orders' reply carries each order's
    /// lastUpdateTime, from which 加载更多 asks the next page.
    /// </summary>
    public class J26_StopOrderTests
    {
        [Fact]
        public void J26_StopProfitInputsAreCheckedAndTheCountersRefusalShown()
        {
            MainDispatcher.Ensure();
            TradeApi.IsRealTrade = true;
            var position = new PositionInfo { ContractId = 5, Symbol = "cu2401", Name = "沪铜2401", Exchange = Exchange.SHFE, PosSide = PosSide.Long, Volume = 3, AvgPx = "67800", HoldAvgPx = 67800, LastPx = 68010 };

            var vm = new StopLossOrProfitViewModel(position);
            Assert.True(vm.IsAll);

            vm.Price = 68000;
            vm.OkCommand.Execute(null);
            Assert.Equal("止盈触发价必须大于合约最新价", vm.ErrorInfo);

            vm.StopTypeValue = 2;
            vm.Price = 68500;
            vm.OkCommand.Execute(null);
            Assert.Equal("止损触发价必须小于合约最新价", vm.ErrorInfo);

            vm.StopTypeValue = 1;
            vm.StopOrderTypeValue = (int)StopOrderType.HandSum;
            vm.Quantity = 4;
            vm.OkCommand.Execute(null);
            Assert.Equal("手数必须在1到3之间", vm.ErrorInfo);

            UserSite.Back(vm, "OnAddBack", DecryptedReply.Parse<WebResposeBaseModel>("{\"error_no\":5,\"error_info\":\"止盈单数量已达上限\"}"));
            Assert.True(MainDispatcher.WaitFor(() => vm.ErrorInfo == "止盈单数量已达上限"));

            var running = DecryptedReply.Parse<StopOrderNotTriggerModel>(
                "{\"error_no\":0,\"error_info\":\"\",\"data\":[{\"stopID\":3,\"symbol\":\"cu2401\",\"lastUpdateTime\":\"2024-01-05 09:30:00\"}]}");
            Assert.Equal("2024-01-05 09:30:00", running.Data[0].LastUpdateTime);
        }

        /// <summary>
        /// Modify and delete act on the selected running order; a refresh of the list keeps that
        /// order selected, also beside another order of the same type.
        /// </summary>
        [Fact]
        public void J26_SelectedStopOrderStaysSelectedAcrossARefresh()
        {
            var vm = new StopOrderNotTriggerViewModel(null);
            var first = new StopOrderNotTriggerModel { Total = 2 };
            first.Data.Add(new StopOrderNotTrigger { StopId = 3, StopType = 1, Symbol = "cu2401" });
            first.Data.Add(new StopOrderNotTrigger { StopId = 4, StopType = 1, Symbol = "cu2401" });
            vm.ReSetObsData(first);
            vm.CurrentSelcted = vm.ObsNotTrigger[1];

            var refreshed = new StopOrderNotTriggerModel { Total = 2 };
            refreshed.Data.Add(new StopOrderNotTrigger { StopId = 3, StopType = 1, Symbol = "cu2401" });
            refreshed.Data.Add(new StopOrderNotTrigger { StopId = 4, StopType = 1, Symbol = "cu2401" });
            vm.ReSetObsData(refreshed);

            Assert.Same(vm.ObsNotTrigger[1], vm.CurrentSelcted);
        }
    }
}
