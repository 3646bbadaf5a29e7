/*
 * Hosts the update UI in a window whose size, title bar and image row depend on whether the update
 * comes from a main window other than an update window, and on which menu page is selected.
 * Construction first sets the title and icon. Given a view model, it then binds DataContext to its
 * WinViewModel and applies the style once. On Loaded the window stores the view model's MainWindow
 * in the static LastWindow and publishes itself through the event aggregator. For a forced update
 * whose main window has no owner, the close button exits the process, and so does OnClosed when
 * Error is empty. Otherwise OnClosed signals the view model's AutoResetEvent and writes LastWindow
 * back into MainWindow.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ElviLor.Core;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.AutoUpdate;
using MenuItem = ElviLor.Presentation.ViewModels.AutoUpdate.MenuItem;


namespace ElviLor.Presentation.Controls.AutoUpdate
{
    public partial class AutoUpdaterWindow : Window
    {
        private AutoUpdaterWindow()
        {
            InitializeComponent();
            // Runs before the public constructor's body, so the title and icon are set even when
            // no view model is given.
            SetResources();
        }

        private void SetResources()
        {
            try
            {
                Title = Utility.ProductName;
                var logo = Utility.GetCurrentString("CloudTaskbarLogo.png", "GeneralTaskbarLogo.png", "TaskbarLogo.png");
                // The chosen file name is appended to a site-of-origin path, so the icon resolves
                // against Resources/Images relative to where the application was launched.
                Icon = new BitmapImage(new Uri("pack://SiteOfOrigin:,,,/Resources/Images/" + logo, UriKind.RelativeOrAbsolute));
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                // A failure leaves the default title and icon in place.
                Logger.WriteLineError("自动更新主界面!" + exception);
            }
        }
        /// <summary>
        /// Assigned only in the constructor, and null when the window was built without a view
        /// model.
        /// </summary>
        public readonly AutoUpdaterViewModel ViewModel;

        #region 构造函数
        /// <summary>
        /// A null viewModel leaves ViewModel and DataContext unset and skips SetStyle, and the
        /// Loaded handler then records no main window.
        /// </summary>
        public AutoUpdaterWindow(AutoUpdaterViewModel viewModel,bool isFromApplication=false):this()
        {
            if (viewModel != null)
            {
                ViewModel = viewModel;
                // DataContext is the nested WinViewModel, not the AutoUpdaterViewModel itself.
                DataContext = viewModel.WinViewModel;
                // The style reflects the page selected at construction; nothing here reapplies it
                // when the page changes.
                SetStyle();
                
            }
            Loaded += AutoUpdaterWindow_Loaded;
        }
        /// <summary>
        /// 设置窗口为不同状态下的样式
        /// </summary>
        private void SetStyle()
        {
            try
            {
                //new big size
                var newSizeWidth = 344d;
                var newSizeHeight = 330d;
                //default big size
                var bigSizeWidth = 420d;
                var bigSizeHeight = 312d;
                //completed first size
                var firstSizeHeight = 260d;
                var firstSizeHeight2 = 300d;
                //判断是否本地更新
                var isLocal = ViewModel.MainWindow != null && !(ViewModel.MainWindow is AutoUpdaterWindow);
                var index = ViewModel.WinViewModel.SelectedIndex;
                // Resulting sizes: AfterUpdate is 344x260 local and 420x260 otherwise. Progress is
                // always 344 wide, 330 high local and 300 otherwise. Every other page is 344x330
                // local and 420x312 otherwise.
                if ((MenuItem)index == MenuItem.AfterUpdate)
                {
                    Width = isLocal ? newSizeWidth : bigSizeWidth;
                    Height = firstSizeHeight;
                }
                else if ((MenuItem)index == MenuItem.Progress)
                {
                    Width = newSizeWidth;
                    Height = isLocal ? newSizeHeight : firstSizeHeight2;
                }
                else
                {
                    Width = isLocal ? newSizeWidth : bigSizeWidth;
                    Height = isLocal ? newSizeHeight : bigSizeHeight;
                }

                // The title bar is shown only in the local case.
                TitleBorder.Visibility = isLocal ? Visibility.Visible : Visibility.Collapsed;

                // The image row in the layout is 88 high locally and 108 otherwise.
                MainLayout.ImageHeight.Height = new GridLength(isLocal ? 88 : 108);

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                Logger.WriteLineError("Set Update Window Style Error!\n" + exception);
            }

        }
        #endregion

        #region 事件
        /// <summary>
        /// Static, so every instance shares it: the most recently loaded window's value wins, and
        /// any instance's OnClosed writes it back.
        /// </summary>
        public static Window LastWindow { get; private set; }
        private void AutoUpdaterWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Stays null when the window has no view model.
            LastWindow = ViewModel?.MainWindow;
            // The window itself is the event payload, published on every Loaded.
            EventAggregator.Instance.GetEvent<WindowsLoadedEvent>().Publish(this);
        }
        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Exit code 0 ends the process at once, without going through Close, OnClosing or
            // OnClosed.
            if (ViewModel != null && ViewModel.MainWindow != null && ViewModel.MainWindow.Owner==null && ViewModel.ForceUpdate)
            {
                Environment.Exit(0);
            }
            else
            {
                Close();
            }

        }
        private void Background_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Unlike the layout control's handler, the event is marked handled for every
                // button, not just the left.
                if (e.LeftButton == MouseButtonState.Pressed)
                    DragMove();
                e.Handled = true;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                // A visible forced update that still has an update is brought to the front. The
                // close itself is never cancelled here.
                if (IsVisible)
                {
                    if (ViewModel != null && ViewModel.ForceUpdate && ViewModel.HaveUpdate)
                    {
                        if (!IsActive)
                        {
                            Activate();
                            // Toggling Topmost on and off raises the window above others without
                            // leaving it pinned on top.
                            Topmost = true;
                            Focus();
                            Topmost = false;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                Logger.WriteLineError("自动更新关闭:" + exception);
            }
            // Runs even after an exception, so normal closing continues.
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (ViewModel != null)
            {
                // A forced update that closes with no error and an unowned main window ends the
                // process, so the wait signal and window restore below never run. MainWindow is
                // checked for null first, as elsewhere.
                if (ViewModel.ForceUpdate && string.IsNullOrEmpty(ViewModel.Error) && ViewModel.MainWindow != null && ViewModel.MainWindow.Owner == null)
                {
                    Environment.Exit(0);
                }

                // Releases a thread waiting on this event, if one is waiting.
                if (ViewModel.AutoResetEvent != null)
                {
                    ViewModel.AutoResetEvent.Set();
                }
                // Restores MainWindow from the static LastWindow, which another instance's Loaded
                // may have replaced.
                ViewModel.MainWindow = LastWindow;
            }
            base.OnClosed(e);
        }
        #endregion
    }
}
