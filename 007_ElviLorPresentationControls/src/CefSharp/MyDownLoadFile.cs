/*
 * Download handler for CefSharp that starts each download with a suggested path under the user's
 * Downloads folder, while still showing the save dialog so the user can change it.
 */
using System;
using System.Security.Principal;
using System.Windows;
using CefSharp;
namespace ElviLor.Presentation.Controls.CefSharp
{
    public class MyDownLoadFile : IDownloadHandler
    {
        #region IDownloadHandler 实现

        public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            // A disposed callback can no longer continue, so the download is left untouched.
            if (callback.IsDisposed)
            {
                return;
            }
            using (callback)
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads\\" + downloadItem.SuggestedFileName;
                callback.Continue(path, showDialog: true);
            }
        }

        public void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            // Runs on each progress update; nothing is passed back through the callback.
            downloadItem.IsCancelled = false;
        }
        #endregion
    }
}
