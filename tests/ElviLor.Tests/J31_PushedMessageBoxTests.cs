using System;
using System.Linq;
using System.Reflection;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Models.WebResposeModels.MsgCenter;
using ElviLor.Presentation.ViewModels.Views.MsgCenter;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// A frame of the push feed handed to PushQuoteSubscriber's receive step, the handler its link
    /// calls for each frame (the link itself is J07's; it can be opened once per process).
    /// </summary>
    internal static class PushedFrame
    {
        public static IMsg Receive(params string[] fields)
        {
            IMsg received = null;
            Action<IMsg> onMsg = m => received = m;
            PushQuoteSubscriber.OnReceiveInternalMsg += onMsg;
            try
            {
                typeof(PushQuoteSubscriber).GetMethod("Client_OnReceive", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { string.Join("\0", fields) });
            }
            finally
            {
                PushQuoteSubscriber.OnReceiveInternalMsg -= onMsg;
            }
            return received;
        }
    }

    /// <summary>
    /// J31: a pushed message becomes the message the main window routes to its box view model.
    /// </summary>
    public class J31_PushedMessageBoxTests
    {
        [Fact]
        public void J31_PushedCloudMessageBecomesTheMessageOfItsBox()
        {
            // The main window opens a CloudPushBoxViewModel for a CloudPushMsg.
            var msg = Assert.IsType<CloudPushMsg>(PushedFrame.Receive("104", "F-8001", "2", "17", "t-token", "云托管已开仓", "7", "80012345"));

            Assert.Equal("云托管已开仓", msg.Content);
            Assert.Equal(17, msg.StrategyId);
            Assert.Equal("80012345", msg.BrokerAccount);
        }

        [Fact]
        public void J31_MessageCentreShowsTheSelectedCategoryPageByPageAndDropsAnotherCategorysPage()
        {
            // What the early warning and system boxes open; the requests carry the token of
            // IUiService (WPF), so the replies are handed in from the reply step.
            var centre = new MsgCenterViewModel();
            centre.UpdateCategories(DecryptedReply.Parse<MsgCategoryListModel>("{\"error_no\":0,\"error_info\":\"\",\"data\":[" +
                "{\"FromUserID\":1,\"TitleContent\":\"系统消息\",\"UnReadCount\":\"0\"}," +
                "{\"FromUserID\":7,\"TitleContent\":\"行情预警\",\"UnReadCount\":\"99+\"}]}"));
            Assert.Equal(1, centre.SelectCategory.FromUserId);

            centre.SelectCategory = centre.ObsMsgCategory[1];
            const string page = "{{\"error_no\":0,\"error_info\":\"\",\"total\":3,\"data\":[{{\"FromUserID\":7,\"Title\":\"{0}\"}}]}}";
            centre.UpdateMsgList(7, 1, DecryptedReply.Parse<MsgListByCategoryIdModel>(string.Format(page, "a")));
            centre.UpdateMsgList(1, 1, DecryptedReply.Parse<MsgListByCategoryIdModel>(string.Format(page, "late")));
            centre.UpdateMsgList(7, 2, DecryptedReply.Parse<MsgListByCategoryIdModel>(string.Format(page, "b")));

            Assert.Equal(new[] { "a", "b" }, centre.ObsMsg.Select(m => m.Title).ToArray());
            Assert.Equal(3, centre.Total);
            Assert.False(centre.IsShowEmptyMsg);
            Assert.True(centre.SelectCategory.IsShowUnReadFlag);
        }
    }
}
