using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J22's data: funds, settlement and the margin-monitor page of a real account whose broker
    /// counter (Account.CounterAddr, sent by the server) is the site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J22_TradeFundsTests
    {
        internal static Account LocalAccount()
        {
            return new Account
            {
                AccountID = "80012345",
                PassWord = "fund-pwd",
                TradeToken = "t-token",
                BrokerType = 7,
                CounterID = 3,
                CounterAddr = "http://127.0.0.1:" + LocalSites.HttpPort + "/counter/"
            };
        }

        [Fact]
        public void J22_FundsSettlementAndMarginMonitorComeBackWithTheirData()
        {
            TradeApi.IsRealTrade = true;
            TradeApi.TradeAccount = LocalAccount();
            string token = null;
            LocalSites.Reply("counter/gateway/qryasset.ashx", (r, body) =>
            {
                token = (string)UserSite.Param(body)["tradeToken"];
                return UserSite.Encrypted("{\"error_no\":0,\"error_info\":\"\",\"accountID\":\"80012345\",\"available\":150000.5,\"margin\":40000,\"total\":190000.5,\"riskRate\":\"21.05%\"}");
            });
            string settlementDate = null;
            LocalSites.Reply("counter/gateway/more/qrysettlementinfo.ashx", (r, body) =>
            {
                settlementDate = (string)UserSite.Param(body)["settlementDate"];
                return UserSite.Encrypted("{\"error_no\":0,\"error_info\":\"\",\"text\":\"交易结算单 2024-01-15\"}");
            });
            LocalSites.Reply("counter/gateway/morepage.ashx", (r, body) =>
                UserSite.Encrypted("{\"error_no\":0,\"error_info\":\"\",\"url\":\"https://monitor.example/query\",\"phone\":\"400-000-0000\"}"));

            var fund = LocalSites.Call<FundModel>(done => TradeApi.GetAccountFund(done));
            var settlement = TradeApi.GetSettleMentModel(1, "20240115");
            var monitor = TradeApi.GetMarginMonitor();

            Assert.Equal("t-token", token);
            Assert.Equal(0, fund.ErrorNo);
            Assert.Equal(150000.5, fund.FundInfo.Avaiable);
            Assert.Equal("21.05%", fund.FundInfo.RiskRate);
            Assert.Equal("20240115", settlementDate);
            Assert.Equal(0, settlement.ErrorNo);
            Assert.Equal("交易结算单 2024-01-15", settlement.Data1.Item1);
            Assert.Equal("https://monitor.example/query", monitor.Data2.Item1);
            Assert.Equal("400-000-0000", monitor.Data2.Item2);
        }
    }
}
