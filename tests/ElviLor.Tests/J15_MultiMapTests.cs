using System.Linq;
using System.Collections.Concurrent;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J15: the trend page's four- and six-chart layouts build their cells: the first an intraday
    /// chart, the others K-line charts of their periods, all of the page's contract.
    /// </summary>
    [Collection("LocalSites")]
    public class J15_MultiMapTests
    {
        [Fact]
        public void J15_TheFourAndSixChartLayoutsBuildTheirCells()
        {
            // Each cell loads its chart at once and then every 3 s: the site answers "no bars"
            // (an unanswered request gets a 404), and the test waits for the six
            // loads and stops the cells before it ends.
            var loads = new BlockingCollection<string>();
            LocalSites.Reply("hqfut/MktData/share.ashx", (r, b) => { loads.Add(b); return "{\"code\":1,\"info\":\"no bars\"}"; });
            LocalSites.Reply("hqfut/MktData/kLine.ashx", (r, b) => { loads.Add(b); return "{\"code\":2,\"info\":\"no bars\"}"; });
            var trend = new TrendViewModel(null);
            trend.CurrentContract = new ContractInfo(BoardCategory.Future) { ContractId = 1101 };

            trend.CurrentMap = trend.MultiMapValue.First(x => x.Value == (int)MultiMapEnum.FourMap);

            Assert.True(trend.IsShowMultiMap);
            var cells = trend.ObsMapData.ToList();
            Assert.Equal(4, cells.Count);
            Assert.NotNull(cells[0].RealTimeChartViewModel);
            Assert.Null(cells[0].StockChartViewModel);
            Assert.Equal(new[] { MapTypeEnum.Day, MapTypeEnum.FiveMinutes, MapTypeEnum.FifteenMinutes },
                cells.Skip(1).Select(x => x.StockChartViewModel.CurrentKLineType).ToArray());
            Assert.All(cells, x => Assert.Equal(1101, x.CurrentContract.ContractId));

            trend.CurrentMap = trend.MultiMapValue.First(x => x.Value == (int)MultiMapEnum.SixMap);
            Assert.Equal(6, trend.ObsMapData.Count);
            Assert.Equal(new[] { MapTypeEnum.ThirtyMinutes, MapTypeEnum.SixtyMinutes },
                trend.ObsMapData.Skip(4).Select(x => x.StockChartViewModel.CurrentKLineType).ToArray());

            // Going back to four keeps the first four cells as they were.
            trend.CurrentMap = trend.MultiMapValue.First(x => x.Value == (int)MultiMapEnum.FourMap);
            Assert.Equal(cells, trend.ObsMapData.ToList());

            string load;
            for (var i = 0; i < 6; i++)
                Assert.True(loads.TryTake(out load, 10000));
            foreach (var cell in cells)
                cell.Dispose();
        }
    }
}
