using System.Linq;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J09: the watch list and adding a contract to a group, against the user site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J09_WatchListTests
    {
        [Fact]
        public void J09_WatchListIsParsedAndAnAddCarriesTheContractsAndGroup()
        {
            LocalSites.Reply("userfut/userstock/getuserstock.ashx", (r, body) => UserSite.Encrypted(
                "{\"error_no\":0,\"error_info\":\"\",\"data\":[{\"contractID\":5,\"groupID\":2,\"exchange\":4,\"contractName\":\"沪铜2401\",\"symbol\":\"cu2401\",\"nowV\":\"68010\",\"curVolume\":1200,\"currHands\":\"-12\"}]}"));
            string added = null;
            LocalSites.Reply("userfut/userstock/adduserstock.ashx", (r, body) =>
            {
                added = UserSite.Param(body).ToString(Newtonsoft.Json.Formatting.None);
                return UserSite.Encrypted("{\"error_no\":0,\"error_info\":\"添加成功\"}");
            });

            var list = LocalSites.Call<UserSelectionListModel>(done => UsersApi.GetUserSelectionList("u-token", "", done));
            var reply = LocalSites.Call<WebResposeBaseModel>(done => UsersApi.AddToSelection("u-token", "5,7", 2, done));

            var contract = list.ContractInfoCollection.Single();
            Assert.Equal(5, contract.ContractId);
            Assert.Equal(2, contract.GroupId);
            Assert.Equal("68010", contract.LastPrice);
            Assert.Equal(12, contract.Shares);
            Assert.Contains("\"contractID\":\"5,7\"", added);
            Assert.Contains("\"groupID\":\"2\"", added);
            Assert.Equal(0, reply.ErrorNo);
        }
    }
}
