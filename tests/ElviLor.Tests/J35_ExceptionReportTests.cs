using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using ElviLor.DataManager.Apis;
using ElviLor.Presentation.ViewModels.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J35: an exception report (as the App's handlers send it) and the usage counts the client
    /// queues when it exits reach the server.
    /// </summary>
    [Collection("LocalSites")]
    public class J35_ExceptionReportTests
    {
        [Fact]
        public void J35_ExceptionReportAndExitCountAreSent()
        {
            var reports = new BlockingCollection<string>();
            LocalSites.Reply("userfut/pc/uploaderrorlog.ashx", (r, body) =>
            {
                reports.Add(body);
                return "{\"error_no\":0,\"error_info\":\"\"}";
            });
            const string report = "Version=1.0.0.0,OperateSystem=Linux,MacAddress=::System.Exception: j35";
            LocalSites.Call<bool>(done => OtherApi.SendExceptionLog(report, () => done(true)));
            Assert.Equal("errorLog=" + report, reports.Single());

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
