/*
 * Tests two paged lists. The news tab loads page 1 when activated, and LoadMore appends pages
 * until the reply's count is reached; a failed page is asked again by the next call. The
 * discussion list sends the lowest topic id it holds as minTopicID and stops after a page shorter
 * than the first. Each handler records what it was asked in a queue that the test reads in order.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.RegularExpressions;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J19: the news tab (its own reply envelope, result 1 = success) and the discussion list of
    /// the F10 panel page through the market site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J19_NewsAndDiscussionTests
    {
        [Fact]
        public void J19_NewsTabLoadsPageOneOnActivationAndLoadMoreAppendsUntilTheTotal()
        {
            MainDispatcher.Ensure();
            var asked = new BlockingCollection<string>();
            // Pages start at 1, so the value 0 makes no page fail.
            var failPage = 0;
            LocalSites.Reply("newsfut/Api/getnewsList.ashx", (r, b) =>
            {
                var page = int.Parse(r.QueryString["page"]);
                // Decided before the request is recorded: the test changes failPage once it has seen it.
                var fail = page == failPage;
                asked.Add(r.QueryString["contractId"] + "/" + page + "/" + r.QueryString["size"]);
                if (fail)
                    return "{\"result\":0,\"message\":\"busy\"}";
                // Pages 1 and 2 return 20 items and page 3 returns five, against a count of 45: 20
                // + 20 + 5 = 45.
                var items = Enumerable.Range(0, page < 3 ? 20 : 5).Select(i => "{\"Time\":\"09:00\",\"Title\":\"t" + i + "\",\"TipUrl\":\"http://127.0.0.1/n\"}");
                return "{\"result\":1,\"message\":\"\",\"count\":45,\"news_list\":[" + string.Join(",", items) + "]}";
            });

            var viewModel = new NewsTabViewModel(new ActivableViewModel());
            viewModel.IsActive = true;
            Assert.True(MainDispatcher.WaitFor(() => viewModel.ObsNews.Count == 20));
            // Requests are recorded as contractId/page/size. The tab asks with contract 0 and page
            // size 20.
            Assert.Equal("0/1/20", LocalSites.Next(asked));
            Assert.Equal(Tuple.Create("09:00", "t0", "http://127.0.0.1/n"), viewModel.ObsNews.First());

            // A failed page leaves the list as it was and is asked again by the next LoadMore.
            failPage = 2;
            viewModel.LoadMore();
            Assert.Equal("0/2/20", LocalSites.Next(asked));
            failPage = 0;
            // Each poll that does not yet see 40 rows calls LoadMore again. Since failPage is
            // reset, the retry gets page 2's items.
            Assert.True(MainDispatcher.WaitFor(() =>
            {
                if (viewModel.ObsNews.Count == 40)
                    return true;
                viewModel.LoadMore();
                return false;
            }));
            // The retry asks for page 2 again, which shows the failed page did not move the page
            // number on.
            Assert.Equal("0/2/20", LocalSites.Next(asked));

            viewModel.LoadMore();
            Assert.True(MainDispatcher.WaitFor(() => viewModel.ObsNews.Count == 45));
            // Page 3's five items bring the list to 45, the reply's count.
            Assert.Equal("0/3/20", LocalSites.Next(asked));
            Assert.Equal("t4", viewModel.ObsNews.Last().Item2);

            // Every item is shown: nothing more is asked.
            viewModel.LoadMore();
            string more;
            Assert.False(asked.TryTake(out more, 500));
        }

        /// <summary>
        /// Builds a discussion reply of count topics whose ids fall by one from from; for example,
        /// Topics(100, 20) gives ids 100 down to 81. The envelope uses error_no and a pageData
        /// list.
        /// </summary>
        private static string Topics(int from, int count)
        {
            var items = Enumerable.Range(0, count).Select(i =>
                "{\"topicID\":" + (from - i) + ",\"userID\":1,\"userName\":\"u\",\"title\":\"看多\",\"content\":\"c\",\"likedCount\":3,\"isLiked\":1,\"commentCount\":0,\"time\":\"\",\"images\":[]}");
            return "{\"error_no\":0,\"error_info\":\"\",\"data\":{\"pageData\":[" + string.Join(",", items) + "]}}";
        }

        [Fact]
        public void J19_DiscussionPagesFromTheLastTopicAndStopsAfterAShortPage()
        {
            MainDispatcher.Ensure();
            var asked = new BlockingCollection<int>();
            var bodies = new BlockingCollection<string>();
            LocalSites.Reply("info/discuss/getlistbycontract", (r, body) =>
            {
                bodies.Add(body);
                // The request body is JSON, and the handler reads minTopicID from it with a regex.
                var minTopic = int.Parse(Regex.Match(body, "\"minTopicID\"\\s*:\\s*(\\d+)").Groups[1].Value);
                asked.Add(minTopic);
                // minTopicID 0 marks the first request and gets 20 topics. Any later request gets
                // three topics starting one below minTopicID.
                return minTopic == 0 ? Topics(100, 20) : Topics(minTopic - 1, 3);
            });

            var viewModel = new ContractDiscussionViewModel();
            viewModel.ContractId = 9;
            Assert.True(MainDispatcher.WaitFor(() => viewModel.ObsDiscussion.Count == 20));
            // The body carries the contract id as a JSON string, "9".
            Assert.Contains("\"contractID\":\"9\"", LocalSites.Next(bodies));
            var topic = viewModel.ObsDiscussion.First();
            Assert.Equal(100, topic.TopicId);
            Assert.Equal("看多", topic.Title);
            // isLiked 1 in the reply becomes true.
            Assert.True(topic.IsLiked);

            viewModel.LoadMore();
            Assert.True(MainDispatcher.WaitFor(() => viewModel.ObsDiscussion.Count == 23));
            Assert.Equal(0, LocalSites.Next(asked));
            // The second request sends 81, the lowest id of the first page, and gets 80, 79 and 78
            // back.
            Assert.Equal(81, LocalSites.Next(asked));
            Assert.Equal(78, viewModel.ObsDiscussion.Last().TopicId);

            // The short page was the last one.
            viewModel.LoadMore();
            int more;
            Assert.False(asked.TryTake(out more, 500));
        }
    }
}
