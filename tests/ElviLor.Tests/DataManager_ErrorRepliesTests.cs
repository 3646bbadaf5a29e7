using ElviLor.DataManager;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// The rule the jobs' data paths rest on: a reply whose code is not 0 comes back as a model
    /// with the server's (or the operation's) error and without data, never as a half-filled one.
    /// </summary>
    [Collection("LocalSites")]
    public class DataManager_ErrorRepliesTests
    {
        [Fact]
        public void TradeErrorWithoutTextNamesTheFailedOperationAndLeavesTheDataUnset()
        {
            // The settlement reply is encrypted with the withheld key: its decrypted text, as
            // TradeApi.GetSettleMentModel parses it.
            var settlement = TupleParseManager<TupleDataModel, string, TupleDataModelEnum>.Parser(
                TupleDataModelEnum.SettleMent, "{\"error_no\":12,\"text\":\"不应读取\"}");

            Assert.Equal(12, settlement.ErrorNo);
            Assert.Equal("获取结算单失败", settlement.ErrorInfo);
            Assert.Null(settlement.Data1);
        }
    }
}
