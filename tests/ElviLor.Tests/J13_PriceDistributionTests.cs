/*
 * Checks that setting a contract id on the price-distribution view model requests that contract's
 * rows from the local site and exposes them as Data. It also checks that a later error reply
 * leaves those rows in place. The site handler records the contractid it was asked for and returns
 * whatever reply string the test holds at that moment, so the test switches the reply between the
 * two rounds.
 */
using System.Linq;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.Transaction;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J13: the price distribution beside the chart, from a market-data site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J13_PriceDistributionTests
    {
        [Fact]
        public void J13_PriceDistributionOfTheContractReachesItsViewModelAndAnErrorKeepsIt()
        {
            MainDispatcher.Ensure();
            string askedContract = null;
            var reply = "{\"code\":0,\"info\":\"\",\"data\":[{\"px\":\"3510\",\"lVol\":\"12\",\"sVol\":\"7\"},{\"px\":\"3500\",\"lVol\":\"30\",\"sVol\":\"41\"}]}";
            LocalSites.Reply("hqfut/Summary/transactionbyprice.ashx", (r, b) =>
            {
                askedContract = r.QueryString["contractid"];
                return reply;
            });

            var viewModel = new FenJiaViewModel();
            viewModel.ContractId = 1201;
            Assert.True(MainDispatcher.WaitFor(() => viewModel.Data != null));
            Assert.Equal("1201", askedContract);
            // Data keeps the reply's row order, so prices come out as 3510 then 3500.
            Assert.Equal(new[] { "3510", "3500" }, viewModel.Data.Select(x => x.Item1));
            // The second row's sVol value "41" lands in Item3.
            Assert.Equal("41", viewModel.Data[1].Item3);

            reply = "{\"code\":3,\"info\":\"no data\"}";
            askedContract = null;
            viewModel.ContractId = 1201;
            Assert.True(MainDispatcher.WaitFor(() => askedContract == "1201"));
            // Seeing the request only proves it was sent. The pause gives the error reply time to
            // be handled before Data is checked to still hold two rows.
            System.Threading.Thread.Sleep(300);
            Assert.True(MainDispatcher.WaitFor(() => viewModel.Data != null && viewModel.Data.Count == 2));
        }
    }
}
