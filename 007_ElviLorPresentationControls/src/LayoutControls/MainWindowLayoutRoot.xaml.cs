/*
 * Hosts the main window layout: a one-second timer refreshes the clock text, and on Loaded the
 * data context subscribes the bottom plate and sets the futures view's default command.
 * InitializeCenterContent sizes the guide image to the main window and adds each control from the
 * UI service's center list to CenterGrid. It then subscribes to CenterContentChanged and runs that
 * handler once. The handler activates and shows the view that equals the service's Top, and
 * deactivates and hides the others. ConnectLayout supplies the DataContext that the Loaded handler
 * reads, and Unloaded removes the CenterContentChanged subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    /// <summary>
    /// mainWindowLayoutRoot.xaml 
    /// </summary>
    public partial class MainWindowLayoutRoot : UserControl
    {
        public MainWindowLayoutRoot()
        {
            InitializeComponent();
            // Unloaded is where the CenterContentChanged handler attached by
            // InitializeCenterContent gets detached.
            this.Unloaded += OnUnLoaded;
            // 添加定时器
            DispatcherTimer timer = new DispatcherTimer();
            timer.Tick += ShowCurrentTime;
            // The four-argument TimeSpan is days, hours, minutes, seconds, so this is one second
            // and the clock text changes once per second.
            timer.Interval = new TimeSpan(0, 0, 0, 1);
            timer.Start();
            this.Loaded += MainWindowLayoutRoot_Loaded;
        }

        // 显示当前时间
        public void ShowCurrentTime(object sender, EventArgs e)
        {
            // "HH" is the 24-hour clock, so a quarter past two in the afternoon shows as 14:15:00.
            TxtTime.Text = DateTime.Now.ToString("HH:mm:ss");
        }

        private void MainWindowLayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            // If ConnectLayout has not set a MainWindowLayoutRootViewModel by the time Loaded
            // fires, neither call below runs.
            var viewModel = DataContext as MainWindowLayoutRootViewModel;
            if(viewModel != null)
            {
                viewModel.BottomPlateViewModel.SubScribePlate();

                viewModel.QuotationsViewModel.FuturesQuotationViewModel.SetActiveDefaultCommand();
            }
        }

        //窗口关闭前取消事件注册
        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();

            if (uiService != null)
            {
                uiService.CenterContentChanged -= this.OnCenterContentChanged;
            }
        }


        public void ConnectLayout(ViewModel viewModel)
        {
            this.DataContext = viewModel;
        }

        public void InitializeCenterContent()
        {
            var mainWindow = Application.Current.MainWindow;
            // The main window's Width and Height are used, not ActualWidth and ActualHeight, so
            // the guide image takes the window's set size.
            double mainWindowWidth=mainWindow.Width;
            double mainWindowHeight=mainWindow.Height;
            this.ImageGuideKLine.Width = mainWindowWidth;
            this.ImageGuideKLine.Height = mainWindowHeight;
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService != null)
            {
                foreach (var ctrl in uiService.CenterConrolList)
                {
                    // Every center control stays in CenterGrid from here on; later content changes
                    // only switch visibility and IsActive, and never add or remove children.
                    this.CenterGrid.Children.Add(ctrl);
                }
                uiService.CenterContentChanged += this.OnCenterContentChanged;
                //初始化界面
                this.OnCenterContentChanged(null, null);
            }
        }

        private void OnCenterContentChanged(object sender, EventArgs e)
        {
            // The whole handler runs inside an Infrastructure.Performance scope named
            // OnCenterContentChanged, which is disposed when the block ends.
            using (var performance = new Infrastructure.Performance("OnCenterContentChanged"))
            {
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                if (uiService != null)
                {
                    // All reads and writes of CenterGrid's children happen inside the delegate
                    // passed to ServiceManager.MainDispatcher.Invoke.
                    ServiceManager.MainDispatcher.Invoke(VDispatcherPriority.Normal, (Action)(() =>
                    {
                        foreach (var v in this.CenterGrid.Children)
                        {
                            IView view = v as IView;
                            // This is a reference match against uiService.Top. With three children
                            // where the second is Top, only the second ends up active and Visible,
                            // and the other two become inactive and Hidden.
                            if (view == uiService.Top)
                            {
                                view.ViewModel.IsActive = true;
                                var userControl = v as UserControl;
                                if (userControl != null)
                                {
                                    userControl.Visibility = Visibility.Visible;
                                }
                            }
                            else
                            {
                                view.ViewModel.IsActive = false;
                                var userControl = v as UserControl;
                                if (userControl != null)
                                {
                                    // Hidden, unlike Collapsed, keeps the inactive view's layout
                                    // space in the grid.
                                    userControl.Visibility = Visibility.Hidden;
                                }
                            }
                        }
                    }));
                }
            }
        }
        
        private void UIElement_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This is a preview handler and does not set Handled, so the click still reaches its
            // target after the guide view model is deactivated.
            if (this.GuideGrid.Visibility == Visibility.Visible)
            {
                var viewModel = this.DataContext as MainWindowLayoutRootViewModel;
                viewModel.KLineViewGuideViewModel.IsActive = false;
            }
        }
    }
}
