using ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder;
using ElviLor.Presentation.ViewModels.Trade.ConditionOrder;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J25: the running conditional orders of the real account reach the list, the selected order
    /// stays selected across a refresh, and an error reply leaves the list as it was. The broker
    /// counter's replies are encrypted with the withheld key, so they are handed in from the reply
    /// step.
    /// </summary>
    public class J25_ConditionalOrderTests
    {
        private const string Orders = "{\"error_no\":0,\"error_info\":\"\",\"data\":[" +
            "{\"conditionID\":11,\"symbol\":\"cu2401\",\"name\":\"沪铜2401\",\"orderSide\":\"Buy\",\"status\":1,\"statusStr\":\"运行中\",\"quantity\":2,\"condiValues\":\"[]\"}," +
            "{\"conditionID\":12,\"symbol\":\"al2401\",\"name\":\"沪铝2401\",\"orderSide\":\"Sell\",\"status\":2,\"statusStr\":\"已暂停\",\"quantity\":1,\"condiValues\":\"[]\"}]}";

        [Fact]
        public void J25_ConditionalOrdersAreListedKeepTheirSelectionAndSurviveAnErrorReply()
        {
            MainDispatcher.Ensure();
            var vm = new ConOrderViewModel(null);
            try
            {
                UserSite.Back(vm, "OnQryConOrderBack", DecryptedReply.Parse<ConOrderModel>(Orders));
                Assert.True(MainDispatcher.WaitFor(() => vm.ObsConOrder.Count == 2));
                Assert.False(vm.IsShowEmptyTip);
                // Status 2 is a paused order: the row menu offers to start it.
                Assert.Equal(2, vm.ObsConOrder[1].Status);

                vm.SelectInfo = vm.ObsConOrder[1];
                var before = vm.ObsConOrder;
                UserSite.Back(vm, "OnQryConOrderBack", DecryptedReply.Parse<ConOrderModel>(Orders));
                Assert.True(MainDispatcher.WaitFor(() => vm.ObsConOrder != before));
                Assert.Same(vm.ObsConOrder[1], vm.SelectInfo);

                var shown = vm.ObsConOrder;
                UserSite.Back(vm, "OnQryConOrderBack", DecryptedReply.Parse<ConOrderModel>("{\"error_no\":3,\"error_info\":\"交易token失效\"}"));
                Assert.True(MainDispatcher.WaitFor(() => !vm.IsShowLoading));
                Assert.Same(shown, vm.ObsConOrder);
                Assert.Equal(12, vm.SelectInfo.ConditionId);
                // The contract column and the delete prompt show the order's name.
                Assert.Equal("沪铝2401", vm.SelectInfo.Name);
            }
            finally
            {
                vm.Dispose();
            }
        }
    }
}
