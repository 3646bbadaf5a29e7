using System.Linq;
using ElviLor.DataManager;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// A decrypted reply of the user site through the parser its request uses.
    /// </summary>
    internal static class DecryptedReply
    {
        public static T Parse<T>(string json) where T : class
        {
            return ParseManager<T, IHttpResultInfo>.Parser(new HttpResultInfo { JsonResponse = new JsonString(json) });
        }
    }

    /// <summary>
    /// J28: the live tab's strategy list and the selected strategy's detail. Both requests are
    /// encrypted with the withheld key and carry the token of IUiService (WPF), so they are tested
    /// from the reply step: the decrypted replies through the parsers the requests use, into the
    /// view models the live tab creates.
    /// </summary>
    public class J28_QuantStrategyListTests
    {
        [Fact]
        public void J28_ListSelectsTheStrategyAPushAskedForKeepsItOnRefreshAndShowsItsDetail()
        {
            var list = new LiveTabViewModel(null).QuantStrategyListViewModel;
            const string reply = "{\"error_no\":0,\"error_info\":\"\",\"data\":[" +
                "{\"strategyID\":\"S1\",\"strategyName\":\"趋势一号\",\"subStatus\":1}," +
                "{\"strategyID\":\"S2\",\"strategyName\":\"套利二号\",\"followStatus\":1}]}";

            // As UserCommon.GoCloudStrategyDetail does before the quant list is open.
            list.GotoStrategyId = "S2";
            list.Update(DecryptedReply.Parse<QuantStrategyListModel>(reply));

            Assert.Equal(new[] { "S1", "S2" }, list.ObsStrategyInfo.Select(s => s.StrategyId).ToArray());
            Assert.Equal(new[] { true, false }, list.ObsStrategyInfo.Select(s => s.IsSub).ToArray());
            Assert.Equal(new[] { false, true }, list.ObsStrategyInfo.Select(s => s.IsFollow).ToArray());
            Assert.Equal("S2", list.SelectItem.StrategyId);
            Assert.Null(list.GotoStrategyId);
            Assert.False(list.IsShowEmptyTip);

            // A refresh brings new rows: the strategy stays selected by its id.
            list.Update(DecryptedReply.Parse<QuantStrategyListModel>(reply));
            Assert.Same(list.ObsStrategyInfo[1], list.SelectItem);

            list.DetailViewModel.Update(DecryptedReply.Parse<QuantStrategyDetailModel>(
                "{\"error_no\":0,\"error_info\":\"\",\"strategyID\":\"S2\",\"strategyName\":\"套利二号\",\"winRate\":\"61%\"," +
                "\"subStatus\":1,\"followStatus\":1,\"followRight\":1,\"posList\":[{\"contractID\":5,\"symbol\":\"cu2401\",\"posSide\":\"多\"}]}"));
            var detail = list.DetailViewModel.StrategyDetail;
            Assert.Equal("S2", detail.StrategyId);
            Assert.Equal("61%", detail.WinRate);
            Assert.True(detail.IsSub);
            Assert.True(detail.IsFollow);
            Assert.Equal("修改托管", detail.FollowBtnText);

            list.Update(DecryptedReply.Parse<QuantStrategyListModel>("{\"error_no\":0,\"error_info\":\"\",\"data\":[]}"));
            Assert.True(list.IsShowEmptyTip);
            Assert.Null(list.SelectItem);
        }
    }
}
