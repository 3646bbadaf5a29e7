using System.Collections.Concurrent;
using ElviLor.Presentation.ViewModels.UserLogin;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J05: the sign-up and reset-password panels of the login window, against the user service on
    /// 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J05_RegisterResetTests
    {

        public J05_RegisterResetTests()
        {
            // The sign-up panel asks for its agreement text when it is built.
            LocalSites.Reply("userfut/clientv1/qryregpage.ashx", (r, b) => UserSite.Encrypted("{\"error_no\":0}"));
        }

        [Fact]
        public void J05_ResetChecksTheCodeThenSendsTheNewPasswordAndReturnsToLogin()
        {
            var checks = new BlockingCollection<JObject>();
            var resets = new BlockingCollection<JObject>();
            LocalSites.Reply("userfut/client/checkverifycode.ashx", (r, body) =>
            {
                checks.Add(UserSite.Param(body));
                return UserSite.Encrypted("{\"error_no\":0}");
            });
            LocalSites.Reply("userfut/client/resetpwd.ashx", (r, body) =>
            {
                resets.Add(UserSite.Param(body));
                return UserSite.Encrypted("{\"error_no\":0}");
            });
            var login = new UserLoginViewModel();
            login.InputViewModel.UserName = "13800000005";
            login.InputViewModel.ForgetPwdCommand.Execute(null);
            var reset = login.ResetPwdViewModel;
            Assert.True(login.IsResetPwdVisibile);
            Assert.Equal("13800000005", reset.UserName);

            reset.UserVerifityCode = "4321";
            reset.CheckVerifyCode();
            JObject check;
            Assert.True(checks.TryTake(out check, 10000));
            Assert.Equal("13800000005", (string)check["verifyCodeToken"]);
            Assert.Equal("4321", (string)check["verifyCode"]);
            Assert.Equal(2, (int)check["verifyCodeType"]);

            reset.Password = "newpwd1";
            reset.ResetPwdCommand.Execute(null);
            JObject sent;
            Assert.True(resets.TryTake(out sent, 10000));
            Assert.Equal("4321", (string)sent["verifyCodeToken"]);
            Assert.Equal("13800000005", (string)sent["mobile"]);
            Assert.Equal("newpwd1", (string)sent["password"]);
            UserSite.WaitFor(() => login.IsLoginInputVisibile);
            Assert.False(login.IsResetPwdVisibile);
            Assert.Equal("13800000005", login.InputViewModel.UserName);
        }

        [Fact]
        public void J05_RefusedResetIsShownAndThePanelStays()
        {
            LocalSites.Reply("userfut/client/resetpwd.ashx", (r, body) => UserSite.Encrypted("{\"error_no\":3001,\"error_info\":\"验证码已过期\"}"));
            var login = new UserLoginViewModel();
            login.InputViewModel.ForgetPwdCommand.Execute(null);
            var reset = login.ResetPwdViewModel;
            reset.UserName = "13800000006";
            reset.UserVerifityCode = "1111";
            reset.Password = "newpwd1";

            reset.ResetPwdCommand.Execute(null);

            UserSite.WaitFor(() => reset.ErrorInfo == "验证码已过期");
            Assert.True(login.IsResetPwdVisibile);
            Assert.False(login.IsLoginInputVisibile);
        }

        [Fact]
        public void J05_SignUpChecksEachFieldInTurnBeforeSending()
        {
            var sent = 0;
            LocalSites.Reply("userfut/clientV1/reg.ashx", (r, body) => { sent++; return ""; });
            var register = new UserLoginViewModel().RegisterViewModel;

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
            Assert.Equal(0, sent);
        }
    }
}
