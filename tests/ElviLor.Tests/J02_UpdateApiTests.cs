using System;
using System.Collections.Concurrent;
using ElviLor.DataManager.Common;
using ElviLor.DataManager.Models;
using ElviLor.Infrastructure.Utilities;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J02's API part. The update check's reply is encrypted with the withheld key, so it is tested
    /// from the reply step (the decrypted text as AutoUpdateApi.GetUpdateInfo parses it); the
    /// package download is plain and comes from the site on 127.0.0.1.
    /// </summary>
    [Collection("LocalSites")]
    public class J02_UpdateApiTests
    {
        [Fact]
        public void J02_UpdateReplyIsReadAndTheDownloaderBringsThePackage()
        {
            var info = UpdateInfo.Parse(new JsonString(
                "{\"error_no\":0,\"error_info\":\"\",\"froceUpdate\":0,\"hasUpdate\":1,\"updateType\":1," +
                "\"lastestVer\":\"2.1.0.5\",\"updateTip\":\"新版本\",\"updateUrl\":\"http://127.0.0.1:" + LocalSites.HttpPort + "/pkg/update.zip\"}"));
            var package = new byte[300000];
            new Random(7).NextBytes(package);
            LocalSites.Reply("pkg/update.zip", (r, b) => Convert.ToBase64String(package));

            Assert.Equal(0, info.Error_No);
            Assert.Equal(1, info.HasUpdate);
            Assert.Equal(0, info.FroceUpdate);
            Assert.Equal("2.1.0.5", info.LastestVer);

            var progress = new ConcurrentQueue<long>();
            var completed = new BlockingCollection<DownloadDataCompletedEventArgs>();
            using (var downloader = WebClientPro.GetDownloader())
            {
                downloader.DownloadProgressChanged += (s, e) => progress.Enqueue(e.BytesReceived);
                downloader.DownloadDataCompleted += (s, e) => completed.Add(e);
                downloader.DownloadDataAsync(new Uri(info.UpdateUrl));
                DownloadDataCompletedEventArgs done;
                Assert.True(completed.TryTake(out done, 10000));
                Assert.Null(done.Error);
                Assert.Equal(Convert.ToBase64String(package), System.Text.Encoding.ASCII.GetString(done.Result));
            }
            Assert.NotEmpty(progress);
        }
    }
}
