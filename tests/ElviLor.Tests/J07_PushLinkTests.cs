using System;
using System.Collections.Concurrent;
using System.Threading;
using ElviLor.DataManager.TCP;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J07's push link: LongTcpClient, the link the quote push feeds run on, against a framed
    /// server on 127.0.0.1.
    /// </summary>
    public class J07_PushLinkTests
    {
        [Fact]
        public void J07_LinkReconnectsByItselfAndRaisesOnConnectedSoSubscriptionsAreSentAgain()
        {
            using (var server = new FramedServer(0, "IQHQ"))
            {
                var client = new LongTcpClient("127.0.0.1", server.Port, "IQHQ");
                var received = new BlockingCollection<string>();
                var errors = 0;
                client.Connect();
                // As the subscribers do: handlers attached after Connect, subscriptions replayed
                // from OnConnected.
                client.OnReceive += received.Add;
                client.OnError += e => Interlocked.Increment(ref errors);
                client.OnConnected += c => c.Send("subscribe 5,7");
                try
                {
                    server.Accept();
                    Assert.True(client.Connected);
                    Assert.True(client.Send("subscribe 5,7"));
                    Assert.Equal("subscribe 5,7", server.Read());

                    server.DropClient();
                    server.Accept();
                    Assert.Equal("subscribe 5,7", server.Read());
                    Assert.True(errors > 0);

                    server.Write("99\u00000\u00005");
                    string msg;
                    Assert.True(received.TryTake(out msg, 10000));
                    Assert.Equal("99\u00000\u00005", msg);
                }
                finally
                {
                    client.ForceDisConnect(true);
                }
                Assert.False(client.Connected);
                Assert.False(client.Send("after close"));
            }
        }
    }
}
