/*
 * Exercises the A-share board: its category list from a local site, the A-share push feed against
 * a framed server, and lists that come back after the board tab has changed. In the first test the
 * stock list is loaded through ContractSearch before subscribing. The push frame then has to reach
 * both the test's collection and the view model's own row handler, and the handler updates the
 * row's NowV on the dispatcher. In the second test the UI dispatcher is held busy so the Shanghai
 * reply lands after the Shenzhen tab is picked. Handlers attached to the static
 * AStockPushQuoteSubscriber event are removed in finally.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Msg.AStock;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J08: the A-share list from the market site and its pushed prices from the A-share feed,
    /// both on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J08_AStockQuotationsTests
    {
        [Fact]
        public void J08_CategoryListIsParsedAndPushedPricesArriveForTheSubscribedSymbols()
        {
            // One Shanghai stock. Its ContractId, name and NowV are read back from the board's
            // list.
            LocalSites.Reply("hqstock/MktData/categoryList.ashx",
                "{\"code\":0,\"info\":\"\",\"data\":[{\"innercode\":600000,\"stockcode\":\"600000\",\"stockname\":\"浦发银行\",\"nowv\":\"7.21\",\"updownrate\":\"0.84%\",\"market\":1}]}");
            // As QuotationsViewModel creates it: the Shanghai board is asked for at once.
            MainDispatcher.Ensure();
            var viewModel = new AStockQuotationsViewModel(new ActivableViewModel());
            // ObsAStock is null until the first list is applied, hence the null check.
            Assert.True(MainDispatcher.WaitFor(() => viewModel.ObsAStock != null && viewModel.ObsAStock.Count == 1));
            var entity = viewModel.ObsAStock.Single();
            Assert.Equal(600000, entity.ContractId);
            Assert.Equal("浦发银行", entity.ContractName);
            Assert.Equal("7.21", entity.NowV);

            // The stock list comes with the contract list the login loads (App.GetContractList).
            LocalSites.Reply("hqfut/MktData/contractList.ashx", "{\"code\":0,\"info\":\"\",\"data\":[]}");
            // With this list loaded, the subscription for 600000 goes out as "600000.SH".
            LocalSites.Reply("hqstock/MktData/stockList.ashx",
                "{\"code\":0,\"info\":\"\",\"data\":[{\"innerCode\":600000,\"securitiesName\":\"浦发银行\",\"tradingCode\":\"600000\",\"market\":\"ShanghaiStock\"}]}");
            string error;
            // The error text from the update is the assertion's message if it fails.
            Assert.True(ContractSearch.UpDateContractList(out error), error);
            var quotes = new BlockingCollection<IAStockMsg>();
            Action<IAStockMsg> onQuote = quotes.Add;
            // The handler the view model attaches when its tab is active (activation also selects
            // a row through WPF's Application, which does not run here).
            var onRow = (Action<IAStockMsg>)Delegate.CreateDelegate(typeof(Action<IAStockMsg>), viewModel, "OnQuoteSubscribed");
            // A framed server on the A-share push port, with its own protocol tag.
            using (var server = new FramedServer(LocalSites.AStockPushPort, "HQSR"))
            {
                AStockPushQuoteSubscriber.OnReceiveQuoteMsg += onQuote;
                AStockPushQuoteSubscriber.OnReceiveQuoteMsg += onRow;
                try
                {
                    // The subscriber connects in its type constructor and reconnects by itself.
                    AStockPushQuoteSubscriber.Init();
                    server.Accept();
                    // A-share heartbeats carry msgType "0" as a string.
                    Func<string, bool> heartbeat = f => f.Contains("\"msgType\":\"0\"");

                    Assert.True(AStockPushQuoteSubscriber.Subscribe(AStockPushMsgType.RealTimeQuotations, 600000));
                    var subscribe = server.Read(heartbeat);
                    Assert.Contains("\"symbols\":\"600000.SH\"", subscribe);
                    // Real-time quotations are subscribed under page 108.
                    Assert.Contains("\"pageID\":108", subscribe);

                    // Fields are NUL-separated and the frame ends with a newline. The leading 108
                    // matches the subscribed page, and "7.30" is read back as the last price.
                    server.Write(string.Join("\0", "108", "600000", "SH", "-", "7.30", "1200000", "8652000", "7.15", "7.25", "7.12", "7.15", "0.06", "0.84%", "7.20", "7.21", "0.4%", "1.1", "600000", "600000") + "\n");
                    IAStockMsg msg;
                    Assert.True(quotes.TryTake(out msg, 10000));
                    var quote = Assert.IsType<AStockHqUserTQuoteMsg>(msg);
                    Assert.Equal(AStockPushMsgType.RealTimeQuotations, quote.ResponseType);
                    Assert.Equal("600000", quote.Symbol);
                    Assert.Equal("7.30", quote.LastPx);
                    // The row update goes through the dispatcher, so it is waited for rather than
                    // asserted at once.
                    Assert.True(MainDispatcher.WaitFor(() => entity.NowV == "7.30"));

                    Assert.True(AStockPushQuoteSubscriber.Unsubscribe(AStockPushMsgType.RealTimeQuotations, 600000));
                    var unsubscribe = server.Read(heartbeat);
                    // Unsubscribe uses msgType "2" with the same symbol form.
                    Assert.Contains("\"msgType\":\"2\"", unsubscribe);
                    Assert.Contains("\"symbols\":\"600000.SH\"", unsubscribe);
                }
                finally
                {
                    // Removes both handlers from the static event.
                    AStockPushQuoteSubscriber.OnReceiveQuoteMsg -= onQuote;
                    AStockPushQuoteSubscriber.OnReceiveQuoteMsg -= onRow;
                    AStockPushQuoteSubscriber.Close();
                }
            }
        }

        [Fact]
        public void J08_AListThatArrivesAfterTheBoardTabChangedIsKeptForItsOwnBoard()
        {
            // Answers by the type query value: "1" gets the Shanghai list, any other value the
            // Shenzhen one.
            LocalSites.Reply("hqstock/MktData/categoryList.ashx", (r, body) => r.QueryString["type"] == "1"
                ? "{\"code\":0,\"info\":\"\",\"data\":[{\"innercode\":600000,\"stockcode\":\"600000\",\"stockname\":\"浦发银行\",\"nowv\":\"7.21\",\"updownrate\":\"0.84%\",\"market\":1}]}"
                : "{\"code\":0,\"info\":\"\",\"data\":[{\"innercode\":1,\"stockcode\":\"000001\",\"stockname\":\"平安银行\",\"nowv\":\"10.50\",\"updownrate\":\"1.20%\",\"market\":2}]}");
            MainDispatcher.Ensure();
            // The UI thread is busy while the Shanghai list comes back, and the user picks the
            // Shenzhen tab before that list is shown.
            var busy = new ManualResetEventSlim();
            // Holds the UI dispatcher for up to ten seconds, so the Shanghai reply cannot be
            // applied before the tab switch.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() => busy.Wait(10000)));
            var viewModel = new AStockQuotationsViewModel(new ActivableViewModel());
            // The switch happens while the constructor's Shanghai request may still be
            // outstanding.
            viewModel.ShenzhenBoardCommand.Execute(null);
            // Releases the dispatcher so the queued list updates run.
            busy.Set();

            Assert.True(MainDispatcher.WaitFor(() => viewModel.TabDatas.ContainsKey((int)AStockCategory.ShanghaiBoard)
                                                     && viewModel.TabDatas.ContainsKey((int)AStockCategory.ShenzhenBoard)));
            // The late Shanghai list is filed under its own board, not the now-current one.
            Assert.Equal(600000, viewModel.TabDatas[(int)AStockCategory.ShanghaiBoard].Single().ContractId);
            Assert.Equal(1, viewModel.TabDatas[(int)AStockCategory.ShenzhenBoard].Single().ContractId);
            // The list on screen is the very collection stored for the Shenzhen board.
            Assert.Same(viewModel.TabDatas[(int)AStockCategory.ShenzhenBoard], viewModel.ObsAStock);
        }
    }
}
