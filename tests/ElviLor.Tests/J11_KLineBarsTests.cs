using System;
using System.Linq;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J11: the K-line bars of a futures contract, requested from the market site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J11_KLineBarsTests
    {
        [Fact]
        public void J11_BarsAreLoadedScaledAndOrderedByTime()
        {
            string form = null;
            LocalSites.Reply("hqfut/MktData/kLine.ashx", (request, body) =>
            {
                form = body;
                // Newest first, prices scaled by 10^place.
                return "{\"code\":0,\"info\":\"\",\"data\":{\"contractID\":5,\"symbol\":\"cu2401\",\"total\":2,\"place\":1,\"timeData\":[" +
                       "{\"sqs\":\"20240116000000\",\"tradingDate\":\"20240116\",\"o\":680100,\"c\":681000,\"h\":682000,\"l\":679000,\"v\":900,\"vv\":61200000,\"op\":150100}," +
                       "{\"sqs\":\"20240115000000\",\"tradingDate\":\"20240115\",\"o\":678000,\"c\":680100,\"h\":681000,\"l\":677000,\"v\":1200,\"vv\":81600000,\"op\":150000}]}}";
            });

            var model = LocalSites.Call<FutureKLineModel>(done => CommunicationFactory.GetStockChartBar(5, 2, MapTypeEnum.Day, null, done, 0));

            Assert.Contains("contractid=5", form);
            Assert.Contains("type=" + (int)MapTypeEnum.Day, form);
            Assert.Equal(0, model.ErrorNo);
            Assert.Equal(5, model.ContractId);
            var bars = model.PriceSeries;
            Assert.Equal(new[] { new DateTime(2024, 1, 15), new DateTime(2024, 1, 16) }, bars.Time.ToArray());
            Assert.Equal(new[] { 67800.0, 68010.0 }, bars.Open.ToArray());
            Assert.Equal(new[] { 68010.0, 68100.0 }, bars.Close.ToArray());
            Assert.Equal(new[] { 1200.0, 900.0 }, bars.Volume.ToArray());
        }
    }
}
