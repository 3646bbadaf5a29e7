using System.Linq;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.Quant;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J28: the cloud-quant strategy list, from the user site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J28_CloudQuantTests
    {
        [Fact]
        public void J28_StrategyListCarriesTheSubscriptionAndFollowFlags()
        {
            string brokerType = null;
            LocalSites.Reply("strategy/quantv1/qrystgylist.ashx", (r, body) =>
            {
                brokerType = (string)UserSite.Param(body)["brokerType"];
                return UserSite.Encrypted("{\"error_no\":0,\"error_info\":\"\",\"data\":[" +
                    "{\"strategyID\":\"S1\",\"strategyName\":\"趋势一号\",\"profitRatio\":\"35.2%\",\"subStatus\":1,\"followStatus\":0}," +
                    "{\"strategyID\":\"S2\",\"strategyName\":\"套利二号\",\"followStatus\":1}]}");
            });

            var list = LocalSites.Call<QuantStrategyListModel>(done => QuantApi.GetStrategyList("u-token", done, 7, "80012345"));

            Assert.Equal("7", brokerType);
            Assert.Equal(0, list.ErrorNo);
            Assert.Equal(new[] { "S1", "S2" }, list.QuantStrategyInfos.Select(s => s.StrategyId).ToArray());
            Assert.True(list.QuantStrategyInfos[0].IsSub);
            Assert.False(list.QuantStrategyInfos[0].IsFollow);
            Assert.False(list.QuantStrategyInfos[1].IsSub);
            Assert.True(list.QuantStrategyInfos[1].IsFollow);
        }
    }
}
