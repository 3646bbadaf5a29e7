using System.Collections.Generic;
using System.Linq;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Presentation.ViewModels.CustomerService;
using NIM;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J29: the customer service chat over the chat SDK stand-in, which hands every message sent
    /// back through its receive event.
    /// </summary>
    public class J29_CustomerServiceTests
    {
        [Fact]
        public void J29_SentMessageComesBackIntoTheConversationAndHistoryAndStaffMessagesWaitWhileHidden()
        {
            var chat = CustomerServiceViewModel.Instance;
            chat.UserName = "j29-user";
            chat.StaffId = "j29-staff";
            var shown = new List<NIMIMMessage>();
            var flicks = new List<bool>();
            EventAggregator.Instance.GetEvent<FlickWindowEvent>().Subscribe(flicks.Add);
            chat.AddMessageEvent += (m, receive) => shown.Add(m);
            try
            {
                chat.IsVisibly = true;
                chat.SendText("你好[微笑]");

                var sent = Assert.IsType<NIMTextMessage>(shown.Single());
                Assert.Equal("你好[微笑]", sent.TextContent);
                Assert.Equal("j29-user", sent.SenderID);
                Assert.Equal("j29-staff", sent.ReceiverID);

                NIMIMMessage[] history = null;
                NIMApi.GetHistoryMessages(chat.StaffId, m => history = m, 0, 20);
                Assert.Same(sent, history.Single());

                // Hidden window: the staff's message waits and counts as unread; another
                // conversation's message is not taken.
                chat.IsVisibly = false;
                TalkAPI.SendMessage(new NIMTextMessage { SenderID = "j29-staff", ReceiverID = "j29-user", TextContent = "您好" });
                TalkAPI.SendMessage(new NIMTextMessage { SenderID = "other-staff", ReceiverID = "j29-user", TextContent = "?" });

                Assert.Single(shown);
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
