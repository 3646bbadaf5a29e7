using System.Collections.Concurrent;
using ElviLor.Presentation.ViewModels.UserLogin;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J04: the login panel as the login window gets it (UserLoginViewModel's InputViewModel),
    /// sending through UsersApi to the user service on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J04_LoginTests
    {
        const string LoginPath = "userfut/clientv1/login.ashx";

        public J04_LoginTests()
        {
            // The login window's sign-up panel asks for its agreement text when it is built; an
            // unanswered path (404) would throw out of the DataManager's reply callback.
            LocalSites.Reply("userfut/clientv1/qryregpage.ashx", (r, b) => UserSite.Encrypted("{\"error_no\":0}"));
        }

        [Fact]
        public void J04_LoginSendsTheTypedAccountAndShowsTheServicesRefusal()
        {
            var requests = new BlockingCollection<JObject>();
            LocalSites.Reply(LoginPath, (r, body) =>
            {
                requests.Add(UserSite.Param(body));
                return UserSite.Encrypted("{\"error_no\":1002,\"error_info\":\"密码错误\"}");
            });
            var login = new UserLoginViewModel();
            var input = login.InputViewModel;
            input.UserName = "13800000001";
            input.Password = "abc123";

            input.LoginCommand.Execute(null);

            JObject sent;
            Assert.True(requests.TryTake(out sent, 10000));
            Assert.Equal("13800000001", (string)sent["mobile"]);
            Assert.Equal("abc123", (string)sent["password"]);
            UserSite.WaitFor(() => input.ErrorInfo == "密码错误");
            Assert.Equal(1002, input.ErrorNo);
            Assert.False(input.IsLogining);
            Assert.True(login.IsLoginInputVisibile);
        }

        [Fact]
        public void J04_AccountWithoutPasswordIsSentToTheResetPanel()
        {
            LocalSites.Reply(LoginPath, (r, body) => UserSite.Encrypted("{\"error_no\":0,\"needSetPwd\":1,\"userToken\":\"t\"}"));
            var login = new UserLoginViewModel();
            var input = login.InputViewModel;
            input.UserName = "13800000002";
            input.Password = "abc123";

            input.LoginCommand.Execute(null);

            UserSite.WaitFor(() => login.IsResetPwdVisibile);
            Assert.False(login.IsLoginInputVisibile);
            Assert.Equal("13800000002", login.ResetPwdViewModel.UserName);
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
