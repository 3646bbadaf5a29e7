using ElviLor.DataManager;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J22's data: funds, settlement and the margin-monitor page of a real account. The broker
    /// counter's requests and replies are encrypted with the withheld key, so they are tested from
    /// the reply step: the decrypted replies through the parsers TradeApi uses.
    /// </summary>
    public class J22_TradeFundsTests
    {
        [Fact]
        public void J22_FundsSettlementAndMarginMonitorRepliesGiveTheirData()
        {
            var fund = DecryptedReply.Parse<FundModel>("{\"error_no\":0,\"error_info\":\"\",\"accountID\":\"80012345\",\"available\":150000.5,\"margin\":40000,\"total\":190000.5,\"riskRate\":\"21.05%\"}");
            var settlement = TupleParseManager<TupleDataModel, string, TupleDataModelEnum>.Parser(
                TupleDataModelEnum.SettleMent, "{\"error_no\":0,\"error_info\":\"\",\"text\":\"交易结算单 2024-01-15\"}");
            var monitor = TupleParseManager<TupleDataModel, string, TupleDataModelEnum>.Parser(
                TupleDataModelEnum.MarginMonitor, "{\"error_no\":0,\"error_info\":\"\",\"url\":\"https://monitor.example/query\",\"phone\":\"400-000-0000\"}");

            Assert.Equal(0, fund.ErrorNo);
            Assert.Equal(150000.5, fund.FundInfo.Avaiable);
            Assert.Equal("21.05%", fund.FundInfo.RiskRate);
            Assert.Equal(0, settlement.ErrorNo);
            Assert.Equal("交易结算单 2024-01-15", settlement.Data1.Item1);
            Assert.Equal("https://monitor.example/query", monitor.Data2.Item1);
            Assert.Equal("400-000-0000", monitor.Data2.Item2);
        }
    }
}
