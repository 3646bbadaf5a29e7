using System.Linq;
using ElviLor.DataManager;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Utilities;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J21: the broker list and the trade-login reply. Both requests carry the logged-in user's
    /// token from IUiService, which needs WPF and does not run here, so they are tested from the
    /// step after the request: the decrypted replies through the parsers the requests use.
    /// </summary>
    public class J21_TradeLoginRepliesTests
    {
        [Fact]
        public void J21_BrokersAreGroupedByTheirPinyinAndTheLoginReplyCarriesTheToken()
        {
            var brokers = ParseManager<FuturesCompanysModel, string>.Parser(
                "{\"error_no\":0,\"error_info\":\"\",\"argeementTip\":\"开户协议\",\"data\":[{\"companyID\":7,\"brokerType\":7,\"brokerName\":\"中信期货\",\"isOnline\":1,\"tradingCounter\":1}," +
                "{\"companyID\":9,\"brokerType\":9,\"brokerName\":\"国泰君安期货\",\"isOnline\":1}]}");
            var login = ParseManager<TradeLoginModel, IHttpResultInfo>.Parser(new HttpResultInfo
            {
                JsonResponse = new JsonString("{\"error_no\":0,\"error_info\":\"\",\"tradeToken\":\"t-token\",\"isSigned\":0,\"h5Url\":\"https://sign.example/\"}")
            });

            Assert.Equal("开户协议", brokers.ArgeementTip);
            Assert.Equal(new[] { "Z", "G" }, brokers.ComapyInfos.Select(c => c.GroupKey).ToArray());
            Assert.Equal(TradeCounterType.CTP, brokers.ComapyInfos[0].TradeCounter);
            Assert.Equal("t-token", login.TradeLoginInfo.TradeToken);
            Assert.False(login.TradeLoginInfo.IsSigned);
            Assert.Equal("https://sign.example/", login.TradeLoginInfo.H5Url);
        }
    }
}
