/*
 * Exercises the futures board view model and the futures push feed, all on 127.0.0.1. The first
 * two tests answer the contract list request from a local site, wait on MainDispatcher for the
 * rows, and then push a frame, refresh or sort. The third connects PushQuoteSubscriber to a framed
 * server, checks what it sends and receives, drops the link and checks the replay.
 * FuturesQuotationsViewModel.CurrentExchangeTab, PushQuoteSubscriber and EventAggregator.Instance
 * are static, so the tests reset the tab first and detach their handlers in finally blocks.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J07: the futures board view model against a market site on 127.0.0.1; pushed frames go
    /// through the quote subscriber's receive path, and the push feed itself (PushQuoteSubscriber
    /// over LongTcpClient) runs against a framed server on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J07_FuturesBoardTests
    {
        /// <summary>
        /// Three contracts in server order 5, 7, 9. Only the first has futureType 2, which the test
        /// reads back as Main. Row 7's "--" rate is the row without a value in the sort test. Hands
        /// are signed strings: "+12" is read as 12 shares.
        /// </summary>
        private const string Board =
            "{\"code\":0,\"info\":\"\",\"type\":4,\"data\":[" +
            "{\"contractID\":5,\"symbol\":\"cu2701\",\"contractName\":\"CU2701\",\"nowV\":\"68010\",\"upDownRate\":\"1.2%\",\"currHands\":\"+12\",\"futureType\":2}," +
            "{\"contractID\":7,\"symbol\":\"al2701\",\"contractName\":\"AL2701\",\"nowV\":\"18955\",\"upDownRate\":\"--\",\"currHands\":\"-7\"}," +
            "{\"contractID\":9,\"symbol\":\"zn2701\",\"contractName\":\"ZN2701\",\"nowV\":\"23000\",\"upDownRate\":\"-0.5%\",\"currHands\":\"3\"}]}";

        [Fact]
        public void J07_TheDefaultTabLoadsItsListAndAPushedQuoteChangesItsRow()
        {
            MainDispatcher.Ensure();
            // The reply handler reads this variable each time it is called, so reassigning it
            // later changes what the next refresh gets.
            var reply = Board;
            string askedQuery = null;
            // Records the query of each request so the test can check which tab filter was sent.
            LocalSites.Reply("hqfut/MktData/contractDataList.ashx", (r, b) =>
            {
                askedQuery = r.Url.Query;
                return reply;
            });

            // Shown first and then given its tab, as the quotations page does at start: one request.
            FuturesQuotationsViewModel.CurrentExchangeTab = -1;
            // The tab is reset to -1 so the default command below really changes it and triggers
            // the single load.
            var viewModel = new FuturesQuotationsViewModel(new ActivableViewModel());
            viewModel.IsActive = true;
            viewModel.SetActiveDefaultCommand();
            Assert.True(MainDispatcher.WaitFor(() => viewModel.CurrentDisplayQuotationList.Count == 3));
            Assert.Equal((int)ExchangeTabs.All, FuturesQuotationsViewModel.CurrentExchangeTab);
            // The All tab sends no type filter.
            Assert.DoesNotContain("type=", askedQuery);
            // The first row in server order becomes the selected item once the list is in.
            Assert.Equal(5, viewModel.CurrentSelectItem.ContractId);
            Assert.Equal(ContractTypeEnum.Main, viewModel.CurrentSelectItem.ContractType);
            Assert.Equal(12, viewModel.CurrentSelectItem.Shares);

            // PcHq page (5): contract, last, hands, bid vol, ask vol, volume, up/down, rate, masukura,
            // open, high, low, precipitation, fund flow, bid, ask, open interest.
            PushedFrame.Receive("99", "5", "7", "19010", "-25", "4", "6", "880", "55", "0.29%", "12", "18950", "19020", "18900", "1.1", "0.3", "19005", "19010", "+3300");
            // The frame targets contract 7. Its "-25" hands become 25 shares, its last field
            // "+3300" becomes position "3300", and row 9 keeps the list's 23000.
            var row = viewModel.CurrentDisplayQuotationList.Single(x => x.ContractId == 7);
            Assert.Equal("19010", row.LastPrice);
            Assert.Equal(25, row.Shares);
            Assert.Equal("0.29%", row.UpDownRate);
            Assert.Equal("3300", row.Position);
            Assert.Equal("23000", viewModel.CurrentDisplayQuotationList.Single(x => x.ContractId == 9).LastPrice);

            // An error reply keeps the rows on screen.
            reply = "{\"code\":9,\"info\":\"busy\"}";
            // Cleared so the wait below can tell that the refresh request reached the site.
            askedQuery = null;
            viewModel.StartRefreshData();
            Assert.True(MainDispatcher.WaitFor(() => askedQuery != null));
            // The row count is already 3, so waiting on it alone would pass before the error reply
            // is handled. The pause lets the reply arrive first.
            System.Threading.Thread.Sleep(300);
            Assert.True(MainDispatcher.WaitFor(() => viewModel.CurrentDisplayQuotationList.Count == 3));
            Assert.Equal("19010", viewModel.CurrentDisplayQuotationList.Single(x => x.ContractId == 7).LastPrice);
            viewModel.IsActive = false;
        }

        [Fact]
        public void J07_SortingPutsRowsWithoutAValueLastBothWaysAndTheSequenceColumnRestoresTheServerOrder()
        {
            MainDispatcher.Ensure();
            // A fixed reply: this test only sorts the loaded rows.
            LocalSites.Reply("hqfut/MktData/contractDataList.ashx", Board);
            var viewModel = new FuturesQuotationsViewModel(new ActivableViewModel());
            viewModel.SetActiveDefaultCommand();
            Assert.True(MainDispatcher.WaitFor(() => viewModel.CurrentDisplayQuotationList.Count == 3));

            // The first sort on UpDownRate gives 1.2% then -0.5%. The "--" row of contract 7 goes
            // last.
            viewModel.SortCommand.Execute("UpDownRate");
            Assert.Equal(new[] { 5, 9, 7 }, viewModel.CurrentDisplayQuotationList.Select(x => x.ContractId));
            // Sorting the same column again reverses it to -0.5% then 1.2%, and contract 7 still
            // goes last.
            viewModel.SortCommand.Execute("UpDownRate");
            Assert.Equal(new[] { 9, 5, 7 }, viewModel.CurrentDisplayQuotationList.Select(x => x.ContractId));
            // The Index column brings back the order the server sent, 5, 7, 9.
            viewModel.SortCommand.Execute("Index");
            Assert.Equal(new[] { 5, 7, 9 }, viewModel.CurrentDisplayQuotationList.Select(x => x.ContractId));
        }

        [Fact]
        public void J07_PushedQuoteArrivesAndTheLinkReportsItsLossAndReplaysAfterReconnecting()
        {
            // Collects every value of NetworkChangedEvent so the drop of the link can be awaited.
            var network = new BlockingCollection<bool>();
            EventAggregator.Instance.GetEvent<NetworkChangedEvent>().Subscribe(network.Add);
            var quotes = new BlockingCollection<IMsg>();
            Action<IMsg> onQuote = quotes.Add;
            // Kept in a variable so the same delegate can be removed from the static event in the
            // finally block.
            PushQuoteSubscriber.OnReceiveQuoteMsg += onQuote;
            using (var server = new FramedServer(LocalSites.PushPort, "IQHQ"))
            {
                try
                {
                    // Init is called twice, and a single Accept follows; the rest of the test runs
                    // over that one connection.
                    PushQuoteSubscriber.Init();
                    PushQuoteSubscriber.Init();
                    Assert.True(PushQuoteSubscriber.Initialized);
                    server.Accept();
                    // Passed to each Read so heartbeat frames are told apart from the requests
                    // under test.
                    Func<string, bool> heartbeat = f => f.Contains("heartbeat");

                    Assert.True(PushQuoteSubscriber.SubscribeGeneral("token-1"));
                    // The general request carries msgType 8 as a number, while subscribe and
                    // unsubscribe send it as the strings "1" and "2".
                    Assert.Contains("\"msgType\":8", server.Read(heartbeat));

                    Assert.True(PushQuoteSubscriber.Subscribe("token-1", PageID.Default, 5, 7));
                    var subscribe = server.Read(heartbeat);
                    Assert.Contains("\"msgType\":\"1\"", subscribe);
                    // The contract ids of one subscribe call are sent comma-joined.
                    Assert.Contains("\"contracts\":\"5,7\"", subscribe);

                    // A quote frame is NUL-separated fields. Contract 5 and last price 68010 are
                    // read back below.
                    server.Write(string.Join("\0", "99", "0", "5", "cu2401", "SHFE", "20240115093000", "68010", "67800", "68100", "67700",
                        "1200", "81600000", "68000", "3", "68020", "4", "0", "0", "150000", "67500", "67600", "149000", "71000", "64200", "12", "2"));
                    IMsg msg;
                    Assert.True(quotes.TryTake(out msg, 10000));
                    var quote = Assert.IsType<DefaultQuoteMsg>(msg);
                    Assert.Equal(5, quote.ContractId);
                    Assert.Equal(68010, quote.LastPx);
                    // The timestamp field 20240115093000 becomes LocalTime 2024-01-15 09:30:00.
                    Assert.Equal(new DateTime(2024, 1, 15, 9, 30, 0), quote.LocalTime);

                    Assert.True(PushQuoteSubscriber.Unsubscribe("token-1", PageID.Default, 7));
                    Assert.Contains("\"msgType\":\"2\"", server.Read(heartbeat));

                    // Closing the server side of the link makes the subscriber raise
                    // NetworkChangedEvent with false.
                    server.DropClient();
                    bool state;
                    Assert.True(network.TryTake(out state, 10000));
                    Assert.False(state);
                    // Accepts the subscriber's new connection, over which it replays its requests.
                    server.Accept();
                    // The general request is replayed first; the pages' contracts follow with the
                    // token of the logged-in IUiService, which needs WPF and does not run here.
                    var replay = server.Read(heartbeat);
                    Assert.Contains("\"msgType\":8", replay);
                    Assert.Contains("\"userToken\":\"token-1\"", replay);
                }
                finally
                {
                    // Detached before Close so later tests on the same static subscriber do not
                    // feed these collections.
                    PushQuoteSubscriber.OnReceiveQuoteMsg -= onQuote;
                    EventAggregator.Instance.GetEvent<NetworkChangedEvent>().Unsubscribe(network.Add);
                    PushQuoteSubscriber.Close();
                }
            }
        }
    }
}
