/*
 * Downloads update packages through one WebClient and re-raises its progress and completion events
 * with this namespace's own argument types. On completion, a WebClient error or a cancellation
 * becomes Error, and Result is passed on only when there is no error. Instances come from
 * GetDownloader, and Dispose cancels a download in progress before releasing the client.
 */
using System;
using System.Net;

namespace ElviLor.DataManager.Common
{
    /// <summary>
    /// 更新包下载器：WebClient的包装，进度和完成事件以本命名空间的事件参数转发
    /// </summary>
    public class WebClientPro : IDisposable
    {
        /// <summary>
        /// Each downloader owns its own WebClient, which runs one asynchronous download at a time.
        /// </summary>
        private readonly WebClient client = new WebClient();

        /// <summary>
        /// 下载进度
        /// </summary>
        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;
        /// <summary>
        /// 下载结束（成功、失败或取消）
        /// </summary>
        public event EventHandler<DownloadDataCompletedEventArgs> DownloadDataCompleted;

        /// <summary>
        /// Private, so downloaders are created only through GetDownloader.
        /// </summary>
        private WebClientPro()
        {
            // Only the byte counts are copied; the percentage and user state of the WebClient
            // arguments are not passed on.
            client.DownloadProgressChanged += (sender, e) =>
                DownloadProgressChanged?.Invoke(this, new DownloadProgressChangedEventArgs(e.BytesReceived, e.TotalBytesToReceive));
            // Subscribers see this wrapper as the sender, not the inner WebClient.
            client.DownloadDataCompleted += (sender, e) =>
            {
                // A cancellation comes with no Error, so it is turned into an
                // OperationCanceledException; subscribers then need only check Error.
                var error = e.Error ?? (e.Cancelled ? new OperationCanceledException("下载已取消") : null);
                // e.Result is read only when there is no error, because reading it on a failed or
                // canceled download throws.
                DownloadDataCompleted?.Invoke(this, new DownloadDataCompletedEventArgs(error, error == null ? e.Result : null));
            };
        }

        /// <summary>
        /// 新建一个下载器
        /// </summary>
        public static WebClientPro GetDownloader()
        {
            return new WebClientPro();
        }

        /// <summary>
        /// 异步下载
        /// </summary>
        public void DownloadDataAsync(Uri address)
        {
            // A second call while a download is still running throws from WebClient.
            client.DownloadDataAsync(address);
        }

        public void Dispose()
        {
            // Canceled first so a running transfer is stopped before the client is released.
            if (client.IsBusy)
                client.CancelAsync();
            client.Dispose();
        }
    }

    /// <summary>
    /// 下载进度参数
    /// </summary>
    public class DownloadProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// TotalBytesToReceive is passed through as received, so it is -1 when the size is unknown.
        /// </summary>
        public DownloadProgressChangedEventArgs(long bytesReceived, long totalBytesToReceive)
        {
            BytesReceived = bytesReceived;
            TotalBytesToReceive = totalBytesToReceive;
        }

        /// <summary>
        /// 已接收字节数
        /// </summary>
        public long BytesReceived { get; private set; }

        /// <summary>
        /// 总字节数（未知时为-1）
        /// </summary>
        public long TotalBytesToReceive { get; private set; }
    }

    /// <summary>
    /// 下载结束参数
    /// </summary>
    public class DownloadDataCompletedEventArgs : EventArgs, IDisposable
    {
        /// <summary>
        /// Result is null whenever Error is set.
        /// </summary>
        public DownloadDataCompletedEventArgs(Exception error, byte[] result)
        {
            Error = error;
            Result = result;
        }

        /// <summary>
        /// 下载失败或取消的原因；成功为null
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// 下载的数据；失败为null
        /// </summary>
        public byte[] Result { get; private set; }

        /// <summary>
        /// 释放下载的数据
        /// </summary>
        public void Dispose()
        {
            // Only drops the reference so the downloaded bytes can be reclaimed; Result reads null
            // afterwards.
            Result = null;
        }
    }
}
