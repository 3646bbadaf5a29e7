using System.Linq;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J24's lists: positions (with their stop-order counts) and entrusts of a real account whose
    /// broker counter is the site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J24_PositionsTests
    {
        [Fact]
        public void J24_PositionsCarryTheirStopCountsAndEntrustsAreListed()
        {
            TradeApi.IsRealTrade = true;
            TradeApi.TradeAccount = J22_TradeFundsTests.LocalAccount();
            LocalSites.Reply("counter/gateway/qryposition.ashx", (r, body) => UserSite.Encrypted(
                "{\"error_no\":0,\"error_info\":\"\",\"data\":[{\"contractID\":5,\"symbol\":\"cu2401\",\"name\":\"沪铜2401\",\"exchange\":\"SHFE\",\"posSide\":\"Long\",\"volume\":3,\"todayVol\":1,\"canCloseVol\":3,\"holdAvgPx\":67800.0,\"lastPx\":68010.0}]}"));
            string stopQuery = null;
            LocalSites.Reply("counter/cloud/stop/qrystopordertotal.ashx", (r, body) =>
            {
                stopQuery = UserSite.Param(body).ToString();
                return UserSite.Encrypted("{\"error_no\":0,\"error_info\":\"\",\"data\":[{\"symbol\":\"cu2401\",\"posSide\":1,\"stopProfitCount\":2,\"stopLossCount\":1}]}");
            });
            LocalSites.Reply("counter/gateway/qryorder.ashx", (r, body) => UserSite.Encrypted(
                "{\"error_no\":0,\"error_info\":\"\",\"data\":[{\"orderID\":\"A-17\",\"symbol\":\"al2401\"}]}"));

            var positions = LocalSites.Call<PositionModel>(done => TradeApi.GetPositionInfos(done));
            var entrusts = LocalSites.Call<EntrustModel>(done => TradeApi.GetEntrustInfos(done));

            var position = positions.PositionInfos.Single();
            Assert.Equal("cu2401", position.Symbol);
            Assert.Equal(Exchange.SHFE, position.Exchange);
            Assert.Equal(PosSide.Long, position.PosSide);
            Assert.Equal(3, position.Volume);
            Assert.Contains("cu2401", stopQuery);
            Assert.Equal(2, position.StopProfitNum);
            Assert.Equal(1, position.StopLossNum);
            Assert.Equal("A-17", entrusts.EntrustInfos.Single().OrderId);
        }
    }
}
