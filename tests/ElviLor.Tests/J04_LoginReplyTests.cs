using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J04's data path: the login request to the user site on 127.0.0.1 and its reply.
    /// </summary>
    [Collection("LocalSites")]
    public class J04_LoginReplyTests
    {
        [Fact]
        public void J04_LoginSendsTheCredentialsAndReadsTheTokens()
        {
            string mobile = null, password = null;
            LocalSites.Reply("userfut/clientv1/login.ashx", (r, body) =>
            {
                var param = UserSite.Param(body);
                mobile = (string)param["mobile"];
                password = (string)param["password"];
                return UserSite.Encrypted(mobile == "13800000000" && password == "secret"
                    ? "{\"error_no\":0,\"error_info\":\"\",\"userToken\":\"u-token\",\"livetoken\":\"l-token\",\"needSetPwd\":1}"
                    : "{\"error_no\":1002,\"error_info\":\"密码错误\"}");
            });

            string error;
            var model = LocalSites.Call<UserLoginModel>(done => UsersApi.UserLogin("13800000000", "secret", done, out error));

            Assert.Equal("13800000000", mobile);
            Assert.Equal(0, model.ErrorNo);
            Assert.Equal("u-token", model.UserToken);
            Assert.Equal("l-token", model.LiveToken);
            Assert.True(model.IsNeedSetPassword);

            var refused = LocalSites.Call<UserLoginModel>(done => UsersApi.UserLogin("13800000000", "wrong", done, out error));
            Assert.Equal(1002, refused.ErrorNo);
            Assert.Equal("密码错误", refused.ErrorInfo);
            Assert.Equal("", refused.UserToken);
        }
    }
}
