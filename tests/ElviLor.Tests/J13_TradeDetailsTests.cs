/*
 * Checks the trade-detail calls beside the chart against canned replies from LocalSites. The
 * detail-list call sends the contract id and count in its query and parses every row. The
 * order-book call keeps the sign of the price change but drops the leading + or - on the high and
 * settlement prices. An empty detail reply ends with null given to the completion callback. A last
 * test sets TransactionPosition properties directly to check that the bid-size flag survives a
 * later assignment of an unchanged ask price.
 */
using ElviLor.DataManager;
using ElviLor.Infrastructure.Models.WebResposeModels.Transaction;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J13: the trade details beside the chart (detail list and order book) from the market site
    /// on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J13_TradeDetailsTests
    {
        [Fact]
        public void J13_DetailListCarriesItsContractAndTheOrderBookLosesOnlyTheLimitSigns()
        {
            string query = null;
            LocalSites.Reply("hqfut/MktData/transactionDetail.ashx", (r, b) =>
            {
                query = r.Url.Query;
                return "{\"code\":0,\"info\":\"\",\"data\":[{\"time\":\"09:30:01\",\"nowV\":\"68010\",\"currHands\":\"12\",\"addPos\":\"+4\",\"posSide\":\"多开\"}," +
                       "{\"time\":\"09:30:02\",\"nowV\":\"68000\",\"currHands\":\"3\",\"addPos\":\"-3\",\"posSide\":\"空平\"}]}";
            });
            // highP "+68100" and settlementPrice "-67900" are expected without their signs, while
            // upDown "-90" keeps its sign.
            LocalSites.Reply("hqfut/MktData/pcHandicap.ashx",
                "{\"code\":0,\"info\":\"\",\"data\":{\"contractID\":5,\"nowV\":\"68010\",\"upDown\":\"-90\",\"bidP\":\"68000\",\"bids\":\"3\",\"askP\":\"68020\",\"asks\":\"4\",\"highP\":\"+68100\",\"settlementPrice\":\"-67900\"}}");

            var details = LocalSites.Call<TransactionDetailList>(done => CommunicationFactory.GetTransactionDetailList(5, 2, done));
            var book = LocalSites.Call<TransactionPosition>(done => CommunicationFactory.GetTransactionPostion(5, done));

            Assert.Contains("contractID=5&count=2", query);
            // The reply rows carry no contract id, so the 5 expected here is the one passed to the
            // call.
            Assert.Equal(5, details.ContractID);
            Assert.Equal(2, details.TransactionDetails.Count);
            Assert.Equal("+4", details.TransactionDetails[0].AddPosition);
            Assert.Equal("空平", details.TransactionDetails[1].PositionSide);
            Assert.Equal("68000", book.BidPrice);
            Assert.Equal("4", book.AskSize);
            Assert.Equal("-90", book.UpDown);
            Assert.Equal("68100", book.HighPirce);
            Assert.Equal("67900", book.SettlementPrice);
        }

        [Fact]
        public void J13_AnEmptyDetailReplyGivesTheCallbackNull()
        {
            LocalSites.Reply("hqfut/MktData/transactionDetail.ashx", "");
            Assert.Null(LocalSites.Call<TransactionDetailList>(done => CommunicationFactory.GetTransactionDetailList(5, 2, done)));
        }

        [Fact]
        public void J13_APushedQuoteWithTheSameAskPriceKeepsTheBidSizeFlag()
        {
            // The pushed quote sets the bid size, then the ask price, on the shown snapshot.
            var book = new TransactionPosition { AskPrice = "68020", BidSize = "3" };
            // The bid size moves from 3 to 5, then the ask price is set again to its existing
            // 68020. The flag raised by the first change must still be set after that.
            book.BidSize = "5";
            book.AskPrice = "68020";
            Assert.True(book.BidSizeIsFlicker);
        }
    }
}
