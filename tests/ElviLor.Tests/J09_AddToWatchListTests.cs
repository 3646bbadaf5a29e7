using System.Collections.Concurrent;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J09: adding the contract of the trend page to the futures watch list through the trade
    /// details view model, against the user site on 127.0.0.1. The trend page that owns it is
    /// left out: its navigation answers the announcement with WPF calls.
    /// </summary>
    [Collection("LocalSites")]
    public class J09_AddToWatchListTests
    {
        [Fact]
        public void J09_AddSendsTheContractAndTheFuturesGroupAndOnlyASuccessIsAnnounced()
        {
            MainDispatcher.Ensure();
            var sent = new BlockingCollection<string>();
            var reply = "{\"error_no\":0,\"error_info\":\"\"}";
            LocalSites.Reply("userfut/userstock/adduserstock.ashx", (r, body) =>
            {
                sent.Add(UserSite.Param(body).ToString(Newtonsoft.Json.Formatting.None));
                return UserSite.Encrypted(reply);
            });
            var announced = new BlockingCollection<bool>();
            var token = EventAggregator.Instance.GetEvent<UserSelectionResultEvent>().Subscribe(announced.Add);
            try
            {
                var details = new TransactionInfoViewModel(null);
                details.AddUserSelection(new ContractInfo(BoardCategory.Future) { ContractId = 5 });
                string request;
                Assert.True(sent.TryTake(out request, 10000));
                Assert.Contains("\"contractID\":\"5\"", request);
                Assert.Contains("\"groupID\":\"6\"", request);
                bool result;
                Assert.True(announced.TryTake(out result, 10000));
                Assert.True(result);

                // A refusal is not announced.
                reply = "{\"error_no\":3,\"error_info\":\"full\"}";
                details.AddUserSelection(new ContractInfo(BoardCategory.Future) { ContractId = 7 });
                Assert.True(sent.TryTake(out request, 10000));
                Assert.False(announced.TryTake(out result, 1000));
            }
            finally
            {
                EventAggregator.Instance.GetEvent<UserSelectionResultEvent>().Unsubscribe(token);
            }
        }
    }
}
