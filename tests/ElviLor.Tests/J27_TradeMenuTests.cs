using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.TradeMenu;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J27: the password change form checks its inputs before anything is sent; the saved order
    /// settings reach the order panel.
    /// </summary>
    public class J27_TradeMenuTests
    {
        [Fact]
        public void J27_PasswordChangeChecksTheInputs()
        {
            var vm = new AlterPwdViewModel(PwdType.Fund);
            vm.OkCommand.Execute(null);
            Assert.Equal("请输入初始密码", vm.ErrorInfo);

            vm.InitialPwd = "123456";
            vm.NewPwd = "654321";
            vm.OkCommand.Execute(null);
            Assert.Equal("请再次输入新密码", vm.ErrorInfo);

            vm.RepeatNewPwd = "654320";
            vm.OkCommand.Execute(null);
            Assert.Equal("两次输入的新密码不一致", vm.ErrorInfo);
        }

        /// <summary>
        /// After trade login the account's saved order settings are asked for (the counter's reply,
        /// encrypted with the withheld key, is handed in from the reply step); the order panel then
        /// opens with the saved order type.
        /// </summary>
        [Fact]
        public void J27_SavedOrderSettingsReachTheOrderPanelAfterLogin()
        {
            var reply = DecryptedReply.Parse<OrderConfigModel>("{\"error_no\":0,\"error_info\":\"\",\"data\":[" +
                "{\"configType\":1,\"orderType\":4,\"list\":[]},{\"configType\":2,\"orderType\":2,\"list\":[]}]}");
            MainDispatcher.Ensure();
            UserSite.Back(new TradeLoginViewModel(), "OnQryOrderConfigBack", reply);
            var left = new TradeLeftViewModel(null);
            try
            {
                Assert.Equal((int)OrderType.UpLimit, left.OrderTypeValue);
                Assert.False(left.IsLMTPrice);
                Assert.Equal((int)OrderType.DST, TradeApi.DicOrderConfig[2]);
            }
            finally
            {
                left.UnInitialize();
                TradeApi.DicOrderConfig.Clear();
            }
        }
    }
}
