using System;
using System.Linq;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J12: the time-share (one-minute) bars of a contract, from the market site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J12_RealTimeBarsTests
    {
        [Fact]
        public void J12_MinuteBarsAreLoadedOldestFirstWithSignAndScale()
        {
            LocalSites.Reply("hqfut/MktData/share.ashx",
                "{\"code\":0,\"info\":\"\",\"data\":{\"contractID\":5,\"symbol\":\"cu2401\",\"tradeDate\":\"20240115\",\"place\":2,\"preSettlementPrice\":67500,\"count\":2,\"scount\":225," +
                "\"timeaxistext\":[\"09:00\",\"15:00\"],\"timeaxisindex\":[0,225],\"timeData\":[" +
                "{\"timeStamp\":\"20240115090100\",\"nowV\":\"-6800050\",\"curVolume\":30,\"curValue\":2040000,\"openInterest\":150010}," +
                "{\"timeStamp\":\"20240115090000\",\"nowV\":\"+6801000\",\"curVolume\":12,\"curValue\":816000,\"openInterest\":150000}]}}");

            var model = LocalSites.Call<RealTimeModel>(done => CommunicationFactory.GetRealTimeBar(5, null, 2, 0, done));

            Assert.Equal(0, model.ErrorNo);
            Assert.Equal(new DateTime(2024, 1, 15), model.TradeDate);
            Assert.Equal("15:00", model.AxisXCollection[225]);
            var bars = model.Bars.ToList();
            Assert.Equal(2, bars.Count);
            Assert.Equal(new DateTime(2024, 1, 15, 9, 0, 0), bars[0].Time);
            Assert.Equal(68010.0, bars[0].Price);
            Assert.True(bars[0].IsUpOrDown);
            Assert.Equal(68000.5, bars[1].Price);
            Assert.False(bars[1].IsUpOrDown);
            Assert.Equal(new[] { 1, 2 }, bars.Select(b => b.Index).ToArray());
        }
    }
}
