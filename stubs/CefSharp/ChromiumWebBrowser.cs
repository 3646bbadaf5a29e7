// Stand-in for CefSharp.Wpf's ChromiumWebBrowser (CefSharp and its Chromium runtime are not
// available here): a WPF element that shows nothing. It calls its events and handlers as the real
// control does: once on screen, each address set "loads" at once (FrameLoadStart, then
// FrameLoadEnd), and a right click asks the menu handler for a context menu.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CefSharp.Wpf
{
    /// <summary>
    /// A browser control; here it draws nothing and loads no page.
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly Dictionary<string, object> jsObjects = new Dictionary<string, object>();
        private readonly Browser browser = new Browser();
        private readonly Frame mainFrame = new Frame();
        private string address;
        private bool isDisposed;

        public ChromiumWebBrowser()
        {
            this.BrowserSettings = new BrowserSettings();
            this.Loaded += this.OnLoaded;
        }

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public BrowserSettings BrowserSettings { get; private set; }

        public IDownloadHandler DownloadHandler { get; set; }

        public IContextMenuHandler MenuHandler { get; set; }

        /// <summary>
        /// True once the control has been shown (and not disposed).
        /// </summary>
        public bool IsBrowserInitialized { get; private set; }

        /// <summary>
        /// The page address; setting it on an initialized browser loads it.
        /// </summary>
        public string Address
        {
            get
            {
                return this.address;
            }

            set
            {
                this.address = value;
                if (this.IsBrowserInitialized)
                {
                    this.Load();
                }
            }
        }

        /// <summary>
        /// Makes obj reachable from the page's script under name.
        /// </summary>
        public void RegisterJsObject(string name, object obj, bool isAsync)
        {
            this.jsObjects[name] = obj;
        }

        /// <summary>
        /// No page runs here, so there are no developer tools to show.
        /// </summary>
        public void ShowDevTools()
        {
        }

        /// <summary>
        /// No developer tools are ever open here, so there are none to close.
        /// </summary>
        public void CloseDevTools()
        {
        }

        public IBrowser GetBrowser()
        {
            return this.browser;
        }

        public void Dispose()
        {
            this.isDisposed = true;
            this.IsBrowserInitialized = false;
            this.jsObjects.Clear();
            this.Loaded -= this.OnLoaded;
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            IContextMenuHandler handler = this.MenuHandler;
            if (handler == null || !this.IsBrowserInitialized)
            {
                return;
            }

            var parameters = new ContextMenuParams();
            var model = new MenuModel();
            handler.OnBeforeContextMenu(this, this.browser, this.mainFrame, parameters, model);
            handler.RunContextMenu(this, this.browser, this.mainFrame, parameters, model, new RunContextMenuCallback());
            handler.OnContextMenuDismissed(this, this.browser, this.mainFrame);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.IsBrowserInitialized || this.isDisposed)
            {
                return;
            }

            this.IsBrowserInitialized = true;
            if (!string.IsNullOrEmpty(this.address))
            {
                this.Load();
            }
        }

        private void Load()
        {
            this.FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs());
            this.FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs());
        }

        private class Browser : IBrowser, IBrowserHost
        {
            public IBrowserHost GetHost()
            {
                return this;
            }

            /// <summary>
            /// There is no page to take the key.
            /// </summary>
            public void SendKeyEvent(int message, int wParam, int lParam)
            {
            }
        }

        private class Frame : IFrame
        {
        }

        private class ContextMenuParams : IContextMenuParams
        {
        }

        private class RunContextMenuCallback : IRunContextMenuCallback
        {
        }

        /// <summary>
        /// The page offers no menu items of its own here.
        /// </summary>
        private class MenuModel : IMenuModel
        {
            public bool Clear()
            {
                return true;
            }
        }
    }
}
