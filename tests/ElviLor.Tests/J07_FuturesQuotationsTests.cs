using System;
using System.Collections.Concurrent;
using ElviLor.DataManager;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J07: the futures board's lists come from the market site and its prices from the push feed
    /// (PushQuoteSubscriber over LongTcpClient), both served on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J07_FuturesQuotationsTests
    {
        [Fact]
        public void J07_BoardListIsLoadedAndParsedAtStart()
        {
            LocalSites.Reply("hqfut/MktData/contractDataList.ashx",
                "{\"code\":0,\"info\":\"\",\"type\":4,\"data\":[" +
                "{\"contractID\":5,\"symbol\":\"cu2401\",\"contractName\":\"沪铜2401\",\"nowV\":\"68010\",\"upDownRate\":\"1.2%\",\"curVolume\":1200,\"currHands\":\"+12\",\"futureType\":2}," +
                "{\"contractID\":7,\"symbol\":\"al2401\",\"contractName\":\"沪铝2401\",\"nowV\":\"18955\",\"currHands\":\"-7\"}]}");

            var list = CommunicationFactory.GetFuturesQuotationsWithPrice();

            Assert.NotNull(list);
            Assert.Equal(ExchangeTabs.SHFE, list.ExchangeType);
            Assert.Equal(2, list.ContractInfos.Count);
            var first = list.ContractInfos[0];
            Assert.Equal(5, first.ContractId);
            Assert.Equal("cu2401", first.Symbol);
            Assert.Equal("68010", first.LastPrice);
            Assert.Equal(1200, first.Volume);
            Assert.Equal(12, first.Shares);
            Assert.Equal(ContractTypeEnum.Main, first.ContractType);
            Assert.Equal(7, list.ContractInfos[1].Shares);
            Assert.Equal(2, list.ContractInfos[1].Index);
        }

        [Fact]
        public void J07_PushedQuoteArrivesAndTheLinkReportsItsLossAndReplaysAfterReconnecting()
        {
            var network = new BlockingCollection<bool>();
            EventAggregator.Instance.GetEvent<NetworkChangedEvent>().Subscribe(network.Add);
            var quotes = new BlockingCollection<IMsg>();
            Action<IMsg> onQuote = quotes.Add;
            PushQuoteSubscriber.OnReceiveQuoteMsg += onQuote;
            using (var server = new FramedServer(LocalSites.PushPort, "IQHQ"))
            {
                try
                {
                    PushQuoteSubscriber.Init();
                    PushQuoteSubscriber.Init();
                    Assert.True(PushQuoteSubscriber.Initialized);
                    server.Accept();
                    Func<string, bool> heartbeat = f => f.Contains("heartbeat");

                    Assert.True(PushQuoteSubscriber.SubscribeGeneral("token-1"));
                    Assert.Contains("\"msgType\":8", server.Read(heartbeat));

                    Assert.True(PushQuoteSubscriber.Subscribe("token-1", PageID.Default, 5, 7));
                    var subscribe = server.Read(heartbeat);
                    Assert.Contains("\"msgType\":\"1\"", subscribe);
                    Assert.Contains("\"contracts\":\"5,7\"", subscribe);

                    server.Write(string.Join("\0", "99", "0", "5", "cu2401", "SHFE", "20240115093000", "68010", "67800", "68100", "67700",
                        "1200", "81600000", "68000", "3", "68020", "4", "0", "0", "150000", "67500", "67600", "149000", "71000", "64200", "12", "2"));
                    IMsg msg;
                    Assert.True(quotes.TryTake(out msg, 10000));
                    var quote = Assert.IsType<DefaultQuoteMsg>(msg);
                    Assert.Equal(5, quote.ContractId);
                    Assert.Equal(68010, quote.LastPx);
                    Assert.Equal(new DateTime(2024, 1, 15, 9, 30, 0), quote.LocalTime);

                    Assert.True(PushQuoteSubscriber.Unsubscribe("token-1", PageID.Default, 7));
                    Assert.Contains("\"msgType\":\"2\"", server.Read(heartbeat));

                    server.DropClient();
                    bool state;
                    Assert.True(network.TryTake(out state, 10000));
                    Assert.False(state);
                    server.Accept();
                    // The general request is replayed first; the pages' contracts follow with the
                    // token of the logged-in IUiService, which needs WPF and does not run here.
                    var replay = server.Read(heartbeat);
                    Assert.Contains("\"msgType\":8", replay);
                    Assert.Contains("\"userToken\":\"token-1\"", replay);
                }
                finally
                {
                    PushQuoteSubscriber.OnReceiveQuoteMsg -= onQuote;
                    EventAggregator.Instance.GetEvent<NetworkChangedEvent>().Unsubscribe(network.Add);
                    PushQuoteSubscriber.Close();
                }
            }
        }
    }
}
