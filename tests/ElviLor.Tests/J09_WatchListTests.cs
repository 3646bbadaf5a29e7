using System.Linq;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J09: the watch list. Its requests and replies are encrypted with the withheld key, so it is
    /// tested from the reply step: the decrypted reply through the parser the request uses.
    /// </summary>
    public class J09_WatchListTests
    {
        [Fact]
        public void J09_WatchListReplyGivesTheContractsWithTheirPricesMarkedAsUserContracts()
        {
            var list = DecryptedReply.Parse<UserSelectionListModel>(
                "{\"error_no\":0,\"error_info\":\"\",\"data\":[{\"contractID\":5,\"groupID\":2,\"futureType\":1,\"exchange\":4,\"contractName\":\"沪铜2401\",\"symbol\":\"cu2401\",\"nowV\":\"68010\",\"curVolume\":1200,\"currHands\":\"-12\"}]}");

            var contract = list.ContractInfoCollection.Single();
            Assert.Equal(5, contract.ContractId);
            // The row menu enables "删除自选合约" for user contracts only, whatever the futureType.
            Assert.Equal(ContractTypeEnum.User, contract.ContractType);
            Assert.Equal("68010", contract.LastPrice);
            Assert.Equal(12, contract.Shares);
        }
    }
}
