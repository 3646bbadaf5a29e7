/*
 * Checks that a setting reply, a list reply and a pushed frame parse into early-warning models. It
 * also checks that a pushed warning's contract is found in the contract cache whatever its board.
 * The setting and list replies go through DecryptedReply. The pushed frame goes through
 * PushedFrame into PushQuoteSubscriber's receive step. The contract lookup swaps
 * DataCache.ContractList and restores it afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using ElviLor.DataManager.DataCache;
using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn;
using ElviLor.Presentation.ViewModels.Common;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J30: a contract's early warning as set (the reply the setting window loads; the requests are
    /// encrypted with the withheld key), the list of all warnings and a pushed warning.
    /// </summary>
    public class J30_MarketEarlyWarnTests
    {
        [Fact]
        public void J30_SetWarningIsReadBackAndPushedWarningIsParsed()
        {
            // The first setting is on with a value and a unit; the second is off with a blank
            // value.
            var set = DecryptedReply.Parse<GetEarlyWarnModel>("{\"error_no\":0,\"error_info\":\"\",\"symbol\":\"cu2401\",\"contractID\":5,\"contractName\":\"沪铜2401\"," +
                "\"lastPx\":\"68010\",\"upDownRate\":\"1.2%\",\"upDownRateLimit\":\"5\",\"priceStep\":10,\"userSettings\":[" +
                "{\"conditionID\":1,\"conditionName\":\"价格高于\",\"conditionValue\":\"69000\",\"status\":1,\"unit\":\"元\"}," +
                "{\"conditionID\":2,\"conditionName\":\"价格低于\",\"conditionValue\":\"\",\"status\":0}]}");

            Assert.Equal(0, set.ErrorNo);
            Assert.Equal(5, set.ContratctId);
            // upDownRateLimit arrives as the string "5" but is read as a double; priceStep arrives
            // as a number.
            Assert.Equal(5d, set.UpDownRateLimit);
            Assert.Equal(10d, set.PriceStep);
            // The second setting's blank conditionValue is expected to read as 0.
            Assert.Equal(new[] { 69000d, 0d }, set.UserSetting.Select(s => s.CondititonValue).ToArray());
            Assert.Equal(1, set.UserSetting[0].Status);

            // PushedFrame joins these fields with "\0" into one frame; the second field is read as
            // the contract id, the third as the title and the fourth as the content.
            var pushed = Assert.IsType<MarketEarlyWarnMsg>(PushedFrame.Receive("7", "5", "沪铜2401预警", "最新价69010，高于69000"));
            Assert.Equal(5, pushed.ContractId);
            Assert.Equal("沪铜2401预警", pushed.Title);
            Assert.Equal("最新价69010，高于69000", pushed.Content);
        }

        [Fact]
        public void J30_TheEarlyWarningListReadsEachContractsWarningAndAFailureReadsNone()
        {
            // The reply the early-warning list (opened from the watch list) loads.
            var list = DecryptedReply.Parse<GetAllEarlyWranModel>("{\"error_no\":0,\"error_info\":\"\",\"datas\":[" +
                "{\"contractID\":5,\"symbol\":\"cu2401\",\"highestPrice\":\"69000\",\"smart\":1}," +
                "{\"contractID\":8,\"symbol\":\"rb2405\",\"downRate\":\"3\"}]}");
            Assert.Equal(new[] { 5, 8 }, list.Data.Select(w => w.ContratctId).ToArray());
            Assert.Equal("69000", list.Data[0].HighestPrice);
            // The first item, with smart 1, shows "已开启"; the second, with no smart field, shows
            // "未开启".
            Assert.Equal(new[] { "已开启", "未开启" }, list.Data.Select(w => w.Smart).ToArray());

            // This error reply has no error_info and still carries one item in datas.
            var failed = DecryptedReply.Parse<GetAllEarlyWranModel>("{\"error_no\":3,\"datas\":[{\"contractID\":5}]}");
            // The missing text is filled with a fixed failure message.
            Assert.Equal("查询我的预警失败", failed.ErrorInfo);
            // The list is dropped on a failed reply even though datas had an item.
            Assert.Empty(failed.Data);
        }

        [Fact]
        public void J30_APushedWarningFindsItsContractOnEveryBoard()
        {
            // A pushed warning names no board, so "去看看" asks with BoardCategory.None.
            var cached = DataCache.ContractList;
            // The cache holds one contract on each of two boards, so a lookup must search more
            // than one board to find both.
            DataCache.ContractList = new Dictionary<BoardCategory, List<ContractInfo>>
            {
                { BoardCategory.Future, new List<ContractInfo> { new ContractInfo(BoardCategory.Future) { ContractId = 5 } } },
                { BoardCategory.AStock, new List<ContractInfo> { new ContractInfo(BoardCategory.AStock) { ContractId = 600000 } } }
            };
            try
            {
                Assert.Equal(BoardCategory.Future, UserCommon.GetContractInfo(5, BoardCategory.None).BoardCategory);
                Assert.Equal(BoardCategory.AStock, UserCommon.GetContractInfo(600000, BoardCategory.None).BoardCategory);
                // An id that is on no board gives null rather than a default contract.
                Assert.Null(UserCommon.GetContractInfo(7, BoardCategory.None));
            }
            finally
            {
                // ContractList is shared static state, so the original is restored here whatever
                // the asserts did.
                DataCache.ContractList = cached;
            }
        }
    }
}
