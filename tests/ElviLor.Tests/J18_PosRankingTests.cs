/*
 * Checks the position ranking tab against local handlers. Activation asks for the last trading
 * day, then the variety tree for that day, then the ranking of the variety the tree's selection
 * names. Rows are shown sorted by rank, and a later failing ranking reply leaves the shown rows
 * untouched. The ranking handler returns whatever rankingReply holds when it is called, so the
 * test can switch it to an error between rounds.
 */
using System.Linq;
using ElviLor.Presentation.ViewModels.CenterContentViews.PosRanking;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J18: the position ranking tab against a market-data site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J18_PosRankingTests
    {
        /// <summary>
        /// The selection names vid 7 (CU) and leaves the symbol empty. Variety 6 (AL) has no
        /// symbols and is the one picked for the failing round.
        /// </summary>
        private const string Tree =
            "{\"code\":0,\"info\":\"\",\"data\":[{\"exchange\":4,\"exchangeName\":\"SHFE\",\"positionVarietyList\":[" +
            "{\"vid\":6,\"varietyName\":\"AL\",\"positionSymbolList\":[]}," +
            "{\"vid\":7,\"varietyName\":\"CU\",\"positionSymbolList\":[{\"symbol\":\"cu2701\",\"contractName\":\"CU2701\"}]}]}]," +
            "\"selection\":{\"exchange\":4,\"symbol\":\"\",\"contractName\":\"\",\"vid\":7}}";

        /// <summary>
        /// Rows arrive in rank order 3, 1, 2, so the assertion on ranks shows the view model sorts
        /// them.
        /// </summary>
        private const string Ranking =
            "{\"code\":0,\"info\":\"\",\"data\":[" +
            "{\"rank\":3,\"bCompanyName\":\"C\",\"bVolume\":100,\"bUpDown\":\"0\",\"sCompanyName\":\"Z\",\"sVolume\":50,\"sUpDown\":\"0\"}," +
            "{\"rank\":1,\"bCompanyName\":\"A\",\"bVolume\":300,\"bUpDown\":\"0\",\"sCompanyName\":\"X\",\"sVolume\":250,\"sUpDown\":\"0\"}," +
            "{\"rank\":2,\"bCompanyName\":\"B\",\"bVolume\":200,\"bUpDown\":\"0\",\"sCompanyName\":\"Y\",\"sVolume\":150,\"sUpDown\":\"0\"}]}";

        [Fact]
        public void J18_ActivatingLoadsTheServerSelectionRankedAndAnErrorReplyKeepsTheRanking()
        {
            MainDispatcher.Ensure();
            string askedDay = null, askedVariety = null;
            LocalSites.Reply("info/positiondata/LastTradingDay", "{\"code\":0,\"info\":\"\",\"data\":\"20261211\"}");
            LocalSites.Reply("info/positiondata/filtercriteria", (r, b) =>
            {
                askedDay = r.QueryString["tradingDay"];
                return Tree;
            });
            var rankingReply = Ranking;
            LocalSites.Reply("info/positiondata/rankinfo", (r, b) =>
            {
                askedVariety = r.QueryString["vid"];
                return rankingReply;
            });
            // rankingshare answers with an empty list, so that request succeeds without data.
            LocalSites.Reply("info/positiondata/rankingshare", "{\"code\":0,\"info\":\"\",\"data\":[]}");

            var viewModel = new PosRankingViewModel();
            viewModel.IsActive = true;

            Assert.True(MainDispatcher.WaitFor(() => viewModel.RankData.Count == 3));
            // The tree is asked for with the day the LastTradingDay reply gave, so that request
            // comes first.
            Assert.Equal("20261211", askedDay);
            Assert.Equal("7", askedVariety);
            Assert.Equal(7, viewModel.SelectedVariety.VarietyId);
            Assert.Equal(new[] { 1, 2, 3 }, viewModel.RankData.Select(x => x.Rank));
            Assert.True(viewModel.DrawRate > 0);

            // Another variety whose ranking fails: the rows on screen stay.
            rankingReply = "{\"code\":5,\"info\":\"busy\"}";
            askedVariety = null;
            // Data[0] of the selected exchange is variety 6, the first in the tree's list.
            viewModel.SelectedVariety = viewModel.SelectedExchange.Data[0];
            Assert.True(MainDispatcher.WaitFor(() => askedVariety == "6"));
            // Once the request is seen, the pause lets the error reply be handled before the rows
            // are checked. A ranking cleared by the error would fail the next wait.
            System.Threading.Thread.Sleep(300);
            Assert.True(MainDispatcher.WaitFor(() => viewModel.RankData.Count == 3));
            // Row 0 is still company A, rank 1 from the first reply.
            Assert.Equal("A", viewModel.RankData[0].BCompanyName);
        }
    }
}
