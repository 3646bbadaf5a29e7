/*
 * Hosts the client's main window and drives its startup, message popups and shutdown. The
 * constructor wires the updater, the window's title and icon, and a 30-minute timer that reloads
 * the contract list on the thread pool. When the window has loaded, it builds the layout, starts
 * the health check, fetches a live token in the background, subscribes to general push messages
 * and closes the login window. Push messages are turned into view models on the UI thread and
 * shown in a bottom-right box, which size and location handlers keep anchored. Minimizing pauses
 * quote refresh and the health check, and closing saves settings and shuts the application down.
 */
using System;
using System.IO;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Common;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.SQLiteMap;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.Controls;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.LayoutControls;
using ElviLor.Presentation.Controls.Views;
using ElviLor.Presentation.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Quant;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.ConditionOrder;
using ElviLor.Presentation.ViewModels.Trade.StopOrder;
using ElviLor.Presentation.ViewModels.Views;
using ElviLor.Presentation.ViewModels.Views.MsgCenter;
using ThreadPool = System.Threading.ThreadPool;

namespace ElviLor.Client
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// A System.Timers.Timer, so Elapsed fires on a thread-pool thread rather than the UI
        /// thread; it is never stopped here.
        /// </summary>
        private readonly Timer _searchContracttimer = new Timer();


        /// <summary>
        /// Each setup step runs through TryInvoke, so a failure in the updater or resource step is
        /// logged and construction still continues.
        /// </summary>
        public MainWindow()
        {

            InitializeComponent();

            TryInvoke(InitUpdater, "在主界面打开更新窗体时异常!");

            TryInvoke(SetResources, "设置主界面资源异常!");

            SourceInitialized += WindowHelper.OnWindowSourceInitialized;

            // 30 * 60 * 1000 = 1,800,000 ms; the first reload comes one full interval after
            // construction, not immediately.
            _searchContracttimer.Interval = 30 * 60 * 1000; // 每半个小时执行一次合约库
            _searchContracttimer.Elapsed += _searchContracttimer_Elapsed;
            _searchContracttimer.Start();

            SizeChanged += Window_SizeChanged;

            LocationChanged += Window_LocationChanged;
        }

        /// <summary>
        /// Keeps the "AutoCloseMsgBox" window pinned to the main window's bottom-right corner, 10
        /// px in from the right and 40 px up from the bottom. Nothing moves if the service returns
        /// no Window or BeforeWindowShow returns false.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var win = ServiceManager.Instance.GetService<IUiService>();

            var myWindow = win.CreateOrGetWindow("AutoCloseMsgBox");
            var window = myWindow as Window;

            if (window == null)
            {
                return;
            }

            var bInit = myWindow.BeforeWindowShow();
            if (!bInit)
            {
                return;
            }

            Size newSize = e.NewSize;
            // Example: Left = 100, new width 1200 and a box 300 wide give 1200 - 300 + (100 - 10)
            // = 990. When maximized, Left and Top are not added, so the box is placed relative to
            // the origin instead.
            if (WindowState != WindowState.Maximized)
            {
                window.Left = newSize.Width - window.ActualWidth + (Left - 10);
                window.Top = newSize.Height - window.ActualHeight + (Top - 40);
            }
            else
            {
                window.Left = newSize.Width - window.ActualWidth - 10;
                window.Top = newSize.Height - window.ActualHeight - 40;
            }
        }

        /// <summary>
        /// Does the same placement as Window_SizeChanged but reads the current Width and Height,
        /// because a move carries no new size.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            var win = ServiceManager.Instance.GetService<IUiService>();

            var myWindow = win.CreateOrGetWindow("AutoCloseMsgBox");
            var window = myWindow as Window;

            if (window == null)
            {
                return;
            }

            var bInit = myWindow.BeforeWindowShow();
            if (!bInit)
            {
                return;
            }


            window.Left = Width - window.ActualWidth + (Left - 10);
            window.Top = Height - window.ActualHeight + (Top - 40);
        }


        /// <summary>
        /// Limits the window to the virtual screen, the bounding area of all monitors.
        /// </summary>
        private void FullScreen()
        {
            MaxWidth = SystemParameters.VirtualScreenWidth;
            MaxHeight = SystemParameters.VirtualScreenHeight;
        }


        /// <summary>
        /// Gives the updater view model a reference to this window so it can work with it.
        /// </summary>
        private void InitUpdater()
        {
            App.UpdaterViewModel.MainWindow = this;
        }

        private void SetResources()
        {
            var logoImage = new BitmapImage(new Uri(IconRepository.GetIconImage(IconEnum.TaskBarLogo)));
            Title = Utility.ProductName;
            Icon = logoImage;
        }

        /// <summary>
        /// Swallows every exception from the action. The error tag is put in front of the exception
        /// text in the log, and the exception is also echoed to the console.
        /// </summary>
        private void TryInvoke(Action action, string errorTag = "主界面异常!")
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Logger.WriteLineError(errorTag + e);
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Elapsed is already on a pool thread; App.GetContractList is queued again so the timer
        /// callback returns at once.
        /// </summary>
        private void _searchContracttimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(App.GetContractList);
        }

        /// <summary>
        /// Order matters here. The layout must exist before AfterWindowLoaded runs, which is queued
        /// at Background priority so it waits for pending higher-priority dispatcher work. The push
        /// handler is attached after the general subscription is made. The login window closes only
        /// after the layout is in place.
        /// </summary>
        private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            InitializeLayout();
            HealthCheck.Instance().Start();

            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(AfterWindowLoaded), DispatcherPriority.Background);
            var uiService = (ServiceManager.Instance.GetService<IUiService>());
            if (uiService != null)
            {
                // The live-token request runs on the thread pool so the account lookup and network
                // call do not block the UI thread.
                ThreadPool.QueueUserWorkItem(state => { GetLiveToken(uiService); });
                PushQuoteSubscriber.SubscribeGeneral(uiService.LoginToken);
            }

            PushQuoteSubscriber.OnReceiveInternalMsg += PushGerenalSubscriber_OnReceiveInternalMsg;

            App.CloseLoginWindow();

            // Publishes WindowsLoadedEvent only after the login window has closed, so listeners
            // see a fully loaded main window.
            TryInvoke(ReleaseUpdate, "释放阻塞更新窗体时发生异常!");

            //主程序窗口绑定
            var hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            // Routes this window's Win32 messages to SingleInstanceStart.HandleMessages.
            hwndSource.AddHook(SingleInstanceStart.HandleMessages);
        }

        private void ReleaseUpdate()
        {
            EventAggregator.Instance.GetEvent<WindowsLoadedEvent>().Publish(this);
        }

        /// <summary>
        /// Setting Topmost to true and then back to false brings the window to the front once,
        /// without leaving it always on top.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            //强制置顶
            Topmost = true;
            Activate();
            Focus();

            Topmost = false;
        }

        /// <summary>
        /// Push messages arrive off the UI thread, so the body is marshalled with
        /// Dispatcher.BeginInvoke. The surrounding catch covers only the queuing call; exceptions
        /// thrown inside the delegate are raised later on the dispatcher.
        /// </summary>
        void PushGerenalSubscriber_OnReceiveInternalMsg(IMsg msg)
        {
            try
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ViewModel viewModel = null;
                    // A GeneralMsg never produces a popup; it is only logged, and only when
                    // ErrorNo is non-zero.
                    if (msg is GeneralMsg)
                    {
                        var pushMsg = (msg as GeneralMsg);
                        if (pushMsg.ErrorNo != 0)
                        {
                            Logger.WriteLineError(pushMsg.ErrorInfo);
                        }
                    }
                    else
                    {
                        if (msg is StrategyMsg)
                        {
                            var strategyMsg = msg as StrategyMsg;
                            if (strategyMsg != null)
                            {
                                // Strategy messages with MsgType 106 open the live-strategy box;
                                // any other type opens the cloud-strategy box.
                                if (strategyMsg.MsgType == 106)
                                    viewModel = new LiveStrategyBoxViewModel(strategyMsg);
                                else
                                    viewModel = new CloudStrategyBoxViewModel(strategyMsg);
                            }
                        }
                        else if (msg is SystemMsg)
                        {
                            var note = msg as SystemMsg;
                            //给viewmodel赋值
                            viewModel =
                                    (new SystemMsgBoxViewModel(note));

                        }
                        else if (msg is MarketEarlyWarnMsg)
                        {
                            var note = msg as MarketEarlyWarnMsg;
                            //给viewmodel赋值
                            viewModel =
                                    (new MarketEarlyWarnPushMsgViewModel(note));
                        }
                        else if (msg is ExecutionReportMsg)
                        {
                            var note = msg as ExecutionReportMsg;
                            //给viewmodel赋值
                            viewModel =
                                    (new ExecutionReportBoxViewModel(note));
                        }

                        else if (msg is VirtualReportMsg)
                        {
                            var note = msg as VirtualReportMsg;
                            //给viewmodel赋值
                            viewModel =
                                    (new VirtualReportBoxViewModel(note));
                        }
                        else if (msg is StopOrderPushMsg)
                        {
                            var note = msg as StopOrderPushMsg;
                            //给viewmodel赋值
                            viewModel =
                                    (new StopOrderMsgBoxViewModel(note));
                        }
                        else if (msg is CloudPushMsg)
                        {
                            var note = msg as CloudPushMsg;
                            //给viewmodel赋值
                            viewModel =
                                    (new CloudPushBoxViewModel(note));
                        }
                        else if (msg is ConOrderTriggerMsg)
                        {
                            var note = msg as ConOrderTriggerMsg;
                            viewModel = (new ConOrderPushBoxViewModel(note));

                        }

                        //显示数据
                        if (viewModel == null)
                        {
                            return;
                        }
                        // Every popup type goes through the same RightBottomBox window key, with
                        // the chosen view model passed in.
                        var windows = TradeApi.uiService.CreateOrGetWindow(TradeApi.RightBottomBox, viewModel);
                        windows.Show();
                    }
                }));
            }
            catch (Exception exception)
            {
                Logger.WriteLineError(exception.ToString());
            }
        }


        /// <summary>
        /// Runs on a pool thread. The token request uses the earliest account found by
        /// TradeAccountMap after Init; with no account it sends a null account and broker type -1.
        /// </summary>
        private void GetLiveToken(IUiService uiService)
        {
            if (uiService == null)
            {
                return;
            }

            TradeAccountMap.Init();
            var account = TradeAccountMap.GetFirstAccountByTime();
            if (account == null)
            {
                CommunicationFactory.GetLiveToken(uiService.LoginToken, OnGetLiveTokenCallBack, null, -1);
            }
            else
            {
                CommunicationFactory.GetLiveToken(uiService.LoginToken, OnGetLiveTokenCallBack, account.AccountID, account.BrokerType);
            }
        }

        /// <summary>
        /// On ErrorNo 0 it copies LiveToken, LiveType and AgentID onto the shared IUiService. Any
        /// other ErrorNo leaves those values unchanged.
        /// </summary>
        private void OnGetLiveTokenCallBack(LiveLoginModel baseModel)
        {
            if (baseModel.ErrorNo != 0)
            {
            }
            else
            {
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                uiService.LiveToken = baseModel.LiveToken;
                uiService.LiveType = baseModel.LiveType;
                uiService.AgentID = baseModel.AgentID;
            }
        }
        /// <summary>
        /// Runs at Background priority after load. It registers this window for keyboard hotkeys
        /// and opens the trade login window only when futures-company loading has not succeeded.
        /// </summary>
        private void AfterWindowLoaded()
        {
            IHotKeyService hotKeyService = ServiceManager.Instance.GetService<IHotKeyService>();

            hotKeyService.AddKeyboardHandleWindow(this);

            ////加载交易环境
            if (!TradeApi.IsLoadFutureCompaySuccess)
            {
                TradeCommon.InitTradeLoginWindow();
            }
        }

        /// <summary>
        /// Each stage is wrapped in its own Performance scope with a label. The quotation view must
        /// be registered before CheckCenterControlIsOpen looks for it, and the quotations view
        /// model is initialized before the layout is connected. Any exception is logged and the
        /// remaining stages are skipped.
        /// </summary>
        private void InitializeLayout()
        {
            try
            {
                using (Performance p = new Performance("InitializeLayout!"))
                {
                    var uiService = (ServiceManager.Instance.GetService<IUiService>());
                    var mainWindowLayoutViewModel = App.MainWindowLayoutViewModel;

                    using (Performance p2 = new Performance("Register Quotation Window"))
                        uiService.RegisterWindow(LayoutCenterView.Quotations, new QuotationsView(mainWindowLayoutViewModel.QuotationsViewModel));

                    using (Performance p2 = new Performance("CheckCenterContraol quotations"))
                        uiService.CheckCenterControlIsOpen(LayoutCenterView.Quotations);

                    mainWindowLayoutViewModel.QuotationsViewModel.Initialize();
                    using (Performance p2 = new Performance("ConnectLayout!"))
                        LayoutRoot.ConnectLayout(mainWindowLayoutViewModel);

                    using (Performance p2 = new Performance("InitializeCenterContent!"))
                        LayoutRoot.InitializeCenterContent();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("UiService Initialize Error. Exception Detail {0}",
                      ex.ToString());
            }
        }


        /// <summary>
        /// Loads the log-window assembly only if its DLL sits in ServiceManager.CurrentPath. It
        /// then calls two static parameterless methods by reflection: Active on the trace listener
        /// first, then ShowEx on the logger window.
        /// </summary>
        private void ShowLoggingWindow()
        {
            // className and methodName are declared outside the try so the catch can log which
            // step failed.
            string className = string.Empty;
            string methodName = string.Empty;
            try
            {
                var fileName = Path.Combine(ServiceManager.CurrentPath, "ElviLor.Test.LogWindow.dll");
                if (!File.Exists(fileName))
                {
                    return;
                }
                var assembly = Assembly.Load("ElviLor.Test.LogWindow");

                className = "ElviLor.Test.LogWindow.Utilities.LoggerWindowTraceListener";
                methodName = "Active";
                // If GetType finds no such type, type is null and GetMethod throws; the catch
                // below logs that.
                var type = assembly.GetType(className);

                var methodInfo = type.GetMethod(methodName);
                if (methodInfo != null)
                {
                    methodInfo.Invoke(null, null);
                }

                className = "ElviLor.Test.LogWindow.LogSetting.LoggerWindow";
                methodName = "ShowEx";
                var type1 = assembly.GetType(className);

                var methodInfo1 = type1.GetMethod(methodName);
                if (methodInfo1 != null)
                {
                    methodInfo1.Invoke(null, null);
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLineError("Failed to execute method in:{0}-{1}-{2}. arguments:{3}.\r\nexception:{4}", "ElviLor.Test.LogWindow", className, methodName, null, exception);
            }
        }



        /// <summary>
        /// Runs the exit steps before Shutdown; the comment inside the try explains what happens
        /// when one of them throws.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The exit and logout counts are queued and sent, trade windows are handled and
                // settings saved before Shutdown. An exception in any skips Shutdown and is only
                // logged.
                UserCountPointMonitor.AddApplicationExitEvent();
                TradeApi.IfCloseTradeWindow();
                UserCommon.SaveCustomSetting();

                Application.Current.Shutdown();
            }
            catch (Exception exception)
            {
                Logger.WriteLineError("MainWindow()->Window_Closing" + exception);
            }
        }

        /// <summary>
        /// Does nothing unless IUiService exists and its Top element's DataContext is a
        /// QuotationsViewModel.
        /// </summary>
        private void MainWindow_OnStateChanged(object sender, EventArgs e)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService == null)
            {
                return;
            }

            var main = uiService.Top.DataContext as QuotationsViewModel;
            if (main == null) return;
            // Minimized stops the trend and futures-quotation refresh and ends the health check.
            // Any other state, normal or maximized, restarts all three, even if they were already
            // running.
            if (WindowState == WindowState.Minimized)
            {
                main.TrendViewModel.StopRefresh();
                main.FuturesQuotationViewModel.StopRefreshData();
                HealthCheck.Instance().End();
            }
            else
            {
                main.TrendViewModel.StartRefresh();
                main.FuturesQuotationViewModel.StartRefreshData();
                HealthCheck.Instance().Start();
            }
        }
    }
}
