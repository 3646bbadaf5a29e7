using System.Collections.Concurrent;
using System.Linq;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J12: the intraday chart asks the quote service on 127.0.0.1 for the minute bars of its
    /// contract; each bar gets its average price, and the right axis labels the price levels by
    /// their change against the previous settlement (the panes are built from these on the UI
    /// thread, which these tests do not run).
    /// </summary>
    [Collection("LocalSites")]
    public class J12_RealTimeTests
    {
        // Newest first; prices scaled by 10^place, turnover by 10^place as well; a sign before a
        // price marks the move, not a negative price.
        private const string Share = "{\"code\":0,\"info\":\"\",\"data\":{\"contractID\":1101,\"symbol\":\"rb2405\",\"contractName\":\"rb\","
            + "\"tradeDate\":\"20261211\",\"place\":1,\"preSettlementPrice\":3500,\"count\":3,\"scount\":345,"
            + "\"timeaxistext\":[\"09:00\",\"10:15\"],\"timeaxisindex\":[1,76],\"timeData\":["
            + "{\"timeStamp\":\"20261211090200\",\"nowV\":\"-35000\",\"curVolume\":0,\"curValue\":0},"
            + "{\"timeStamp\":\"20261211090100\",\"nowV\":\"+35200\",\"curVolume\":30,\"curValue\":1056000},"
            + "{\"timeStamp\":\"20261211090000\",\"nowV\":\"+35100\",\"curVolume\":10,\"curValue\":351000}]}}";

        [Fact]
        public void J12_MinuteBarsGetTheirAverageLineAndThePercentAxis()
        {
            var asked = new BlockingCollection<string>();
            LocalSites.Reply("hqfut/MktData/share.ashx", (r, body) => { asked.Add(body); return Share; });
            var chart = new RealTimeViewModel(null);

            chart.Load(new ContractInfo(BoardCategory.Future) { ContractId = 1101 });

            string request;
            Assert.True(asked.TryTake(out request, 10000));
            Assert.Contains("contractid=1101", request);
            UserSite.WaitFor(() => chart.PriceRightAxisY != null);
            Assert.Equal(new System.DateTime(2026, 12, 11), chart.CurrentRealTimeData.TradeDate);
            Assert.Equal("10:15", chart.CurrentRealTimeData.AxisXCollection[76]);
            var bars = chart.CurrentRealTimeData.RealTimerBars;
            Assert.Equal(new[] { 3510.0, 3520.0, 3500.0 }, bars.Select(x => x.Price));
            // Turnover over volume so far: 351000/10, then 1407000/40, a bar without trades keeps it.
            Assert.Equal(new double?[] { 3510.0, 3517.5, 3517.5 }, bars.Select(x => x.AveragePrice));

            // Highest 3520 is 20 over the settlement; with a twentieth as margin the axis runs
            // 3479..3521 in thirds of the upper half, symmetric about 3500.
            var axis = chart.PriceRightAxisY;
            Assert.Equal(new[] { 3479.0, 3486.0, 3493.0, 3500.0, 3507.0, 3514.0, 3521.0 }, axis.Keys.OrderBy(x => x));
            Assert.Equal("0.00%", axis[3500.0]);
            Assert.Equal("+0.60%", axis[3521.0]);
            Assert.Equal("-0.60%", axis[3479.0]);
            Assert.Equal("-0.20%", axis[3493.0]);
        }

        [Fact]
        public void J12_OnePastDayIsAskedForByItsDateAndDroppedOnceTheWindowClosed()
        {
            var asked = new BlockingCollection<string>();
            var closedWindow = new System.Threading.ManualResetEventSlim(true);
            LocalSites.Reply("hqfut/MktData/hisshare.ashx", (r, body) => { asked.Add(body); closedWindow.Wait(10000); return Share; });
            var contract = new ContractInfo(BoardCategory.Future) { ContractId = 1101 };

            var day = new DayRealTimeViewModel(null, contract, new System.DateTime(2026, 12, 11, 15, 0, 0));

            string request;
            Assert.True(asked.TryTake(out request, 10000));
            Assert.Contains("tradingDay=20261211", request);
            UserSite.WaitFor(() => day.PriceRightAxisY != null);
            Assert.Equal(new double?[] { 3510.0, 3517.5, 3517.5 }, day.CurrentRealTimeData.RealTimerBars.Select(x => x.AveragePrice));

            // The window resets the day when it closes; a reply after that is not shown.
            closedWindow.Reset();
            var closed = new DayRealTimeViewModel(null, contract, new System.DateTime(2026, 12, 10));
            DayRealTimeViewModel.LastTradingDay = System.DateTime.MinValue;
            closedWindow.Set();
            Assert.True(asked.TryTake(out request, 10000));
            System.Threading.Thread.Sleep(500);
            Assert.Null(closed.CurrentRealTimeData);
        }
    }
}
