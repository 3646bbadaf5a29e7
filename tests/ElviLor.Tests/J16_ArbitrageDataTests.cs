using System;
using System.Linq;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J16: the arbitrage labels and statistics, from the market site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J16_ArbitrageDataTests
    {
        [Fact]
        public void J16_LabelsAndStatisticsComeBackWithTheirRows()
        {
            LocalSites.Reply("arbitrage/arbitrageLable.ashx",
                "{\"code\":0,\"info\":\"\",\"data\":[{\"lableId\":\"11\",\"lableName\":\"期现\"},{\"lableName\":\"跨期\"}]}");
            LocalSites.Reply("arbitrage/futureSpotApi/baseDifferenceStatistics.ashx",
                "{\"code\":0,\"info\":\"\",\"data\":[{\"cycle\":\"20日\",\"mean\":\"35.2\",\"standardDeviation\":\"12.1\"}]}");

            var labels = LocalSites.Call<LstTupleDataModel>(done => ArbitrateApi.GetArbitrageLable(done));
            var statistics = LocalSites.Call<LstTupleDataModel>(done => ArbitrateApi.GetQixianStatistics(done, 5));

            Assert.Equal(new[] { Tuple.Create("11", "期现"), Tuple.Create("0", "跨期") }, labels.LstData2.ToArray());
            Assert.Equal(Tuple.Create("20日", "35.2", "12.1"), statistics.LstData3.Single());
        }
    }
}
