/*
 * Calls the two position-bill APIs through LocalSites.Call and checks how each reply is parsed.
 * The variety grid becomes four-item tuples and a warehouse's detail becomes three-item tuples.
 * The detail handler keeps the query string, so the test can check the variety id and trading day
 * it was sent with.
 */
using System;
using System.Linq;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J18: the position bill (varieties and their warehouses), from the market site on 127.0.0.1;
    /// the latest trading day is tested with the ranking (J18_PosRankingTests).
    /// </summary>
    [Collection("LocalSites")]
    public class J18_PositionBillTests
    {
        [Fact]
        public void J18_BillGridAndDetailComeBackWithTheirData()
        {
            LocalSites.Reply("arbitrage/dailyStock/dailyStockList.ashx",
                "{\"code\":0,\"info\":\"\",\"data\":[{\"vid\":\"31\",\"varietyName\":\"铜\",\"volume\":\"52310\",\"upDown\":\"-120\"}]}");
            string detailQuery = null;
            LocalSites.Reply("arbitrage/dailyStock/warehouseDetail.ashx", (r, b) =>
            {
                detailQuery = r.Url.Query;
                return "{\"code\":0,\"info\":\"\",\"data\":[{\"warehouse\":\"上海国储\",\"volume\":\"8120\",\"upDown\":\"0\"}]}";
            });

            // Grid rows become tuples of vid, name, volume and change in that order, all kept as
            // strings.
            var grid = LocalSites.Call<LstTupleDataModel>(done => ArbitrateApi.GetPosBillGridData(done, "4"));
            var detail = LocalSites.Call<LstTupleDataModel>(done => ArbitrateApi.GetPosBillDetailData(done, "31", "20240115"));

            Assert.Equal(Tuple.Create("31", "铜", "52310", "-120"), grid.LstData4.Single());
            // The variety and day passed to GetPosBillDetailData go out as vid and tradingDay, in
            // that order.
            Assert.Contains("vid=31&tradingDay=20240115", detailQuery);
            // Detail rows hold warehouse, volume and change.
            Assert.Equal(Tuple.Create("上海国储", "8120", "0"), detail.LstData3.Single());
        }
    }
}
