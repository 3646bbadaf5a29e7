using System.Collections.Generic;
using System.Linq;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.Presentation.ViewModels.Trade.Entrust;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J24's lists: positions, their stop-order counts and entrusts of a real account. The broker
    /// counter's requests and replies are encrypted with the withheld key, so they are tested from
    /// the reply step: the decrypted replies through the parsers TradeApi uses.
    /// </summary>
    public class J24_PositionsTests
    {
        [Fact]
        public void J24_PositionStopCountAndEntrustRepliesAreListed()
        {
            var positions = DecryptedReply.Parse<PositionModel>(
                "{\"error_no\":0,\"error_info\":\"\",\"data\":[{\"contractID\":5,\"symbol\":\"cu2401\",\"name\":\"沪铜2401\",\"exchange\":\"SHFE\",\"posSide\":\"Long\",\"volume\":3,\"todayVol\":1,\"canCloseVol\":3,\"holdAvgPx\":67800.0,\"lastPx\":68010.0}]}");
            var stops = DecryptedReply.Parse<StopOrderPosTotalModel>(
                "{\"error_no\":0,\"error_info\":\"\",\"data\":[{\"symbol\":\"cu2401\",\"posSide\":1,\"stopProfitCount\":2,\"stopLossCount\":1}]}");
            var entrusts = DecryptedReply.Parse<EntrustModel>(
                "{\"error_no\":0,\"error_info\":\"\",\"data\":[{\"orderID\":\"A-17\",\"symbol\":\"al2401\"}]}");

            var position = positions.PositionInfos.Single();
            Assert.Equal("cu2401", position.Symbol);
            Assert.Equal(Exchange.SHFE, position.Exchange);
            Assert.Equal(PosSide.Long, position.PosSide);
            Assert.Equal(3, position.Volume);
            var stop = stops.Data.Single();
            Assert.Equal(2, stop.StopProfitCount);
            Assert.Equal(1, stop.StopLossCount);
            Assert.Equal("A-17", entrusts.EntrustInfos.Single().OrderId);
            // The contract column shows the symbol when the reply has no name.
            Assert.Equal("al2401", entrusts.EntrustInfos.Single().Name);
        }

        /// <summary>
        /// Cancel acts on the selected entrust (the grid's SelectedItem); a refresh of the list keeps
        /// that order selected and drops the selection once the order has left the list.
        /// </summary>
        [Fact]
        public void J24_SelectedEntrustStaysSelectedAcrossARefresh()
        {
            var vm = new EntrustViewModel(null);
            vm.UpdateData(new List<EntrustInfo> { new EntrustInfo { OrderId = "A-17" }, new EntrustInfo { OrderId = "A-18" } });
            vm.SelectedEntrust = vm.ObsEntrust[1];

            vm.UpdateData(new List<EntrustInfo> { new EntrustInfo { OrderId = "A-18" }, new EntrustInfo { OrderId = "A-19" } });
            Assert.Same(vm.ObsEntrust[0], vm.SelectedEntrust);

            vm.UpdateData(new List<EntrustInfo> { new EntrustInfo { OrderId = "A-19" } });
            Assert.Null(vm.SelectedEntrust);
        }
    }
}
