using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using ElviLor.Presentation.ViewModels.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J35: the usage counts the client queues when it exits reach the server at once.
    /// </summary>
    [Collection("LocalSites")]
    public class J35_ExceptionReportTests
    {
        [Fact]
        public void J35_ExitCountIsQueuedAndSentAtOnce()
        {
            var points = new BlockingCollection<string>();
            LocalSites.Reply("fullsearch/useraction/addaction", (r, body) =>
            {
                points.Add(Encoding.UTF8.GetString(Convert.FromBase64String(body)));
                return "{\"error_no\":0}";
            });

            UserCountPointMonitor.AddApplicationExitEvent();

            // Sent by the exit itself, before the monitor's five-second batch.
            string batch;
            Assert.True(points.TryTake(out batch, 4000), "no exit count");
            Assert.Contains(JArray.Parse(batch), p => (int)p["eventType"] == 2);
        }
    }
}
