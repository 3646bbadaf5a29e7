using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using ElviLor.Client;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J35: an unhandled exception reported as App.SendExceptionMessageToServer reports it.
    /// </summary>
    [Collection("LocalSites")]
    public class J35_ExceptionReportTests
    {
        [Fact]
        public void J35_ExceptionReportAndItsUsagePointReachTheServer()
        {
            var logs = new BlockingCollection<string>();
            var points = new BlockingCollection<string>();
            LocalSites.Reply("userfut/pc/uploaderrorlog.ashx", (r, body) => { logs.Add(body); return "{\"error_no\":0}"; });
            LocalSites.Reply("fullsearch/useraction/addaction", (r, body) =>
            {
                points.Add(Encoding.UTF8.GetString(Convert.FromBase64String(body)));
                return "{\"error_no\":0}";
            });
            string exception;
            try
            {
                throw new InvalidOperationException("J35 report");
            }
            catch (Exception e)
            {
                exception = e.ToString();
            }

            // The steps of App.SendExceptionMessageToServer, with the client assembly's version.
            UserCountPointMonitor.AddUserCountPoint(0, null, exception);
            var clientVersion = typeof(AppViewModel).Assembly.GetName().Version.ToString();
            var textPlus = $"Version={clientVersion}," +
                           $"OperateSystem={Utility.GetSystemName()}," +
                           $"MacAddress={Utility.GetCurrentMacAddress()}";
            var answered = new System.Threading.ManualResetEventSlim();
            Assert.True(CommunicationFactory.SendExceptionLog(textPlus + "::" + exception, () => answered.Set()));

            string log;
            Assert.True(logs.TryTake(out log, 10000), "no exception log");
            Assert.StartsWith("errorLog=Version=" + clientVersion + ",OperateSystem=", log);
            Assert.Contains("::System.InvalidOperationException: J35 report", log);
            Assert.True(answered.Wait(10000), "the caller's callback did not run");
            // The usage point goes with the monitor's next five-second batch.
            JToken point = null;
            while (point == null)
            {
                string batch;
                Assert.True(points.TryTake(out batch, 12000), "no usage point");
                point = JArray.Parse(batch).FirstOrDefault(p => (string)p["tag"] == exception);
            }
            Assert.Equal(0, (int)point["eventType"]);
        }
    }
}
