using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.StopOrder;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J26: a stop-profit order set on a long position: the position's existing stop counts are
    /// shown, a trigger price on the wrong side of the last price is refused before sending, a
    /// valid one goes out for the whole position, and the counter's refusal is shown.
    /// </summary>
    [Collection("LocalSites")]
    public class J26_StopOrderTests
    {
        [Fact]
        public void J26_StopProfitIsCheckedSentForTheWholePositionAndItsRefusalShown()
        {
            MainDispatcher.Ensure();
            TradeApi.IsRealTrade = true;
            var account = J22_TradeFundsTests.LocalAccount();
            // As the trade login builds the account.
            account.SupInfo = new SuperviseInfo { TradeCounter = TradeCounterType.CTP };
            TradeApi.TradeAccount = account;
            LocalSites.Reply("counter/cloud/stop/qrystopordertotal.ashx", (r, body) => UserSite.Encrypted(
                "{\"error_no\":0,\"error_info\":\"\",\"data\":[{\"symbol\":\"cu2401\",\"posSide\":1,\"stopProfitCount\":2,\"stopLossCount\":1}]}"));
            string added = null;
            LocalSites.Reply("counter/cloud/stop/addstoporder.ashx", (r, body) =>
            {
                added = UserSite.Param(body).ToString(Newtonsoft.Json.Formatting.None);
                return UserSite.Encrypted("{\"error_no\":5,\"error_info\":\"止盈单数量已达上限\"}");
            });
            var position = new PositionInfo { ContractId = 5, Symbol = "cu2401", Name = "沪铜2401", Exchange = Exchange.SHFE, PosSide = PosSide.Long, Volume = 3, AvgPx = "67800", HoldAvgPx = 67800, LastPx = 68010 };

            var vm = new StopLossOrProfitViewModel(position);
            UserSite.WaitFor(() => vm.StopCountText == "已设置止盈2条，止损1条");
            Assert.True(vm.IsAll);

            vm.Price = 68000;
            vm.OkCommand.Execute(null);
            Assert.Equal("止盈触发价必须大于合约最新价", vm.ErrorInfo);
            Assert.Null(added);

            vm.Price = 68500;
            vm.OkCommand.Execute(null);
            Assert.True(MainDispatcher.WaitFor(() => vm.ErrorInfo == "止盈单数量已达上限"));
            Assert.Contains("\"symbol\":\"cu2401\"", added);
            Assert.Contains("\"posSide\":1", added);
            Assert.Contains("\"stopType\":1", added);
            Assert.Contains("\"stopPrice\":68500.0", added);
            Assert.Contains("\"quantity\":-1", added);
        }
    }
}
