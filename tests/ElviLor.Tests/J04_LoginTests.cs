using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Presentation.ViewModels.UserLogin;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J04: the login panel as the login window gets it (UserLoginViewModel's InputViewModel). The
    /// login request and its reply are encrypted with the withheld key, so the login is tested from
    /// the reply step: the decrypted reply through the login's parser into the panel's callback.
    /// </summary>
    [Collection("LocalSites")]
    public class J04_LoginTests
    {
        public J04_LoginTests()
        {
            // The login window's sign-up panel asks for its agreement text when it is built. The
            // site answers nothing, which the DataManager reads as no reply without decrypting;
            // an unanswered path (404) would throw out of its reply callback.
            LocalSites.Reply("userfut/clientv1/qryregpage.ashx", "");
        }

        [Fact]
        public void J04_LoginReplyCarriesTheTokensAndAnAccountWithoutPasswordGoesToTheResetPanel()
        {
            var reply = DecryptedReply.Parse<UserLoginModel>(
                "{\"error_no\":0,\"error_info\":\"\",\"userToken\":\"u-token\",\"livetoken\":\"l-token\",\"needSetPwd\":1}");
            Assert.Equal(0, reply.ErrorNo);
            Assert.Equal("u-token", reply.UserToken);
            Assert.Equal("l-token", reply.LiveToken);
            Assert.True(reply.IsNeedSetPassword);

            var login = new UserLoginViewModel();
            var input = login.InputViewModel;
            input.UserName = "13800000002";
            input.IsLogining = true;
            UserSite.Back(input, "OnUserLoginBack", reply);

            Assert.False(input.IsLogining);
            Assert.True(login.IsResetPwdVisibile);
            Assert.False(login.IsLoginInputVisibile);
            Assert.Equal("13800000002", login.ResetPwdViewModel.UserName);
        }

        [Fact]
        public void J04_RefusedLoginIsShownOnThePanel()
        {
            var reply = DecryptedReply.Parse<UserLoginModel>("{\"error_no\":1002,\"error_info\":\"密码错误\"}");
            Assert.Equal("", reply.UserToken);

            var login = new UserLoginViewModel();
            var input = login.InputViewModel;
            input.IsLogining = true;
            UserSite.Back(input, "OnUserLoginBack", reply);

            Assert.Equal(1002, input.ErrorNo);
            Assert.Equal("密码错误", input.ErrorInfo);
            Assert.False(input.IsLogining);
            Assert.True(login.IsLoginInputVisibile);
            Assert.False(login.IsResetPwdVisibile);
        }

        [Fact]
        public void J04_MissingPhoneOrPasswordIsReportedWithoutARequest()
        {
            var input = new UserLoginViewModel().InputViewModel;
            input.Password = "abc123";
            input.LoginCommand.Execute(null);
            Assert.Equal("请输入手机号码", input.ErrorInfo);

            input.UserName = "13800000003";
            input.Password = "";
            input.LoginCommand.Execute(null);
            Assert.Equal("请输入密码", input.ErrorInfo);
            Assert.False(input.IsLogining);
        }
    }
}
