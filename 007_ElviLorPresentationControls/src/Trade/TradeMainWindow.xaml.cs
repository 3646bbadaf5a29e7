/*
 * Runs a trading window that is built once and reused, since closing only hides it.
 * GenerateViewModel attaches a TradeViewModel, and setting DataContext binds IsDrawCloudAccount
 * one-way to that view model. When the view model sets the flag true, OnIsDrawCloudAccountChanged
 * rebuilds the account tabs. ContentChangeArea then shows either the static TradeArea or a bottom
 * tip, and one tab is added per cloud account. The single static TradeArea can have only one
 * parent, so it is detached from any account tab before it is placed again. Size and position are
 * restored from saved user habits at construction and saved again by a background task when
 * IWindow.Close runs.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ElviLor.Core;
using ElviLor.Core.Interfaces;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Trade.CloudQuant;
using ElviLor.Presentation.Controls.Trade.Left;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.StrategyAccount;
using Com = ElviLor.Presentation.Controls.Common;


namespace ElviLor.Presentation.Controls.Trade
{
    /// <summary>
    ///     交易界面主窗口
    /// </summary>
    public partial class TradeMainWindow : IWindow
    {
        /// <summary>
        /// 交易区域控件实例
        /// </summary>
        private static readonly TradeArea TradeAreaControl = new TradeArea();

        /// <summary>
        /// 是否画云量化账户的依赖属性
        /// </summary>
        public static readonly DependencyProperty IsDrawCloudAccountProperty =
                    DependencyProperty.Register("IsDrawCloudAccount",
                    typeof(bool), typeof(TradeMainWindow),
                    new PropertyMetadata(false, OnIsDrawCloudAccountChanged));

        /// <summary>
        /// 总账户底部提示控件
        /// </summary>
        private static readonly BottomTip TotalAccountBottomTip = new BottomTip();

        /// <summary>
        ///     原始的高
        /// </summary>
        private static double OriginalHeight = 540d;

        /// <summary>
        /// 默认宽
        /// </summary>
        private const double OriginalWidth = 1160d;

        /// <summary>
        /// tabItem样式
        /// </summary>
        private static Style TabItemStyle;

        /// <summary>
        ///     构造函数
        /// </summary>
        public TradeMainWindow()
        {
            // This sits outside the try, so a failure to load the XAML escapes the constructor
            // instead of being logged.
            InitializeComponent();

            try
            {
                // OriginalHeight is static, so every construction replaces the 540 default with
                // 575. SetWindowInfo and NormalButton_OnClicked use that value.
                OriginalHeight = 575;

                //设置Icon
                BitmapImage icon = new BitmapImage(new Uri(IconRepository.GetIconImage(IconEnum
                    .TaskBarLogo)));

                Title = "交易主界面";
                Icon = icon;

                // Removing the handler before adding it keeps it from being attached twice. On a
                // new instance the removal has no effect.
                SourceInitialized -= WindowHelper.OnWindowSourceInitialized;
                SourceInitialized += WindowHelper.OnWindowSourceInitialized;

                DataContextChanged -= OnDataContextChanged;
                DataContextChanged += OnDataContextChanged;

                SizeChanged += TradeMainWindow_SizeChanged;

                // The owner is set before SetWindowInfo because its fallback uses CenterOwner,
                // which needs an owner to center on.
                Owner = Application.Current.MainWindow;

                SetWindowInfo();

                ShowInTaskbar = false;

                // Visibility changes start and stop the view model's refresh, as handled below.
                IsVisibleChanged += TradeMainWindow_IsVisibleChanged;
            }
            catch (Exception e)
            {
                Logger.WriteLineError(e.ToString());
            }
        }

        /// <summary>
        /// 窗口对应的ViewModel
        /// </summary>
        public ViewModel ViewModel { get; set; }

        /// <summary>
        /// 窗体可见性改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TradeMainWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // A DataContext that is not a TradeViewModel makes visibility changes do nothing.
                var tradeViewModel = DataContext as TradeViewModel;
                if (tradeViewModel == null)
                {
                    return;
                }

                // Refresh is started when the window becomes visible and stopped when it is
                // hidden, so refreshing follows visibility.
                bool show = (bool)e.NewValue;
                if (show)
                {
                    tradeViewModel.StartRefresh();
                }
                else
                {
                    tradeViewModel.StopRefresh();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }


        /// <summary>
        /// 设置界面从交易员登录前操作的数据
        /// </summary>
        private void SetBefreOrder()
        {
            // A symbol stored in the static BeforeLoginOrderSymbol before login is used once. It
            // is queried on the total account's left view model and then cleared, so a later
            // redraw does not query it again.
            if (string.IsNullOrEmpty(TradeLeftViewModel.BeforeLoginOrderSymbol))
            {
                return;
            }


            var viewModel = DataContext as TradeViewModel;
            if (viewModel == null)
            {
                return;
            }


            var inst = viewModel.TotalAccountViewModel.LeftViewModel;
            inst.QueryOrderPage(TradeLeftViewModel.BeforeLoginOrderSymbol);
            TradeLeftViewModel.BeforeLoginOrderSymbol = string.Empty;

            // With follow accounts, index 1 is the first account tab after the total-account tab,
            // so the view switches to it.
            if (viewModel.ExistFollow && viewModel.AccountTabSelectedIndex != 1)
            {
                viewModel.AccountTabSelectedIndex = 1;
            }
        }

        #region IWindow 接口实现

        /// <summary>
        /// IWindow接口实现，显示主界面
        /// </summary>
        void IWindow.Show()
        {
            // A collapsed window is shown. Otherwise the call toggles between Hidden and Visible,
            // so calling Show on a visible window hides it.
            if (Visibility == Visibility.Collapsed)
            {
                Visibility = Visibility.Visible;
            }
            else
            {
                Visibility = Visibility == Visibility.Hidden ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// IWindow接口实现，退出主界面
        /// </summary>
        void IWindow.Close()
        {
            try
            {
                // Only one account is cleared. The virtual account is cleared only when no real
                // account was set.
                if (TradeApi.TradeAccount != null)
                {
                    TradeApi.TradeAccount = null;
                }
                else if (TradeApi.VirtualTradeAccount != null)
                {
                    //清空本地账户信息
                    TradeApi.VirtualTradeAccount = null;
                }

                // The window is hidden rather than closed, matching TradeMainWindow_OnClosing, so
                // the same instance can be shown for the next login.
                Visibility = Visibility.Hidden;

                var viewModel = DataContext as TradeViewModel;

                // Every tab except the first (total-account) tab is removed. Index 1 is always
                // removed because the later tabs shift down. For 4 items the loop runs for i = 4,
                // 3, 2, which makes three removals and leaves one tab.
                var itemCount = AccountTabControl.Items.Count;
                if (itemCount > 1)
                {
                    for (int i = itemCount; i > 1; i--)
                    {
                        AccountTabControl.Items.RemoveAt(1);
                    }
                }

                // A follow account's manual tab hosted the shared trade area; the next login's
                // total tab shows it again (Loaded does not run again for this cached window).
                ReleaseTradeArea();
                ContentChangeArea.Content = TradeAreaControl;

                // The view model is disposed only after the tabs that used its child view models
                // are gone.
                if (viewModel != null)
                {
                    viewModel.Dispose();
                }

                TradeAreaControl.ClearContentBtns();
                //清空所有合约线数据
                UserCommon.ClearPosLine(null);

                //存储主界面位置等信息
                ITaskManager taskManager = ServiceManager.Instance.GetService<ITaskManager>();
                // Saving runs as a task, and GetWindowInfo switches back to the UI thread to read
                // the window's size and position.
                taskManager.StartNewTaskProxy("SetWindowInfo", GetWindowInfo, null);
            }
            catch (Exception e)
            {
                Logger.WriteLineError("TradeMainWindowClose():"+e);
            }
        }

        /// <summary>
        /// Takes the shared trade area out of the removed manual-account tab that hosted it, so it
        /// can be shown again (a second parent throws).
        /// </summary>
        private static void ReleaseTradeArea()
        {
            // When the trade area has no parent, or its parent is not a ContentControl, nothing
            // changes.
            var host = TradeAreaControl.Parent as ContentControl;
            if (host != null)
            {
                host.Content = null;
            }
        }

        /// <summary>
        /// 获取窗体信息
        /// </summary>
        private void GetWindowInfo()
        {
            // Invoke is synchronous, so the task waits until the values are read and stored on the
            // UI thread.
            Dispatcher.Invoke(new Action(() =>
            {
                WindowInfo info = new WindowInfo
                {
                    Width = Width,
                    Height = Height,
                    Top = Top,
                    Left = Left
                };
                string habitInfo = JsonHelper.SerializeJSON(info);
                // A failed save is only logged, and the window keeps closing.
                bool isSuccess = UserHabitMap.AddOrUpdate(UserHabitType.TradeWindowInfo, habitInfo);

                if (!isSuccess)
                {
                    Logger.WriteLineError("set tradeMainWindow info failed");
                }
            }));
        }




        /// <summary>
        /// 设置窗体信息
        /// </summary>
        private void SetWindowInfo()
        {
            try
            {
                UserHabit habitInfo = UserHabitMap.GetHabitByType(UserHabitType.TradeWindowInfo);
                // With no saved habit, the window opens at 1160 by OriginalHeight (575 after the
                // constructor), centered on the owner.
                if (habitInfo == null)
                {
                    Width = OriginalWidth;
                    Height = OriginalHeight;
                    WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    return;
                }

                // The saved width, height and position are applied exactly as stored.
                WindowInfo info = JsonHelper.Deserialize<WindowInfo>(habitInfo.HabitInfo);
                Width = info.Width;
                Height = info.Height;
                Top = info.Top;
                Left = info.Left;
            }
            catch (Exception e)
            {
                // Any failure, such as JSON that cannot be parsed, falls back to the same defaults
                // used when no habit exists.
                Width = OriginalWidth;
                Height = OriginalHeight;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
                Logger.WriteLineError(e.ToString());
            }
        }

        /// <summary>
        /// IWindow接口实现，生成ViewModel
        /// </summary>
        /// <param name="dataContext"></param>
        public void GenerateViewModel(object dataContext)
        {
            try
            {
                // A null argument is ignored and the current DataContext is kept.
                if (dataContext == null)
                {
                    return;
                }

                //释放已有的ViewModel
                if (DataContext != null)
                {
                    // The previous TradeViewModel is disposed before it is replaced, so it stops
                    // its work before the new one is attached.
                    var existContext = DataContext as TradeViewModel;
                    if (existContext != null)
                    {
                        existContext.Dispose();
                    }
                }

                // Setting DataContext raises OnDataContextChanged, which binds IsDrawCloudAccount
                // and sets the company label before the assignments below run.
                DataContext = dataContext;
                var context = DataContext as TradeViewModel;
                // A context that is not a TradeViewModel remains as DataContext, but ViewModel,
                // the tab context and the trade area context are left unchanged.
                if (context == null)
                {
                    return;
                }

                ViewModel = context;

                TabItemTotalAccount.DataContext = context.TotalAccountViewModel;

                // The shared trade area always works on the total account's left view model, even
                // when it is later hosted in a manual-account tab.
                TradeAreaControl.DataContext = context.TotalAccountViewModel.LeftViewModel;


                var hotKeySerice = ServiceManager.Instance.GetService<IHotKeyService>();
                // The window is registered with the hotkey service on every successful call.
                hotKeySerice.AddKeyboardHandleWindow(this);
            }
            catch (Exception e)
            {
                Logger.WriteLineError(string.Concat(TradeApi.tradeMainWindowName, ":", e));
            }
        }

        /// <summary>
        /// IWindow接口实现，窗口显示之后的处理
        /// </summary>
        public void AfterWindowShow()
        {
            return;
        }

        /// <summary>
        /// IWindow接口实现，窗口显示之前的处理
        /// </summary>
        /// <returns></returns>
        bool IWindow.BeforeWindowShow()
        {
            return true;
        }

        #endregion

        #region 依赖属性

        /// <summary>
        /// 依赖属性改变
        /// 为了实时更新ui
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnIsDrawCloudAccountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true redraws. A change back to false, including the reset below,
            // returns here.
            bool newFlag = (bool)e.NewValue;
            if (!newFlag)
            {
                //不画
                return;
            }

            try
            {
                var window = d as TradeMainWindow;
                if (window == null)
                {
                    Logger.WriteLineError("OnIsDrawCloudAccountChanged(): control is null");
                    return;
                }

                var viewModel = window.DataContext as TradeViewModel;
                if (viewModel == null)
                {
                    Logger.WriteLineError("OnIsDrawCloudAccountChanged(): viewModel is null");
                    return;
                }

                //画云量化账户TabItem股票修改为false，可以每次都画
                viewModel.IsDrawCloudAccount = false;

                // The tabs are trimmed back to the total-account tab exactly as in IWindow.Close,
                // so redrawing never duplicates account tabs.
                var itemCount = window.AccountTabControl.Items.Count;
                if (itemCount > 1)
                {
                    for (int i = itemCount; i > 1; i--)
                    {
                        window.AccountTabControl.Items.RemoveAt(1);
                    }
                }
                // The trade area is detached before it may be placed into ContentChangeArea or a
                // new ManualAccountControl.
                ReleaseTradeArea();

                //设置界面从交易员登录前操作的数据
                window.SetBefreOrder();

                // A virtual-account login shows the trade area alone, with no account tabs.
                if (!TradeApi.IsRealTrade)
                {
                    //如果是虚拟账户登录
                    window.ContentChangeArea.Content = TradeAreaControl;
                    return;
                }

                // A real login without follow accounts also shows only the trade area.
                if (!viewModel.ExistFollow)
                {
                    window.ContentChangeArea.Content = TradeAreaControl;
                    return;
                }

                // With follow accounts, the content area shows the bottom tip and the trade area
                // moves into a manual-account tab.
                window.ContentChangeArea.Content = TotalAccountBottomTip;


                var accountList = viewModel.CloudAccountsModel.Data;
                // An empty list leaves only the bottom tip. Because the flag was reset to false, a
                // later true value from the view model draws the tabs.
                if (accountList.Count <= 0)
                {
                    //如果没获取到数据的时候，刷新完数据之后就会画
                    Logger.WriteLineError("OnIsDrawCloudAccountChanged(): accountList count is <=0");
                    return;
                }


                // The strategy view models are cleared so each redraw rebuilds the list from the
                // current accounts.
                viewModel.StrategyAccountsViewModel.Clear();
                foreach (CloudAccount model in accountList)
                {
                    //策略Id
                    string strategyId = model.StrategyId;

                    TabItem item = new TabItem();
                    // TabItemStyle is read from application resources in TradeMainWindow_OnLoaded.
                    item.Style = TabItemStyle;
                    item.Header = model.AccountName;
                    item.Tag = model.StrategyId;

                    //0手动  1程序
                    if (model.AccountType == 0)
                    {
                        // AccountType 0 gets the manual control that hosts the shared trade area.
                        // Every other value is treated as a strategy account.
                        item.Content = new ManualAccountControl(TradeAreaControl);
                        item.DataContext = viewModel.ManualAccountViewModel;

                        TradeAreaControl.DataContext = viewModel.TotalAccountViewModel.LeftViewModel;
                    }
                    else
                    {
                        item.Content = new StrategyAccountControl();
                        var accountViewModel = new StrategyAccountViewModel(model);
                        item.DataContext = accountViewModel;

                        //程序账户对应的查询相关画的ViewModelList
                        viewModel.StrategyAccountsViewModel.Add(accountViewModel);
                    }

                    // Tabs are added after the total-account tab in the order of the account list.
                    window.AccountTabControl.Items.Add(item);

                    // The tab whose strategy id matches the static TradeViewModel.StrategyId is
                    // selected. When no id matches, the selection is left as it is.
                    if (strategyId == TradeViewModel.StrategyId)
                    {
                        item.IsSelected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        #endregion


        /// <summary>
        ///     DataContext改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null context leaves the existing binding and company label as they are.
            if (DataContext == null)
            {
                return;
            }

            // Source is the current DataContext, so each new context replaces the binding. In
            // OneWay mode the handler's reset of the view model flows back into the property as
            // false.
            Binding binding = new Binding("IsDrawCloudAccount")
            {
                Mode = BindingMode.OneWay,
                Source = DataContext
            };

            //绑定依赖属性
            SetBinding(IsDrawCloudAccountProperty, binding);


            // The company label is refreshed for the account of the new context.
            SetTradeInfo();
        }

        /// <summary>
        /// 窗口即将显示
        /// </summary>
        /// <returns></returns>
        public bool BeforeWindowShow()
        {
            // This public method and the explicit IWindow.BeforeWindowShow both return true.
            return true;
        }

        /// <summary>
        /// 窗口正在关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TradeMainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            //关闭时只是隐藏窗体
            e.Cancel = true;
        }

        /// <summary>
        /// 加载时的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TradeMainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Loaded runs once for this cached window. After that, IWindow.Close and the
                // redraw handler put the trade area back.
                var viewModel = DataContext as TradeViewModel;
                if (viewModel == null)
                {
                    Logger.WriteLineError("TradeMainWindow_OnLoaded(): viewModel is null");
                    return;
                }


                //默认显示不带tabControl界面
                TradeAreaControl.DataContext = viewModel.TotalAccountViewModel.LeftViewModel;
                // By default the trade area is shown without the account tab control.
                ContentChangeArea.Content = TradeAreaControl;

                // If FindResource cannot find the style it throws, and the exception is caught and
                // logged below.
                TabItemStyle =
                    (Style)
                        Application.Current.FindResource("TabItemAccountStyle");
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        ///     鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleGrid_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Dragging a maximized window first restores it to normal size. Top is set to the
            // cursor's Y within the window, because TranslatePoint from the window to itself
            // changes nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (WindowState == WindowState.Maximized)
                {
                    Top = this.TranslatePoint(e.GetPosition(this), this).Y;
                    WindowState = WindowState.Normal;
                }

                try
                {
                    // DragMove throws when the left button is no longer pressed, so the exception
                    // is caught and only written to the console.
                    DragMove();
                    e.Handled = true;
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception);
                }
            }
        }

        /// <summary>
        ///     迷你化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMini_OnClick(object sender, RoutedEventArgs e)
        {
            // Minimizing only hides the window, so it stays in memory like a closed one.
            Visibility = Visibility.Hidden;
            e.Handled = true;
        }

        /// <summary>
        /// 还原窗体高度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NormalButton_OnClicked(object sender, RoutedEventArgs e)
        {
            // Only the height is restored to OriginalHeight. The width is left unchanged.
            Height = OriginalHeight;
        }

        /// <summary>
        /// 设置交易账户信息
        /// </summary>
        private void SetTradeInfo()
        {
            // For a real account, the company name is looked up by broker type. When no company
            // matches, the label keeps its old content.
            if ((TradeApi.IsRealTrade) && (TradeApi.TradeAccount != null))
            {
                CompanyInfo model =
                    TradeApi.CompanysModel.ComapyInfos
                        .Find(p => p.BrokerType == TradeApi.TradeAccount.BrokerType);

                if (model != null)
                {
                    LblCompay.Content = model.CompanyName;
                }
            }
            else if (TradeApi.VirtualTradeAccount != null)
            {
                // For a virtual account, the label shows the description of the broker type enum.
                LblCompay.Content = Extension.Description(TradeApi.VirtualTradeAccount.BrokerType);
            }
        }

        /// <summary>
        /// 改变左侧标签表格的大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TradeMainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                double tradeMainWindowHeight = e.NewSize.Height;
                // The news list takes the space left in the window after the content area and a
                // 100 margin. For example, 575 − 300 − 100 = 175.
                double height = tradeMainWindowHeight - ContentChangeArea.ActualHeight - 100;
                // A result of zero or less keeps the list's previous height.
                if (height > 0)
                {
                    LstTradeNews.Height = height;
                }

            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// 改变上方leftTbc显示的高度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentChangeArea_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                double height = e.NewSize.Height;
                // This is the same calculation as TradeMainWindow_SizeChanged, but it runs when
                // the content area resizes and uses the window's ActualHeight.
                double tradeMainWindowHeight = ActualHeight - height - 100;
                if (tradeMainWindowHeight > 0)
                {
                    LstTradeNews.Height = tradeMainWindowHeight;
                }

            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
    }
}
