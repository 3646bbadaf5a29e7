/*
 * Drives the arbitrage page, and the ArbitrateApi calls it relies on, against handlers on the
 * local site. The first test picks a contract, checks the chart request's query and the statistics
 * the page binds, then calls the chart API directly to see how stored integers become prices. The
 * second parses a cross-variety reply in memory through ParseManager. The third checks that a path
 * with no handler gives the callback a null result.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J16: the arbitrage page asks the quote service on 127.0.0.1 for the futures/spot chart and
    /// the statistics of the contract picked; the statistics grid binds Statistics. The chart
    /// panes are built with WPF brushes, which do not load here, so the chart's points (futures,
    /// spot, basis) are read from the API the page calls.
    /// </summary>
    [Collection("LocalSites")]
    public class J16_ArbitrageTests
    {
        // Newest first, prices scaled by 10^place.
        private const string Chart = "{\"code\":0,\"info\":\"\",\"data\":{\"contractID\":1205,\"symbol\":\"IF\",\"contractName\":\"IF\",\"place\":1,\"scount\":240,"
            + "\"basisDiff\":\"5\",\"basisDiffRate\":\"0.1%\",\"futureSpotShares\":["
            + "{\"timeStamp\":\"20261211093100\",\"futureNowV\":40200,\"spotNowV\":40150,\"basisNowV\":50},"
            + "{\"timeStamp\":\"20261211093000\",\"futureNowV\":40100,\"spotNowV\":40120,\"basisNowV\":-20}],"
            + "\"timeaxistext\":[\"09:30\"],\"timeaxisindex\":[1]}}";

        [Fact]
        public void J16_ThePickedContractGetsItsStatisticsAndItsChartOfFuturesSpotAndBasis()
        {
            var asked = new BlockingCollection<string>();
            // The handler queues each request's query string, so the test can block on it instead
            // of polling. Setting SelectedItem is what triggers the request.
            LocalSites.Reply("arbitrage/futureSpotApi/futureSpotDetails.ashx", (r, body) => { asked.Add(r.Url.Query); return Chart; });
            LocalSites.Reply("arbitrage/futureSpotApi/baseDifferenceStatistics.ashx",
                "{\"code\":0,\"info\":\"\",\"data\":[{\"cycle\":\"20日\",\"mean\":\"35.2\",\"standardDeviation\":\"12.1\"}]}");
            var page = new ArbitrageViewModel();

            page.SelectedItem = new QixianData { ContractId = 1205 };

            string query;
            Assert.True(asked.TryTake(out query, 10000));
            Assert.Contains("contractid=1205", query);
            // The page asks with type 4, the same value the direct chart call below passes.
            Assert.Contains("type=4", query);
            UserSite.WaitFor(() => page.Statistics != null);
            // Each statistics row becomes a three-item tuple of cycle, mean and standard
            // deviation, in that order and kept as strings.
            Assert.Equal(Tuple.Create("20日", "35.2", "12.1"), page.Statistics.LstData3.Single());

            var chart = LocalSites.Call<ArbitrateChartDataModel>(done => ArbitrateApi.GetQixianChart(done, "4", 1205)).Data;
            var points = chart.FutureSpotData;
            // The reply lists points newest first, but the model holds them oldest first, so 09:30
            // comes before 09:31.
            Assert.Equal(new[] { new DateTime(2026, 12, 11, 9, 30, 0), new DateTime(2026, 12, 11, 9, 31, 0) }, points.Select(x => x.TimeStamp));
            // With place 1 each stored value is divided by 10. For example, futureNowV 40100
            // becomes 4010.0, spotNowV 40120 becomes 4012.0 and basisNowV -20 becomes -2.0.
            Assert.Equal(new[] { 4010.0, 4020.0 }, points.Select(x => x.FutureNowV));
            Assert.Equal(new[] { 4012.0, 4015.0 }, points.Select(x => x.SpotNowV));
            Assert.Equal(new[] { -2.0, 5.0 }, points.Select(x => x.BasicNowV));
            // MinPrice and MaxPrice equal the lowest and highest futures values, 4010 and 4020.
            // The spot values 4012 and 4015 lie between them, so this data does not show whether
            // spot prices are counted.
            Assert.Equal(4010.0, chart.MinPrice);
            Assert.Equal(4020.0, chart.MaxPrice);
        }

        [Fact]
        public void J16_ACrossVarietyChartOfTwoPointsWithoutAxisLabelsIsLabelledFromItsPoints()
        {
            // This reply has quoteShares instead of futureSpotShares and no timeaxistext. The axis
            // labels must therefore come from the points, and onePrice fills FutureNowV.
            const string reply = "{\"code\":0,\"info\":\"\",\"data\":{\"contractID\":1301,\"symbol\":\"rb-hc\",\"contractName\":\"rb-hc\",\"place\":1,\"quoteShares\":["
                + "{\"timeStamp\":\"20261211093100\",\"onePrice\":40200,\"twoPrice\":40150,\"priceDiff\":50},"
                + "{\"timeStamp\":\"20261211093000\",\"onePrice\":40100,\"twoPrice\":40120,\"priceDiff\":-20}]}}";

            var chart = ParseManager<KuapinzhongChartDataModel, IHttpResultInfo>.Parser(new HttpResultInfo { JsonResponse = new JsonString(reply) }).Data;

            Assert.Equal(new[] { 4010.0, 4020.0 }, chart.FutureSpotData.Select(x => x.FutureNowV));
            // AxisXCollection[1] holds the string form of the newest timestamp, which after the
            // reordering is the last point.
            Assert.Equal(chart.FutureSpotData.Last().TimeStamp.ToString(), chart.AxisXCollection[1]);
        }

        [Fact]
        public void J16_AnErrorStatusFromTheQuoteServiceGivesTheSpotChartCallbackNull()
        {
            // No test answers the spot chart's path, so the local site sends 404.
            Assert.Null(LocalSites.Call<XianhuoChartDataModel>(done => ArbitrateApi.GetXianhuoChart(done, "102", 1205)));
        }
    }
}
