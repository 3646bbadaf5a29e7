using System;
using System.Linq;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Discuss;
using ElviLor.Infrastructure.Models.WebResposeModels.News;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J19: a contract's news list (its own reply envelope, result 1 = success) and its discussion
    /// page, from the market site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J19_NewsAndDiscussionTests
    {
        [Fact]
        public void J19_NewsListAndDiscussionPageAreParsed()
        {
            string newsQuery = null;
            LocalSites.Reply("newsfut/Api/getnewsList.ashx", (r, b) =>
            {
                newsQuery = r.Url.Query;
                return "{\"result\":1,\"message\":\"\",\"count\":41,\"news_list\":[{\"Time\":\"2024-01-15 09:12\",\"Title\":\"铜价走强\",\"TipUrl\":\"https://news.example/1\"}]}";
            });
            string discussion = null;
            LocalSites.Reply("info/discuss/getlistbycontract", (r, body) =>
            {
                discussion = body;
                return "{\"error_no\":0,\"error_info\":\"\",\"data\":{\"pageData\":[{\"topicID\":88,\"userName\":\"老张\",\"title\":\"看多\",\"likedCount\":3,\"isLiked\":1}]}}";
            });

            var news = LocalSites.Call<NewsListModel>(done => CommunicationFactory.GetNewsList(done, 5, 2, 20));
            var topics = LocalSites.Call<ContractDiscussionModel>(done => OtherApi.GetDisscussByContractId(done, "5", "u-token"));

            Assert.Contains("contractId=5&page=2&size=20", newsQuery);
            Assert.Equal(41, news.Total);
            Assert.Equal(Tuple.Create("2024-01-15 09:12", "铜价走强", "https://news.example/1"), news.NewList.Single());
            Assert.Contains("\"contractID\":\"5\"", discussion);
            Assert.Equal(0, topics.ErrorNo);
            var topic = topics.Data.Single();
            Assert.Equal(88, topic.TopicId);
            Assert.Equal("看多", topic.Title);
            Assert.True(topic.IsLiked);
        }
    }
}
