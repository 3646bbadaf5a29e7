using ElviLor.DataManager;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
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
        public void MarketSiteErrorCodeGivesTheErrorAndNoData()
        {
            LocalSites.Reply("hqfut/MktData/contractDataList.ashx", "{\"code\":-3,\"info\":\"参数错误\",\"type\":4,\"data\":[{\"contractID\":5}]}");
            LocalSites.Reply("hqfut/MktData/kLine.ashx", "{\"code\":2,\"info\":\"无数据\"}");

            var list = CommunicationFactory.GetFuturesQuotationsWithPrice();
            var bars = LocalSites.Call<FutureKLineModel>(done => CommunicationFactory.GetStockChartBar(5, 10, MapTypeEnum.Day, null, done, 0));

            Assert.Equal(-3, list.ErrorNo);
            Assert.Equal("参数错误", list.ErrorInfo);
            Assert.Empty(list.ContractInfos);
            Assert.Equal(2, bars.ErrorNo);
            Assert.Equal("无数据", bars.ErrorInfo);
            Assert.Null(bars.PriceSeries);
        }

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
