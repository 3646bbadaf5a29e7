using ElviLor.Infrastructure.Enums;
using ElviLor.Presentation.ViewModels.Trade.TradeMenu;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J27: the password change form names the password it changes and checks its inputs before
    /// anything is sent.
    /// </summary>
    public class J27_TradeMenuTests
    {
        [Fact]
        public void J27_PasswordChangeNamesItsPasswordAndChecksTheInputs()
        {
            Assert.Equal("修改交易密码", new AlterPwdViewModel(PwdType.Trade).WinTitle);
            var vm = new AlterPwdViewModel(PwdType.Fund);
            Assert.Equal("修改资金密码", vm.WinTitle);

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
    }
}
