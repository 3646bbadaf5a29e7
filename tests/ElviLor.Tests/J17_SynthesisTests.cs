/*
 * Covers two parts of the market overview. One is parsing the industry-index reply into IndusData
 * through ArbitrateApi and a local-site handler. The other is a pushed quote frame updating a row
 * already in the main list; that test registers no site reply and feeds the frame through
 * PushedFrame.Receive.
 */
using System.Linq;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J17: the market overview's industry indexes, from the market site on 127.0.0.1, and the
    /// pushed prices of its main list.
    /// </summary>
    [Collection("LocalSites")]
    public class J17_SynthesisTests
    {
        [Fact]
        public void J17_IndustryIndexesAreParsed()
        {
            LocalSites.Reply("hqfut/mktdata/clientIndexContractDataList.ashx",
                "{\"code\":0,\"info\":\"\",\"data\":{\"industryIndex\":[{\"contractID\":9001,\"symbol\":\"NFMI\",\"contractName\":\"有色指数\",\"nowV\":\"1523.4\",\"upDownRate\":\"+0.8%\",\"futureType\":3}]}}");

            var model = LocalSites.Call<SynthesisDataModel>(done => ArbitrateApi.GetSynPlateData(done));

            // Single fails if the parser yields anything but the one index in the reply.
            var index = model.IndusData.Single();
            Assert.Equal(9001, index.ContractId);
            Assert.Equal("有色指数", index.ContractName);
            Assert.Equal("+0.8%", index.UpDownRate);
            // futureType is read as a number. The rate string is kept as sent, sign included.
            Assert.Equal(3, index.FutureType);
        }

        [Fact]
        public void J17_APushedCommodityClassQuoteMovesItsMainListRow()
        {
            var synthesis = new FuturesQuotationsViewModel(new ActivableViewModel()).SynthesisViewModel;
            var row = new ContractInfoModel(BoardCategory.Future) { ContractId = 8801, LastPrice = "3500", UpDownRate = "0.1%" };
            // The row is added to ObsData directly, and the pushed frame must find it there by its
            // contract id 8801.
            synthesis.MainViewModel.ObsData.Add(row);

            // The rows are subscribed under CommodityClass (12): type, page, contract, last, rate.
            PushedFrame.Receive("99", "12", "8801", "3512", "+0.4%");

            // Both fields change in place on the same row object the test added.
            Assert.Equal("3512", row.LastPrice);
            Assert.Equal("+0.4%", row.UpDownRate);
        }
    }
}
