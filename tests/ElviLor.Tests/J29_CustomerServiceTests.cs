using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Presentation.ViewModels.CustomerService;
using NIM;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J29: the customer service chat as the program starts it after login: the chat settings
    /// from the user site, then the chat SDK stand-in; a staff message sent through the stand-in
    /// comes in through its receive event.
    /// </summary>
    public class J29_CustomerServiceTests
    {
        [Fact]
        public void J29_SettingsStartTheChatAndStaffMessagesWaitWhileHidden()
        {
            LocalSites.Reply("userfut/pc/getimconfig.ashx", (r, b) => r.QueryString["userToken"] != "j29 token" ? "" :
                "{\"code\":0,\"msg\":\"\",\"data\":{\"appKey\":\"k29\",\"enable\":true,\"tips\":\"客服在线时间9:00-17:00\"," +
                "\"ImAccount\":{\"username\":\"j29-user\",\"password\":\"p\",\"avatar\":\"http://a/u.png\"}," +
                "\"staff\":{\"imAccount\":\"j29-staff\",\"nickname\":\"小艾\"}}}");
            var chat = CustomerServiceViewModel.Instance;
            chat.Init("j29 token");
            Assert.True(SpinWait.SpinUntil(() => chat.IsEnable, 10000));
            Assert.Equal("j29-user", chat.UserName);
            Assert.Equal("http://a/u.png", chat.UserAvatar);
            Assert.Equal("j29-staff", chat.StaffId);
            Assert.Equal("小艾", chat.Title);
            Assert.Equal("客服在线时间9:00-17:00", chat.Tips);

            var shown = new List<NIMIMMessage>();
            var flicks = new List<bool>();
            EventAggregator.Instance.GetEvent<FlickWindowEvent>().Subscribe(flicks.Add);
            chat.AddMessageEvent += (m, receive) => shown.Add(m);
            try
            {
                // Hidden window: the staff's message waits and counts as unread; another
                // conversation's message is not taken.
                chat.IsVisibly = false;
                TalkAPI.SendMessage(new NIMTextMessage { SenderID = "j29-staff", ReceiverID = "j29-user", TextContent = "您好" });
                TalkAPI.SendMessage(new NIMTextMessage { SenderID = "other-staff", ReceiverID = "j29-user", TextContent = "?" });

                Assert.Empty(shown);
                Assert.Equal("您好", ((NIMTextMessage)chat.NoInUiMessages.Single()).TextContent);
                Assert.Equal(1, chat.UnreadCount);
                Assert.Equal(new[] { true }, flicks);
            }
            finally
            {
                EventAggregator.Instance.GetEvent<FlickWindowEvent>().Unsubscribe(flicks.Add);
                chat.NoInUiMessages.Clear();
                chat.UnreadCount = 0;
            }
        }
    }
}
