using System.Collections.Concurrent;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J09: adding the contract of the trend page to the futures watch list through the trade
    /// details view model. The trend page that owns it is left out: its navigation answers the
    /// announcement with WPF calls. The add is encrypted with the withheld key, so it is tested
    /// from the reply step: the decrypted reply through the parser into the view model's callback.
    /// </summary>
    public class J09_AddToWatchListTests
    {
        [Fact]
        public void J09_OnlyASuccessfulAddIsAnnounced()
        {
            MainDispatcher.Ensure();
            var announced = new BlockingCollection<bool>();
            EventAggregator.Instance.GetEvent<UserSelectionResultEvent>().Subscribe(announced.Add);
            try
            {
                var details = new TransactionInfoViewModel(null);
                UserSite.Back(details, "OnAddUserSelectionBack", DecryptedReply.Parse<WebResposeBaseModel>("{\"error_no\":0,\"error_info\":\"\"}"));
                bool result;
                Assert.True(announced.TryTake(out result, 10000));
                Assert.True(result);

                // A refusal is not announced.
                UserSite.Back(details, "OnAddUserSelectionBack", DecryptedReply.Parse<WebResposeBaseModel>("{\"error_no\":3,\"error_info\":\"full\"}"));
                Assert.False(announced.TryTake(out result, 1000));
            }
            finally
            {
                EventAggregator.Instance.GetEvent<UserSelectionResultEvent>().Unsubscribe(announced.Add);
            }
        }
    }
}
