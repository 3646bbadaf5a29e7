/*
 * Checks paging of the market overview's news list. Choosing a plate asks the news site for page 1
 * of that contract, and LoadMoreNews asks for the next page and appends it. No request goes out
 * once every item the reply counts is shown. The handler records contractId/page pairs in a queue
 * that the test reads in order.
 */
using System.Collections.Concurrent;
using System.Linq;
using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J17: the market overview's news list, as the futures board creates the overview, against a
    /// market site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J17_SynthesisNewsTests
    {
        [Fact]
        public void J17_ChoosingAPlateLoadsItsNewsAndMoreNewsAppendsTheNextPageUntilTheTotal()
        {
            MainDispatcher.Ensure();
            var asked = new BlockingCollection<string>();
            LocalSites.Reply("newsfut/Api/getnewsList.ashx", (r, b) =>
            {
                var page = int.Parse(r.QueryString["page"]);
                asked.Add(r.QueryString["contractId"] + "/" + page);
                // Page 1 returns 20 items and any later page returns 5, against a count of 25. Two
                // pages fill the list exactly: 20 + 5 = 25.
                var items = Enumerable.Range(0, page == 1 ? 20 : 5).Select(i => "{\"Time\":\"09:0" + page + "\",\"Title\":\"p" + page + "-" + i + "\",\"TipUrl\":\"http://127.0.0.1/n\"}");
                return "{\"result\":1,\"message\":\"\",\"count\":25,\"news_list\":[" + string.Join(",", items) + "]}";
            });

            // The plate's intraday chart is asked for too; no bars here.
            LocalSites.Reply("hqfut/MktData/share.ashx", "{\"code\":1,\"info\":\"no bars\"}");

            // The overview is taken from the futures board that creates it, rather than built on
            // its own.
            var synthesis = new FuturesQuotationsViewModel(new ActivableViewModel()).SynthesisViewModel;
            synthesis.SelectPlate = new SynIndustryData { ContractId = 3 };
            Assert.True(MainDispatcher.WaitFor(() => synthesis.ObsNews.Count == 20));
            Assert.Equal("3/1", LocalSites.Next(asked));

            synthesis.LoadMoreNews();
            Assert.True(MainDispatcher.WaitFor(() => synthesis.ObsNews.Count == 25));
            Assert.Equal("3/2", LocalSites.Next(asked));
            // "p2-4" is the fifth item of page 2, which shows that page was appended after page
            // 1's rows.
            Assert.Equal("p2-4", synthesis.ObsNews.Last().Item2);

            // Every item is shown: nothing more is asked.
            synthesis.LoadMoreNews();
            string more;
            // A 500 ms wait that finds nothing queued shows the third LoadMoreNews sent no request
            // once 25 of 25 items were shown.
            Assert.False(asked.TryTake(out more, 500));
        }
    }
}
