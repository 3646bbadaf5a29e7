using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.UserLogin;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J05: the sign-up and reset-password panels of the login window. The code check, the reset
    /// and the sign-up are encrypted with the withheld key, so their replies are tested from the
    /// reply step: the decrypted reply through the parser into the panel's callback.
    /// </summary>
    [Collection("LocalSites")]
    public class J05_RegisterResetTests
    {

        public J05_RegisterResetTests()
        {
            // The sign-up panel asks for its agreement text when it is built; the site answers
            // nothing (read as no reply, without decrypting).
            LocalSites.Reply("userfut/clientv1/qryregpage.ashx", "");
        }

        [Fact]
        public void J05_RefusedResetStaysOnItsPanelAndADoneResetReturnsToLogin()
        {
            var login = new UserLoginViewModel();
            login.InputViewModel.UserName = "13800000005";
            login.InputViewModel.Password = "oldpwd1";
            login.InputViewModel.ForgetPwdCommand.Execute(null);
            var reset = login.ResetPwdViewModel;
            Assert.True(login.IsResetPwdVisibile);
            Assert.Equal("13800000005", reset.UserName);

            UserSite.Back(reset, "OnResetPwdBack", DecryptedReply.Parse<WebResposeBaseModel>("{\"error_no\":3001,\"error_info\":\"验证码已过期\"}"));
            Assert.Equal(3001, reset.ErrorNo);
            Assert.Equal("验证码已过期", reset.ErrorInfo);
            Assert.True(login.IsResetPwdVisibile);
            Assert.False(login.IsLoginInputVisibile);

            UserSite.Back(reset, "OnResetPwdBack", DecryptedReply.Parse<WebResposeBaseModel>("{\"error_no\":0,\"error_info\":\"\"}"));
            Assert.True(login.IsLoginInputVisibile);
            Assert.False(login.IsResetPwdVisibile);
            Assert.Equal("13800000005", login.InputViewModel.UserName);
            Assert.Equal("", login.InputViewModel.Password);
        }

        [Fact]
        public void J05_SignUpChecksEachFieldInTurnBeforeSending()
        {
            var register = new UserLoginViewModel().RegisterViewModel;
            // The agreement text's empty reply shows as an error; it is in before the checks run.
            UserSite.WaitFor(() => !string.IsNullOrEmpty(register.ErrorInfo));

            register.RegisterCommand.Execute(null);
            Assert.Equal("请输入手机号码", register.ErrorInfo);
            register.UserName = "13800000007";
            register.RegisterCommand.Execute(null);
            Assert.Equal("请输入验证码", register.ErrorInfo);
            register.UserVerifityCode = "1234";
            register.RegisterCommand.Execute(null);
            Assert.Equal("请输入密码", register.ErrorInfo);
            register.Password = "ab c!";
            register.RegisterCommand.Execute(null);
            Assert.Equal("密码格式不正确", register.ErrorInfo);
        }
    }
}
