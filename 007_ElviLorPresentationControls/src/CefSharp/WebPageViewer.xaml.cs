/*
 * Hosts web pages in a WPF control by creating a new CefSharp ChromiumWebBrowser for each Url
 * value and inserting it into MainGrid, while MaskLoadingView covers the area during the load.
 * OnUriChanged builds the browser and attaches frame-load handlers chosen by
 * IsHideBrowserBeforeUrlChange. Those handlers run on ServiceManager.MainDispatcher, show the
 * page, hide the mask and dispose browsers that are no longer current through ClearAllBrowser and
 * ClearBrowser. _cefSharpWebBrowser tracks the newest browser, and DevTools toggling and hide-time
 * disposal act on it. When IsDisposeWhenHide is true, hiding the control disposes that browser and
 * showing it again rebuilds one from Url.
 */
namespace ElviLor.Presentation.Controls.CefSharp
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using global::CefSharp;
    using global::CefSharp.Wpf;

    using ElviLor.Core;
    using ElviLor.Infrastructure.Utilities;

    /// <summary>
    /// WebPageViewer.xaml 的交互逻辑
    /// </summary>
    public partial class WebPageViewer
    {
        /// <summary>
        /// Static, so one flag is shared by every WebPageViewer: the first FrameLoadStart in any
        /// viewer sets it to true, and no member of this class sets it back to false.
        /// </summary>
        private static bool _isVisible;
        /// <summary>
        /// Newest browser created by OnUriChanged. It is assigned only inside that method's
        /// deferred dispatcher action, so until the action runs it still refers to the previous
        /// browser or is null.
        /// </summary>
        private global::CefSharp.Wpf.ChromiumWebBrowser _cefSharpWebBrowser;

        /// <summary>
        /// Builds CEF settings on every construction, but they take effect only when CEF is not yet
        /// initialized in the process, because Cef.Initialize is skipped once Cef.IsInitialized is
        /// true.
        /// </summary>
        public WebPageViewer()
        {
            this.InitializeComponent();

            var setting = new global::CefSharp.CefSettings();
            setting.Locale = "zh-CN";
            setting.AcceptLanguageList = "zh-CN";
            setting.LogSeverity = LogSeverity.Disable;
            string flashPath = System.IO.Path.Combine(ServiceManager.CurrentPath, "pepflashplayer.dll");

            // Each switch is added only if the settings do not already carry it, so a value
            // already present is kept.
            if (!setting.CefCommandLineArgs.ContainsKey("enable-media-stream"))
            {
                setting.CefCommandLineArgs.Add("enable-media-stream", "1");
            }

            // Points the Pepper Flash switches at pepflashplayer.dll under
            // ServiceManager.CurrentPath and pairs it with a fixed version string.
            if (!setting.CefCommandLineArgs.ContainsKey("ppapi-flash-path"))
            {
                setting.CefCommandLineArgs.Add("ppapi-flash-path", flashPath);
            }

            if (!setting.CefCommandLineArgs.ContainsKey("ppapi-flash-version"))
            {
                setting.CefCommandLineArgs.Add("ppapi-flash-version", "26.0.0.126");
            }

            if (!setting.CefCommandLineArgs.ContainsKey("disable-gpu"))
            {
                setting.CefCommandLineArgs.Add("disable-gpu", "1");
            }

            if (!setting.CefCommandLineArgs.ContainsKey("off-screen-rendering"))
            {
                setting.CefCommandLineArgs.Add("off-screen-rendering", "0");
            }

            // CEF can be initialized only once per process, so later viewers reuse the first
            // initialization and their settings object goes unused.
            if (!Cef.IsInitialized)
            {
                Cef.Initialize(setting, true, false);
            }
        }

        /// <summary>
        /// Setting null or empty through this wrapper is ignored and the last page stays. Bindings
        /// and XAML call SetValue directly and bypass this check, which is why OnUriChanged still
        /// tests for null.
        /// </summary>
        public string Url
        {
            get
            {
                return (string)this.GetValue(UrlProperty);
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.SetValue(UrlProperty, value);
                }
            }
        }

        /// <summary>
        /// Each change of this value runs OnUriChanged, which creates a new browser even when a
        /// page is already shown.
        /// </summary>
        public static DependencyProperty UrlProperty = DependencyProperty.Register(
            "Url",
            typeof(string),
            typeof(WebPageViewer),
            new PropertyMetadata(string.Empty, OnUriChanged));

        /// <summary>
        /// 关闭Hide时是否Dispose掉，如果当前页面的Browser关闭时需要调用网页关闭的方法请设置为false，直接调用ClearAllBrowser
        /// </summary>
        public bool IsDisposeWhenHide
        {
            get
            {
                return (bool)this.GetValue(IsDisposeWhenHideProperty);
            }

            set
            {
                this.SetValue(IsDisposeWhenHideProperty, value);
            }
        }

        /// <summary>
        /// 是否清除Cookie
        /// </summary>
        public bool IsClearCookie
        {
            get
            {
                return (bool)this.GetValue(IsClearCookieProperty);
            }

            set
            {
                this.SetValue(IsClearCookieProperty, value);
            }
        }

        /// <summary>
        /// Read by ClearAllBrowser. When true, clearing browsers also deletes cookies through the
        /// global cookie manager, not only those of the removed browsers.
        /// </summary>
        public static DependencyProperty IsClearCookieProperty = DependencyProperty.Register(
            "IsClearCookie",
            typeof(bool),
            typeof(WebPageViewer),
            new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true. WebPageViewer_OnIsVisibleChanged acts only while this is true.
        /// </summary>
        public static DependencyProperty IsDisposeWhenHideProperty = DependencyProperty.Register(
            "IsDisposeWhenHide",
            typeof(bool),
            typeof(WebPageViewer),
            new PropertyMetadata(true));

        /// <summary>
        /// 注册JS需要调用的方法的类实例
        /// </summary>
        public object ClassInstance
        {
            get
            {
                return this.GetValue(ClassInstanceProperty);
            }

            set
            {
                this.SetValue(ClassInstanceProperty, value);
            }
        }

        /// <summary>
        /// Used together with JsActionName. OnUriChanged registers this instance only when both are
        /// non-null, and only when it creates a browser, so later changes apply from the next Url
        /// change.
        /// </summary>
        public static DependencyProperty ClassInstanceProperty = DependencyProperty.Register(
            "ClassInstance",
            typeof(object),
            typeof(WebPageViewer));

        /// <summary>
        /// 注册JS方法名字
        /// </summary>
        public List<string> JsActionName
        {
            get
            {
                return (List<string>)this.GetValue(JsActionNameProperty);
            }

            set
            {
                // Null is ignored and the previous list is kept. The list is read once per new
                // browser, so editing it in place takes effect only on the next Url change.
                if (value != null)
                {
                    this.SetValue(JsActionNameProperty, value);
                }
            }
        }

        public static DependencyProperty JsActionNameProperty = DependencyProperty.Register(
            "JsActionName",
            typeof(List<string>),
            typeof(WebPageViewer));

        /// <summary>
        /// 显示DevTools
        /// </summary>
        public bool ForceShowingDevTools
        {
            get
            {
                return (bool)this.GetValue(ForceShowingDevToolsProperty);
            }

            set
            {
                this.SetValue(ForceShowingDevToolsProperty, value);
            }
        }

        /// <summary>
        /// 当页面没有加载完成的时候是否隐藏browser，建议设为true
        /// </summary>
        public bool IsHideBrowserBeforeUrlChange
        {
            get
            {
                return (bool)this.GetValue(IsHideBrowserBeforeUrlChangeProperty);
            }

            set
            {
                this.SetValue(IsHideBrowserBeforeUrlChangeProperty, value);
            }
        }

        /// <summary>
        /// The callback acts only on the current browser. If none exists yet, the value is stored
        /// but nothing opens, and OnUriChanged does not read it when it builds the next browser.
        /// </summary>
        public static readonly DependencyProperty ForceShowingDevToolsProperty = DependencyProperty.Register(
            "ForceShowingDevTools",
            typeof(bool),
            typeof(WebPageViewer),
            new PropertyMetadata(
                false,
                (o, e) =>
                    {
                        var control = o as WebPageViewer;
                        if (control != null && control._cefSharpWebBrowser != null)
                        {
                            if ((bool)e.NewValue)
                            {
                                control._cefSharpWebBrowser.ShowDevTools();
                            }
                            else
                            {
                                control._cefSharpWebBrowser.CloseDevTools();
                            }
                        }
                    }));

        /// <summary>
        /// Defaults to true. OnUriChanged reads it for each new browser to choose between clearing
        /// old browsers at once and clearing them after the new page loads.
        /// </summary>
        public static readonly DependencyProperty IsHideBrowserBeforeUrlChangeProperty =
            DependencyProperty.Register(
                "IsHideBrowserBeforeUrlChange",
                typeof(bool),
                typeof(WebPageViewer),
                new PropertyMetadata(true));

        /// <summary>
        /// Each URL change builds a brand new ChromiumWebBrowser rather than navigating the
        /// existing one. Old browsers are removed either up front (hide mode) or after the new page
        /// finishes loading (_cefSharpWebBrowser_FrameLoadEndClearOlder).
        /// </summary>
        private static void OnUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF passes the new value as object; null means there is nothing to load.
            if (e.NewValue == null)
            {
                return;
            }

            var userControl = d as WebPageViewer;
            if (userControl == null)
            {
                return;
            }

            // Every call builds a separate browser with its own download and context-menu
            // handlers; nothing is reused from the previous browser.
            var chromium = new ChromiumWebBrowser
            {
                BrowserSettings = { StandardFontFamily = "Microsoft YaHei" },
                DownloadHandler = new MyDownLoadFile(),
                MenuHandler = new CefMenuHandle()
            };
            // The handlers are static methods, and ClearBrowser detaches them by the same method
            // references.
            chromium.PreviewTextInput += _cefSharpWebBrowser_PreviewTextInput;

            // In hide mode every existing browser is disposed at once (null excludes none), and
            // the new browser stays collapsed until FrameLoadEnd makes it visible.
            if (userControl.IsHideBrowserBeforeUrlChange)
            {
                userControl.ClearAllBrowser(null);
                chromium.Visibility = Visibility.Collapsed;
                chromium.FrameLoadStart += _cefSharpWebBrowser_FrameLoadStart;

                chromium.FrameLoadEnd += _cefSharpWebBrowser_FrameLoadEnd;
            }
            else
            {
                // Without hide mode the old page stays visible until the new one finishes loading,
                // then _cefSharpWebBrowser_FrameLoadEndClearOlder removes the older browsers.
                chromium.FrameLoadEnd += _cefSharpWebBrowser_FrameLoadEndClearOlder;
            }
            // The loading mask covers the area until a frame-load-end handler collapses it.
            if (userControl.MaskLoadingView.Visibility != Visibility.Visible)
            {
                userControl.MaskLoadingView.Visibility = Visibility.Visible;
            }

            // Setting the address, assigning the field and inserting into the grid all happen
            // later on the main dispatcher, in that order. Only at that point does the new browser
            // become _cefSharpWebBrowser.
            ServiceManager.MainDispatcher.BeginInvoke(
                System.Windows.Threading.VDispatcherPriority.Render,
                new Action(
                    () =>
                    {
                        chromium.Address = e.NewValue.ToString();
                        userControl._cefSharpWebBrowser = chromium;
                        // Index 0 puts the new browser before the other children. When the old
                        // browser is kept, it moves to index 1 and, if both share a cell, is drawn
                        // over the new one until FrameLoadEndClearOlder removes it.
                        userControl.MainGrid.Children.Insert(0, chromium);

                        // Each name in JsActionName is bound to the same ClassInstance, so with
                        // names ["a","b"] script sees both names backed by one .NET object.
                        if (userControl.JsActionName != null && userControl.ClassInstance != null)
                        {
                            foreach (var js in userControl.JsActionName)
                            {
                                userControl._cefSharpWebBrowser.RegisterJsObject(js, userControl.ClassInstance, false);
                            }
                        }
                    }));
        }

        /// <summary>
        /// Runs its work on MainDispatcher because WPF elements may be changed only on their own
        /// thread. Because _isVisible is static, only the first frame-load start across all viewers
        /// collapses a browser; later ones change nothing.
        /// </summary>
        private static void _cefSharpWebBrowser_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            ServiceManager.MainDispatcher.BeginInvoke(
                System.Windows.Threading.VDispatcherPriority.Normal,
                new Action(
                    () =>
                    {
                        var browser = sender as ChromiumWebBrowser;
                        if (browser != null && !_isVisible)
                        {
                            browser.Visibility = Visibility.Collapsed;
                            _isVisible = true;
                        }
                    }));
        }

        /// <summary>
        /// Raised for each frame, so the first frame to finish, even a child frame, makes the
        /// browser visible and collapses the mask.
        /// </summary>
        private static void _cefSharpWebBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            ServiceManager.MainDispatcher.BeginInvoke(
                System.Windows.Threading.VDispatcherPriority.Normal,
                new Action(
                    () =>
                    {
                        var browser = sender as ChromiumWebBrowser;
                        if (browser == null)
                        {
                            return;
                        }

                        browser.Visibility = Visibility.Visible;
                        // A browser already removed from MainGrid by ClearBrowser has no parent,
                        // so nothing more is done for it.
                        if (browser.Parent == null)
                        {
                            return;
                        }

                        // The handler is static, so it finds the viewer by walking up the visual
                        // tree rather than through a stored reference.
                        var parentControl = Utility.FindVisualParent<WebPageViewer>(browser);
                        if (parentControl == null)
                        {
                            return;
                        }

                        // A mask set to Hidden is left as it is; a mask that is Visible or
                        // Collapsed ends up Collapsed.
                        if (parentControl.MaskLoadingView.Visibility != Visibility.Hidden)
                        {
                            parentControl.MaskLoadingView.Visibility = Visibility.Collapsed;
                        }
                    }));
        }

        /// <summary>
        /// Used when hide mode is off. It shows the browser and, if that browser is still the
        /// viewer's current one, hides the mask and disposes every other browser in MainGrid.
        /// </summary>
        private static void _cefSharpWebBrowser_FrameLoadEndClearOlder(object sender, FrameLoadEndEventArgs e)
        {
            ServiceManager.MainDispatcher.BeginInvoke(
                System.Windows.Threading.VDispatcherPriority.Normal,
                new Action(
                    () =>
                    {
                        var browser = sender as ChromiumWebBrowser;
                        if (browser == null)
                        {
                            return;
                        }

                        browser.Visibility = Visibility.Visible;
                        if (browser.Parent == null)
                        {
                            return;
                        }

                        var parentControl = Utility.FindVisualParent<WebPageViewer>(browser);
                        if (parentControl == null)
                        {
                            return;
                        }

                        // A browser that is no longer the current one is removed itself, so it
                        // cannot dispose a newer browser.
                        if (!ReferenceEquals(parentControl._cefSharpWebBrowser, browser))
                        {
                            ClearBrowser(parentControl.MainGrid, browser);
                            return;
                        }

                        if (parentControl.MaskLoadingView.Visibility != Visibility.Hidden)
                        {
                            parentControl.MaskLoadingView.Visibility = Visibility.Collapsed;
                        }

                        // Passes itself as the exception, so with children [new, old] only old is
                        // disposed.
                        parentControl.ClearAllBrowser(browser);
                    }));
        }

        /// <summary>
        /// Forwards text committed through WPF input, such as an IME composition, to the browser as
        /// one WM_CHAR key event per UTF-16 code unit. Committed text "你好" sends two events, one
        /// per character code. Marking the event handled stops it from routing further.
        /// </summary>
        private static void _cefSharpWebBrowser_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var eventArgs = e;
            var committedText = eventArgs.Text;

            var chromiumWebBrowser = sender as ChromiumWebBrowser;
            if (chromiumWebBrowser == null)
            {
                return;
            }

            foreach (var c in committedText)
            {
                chromiumWebBrowser.GetBrowser().GetHost().SendKeyEvent((int)WM.CHAR, (int)c, 0);
            }

            eventArgs.Handled = true;
        }

        /// <summary>
        /// Toggles DevTools only once the current browser is initialized, so the property does not
        /// flip while there is no browser to show them on.
        /// </summary>
        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            if (this._cefSharpWebBrowser != null && this._cefSharpWebBrowser.IsBrowserInitialized)
            {
                this.ForceShowingDevTools = !this.ForceShowingDevTools;
            }
        }


        /// <summary>
        /// Removes and disposes every ChromiumWebBrowser in MainGrid except exceptBrowser, skipping
        /// other child elements. Browsers are collected first because removing from Children while
        /// enumerating it would fail. An empty grid returns early, which also skips cookie
        /// deletion. _cefSharpWebBrowser is not changed here.
        /// </summary>
        private void ClearAllBrowser(ChromiumWebBrowser exceptBrowser)
        {
            UIElementCollection mychildren = this.MainGrid.Children;
            if (mychildren.Count <= 0)
            {
                return;
            }

            List<ChromiumWebBrowser> myBrowsers = new List<ChromiumWebBrowser>();
            foreach (object obj in mychildren)
            {
                if (exceptBrowser != null && exceptBrowser.Equals(obj))
                {
                    continue;
                }

                ChromiumWebBrowser browser = obj as ChromiumWebBrowser;
                if (browser == null)
                {
                    continue;
                }

                myBrowsers.Add(browser);
            }

            foreach (ChromiumWebBrowser browser in myBrowsers)
            {
                ClearBrowser(this.MainGrid, browser);
            }

            // Runs after the removals, and only when the grid had at least one child.
            if (this.IsClearCookie)
            {
                Cef.GetGlobalCookieManager().DeleteCookiesAsync(string.Empty, string.Empty);
            }

            myBrowsers.Clear();
        }

        /// <summary>
        /// Static and given the panel explicitly so the static frame handlers can call it. It
        /// removes the browser from the panel if present, detaches all four handlers (detaching one
        /// never attached does nothing), then disposes it. Null is ignored.
        /// </summary>
        private static void ClearBrowser(Panel grid, global::CefSharp.Wpf.ChromiumWebBrowser browser)
        {
            if (browser == null)
            {
                return;
            }

            if (grid.Children.Contains(browser))
            {
                grid.Children.Remove(browser);
            }

            browser.FrameLoadStart -= _cefSharpWebBrowser_FrameLoadStart;
            browser.FrameLoadEnd -= _cefSharpWebBrowser_FrameLoadEnd;
            browser.FrameLoadEnd -= _cefSharpWebBrowser_FrameLoadEndClearOlder;
            browser.PreviewTextInput -= _cefSharpWebBrowser_PreviewTextInput;

            browser.Dispose();
        }

        /// <summary>
        /// Does nothing unless IsDisposeWhenHide is true. On show, a viewer with no browser and a
        /// non-empty Url rebuilds one by calling OnUriChanged with Url as both old and new value.
        /// On hide, the current browser is disposed.
        /// </summary>
        private void WebPageViewer_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsDisposeWhenHide)
            {
                if (this.IsVisible)
                {
                    if (this._cefSharpWebBrowser != null)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(this.Url))
                    {
                        return;
                    }

                    OnUriChanged(this, new DependencyPropertyChangedEventArgs(UrlProperty, this.Url, this.Url));
                }
                else
                {
                    if (this._cefSharpWebBrowser == null)
                    {
                        return;
                    }

                    ClearBrowser(this.MainGrid, this._cefSharpWebBrowser);
                    // Clearing the field lets the visible branch rebuild later. Older browsers
                    // still in MainGrid are not touched.
                    this._cefSharpWebBrowser = null;
                }
            }
        }
    }
}
