/*
 * Starts the WPF client and ends it. Startup allows a single instance through a named mutex, runs
 * the update check and waits for it, wires the service manager to the UI dispatcher, and loads
 * themes. It then shows the login window on its own STA thread while the main thread loads data,
 * and blocks until login signals before building the main window view model. Unhandled exceptions
 * from the UI dispatcher and the app domain are logged and reported to the server, with UI-thread
 * repeats suppressed. On exit it shuts down CEF, tasks and the push-quote subscriber, releases the
 * mutex and ends the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.Core.Interfaces;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Common;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.Controls.AutoUpdate;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Login;
using ElviLor.Presentation.Controls.Resources.Themes;
using ElviLor.Presentation.ViewModels;
using ElviLor.Presentation.ViewModels.AutoUpdate;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.UserLogin;
using ElviLor.Services.ServiceManager;
using CefSharp;

namespace ElviLor.Client
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Holds the single-instance mutex only while this process owns it; it is set to null for a
        /// second instance so OnExit does not release a mutex it never acquired.
        /// </summary>
        public Mutex m_Mutex;
        public static bool IsCheckUpdate = true;
        private static UserLogin _loginWindow;
        /// <summary>
        /// Blocks OnStartup in ShowUpdateWindow until the updater view model, which receives this
        /// event, signals it.
        /// </summary>
        private static readonly AutoResetEvent UpdateResetEvent = new AutoResetEvent(false);
        public static AutoUpdaterViewModel UpdaterViewModel;
        /// <summary>
        /// Given to the login window; OpenLoginWindow waits on it before building the main window
        /// view model.
        /// </summary>
        private static readonly AutoResetEvent LoginResetEvent = new AutoResetEvent(false);
        private static MainWindowLayoutRootViewModel _mainWindowLayoutViewModel;
        /// <summary>
        /// Grows by one entry per distinct unhandled UI exception signature and is never cleared
        /// here, so each signature is reported to the server at most once per run.
        /// </summary>
        public static List<ExceptionDescriptor> LstEdr = new List<ExceptionDescriptor>();
        public static MainWindowLayoutRootViewModel MainWindowLayoutViewModel
        {
            get { return _mainWindowLayoutViewModel; }
            private set { _mainWindowLayoutViewModel = value; }
        }

        private AppViewModel _appViewModel;

        public AppViewModel ViewModel
        {
            get { return _appViewModel; }
            private set { _appViewModel = value; }
        }


        /// <summary>
        /// The chart activation runs before any window is created. ShowLog returns true, so both
        /// exception handlers are registered for every run.
        /// </summary>
        public App()
        {
           Presentation.Controls.Common.SciChartCommon.ChartUtility.ActivatedSciChart();

            if (ShowLog())
            {
                Current.DispatcherUnhandledException += OnDispatcherUnHandleException;
                AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;

            }
          
        }
        /// <summary>
        /// 获取备用中心
        /// </summary>
        private void GetSeverList()
        {
            UsersApi.GetBackupCenters(OnBackupCenters);
        }
        /// <summary>
        /// 备用中心
        /// </summary>
        /// <param name="model"></param>
        private void OnBackupCenters(BackupCentersModel model)
        {
            // The list is saved only when there is more than one center. Centers are probed in
            // order and the first that answers within the 3000 timeout is marked checked. Example
            // with three centers where the second answers: the first becomes false, the second
            // true, and the third keeps its earlier flag because the loop breaks. If none answer,
            // all are false and the list is still saved.
            if (model.ErrorNo == 0)
            {
                if (model.Data.Count > 1)
                {
                    foreach (var backupUrlse in model.Data)
                    {
                        backupUrlse.IsCheck = false;
                        if (HttpUtility.GetWebStatusCode(backupUrlse.BackupUrl, 3000))
                        {
                            backupUrlse.IsCheck = true;
                            break;
                        }
                    }
                    ConfigManager.SaveBackupCenters(model);
                }
            }
            else
            {
                Logger.WriteLineError("BackupCentersModel->OnBackupCenters() Failed Error No:{0} Error Info:{1}", model.ErrorNo, model.ErrorInfo);
            }
        }
        /// <summary>
        /// 运行程序
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                //允许程序单实例化 启动   
                var asse = Assembly.GetExecutingAssembly();
                // The "Local\" prefix places the mutex in the per-session namespace, so the
                // single-instance check applies within one logon session.
                var guidString = "Local\\{" + asse.GetType().GUID + "}{" + asse.GetName().Name + "}";
                // initiallyOwned is true, so appStarted is true only when this call created the
                // mutex and this thread now owns it.
                m_Mutex = new Mutex(true, guidString, out var appStarted);
                SingleInstanceStart.m_Message = SingleInstanceStart.RegisterWindowMessage(guidString);
                if (!appStarted)
                {
                    m_Mutex = null;
                    // Broadcasts the registered message to all top-level windows so that the
                    // running instance can react, then this process shuts down without showing any
                    // window.
                    SingleInstanceStart.PostMessage(
                        (IntPtr)SingleInstanceStart.HWND_BROADCAST,
                        SingleInstanceStart.m_Message,
                        IntPtr.Zero,
                        IntPtr.Zero);
                    Current.Shutdown();
                    return;
                }
                ViewModel = new AppViewModel();
                // init loggers
                ViewModel.InitializeLoggers(false);
                UserCommon.Initailize();

                // Blocks here while an update check runs, so no services or login window exist
                // until it finishes.
                ShowUpdateWindow();
                var serviceManager = new ServiceManagerImpl();
                ServiceManager.SetServiceManager(serviceManager);
                // assign provoder
                var dispatcherProvider = new DispatcherProviderImpl(Dispatcher.CurrentDispatcher);
                // The provider wraps the current thread's dispatcher, which is the UI thread
                // running OnStartup.
                ServiceManager.AssignDispatcherProvider(dispatcherProvider);
                // Stops startup if the registered dispatcher is not this thread's. The throw is
                // caught below, logged, and the application shuts down.
                if (dispatcherProvider.Main != ServiceManager.MainDispatcher)
                    throw new InvalidOperationException();

                // initialize services
                ViewModel.InitializeServices(serviceManager);

                // initialize layout and theme
                LoadLayoutAndThemes();
                GetSeverList();

                // Returns only after login completes and the main window view model exists;
                // base.OnStartup runs after that.
                OpenLoginWindow();
                base.OnStartup(e);
             
            }
            catch (Exception exception)
            {
                // Any failure during startup, including the dispatcher check, ends the application
                // after logging.
                Logger.WriteLineError(exception.ToString());
                Current.Shutdown();
            }
        
      
        }

        /// <summary>
        /// The login window runs on a separate STA thread with its own message loop. The main
        /// thread runs InitData concurrently with it, then blocks on LoginResetEvent, so
        /// InitDataOnLoginCompleted never runs before login signals.
        /// </summary>
        private static void OpenLoginWindow()
        {
            //登录窗口
            var thread = new Thread(ShowLoginWindow);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            InitData();
            LoginResetEvent.WaitOne();
            InitDataOnLoginCompleted();
        }
        public static void UpdateInitializeProgress(int value)
        {
            // Safe to call from any thread; the progress update is queued to the login window's
            // own dispatcher.
            RunInLoginDispatcherBeginInvoke(DispatcherPriority.Normal, () => _loginWindow.UpdateProgress(value));
        }

        public static void CloseLoginWindow()
        {
            // Background priority places the close after queued Normal-priority work, such as
            // pending progress updates.
            RunInLoginDispatcherBeginInvoke(DispatcherPriority.Background, _loginWindow.Close);
        }

        /// <summary>
        /// 显示登录窗口
        /// </summary>
        private static void ShowLoginWindow()
        {
            // Runs on the login thread, so this window and its dispatcher belong to that thread.
            _loginWindow = new UserLogin
            {
                AutoResetEvent = LoginResetEvent
            };
            // ShowUpdateWindow assigns UpdaterViewModel before OpenLoginWindow in OnStartup, so on
            // that path the Loaded handler is attached.
            if (UpdaterViewModel != null)
            {
                _loginWindow.Loaded += (param0, param1) => EventAggregator.Instance.GetEvent<WindowsLoadedEvent>().Publish(_loginWindow);
            }
            _loginWindow.GenerateViewModel(new UserLoginViewModel());
            _loginWindow.Show();
            // Starts this thread's message loop and blocks until that dispatcher shuts down;
            // without it the window would not process input.
            Dispatcher.Run();
            
        }

        /// <summary>
        /// Calls made before the login thread has assigned _loginWindow are dropped silently,
        /// because the window is created asynchronously on another thread.
        /// </summary>
        private static void RunInLoginDispatcherBeginInvoke(DispatcherPriority priority, Action action)
        {
            if (_loginWindow != null && _loginWindow.Dispatcher != null)
            {
                _loginWindow.Dispatcher.BeginInvoke(priority, action);
            }
        }

        /// <summary>
        /// 更新窗口显示
        /// </summary>
        private void ShowUpdateWindow()
        {
            // Receives the mutex so the updater can work with the single-instance lock.
            UpdaterViewModel = new AutoUpdaterViewModel(this.m_Mutex, UpdateResetEvent);
            EventAggregator.Instance.GetEvent<AutoUpdateCompletedEvent>().Subscribe(UpdateOnCompletedEvent);
            if (IsCheckUpdate)
            {
                // The update window needs an STA thread with its own dispatcher, because the main
                // thread is blocked on UpdateResetEvent.
                var thread = new Thread(CheckUpdate);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                UpdateResetEvent.WaitOne();
            }
        }

        private void CheckUpdate()
        {
            UpdaterViewModel.InstallOrCheckUpdate();
            // When no update is needed, the thread ends here without starting a message loop.
            if (!UpdaterViewModel.NeedUpdate) return;
            Logger.WriteLineInfo("ShowUpdateWindow!");
            new AutoUpdaterWindow(UpdaterViewModel, false).Show();
            Dispatcher.Run();
        }

        private void UpdateOnCompletedEvent(Window win)
        {
            Logger.WriteLineInfo("Update Completed!");
            // Runs on the publishing thread; only the window work below is marshalled to the
            // window's dispatcher.
            UpdaterViewModel.WinViewModel.SelectedIndex = 2;
            var dispatcher = win.Dispatcher;
            // Skips all UI work if the window's dispatcher is shutting down, since Invoke could
            // not run it there.
            if (dispatcher != null && !(dispatcher.HasShutdownStarted || dispatcher.HasShutdownFinished))
            {
                dispatcher.Invoke(() =>
                {
                    if (win is AutoUpdaterWindow)
                    {              
                        // An unowned updater window is the startup one shown by CheckUpdate; for
                        // it the restart command runs immediately.
                        if (win.Owner == null)
                        {
                            UpdaterViewModel.WinViewModel.RestartCommand.Execute(null);
                        }
                        win.Activate();
                    }
                    else
                    {
                        win.Activate();
                        // For any other window, a modal updater is shown centered on that window
                        // and hidden from the taskbar; ShowDialog blocks that window's dispatcher
                        // until it closes.
                        var updaterWindow = new AutoUpdaterWindow(UpdaterViewModel, false)
                        {
                            ShowInTaskbar = false,
                            ShowActivated = true,
                            Owner = win,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        };
                        updaterWindow.ShowDialog();
                    }
                });  
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private static void InitData()
        {
            // Each using block scopes a Performance instance around one call and disposes it right
            // after that call.
            using (var pefLoadSetting = new Performance("LoadSetting"))
            {
                ConfigManager.LoadSetting();
            }
            UserLoginInputViewModel.LoginProgressStep = 2;
            using (var pefGetHisContract = new Performance("GetHisContract:"))
            {
                UserCommon.GetHisContract();
            }
            UserLoginInputViewModel.LoginProgressStep = 3;
         

            // The contract list loads on a thread pool thread, so step 5 is set before that load
            // finishes.
            ThreadPool.QueueUserWorkItem(GetContractList);
            UserLoginInputViewModel.LoginProgressStep = 5;
        }

        private static void InitDataOnLoginCompleted()
        {
            // A using declaration disposes at the end of the method, so this instance spans the
            // whole method.
            using var pefGetQuotation = new Performance("GetFuturesQuotationsWithPrice:");
            PushQuoteSubscriber.Init();
            var futuresQuotationsModel = CommunicationFactory.GetFuturesQuotationsWithPrice();
            // Created on the main thread after login, whether or not quotations were returned.
            MainWindowLayoutViewModel = new MainWindowLayoutRootViewModel();
            if (futuresQuotationsModel != null)
            {
                var futuresQuotationViewModel = MainWindowLayoutViewModel.QuotationsViewModel.FuturesQuotationViewModel;
                futuresQuotationViewModel.AddContractInfoToCached((int)futuresQuotationsModel.ExchangeType, (int)futuresQuotationsModel.IndustryCategory, futuresQuotationsModel.ContractInfos);
            }
        }


        /// <summary>
        /// The object parameter matches the WaitCallback signature used by
        /// ThreadPool.QueueUserWorkItem; the argument is ignored.
        /// </summary>
        public static void GetContractList(object obj)
        {
            using var pefGetContractList = new Performance("GetContractList:");
            // If the update fails, the message is logged and the contract types are not set.
            if (!ContractSearch.UpDateContractList(out var msg))
            {
                Logger.WriteLineError(msg);
                return;
            }

            UserCommon.SetHisContractType();
        }

        /// <summary>
        /// 加载布局及主题
        /// </summary>
        private void LoadLayoutAndThemes()
        {
            IconRepository.Initialize(null);
            ResourcesHelper.LoadThemes();
        }


        protected override void OnExit(ExitEventArgs e)
        {
            // CEF shuts down first, then tasks are cancelled before the task manager closes, then
            // push quotes stop.
            Cef.Shutdown();
            ITaskManager taskManager = ServiceManager.Instance.GetService<ITaskManager>();
            if (taskManager != null)
            {
                taskManager.CancelAllTasks();
                taskManager.Close();
            }
            PushQuoteSubscriber.Close();

            // Only the first instance reaches here with a mutex. ReleaseMutex must run on the
            // owning thread, which is the UI thread that created it in OnStartup.
            if (m_Mutex != null)
            {
                m_Mutex.ReleaseMutex();
                m_Mutex.Close();
            }

            // Environment.Exit ends the process even if the login or update STA threads are still
            // running their dispatcher loops.
            base.OnExit(e);
            //结束整个进程
            Environment.Exit(Environment.ExitCode);
        }


        /// <summary>
        /// UIDispatcher异常处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDispatcherUnHandleException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the UI dispatcher running instead of terminating
            // the application.
            e.Handled = true;
            var pagePath = "";
            var exception = e.Exception;

            if (exception is XamlParseException)
            {
                var xamlex = (XamlParseException)exception;
                if (xamlex.BaseUri != null)
                {
                    //异常页面的路径
                    pagePath = xamlex.BaseUri.AbsolutePath;
                }
            }
            //用来存储待处理异常的信息,用于与与现存的已处理异常进行包含判断
            var edr = new ExceptionDescriptor(exception);
            // A repeat is an exception with the same type name and identical frame signature as
            // one already recorded; repeats get one short log line and are not sent to the server.
            var target = LstEdr.FirstOrDefault(
                x => x.TypeName == edr.TypeName &&
                     x.FrameSignature.SequenceEqual(edr.FrameSignature)
            );
            if (target != null)
            {
                //☢ avoid repeat
                Logger.WriteLineError("OnDispatcherUnHandleException():Repeated exception,msg={0}",
                    exception.Message);
                return;
            }
            LstEdr.Add(edr);

            Logger.WriteLineError("OnDispatcherUnHandleException:{0}\n{1}\npath is {2}",
                            exception, exception.StackTrace, pagePath);

            var msgException = $"{exception.ToString()},path is{pagePath}";
            SendExceptionMessageToServer(msgException);
        }

        /// <summary>
        /// 除了UIDispatcher以外的异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // No duplicate filtering here, and the event cannot mark the exception handled.
            Logger.WriteLineError("CurrentDomainException :{0}", e.ExceptionObject.ToString());
            SendExceptionMessageToServer(e.ExceptionObject.ToString());
        }

        /// <summary>
        /// 发送异常信息
        /// </summary>
        /// <param name="exception"></param>
        private void SendExceptionMessageToServer(string exception)
        {
            // The catch keeps a failure while reporting from escaping into the exception handlers
            // that called this method.
            try
            {
                UserCountPointMonitor.AddUserCountPoint(0, null, exception);

                var clientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The server text is "Version=<assembly
                // version>,OperateSystem=<name>,MacAddress=<address>", then "::", then the
                // exception text.
                var textPlus = $"Version={clientVersion}," +
                               $"OperateSystem={Utility.GetSystemName()}," +
                               $"MacAddress={Utility.GetCurrentMacAddress()}";
                // The completion callback is empty, so the send result is ignored.
                CommunicationFactory.SendExceptionLog(textPlus + "::" + exception, () => {});
            }
            catch (Exception exception2)
            {
                Logger.WriteLineError(exception2.ToString());
            }
        }

        public static bool ShowLog()
        {
            try
            {
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
            return true;
        }
    }
}
