using System;
using System.Net;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.UserLogin;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>Runs alone: the proxy it sets is process-wide.</summary>
    [CollectionDefinition("Process-wide proxy", DisableParallelization = true)]
    public class ProcessWideProxyCollection
    {
    }

    /// <summary>
    /// J06: the proxy chosen in the login window's proxy list (ProxyAddrSelectViewModel, as the
    /// login panel creates it) becomes every request's proxy and is remembered for the next start.
    /// </summary>
    [Collection("Process-wide proxy")]
    public class J06_ProxyTests
    {
        [Fact]
        public void J06_ChosenProxyIsAppliedToRequestsAndRemembered()
        {
            var before = WebRequest.DefaultWebProxy;
            try
            {
                var vm = new ProxyAddrSelectViewModel();
                vm.CurrentAddr = new ProxyData { Host = "127.0.0.2", Port = 8118, Name = "u", Pwd = "p" };

                Assert.True(vm.SaveProxyToLocal());

                var proxy = Assert.IsType<WebProxy>(WebRequest.DefaultWebProxy);
                Assert.Equal(new Uri("http://127.0.0.2:8118/"), proxy.Address);
                Assert.Equal("u", ((NetworkCredential)proxy.Credentials).UserName);
                Assert.Equal("127.0.0.2", UserHabitMap.GetHabitByType(UserHabitType.DefaultProxyHost).HabitInfo);
            }
            finally
            {
                WebRequest.DefaultWebProxy = before;
            }
        }

        [Fact]
        public void J06_SavingWithoutAChoiceKeepsTheProxyAndAsksForOne()
        {
            var before = WebRequest.DefaultWebProxy;
            var vm = new ProxyAddrSelectViewModel();

            Assert.False(vm.SaveProxyToLocal());

            Assert.Equal("请从列表中选择一个代理", vm.ErrorInfo);
            Assert.Same(before, WebRequest.DefaultWebProxy);
        }
    }
}
