// Stand-in for CefSharp's browser, frame, download and context-menu types (CefSharp is not
// available here): the interfaces ElviLor implements or is handed, and the data they carry.
using System;

namespace CefSharp
{
    public enum CefMenuCommand
    {
    }

    [Flags]
    public enum CefEventFlags
    {
    }

    /// <summary>
    /// A browser control (ChromiumWebBrowser implements it).
    /// </summary>
    public interface IWebBrowser : IDisposable
    {
    }

    /// <summary>
    /// The browser behind a control.
    /// </summary>
    public interface IBrowser
    {
        IBrowserHost GetHost();
    }

    /// <summary>
    /// Input into a browser.
    /// </summary>
    public interface IBrowserHost
    {
        /// <summary>
        /// Sends a Windows key message (e.g. WM.CHAR with the character as wParam).
        /// </summary>
        void SendKeyEvent(int message, int wParam, int lParam);
    }

    /// <summary>
    /// A frame of a page.
    /// </summary>
    public interface IFrame
    {
    }

    /// <summary>
    /// Where a context menu was asked for.
    /// </summary>
    public interface IContextMenuParams
    {
    }

    /// <summary>
    /// The items of a context menu, which a handler may change before it is shown.
    /// </summary>
    public interface IMenuModel
    {
        /// <summary>
        /// Removes every item.
        /// </summary>
        bool Clear();
    }

    public interface IRunContextMenuCallback
    {
    }

    /// <summary>
    /// Decides whether and where a download is saved.
    /// </summary>
    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }

        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback
    {
    }

    /// <summary>
    /// A download in progress.
    /// </summary>
    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }

        public bool IsCancelled { get; set; }
    }

    /// <summary>
    /// Called before a page's context menu is shown, when a command is chosen and when it
    /// closes.
    /// </summary>
    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);

        bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);

        void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame);

        /// <summary>
        /// True when the handler shows the menu itself; false leaves it to the browser.
        /// </summary>
        bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    /// <summary>
    /// Called when a download starts and as it progresses.
    /// </summary>
    public interface IDownloadHandler
    {
        void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);

        void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    /// <summary>
    /// Raised when a frame starts loading.
    /// </summary>
    public class FrameLoadStartEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Raised when a frame has finished loading.
    /// </summary>
    public class FrameLoadEndEventArgs : EventArgs
    {
    }
}
