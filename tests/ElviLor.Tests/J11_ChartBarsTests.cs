using System;
using System.Collections.Concurrent;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J11: the K-line chart asks the quote service on 127.0.0.1 for the bars of its contract and
    /// period; they become its price series, from which the panes and their indicators are built
    /// on the UI thread (WPF, which these tests do not run).
    /// </summary>
    [Collection("LocalSites")]
    public class J11_ChartBarsTests
    {
        // Newest first, prices scaled by 10^place, as the service sends them.
        private const string KLine = "{\"code\":0,\"info\":\"\",\"data\":{\"contractID\":1101,\"symbol\":\"rb2405\",\"total\":3,\"place\":1,\"timeData\":["
            + "{\"sqs\":\"20261211000000\",\"o\":35200,\"c\":35050,\"h\":35300,\"l\":35000,\"v\":30,\"op\":9},"
            + "{\"sqs\":\"20261210000000\",\"o\":35100,\"c\":35200,\"h\":35250,\"l\":35080,\"v\":20,\"op\":8},"
            + "{\"sqs\":\"20261209000000\",\"o\":35000,\"c\":35100,\"h\":35150,\"l\":34900,\"v\":10,\"op\":7}]}}";

        [Fact]
        public void J11_TheBarsOfTheContractBecomeItsPriceSeries()
        {
            var asked = new BlockingCollection<string>();
            LocalSites.Reply("hqfut/MktData/kLine.ashx", (r, body) => { asked.Add(body); return KLine; });
            var chart = new StockChartViewModel(null) { CurrentKLineType = MapTypeEnum.Day };

            chart.RequestData(new ContractInfo(BoardCategory.Future) { ContractId = 1101 });

            string request;
            Assert.True(asked.TryTake(out request, 10000));
            Assert.Contains("contractid=1101", request);
            Assert.Contains("type=6", request);
            UserSite.WaitFor(() => chart.CurrentKLineModel != null);
            var series = chart.CurrentKLineModel.PriceSeries;
            Assert.Equal(new[] { new DateTime(2026, 12, 9), new DateTime(2026, 12, 10), new DateTime(2026, 12, 11) }, series.Time);
            Assert.Equal(new[] { 3500.0, 3510.0, 3520.0 }, series.Open);
            Assert.Equal(new[] { 3515.0, 3525.0, 3530.0 }, series.High);
            Assert.Equal(new[] { 3490.0, 3508.0, 3500.0 }, series.Low);
            Assert.Equal(new[] { 3510.0, 3520.0, 3505.0 }, series.Close);
            Assert.Equal(new[] { 10.0, 20.0, 30.0 }, series.Volume);
        }

        [Fact]
        public void J11_AnErrorReplyKeepsTheBarsShown()
        {
            var replies = new BlockingCollection<string>();
            replies.Add(KLine);
            replies.Add("{\"code\":-1,\"info\":\"busy\"}");
            // Bounded: a blocked answer would hold up the one thread that answers every test.
            LocalSites.Reply("hqfut/MktData/kLine.ashx", (r, body) =>
            {
                string next;
                return replies.TryTake(out next, 10000) ? next : "";
            });
            var chart = new StockChartViewModel(null) { CurrentKLineType = MapTypeEnum.Day };
            var content = new ContractInfo(BoardCategory.Future) { ContractId = 1101 };
            chart.RequestData(content);
            UserSite.WaitFor(() => chart.CurrentKLineModel != null);
            var shown = chart.CurrentKLineModel;

            chart.RequestData(content);
            UserSite.WaitFor(() => replies.Count == 0);
            System.Threading.Thread.Sleep(300);

            Assert.Same(shown, chart.CurrentKLineModel);
            Assert.Equal(3, shown.PriceSeries.Time.Count);
        }
    }
}
