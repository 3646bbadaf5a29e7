using System.Linq;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J17: the market overview's industry indexes, from the market site on 127.0.0.1.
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

            var index = model.IndusData.Single();
            Assert.Equal(9001, index.ContractId);
            Assert.Equal("有色指数", index.ContractName);
            Assert.Equal("+0.8%", index.UpDownRate);
            Assert.Equal(3, index.FutureType);
        }
    }
}
