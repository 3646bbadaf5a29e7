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
    /// J35: the usage counts the client queues when it exits reach the server.
    /// </summary>
    [Collection("LocalSites")]
    public class J35_ExceptionReportTests
    {
        [Fact]
        public void J35_ExitCountIsQueuedAndSent()
        {
            var points = new BlockingCollection<string>();
            LocalSites.Reply("fullsearch/useraction/addaction", (r, body) =>
            {
                points.Add(Encoding.UTF8.GetString(Convert.FromBase64String(body)));
                return "{\"error_no\":0}";
            });

            UserCountPointMonitor.AddApplicationExitEvent();

            // A batch the monitor's timer took just before may come first.
            JToken exit = null;
            while (exit == null)
            {
                string batch;
                Assert.True(points.TryTake(out batch, 10000), "no exit count");
                exit = JArray.Parse(batch).FirstOrDefault(p => (int)p["eventType"] == 2);
            }
        }
    }
}
