using System.Collections.Concurrent;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Models;
using ElviLor.Infrastructure.Utilities;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J02's API part. The update check asks the site on 127.0.0.1 with the build's version; its
    /// reply is encrypted with the withheld key, so it is read from the reply step (the decrypted
    /// text as AutoUpdateApi.GetUpdateInfo parses it). The updater view model, which downloads,
    /// unpacks and starts the installer, holds a WPF window and is not loaded here.
    /// </summary>
    [Collection("LocalSites")]
    public class J02_UpdateApiTests
    {
        [Fact]
        public void J02_UpdateCheckSendsTheBuildVersionAndItsReplyIsRead()
        {
            var versions = new BlockingCollection<string>();
            LocalSites.Reply("userfut/pc/qryupdateinfo.ashx", (r, b) =>
            {
                versions.Add(r.QueryString["version"]);
                return "not the keyed reply";
            });

            // A reply that cannot be decrypted is no update information, with the reason.
            Assert.Null(AutoUpdateApi.GetUpdateInfo());
            Assert.StartsWith("获取更新信息失败", AutoUpdateApi.Error);
            string version;
            Assert.True(versions.TryTake(out version, 10000));
            Assert.Equal("1.0.0.0", version);

            var info = UpdateInfo.Parse(new JsonString(
                "{\"error_no\":0,\"error_info\":\"\",\"froceUpdate\":0,\"hasUpdate\":1,\"updateType\":0," +
                "\"lastestVer\":\"2.1.0.5\",\"updateTip\":\"新版本\",\"updateUrl\":\"http://127.0.0.1/pkg/update.zip\"}"));
            Assert.Equal(0, info.Error_No);
            Assert.Equal(1, info.HasUpdate);
            Assert.Equal(0, info.FroceUpdate);
            Assert.Equal(0, info.UpdateType);
            Assert.Equal("2.1.0.5", info.LastestVer);
            Assert.Equal("新版本", info.UpdateTip);
            Assert.Equal("http://127.0.0.1/pkg/update.zip", info.UpdateUrl);
        }
    }
}
