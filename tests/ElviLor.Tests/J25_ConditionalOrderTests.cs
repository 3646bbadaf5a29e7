using System.Threading;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Presentation.ViewModels.Trade.ConditionOrder;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J25: the running conditional orders of the real account are listed, listed again when a
    /// conditional order has been created or modified (ConOrderChangeEvent), and a selected
    /// running order is paused.
    /// </summary>
    [Collection("LocalSites")]
    public class J25_ConditionalOrderTests
    {
        [Fact]
        public void J25_ConditionalOrdersAreListedRelistedAfterAChangeAndPaused()
        {
            MainDispatcher.Ensure();
            TradeApi.IsRealTrade = true;
            TradeApi.TradeAccount = J22_TradeFundsTests.LocalAccount();
            var queries = 0;
            var tab = -1;
            LocalSites.Reply("counter/cloud/condition/qryorder.ashx", (r, body) =>
            {
                tab = (int)UserSite.Param(body)["tab"];
                Interlocked.Increment(ref queries);
                return UserSite.Encrypted("{\"error_no\":0,\"error_info\":\"\",\"data\":[" +
                    "{\"conditionID\":11,\"symbol\":\"cu2401\",\"name\":\"沪铜2401\",\"orderSide\":\"Buy\",\"status\":1,\"statusStr\":\"运行中\",\"quantity\":2,\"condiValues\":\"[]\"}," +
                    "{\"conditionID\":12,\"symbol\":\"al2401\",\"name\":\"沪铝2401\",\"orderSide\":\"Sell\",\"status\":2,\"statusStr\":\"已暂停\",\"quantity\":1,\"condiValues\":\"[]\"}]}");
            });
            string statusRequest = null;
            LocalSites.Reply("counter/cloud/condition/changestatus.ashx", (r, body) =>
            {
                statusRequest = UserSite.Param(body).ToString(Newtonsoft.Json.Formatting.None);
                return UserSite.Encrypted("{\"error_no\":0,\"error_info\":\"\"}");
            });

            var vm = new ConOrderViewModel(null);
            try
            {
                vm.QryConOrder();
                Assert.True(MainDispatcher.WaitFor(() => vm.ObsConOrder.Count == 2 && !vm.IsShowLoading));
                Assert.Equal(new[] { 11, 12 }, new[] { vm.ObsConOrder[0].ConditionId, vm.ObsConOrder[1].ConditionId });
                Assert.False(vm.IsShowEmptyTip);
                // Tab 0 is the orders not yet finished; the others are the history.
                Assert.Equal(0, tab);

                EventAggregator.Instance.GetEvent<ConOrderChangeEvent>().Publish(true);
                UserSite.WaitFor(() => queries == 2);

                vm.SelectInfo = vm.ObsConOrder[0];
                vm.PauseCommand.Execute(null);
                UserSite.WaitFor(() => statusRequest != null && queries == 3);
                Assert.Contains("\"conditionID\":11", statusRequest);
                Assert.Contains("\"status\":2", statusRequest);
                Assert.Contains("\"pass\":0", statusRequest);
            }
            finally
            {
                vm.Dispose();
            }
        }
    }
}
