/*
 * Runs the application's self-update: it asks the update service whether a newer version exists,
 * downloads the package, stores it under a download folder named for the local version, and later
 * hands it to an installer and ends the process. InstallOrCheckUpdate is the entry point. It
 * installs a package left by an earlier run, or otherwise checks for an update; StartUpdate then
 * downloads, and the completion handler writes the package and notifies the main window. Every
 * status change passes through OnStatusChanged, which drives the shared window view model's text
 * and buttons. On completion or failure it may close the window and signal the caller's
 * AutoResetEvent so start-up can continue.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Common;
using ElviLor.DataManager.Models;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using System.Diagnostics;

namespace ElviLor.Presentation.ViewModels.AutoUpdate
{
    /// <summary>
    /// Most display state (ForceUpdate, HaveUpdate, NeedUpdate, button and text) is held by the
    /// AutoUpdateWinViewModel; this class forwards those properties and owns the status machine,
    /// the downloader and the package folders.
    /// </summary>
    public class AutoUpdaterViewModel : ViewModel
    {
        /// <summary>
        /// 复制文件的程序名称.
        /// </summary>
        private const string FileCopyExeName = "ElviLor.FileCopy.exe";

        /// <summary>
        /// 当前版本.
        /// </summary>
        private static readonly string LocalVersion = ApiUrls.GetVersion();

        /// <summary>
        /// 更新包下载目录.
        /// </summary>
        private static readonly string DownloadDirectory = AutoUpdateApi.DownloadDirectory;
        public delegate void StatusChangedHandler(UpdaterStatus status);
        /// <summary>
        /// Folder-name prefixes joined with LocalVersion, e.g. "Increment_" + version;
        /// DeleteOldDirectory strips them again to find folders left by other versions.
        /// </summary>
        private static readonly string IncrementFlag = "Increment_";
        private static readonly string WholeFlag = "Whole_";

        /// <summary>
        /// 增量更新包下载目录.
        /// </summary>
        private static readonly string IncrementDirectory = Path.Combine(DownloadDirectory, IncrementFlag + LocalVersion);
        /// <summary>
        /// 全量更新包下载目录.
        /// </summary>
        private static readonly string WholeDirectory = Path.Combine(DownloadDirectory, WholeFlag + LocalVersion);
        /// <summary>
        /// Raised by OnStatusChanged after its own side effects, and only on a real change, because
        /// the Status setter ignores equal values.
        /// </summary>
        public event StatusChangedHandler StatusChangedEvent;
        public readonly Mutex Mutex;
        /// <summary>
        /// Supplied by the caller and set by CloseUpdater each time the updater closes, releasing
        /// whoever waits on it.
        /// </summary>
        public readonly AutoResetEvent AutoResetEvent;
        /// <summary>
        /// Starts unsignaled; WindowsLoaded sets it and InstallUpdate waits on it when no live main
        /// window exists yet, so the completion event is published only once a window is known.
        /// </summary>
        private readonly AutoResetEvent _updateCompletedEvent = new AutoResetEvent(false);
        private UpdaterStatus _status;
        private bool _incrementUpdate;
        private string _error;
        private WebClientPro _downLoader;
        /// <summary>
        /// Stamped when a check starts; the logs sent on failure report the whole seconds elapsed
        /// since then.
        /// </summary>
        private DateTime _starTime;
        private AutoUpdateWinViewModel _winViewModel;
        private UpdateInfo _updateInfo;

        private Window _mainWindow;

        public bool IsFromApplication = false;

        #region 构造函数

        /// <summary>
        /// The first instance built records itself in FirstInstance, and the window model's status
        /// changes are routed back through the private Status setter, so window commands take the
        /// same OnStatusChanged path as internal changes.
        /// </summary>
        private AutoUpdaterViewModel()
        {
            if (FirstInstance == null)
            {
                FirstInstance = this;
            }

            WinViewModel = new AutoUpdateWinViewModel(this);
            WinViewModel.StatusChangedEvent += status => Status = status;
            WinViewModel.IsFromApplication = IsFromApplication;
            EventAggregator.Instance.GetEvent<WindowsLoadedEvent>().Subscribe(WindowsLoaded);
        }

        /// <summary>
        /// CloseUpdater calls Set on AutoResetEvent without a null check, so resetEvent must be
        /// non-null before any status can reach Completed, Error or Closse.
        /// </summary>
        public AutoUpdaterViewModel(Mutex mutex, AutoResetEvent resetEvent)
            : this()
        {
            Mutex = mutex;
            AutoResetEvent = resetEvent;
        }

        #endregion

        public AutoUpdateWinViewModel WinViewModel
        {
            get { return _winViewModel; }
            private set { _winViewModel = value; }
        }

        #region OutPuts

        /// <summary>
        /// Write-only log sink: a non-empty value is written to the log with a prefix and nothing
        /// is stored.
        /// </summary>
        public string Info
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                Logger.WriteLineInfo("AutoUpdater.Info:" + value);
            }
        }

        /// <summary>
        /// Setting a non-empty error stores it, logs it and moves Status to Error, which closes the
        /// updater; an empty value is ignored, so the setter cannot clear it.
        /// </summary>
        public string Error
        {
            get
            {
                return _error;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                _error = value;
                Logger.WriteLineError("AutoUpdater.Error:" + value);
                // If Status is already Error, a second error is only stored and logged, because
                // the Status setter skips the repeated value and the updater is not closed twice.
                Status = UpdaterStatus.Error;
            }
        }

        #endregion

        #region Inputs

        /// <summary>
        /// 更新状态.
        /// </summary>
        public UpdaterStatus Status
        {
            get
            {
                return _status;
            }
            private set
            {
                if (value == _status)
                {
                    return;
                }

                _status = value;
                OnStatusChanged(value);
            }
        }

        /// <summary>
        /// 是否增量更新.
        /// </summary>
        public bool IncrementUpdate
        {
            get
            {
                return _incrementUpdate;
            }

            private set
            {
                if (value == _incrementUpdate)
                {
                    return;
                }

                _incrementUpdate = value;
                RaisePropertyChanged(() => IncrementUpdate);
            }
        }

        #endregion

        #region Files

        /// <summary>
        /// 下载器
        /// </summary>
        public WebClientPro DownLoader
        {
            // Each read disposes the previous client, unhooks its handlers and builds a new one
            // with progress and completion wired up, so read it once per download and keep the
            // returned object.
            get
            {
                DisposeWebClient();
                _downLoader = WebClientPro.GetDownloader();
                _downLoader.DownloadProgressChanged += WinViewModel.DownloaderOnDownloadProgressChanged;
                _downLoader.DownloadDataCompleted += DownLoaderOnDownloadDataCompleted;
                return _downLoader;
            }
        }
        #endregion

        #region 业务属性


        public bool ForceUpdate
        {
            get
            {
                return WinViewModel.ForceUpdate;
            }
            set
            {
                WinViewModel.ForceUpdate = value;
            }
        }


        public bool HaveUpdate
        {
            get
            {
                return WinViewModel.HaveUpdate;
            }
            set
            {
                WinViewModel.HaveUpdate = value;
            }
        }


        public bool NeedUpdate
        {
            get
            {
                return WinViewModel.NeedUpdate;
            }
            set
            {
                WinViewModel.NeedUpdate = value;
            }
        }

        public UpdateButtonStatus ButtonStatus
        {
            get
            {
                return WinViewModel.ButtonStatus;
            }
            set
            {
                WinViewModel.ButtonStatus = value;
            }
        }


        public string DisPlayText
        {
            get
            {
                return WinViewModel.DisPlayText;
            }
            set
            {
                WinViewModel.DisPlayText = value;
            }
        }

        public UpdateInfo UpdateInfo
        {
            get { return _updateInfo; }
            private set { _updateInfo = value; }
        }

        public Window MainWindow
        {
            get { return _mainWindow; }
            set { _mainWindow = value; }
        }

        /// <summary>
        /// Set only by the first constructor call and never replaced afterwards.
        /// </summary>
        public static AutoUpdaterViewModel FirstInstance { get; private set; }

        #endregion

        #region Command_Execute

        /// <summary>
        /// 安装或者检查更新项
        /// </summary>
        public void InstallOrCheckUpdate()
        {
            try
            {
                // The whole-package folder is checked before the increment folder; a file in
                // either, left by an earlier download for this local version, means install
                // instead of check.
                if (HaveDownloadFile(WholeDirectory))
                {
                    Status = UpdaterStatus.Installing;
                    WholeInstall();
                    return;
                }

                if (HaveDownloadFile(IncrementDirectory))
                {
                    Status = UpdaterStatus.Installing;
                    IncrementInstall();
                    return;
                }

                CheckUpdate();
            }
            catch (Exception exception)
            {
                // Setting Error moves Status to Error, which closes the updater and signals the
                // waiting start-up.
                Error = "InstallOrCheckUpdate()" + exception;
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// 开始更新
        /// </summary>
        public void StartUpdate()
        {
            #region 创建保存下载文件的文件夹

            try
            {
                // Both folders are created up front because the package type is only applied when
                // the download completes in InstallUpdate.
                if (!Directory.Exists(IncrementDirectory))
                {
                    Directory.CreateDirectory(IncrementDirectory);
                }

                if (!Directory.Exists(WholeDirectory))
                {
                    Directory.CreateDirectory(WholeDirectory);
                }
            }
            catch (Exception exception)
            {
                var error = "创建更新下载文件夹失败!" + exception;
                Logger.WriteLineError(error);
                // The user is shown the message first; the Error assignment that follows closes
                // the updater.
                MessageBox.Show("创建更新下载文件夹失败, 请尝试使用管理员权限运行!");
                Error = error;
                return;
            }

            #endregion

            #region 请求更新包

            // UpdateInfo must already hold the result of a successful CheckUpdate; it supplies the
            // package address.
            var info = UpdateInfo;
            Status = UpdaterStatus.StartUpdate;
            // The download runs asynchronously and this call returns at once; the result arrives
            // in DownLoaderOnDownloadDataCompleted, while the two status changes around it update
            // the window text in order.
            DownLoader.DownloadDataAsync(new Uri(info.UpdateUrl));
            Status = UpdaterStatus.Downloading;

            #endregion
        }

        /// <summary>
        /// 检查更新.
        /// </summary>
        public void CheckUpdate()
        {
            // A check runs only from None or Error, so it cannot start during a download or
            // install; after Completed, further checks are refused too.
            if (Status != UpdaterStatus.None && Status != UpdaterStatus.Error)
            {
                Info = "CheckUpdate:Status:" + Status;
                return;
            }

            // Folders left by other local versions are removed before the new check.
            DeleteOldDirectory();
            // The Error setter ignores empty text, so a retry after a failed check or download
            // clears the earlier error here.
            _error = null;
            try
            {
                _starTime = DateTime.Now;
                Status = UpdaterStatus.Checking; //更新状态
                UpdateInfo updateInfo = AutoUpdateApi.GetUpdateInfo(); //获取更新信息
                if (updateInfo == null)
                {
                    Error = AutoUpdateApi.Error;
                    AutoUpdateApi.SendUpdateLog(string.Empty, string.Empty, (int)(DateTime.Now - _starTime).TotalSeconds, UpdateLogType.RequestUpdateInfoError);
                    return;
                }

                UpdateInfo = updateInfo;
                Info = updateInfo.ToString();

                //设置信息
                ForceUpdate = updateInfo.FroceUpdate == null || updateInfo.FroceUpdate != 0; //强制更新
                // UpdateType 0 selects the zip-extracted increment package; any other value
                // selects the whole package.
                IncrementUpdate = updateInfo.UpdateType == 0; //增量更新
                string local = LocalVersion; //本地版本
                string lastest = updateInfo.LastestVer; //服务器版本
                WinViewModel.UpdateTip = updateInfo.UpdateTip; //更新提示.
                // Keeps the first five characters, e.g. "1.2.3.4567" shows as "1.2.3"; a version
                // shorter than five characters throws, and the catch below turns that into an
                // Error.
                WinViewModel.LastestVer = lastest.Substring(0, 5); //服务器版本.

                //更新信息.
                HaveUpdate = false;
                NeedUpdate = false;

                //判断是否有更新
                if (updateInfo.HasUpdate == 0)
                {
                    Info = "不需要更新, 当前版本" + local + ", 服务器版本:" + lastest;
                    //清除应该更新目录
                    if (Directory.Exists(DownloadDirectory))
                    {
                        Directory.Delete(DownloadDirectory, true);
                    }
                    Status = UpdaterStatus.Completed; //不需要更新, 更新结束
                    return;
                }

                //更新下载地址为空
                if (string.IsNullOrEmpty(updateInfo.UpdateUrl))
                {
                    HaveUpdate = true;
                    Error = "需要更新但更新包地址为空!";
                    AutoUpdateApi.SendUpdateLog(updateInfo.LastestVer, string.Empty, (int)(DateTime.Now - _starTime).TotalSeconds, UpdateLogType.UpdateUrlNull);
                    return;
                }

                HaveUpdate = true; //有新的更新.
                ButtonStatus = UpdateButtonStatus.NewUpdate; //需要更新.

                // IsSkipUpdate may itself set Status to Completed, which closes the updater.
                if (IsSkipUpdate(updateInfo.LastestVer))
                {
                    return;
                }

                Info = "需要更新, 当前版本" + local + ", 服务器版本:" + lastest;
                // No download starts here and Status stays Checking; StartUpdate must be called to
                // fetch the package.
                NeedUpdate = true; //需要更新.
            }
            catch (Exception exception)
            {
                Error = "CheckUpdate:" + exception;
                Console.WriteLine(exception);
            }
        }

        #endregion

        #region Event_Methord

        /// <summary>
        /// 销毁WebClient.
        /// </summary>
        private void DisposeWebClient()
        {
            // Handlers are removed before disposal so a disposed client cannot call back into this
            // instance.
            if (_downLoader != null)
            {
                _downLoader.DownloadProgressChanged -= WinViewModel.DownloaderOnDownloadProgressChanged;
                _downLoader.DownloadDataCompleted -= DownLoaderOnDownloadDataCompleted;
                _downLoader.Dispose();
                _downLoader = null;
            }
        }

        /// <summary>
        /// 下载更新包结束
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">事件属性</param>
        private void DownLoaderOnDownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                var updateInfo = UpdateInfo;

                //错误处理
                if (e.Error != null)
                {
                    Error = string.Format("下载更新包失败(Error)!\nUrl:{0}\n{1}", updateInfo.UpdateUrl, e.Error);
                }
                else if (e.Result == null)
                {
                    Error = "下载更新包失败(Result_null)!\n" + updateInfo.UpdateUrl;
                }
                else if (e.Result.Length == 0)
                {
                    Error = "下载更新包失败(Result_Length_zero)!\n" + updateInfo.UpdateUrl;
                }

                // CheckUpdate cleared the stored error before this run, so a non-empty Error here
                // comes from this download's checks.
                if (string.IsNullOrEmpty(Error))
                {
                    InstallUpdate(e.Result, updateInfo);
                }
                else
                {
                    AutoUpdateApi.SendUpdateLog(updateInfo.LastestVer, updateInfo.UpdateUrl, (int)(DateTime.Now - _starTime).TotalSeconds, UpdateLogType.DownloadException);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Error = "AutoUpdater.DownLoaderOnDownloadDataCompleted:" + ex;
            }
            e.Dispose();
        }

        /// <summary>
        /// 安装具体的.
        /// </summary>
        /// <param name="data">下载数据.</param>
        /// <param name="info">下载信息.</param>
        private void InstallUpdate(byte[] data, UpdateInfo info)
        {
            Status = UpdaterStatus.Installing;
            Info = data == null ? "download:null" : string.Format("download:length={0}", data.Length);

            if (data == null)
            {
                Error = "下载的更新包为空!";
                AutoUpdateApi.SendUpdateLog(info.LastestVer, info.UpdateUrl, (int)(DateTime.Now - _starTime).TotalSeconds, UpdateLogType.DownLoadNull);
                return;
            }

            // Takes the text after the last slash, e.g. ".../pkg/setup.exe" gives "setup.exe"; an
            // address ending in a slash gives an empty name and an error.
            string fileName = Path.GetFileName(info.UpdateUrl);
            if (string.IsNullOrEmpty(fileName))
            {
                Error = "下载链接获取不到文件名!";
                AutoUpdateApi.SendUpdateLog(info.LastestVer, info.UpdateUrl, (int)(DateTime.Now - _starTime).TotalSeconds, UpdateLogType.FileNameError);
                return;
            }

            // Increment packages are unzipped into the increment folder; whole packages are
            // written as one file under the URL's file name, which is saved in the config so
            // WholeInstall can find it later.
            string directory = IncrementUpdate ? IncrementDirectory : WholeDirectory;
            if (IncrementUpdate)
            {
                HttpUtility.ZipExtract(data, directory);
            }
            else
            {
                File.WriteAllBytes(Path.Combine(directory, fileName), data);
            }

            //记录下载信息
            var config = new UpdateConfig
            {
                LastVersion = info.LastestVer,
                CurrentVersion = LocalVersion,
                FilePath = fileName,
                UpdateUrl = info.UpdateUrl
            };
            // WholeInstall runs the file only when this config's CurrentVersion matches
            // LocalVersion; the config's SaveTime is read later for elapsed-time logs and the
            // one-day skip test.
            AutoUpdateApi.SaveUpdateConfig(config);

            DisposeWebClient();
            // In the Completed handling, with no error and NeedUpdate set, the config is saved
            // again, carrying FilePath over from the one just saved, and the window stays open.
            Status = UpdaterStatus.Completed;

            // Without a main window whose dispatcher is still running, the calling thread blocks
            // until WindowsLoaded signals.
            if (MainWindow == null || MainWindow.Dispatcher == null || MainWindow.Dispatcher.HasShutdownFinished || MainWindow.Dispatcher.HasShutdownStarted)
            {
                _updateCompletedEvent.WaitOne();
            }

            //通知主界面安装更新.
            EventAggregator.Instance.GetEvent<AutoUpdateCompletedEvent>().Publish(MainWindow);
        }

        /// <summary>
        /// The event stays signaled until a wait consumes it, so a window loaded before
        /// InstallUpdate reaches its wait is not missed.
        /// </summary>
        private void WindowsLoaded(Window win)
        {
            MainWindow = win;
            _updateCompletedEvent.Set();
        }

        /// <summary>
        /// 增量安装.
        /// </summary>
        private void IncrementInstall()
        {
            try
            {
                if (!Directory.Exists(IncrementDirectory))
                {
                    DisPlayText = "安装更新失败!";
                    Error = "安装更新失败!下载文件夹不存在(" + IncrementDirectory + ")";
                }
                else
                {
                    string processName = Process.GetCurrentProcess().ProcessName;
                    string fromDir = IncrementDirectory;
                    string toDir = ServiceManager.CurrentPath;
                    string fileCopyToPath = Path.Combine(toDir, FileCopyExeName);
                    string fileCopyFromPath = Path.Combine(IncrementDirectory, FileCopyExeName);

                    // A file-copy helper shipped inside the package replaces the one in the
                    // application folder and is removed from the package; without it, the existing
                    // helper in the application folder is used.
                    if (File.Exists(fileCopyFromPath))
                    {
                        File.Copy(fileCopyFromPath, fileCopyToPath, true);
                        File.Delete(fileCopyFromPath);
                    }

                    if (string.IsNullOrEmpty(fileCopyToPath) || !File.Exists(fileCopyToPath))
                    {
                        DisPlayText = "不存在文件复制程序!";
                        Error = string.Format("不存在文件复制程序!({0})", fileCopyToPath);
                    }
                    else
                    {
                        string exePath = System.Windows.Forms.Application.ExecutablePath;
                        string fileName = Path.GetFileName(exePath);

                        const string CopyArg = "\"{0}\" \"{1}\" \"{2}\" \"{3}\"";

                        // Four quoted arguments: process name, source folder, target folder and
                        // executable file name; trailing backslashes are trimmed because a
                        // backslash before a closing quote would escape that quote in Windows
                        // command-line parsing.
                        var arg = string.Format(CopyArg, processName.TrimEnd('\\'), fromDir.TrimEnd('\\'), toDir.TrimEnd('\\'), fileName.TrimEnd('\\'));
                        var config = AutoUpdateApi.GetUpdateConfig();
                        if (config != null)
                        {
                            // Success is logged before the helper starts, timed from when the
                            // config was saved.
                            AutoUpdateApi.SendUpdateLog(config.LastVersion, config.UpdateUrl, (int)(DateTime.Now - config.SaveTime).TotalSeconds, UpdateLogType.Success);
                        }

                        Utility.ProcessAppAdmin(fileCopyToPath, arg);
                        // The process ends right after the helper is launched, so the folder
                        // deletion below runs only when the install did not get that far.
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Error = string.Format("增量更新安装失败!\n{0}", ex);
            }

            // Reached only on the failure paths; it removes the whole download folder, including
            // any whole-package files.
            Directory.Delete(DownloadDirectory, true);
        }

        /// <summary>
        /// 全量安装.
        /// </summary>
        private void WholeInstall()
        {
            try
            {
                //检查更新包.
                var config = AutoUpdateApi.GetUpdateConfig();
                if (config != null)
                {
                    // A package downloaded while a different local version was running is not
                    // executed.
                    if (config.CurrentVersion == LocalVersion)
                    {
                        var fileName = config.FilePath;
                        var path = Path.Combine(WholeDirectory, fileName);

                        // Both a missing file and an empty file fail this test and fall through to
                        // the error below.
                        if (File.Exists(path) && new FileInfo(path).Length > 0)
                        {
                            Utility.ProcessAppAdmin(path, string.Empty);
                            AutoUpdateApi.SendUpdateLog(config.LastVersion, config.UpdateUrl, (int)(DateTime.Now - config.SaveTime).TotalSeconds, UpdateLogType.Success);
                            Environment.Exit(0);
                            return;
                        }
                    }

                    // Reached when the recorded version differs from the local one or the
                    // installer file is missing or empty.
                    DisPlayText = "运行安装程序失败!";
                    Error = string.Format("运行安装程序失败!Cache:{0}, Directory:{1}", config.FilePath, WholeDirectory);
                }
                else
                {
                    DisPlayText = "运行安装程序失败!";
                    Error = string.Format("运行安装程序失败!Directory:{0}", WholeDirectory);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Error = string.Format("全量更新安装失败!\n{0}", ex);
            }
            //不管有没有成功, 删除所有更新包文件.
            Directory.Delete(DownloadDirectory, true);
        }

        /// <summary>
        /// Maps each status to a log line, window text and button state; Completed, Error and
        /// Closse also decide whether to close. Subscribers are notified last, and an unknown value
        /// throws.
        /// </summary>
        private void OnStatusChanged(UpdaterStatus status)
        {
            switch (status)
            {
                case UpdaterStatus.None:
                    Info = string.Empty;
                    ButtonStatus = UpdateButtonStatus.Checked;
                    break;
                case UpdaterStatus.Checking:
                    Info = "检查更新中...";
                    DisPlayText = "检查中...";
                    ButtonStatus = UpdateButtonStatus.Checking;
                    break;
                case UpdaterStatus.StartUpdate:
                    Info = "开始更新";
                    DisPlayText = "更新中...";
                    ButtonStatus = UpdateButtonStatus.Updating;
                    break;
                case UpdaterStatus.Downloading:
                    Info = "下载更新中...";
                    DisPlayText = "下载中...";
                    ButtonStatus = UpdateButtonStatus.Updating;
                    break;
                case UpdaterStatus.Installing:
                    Info = "安装更新中...";
                    DisPlayText = "安装中...";
                    ButtonStatus = UpdateButtonStatus.Updating;
                    break;
                //结束
                case UpdaterStatus.Completed:
                    Info = "更新结束";
                    DisPlayText = "更新完毕";
                    // Once an update is known, the button keeps offering it even after the run
                    // completes.
                    ButtonStatus = HaveUpdate ? UpdateButtonStatus.NewUpdate : UpdateButtonStatus.Checked;

                    // The saved LastVersion lets IsSkipUpdate suppress a repeat prompt for the
                    // same server version within a day; FilePath is copied from the stored config
                    // so a downloaded whole package stays findable.
                    if (string.IsNullOrEmpty(Error) && NeedUpdate) //如果没有出当前版本的升级提示, 记录此信息.
                    {
                        var updateInfo = UpdateInfo;
                        var config = new UpdateConfig { LastVersion = updateInfo.LastestVer, CurrentVersion = LocalVersion, UpdateUrl = updateInfo.UpdateUrl };
                        UpdateConfig t = AutoUpdateApi.GetUpdateConfig();
                        if (t != null)
                        {
                            config.FilePath = t.FilePath;
                        }
                        AutoUpdateApi.SaveUpdateConfig(config);
                        Info = "记住提示时间" + DateTime.Now;
                    }

                    //关闭升级程序.
                    if (!string.IsNullOrEmpty(Error) || !NeedUpdate) //自动关闭
                    {
                        CloseUpdater();
                    }
                    break;
                // A failed update, or one the user puts off, ends the updater too: without this
                // the waiting start-up would never go on.
                case UpdaterStatus.Error:
                case UpdaterStatus.Closse:
                    CloseUpdater();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("status", status, null);
            }

            if (StatusChangedEvent != null)
            {
                StatusChangedEvent(status);
            }
        }



        /// <summary>
        /// 关闭升级窗口并通知应用程序继续启动.
        /// </summary>
        private void CloseUpdater()
        {
            //通知应用程序关闭.
            if (MainWindow != null && MainWindow.Dispatcher != null && !MainWindow.Dispatcher.HasShutdownFinished && !MainWindow.Dispatcher.HasShutdownStarted)
            {
                Dispatcher dispatcher = MainWindow.Dispatcher;
                dispatcher.Invoke(new Action(() =>
                {
                    // Runs synchronously on the window's dispatcher and closes the window only
                    // while it shows this updater's view model and is visible, so another window
                    // in that slot is left open.
                    if (!Equals(MainWindow.DataContext, WinViewModel)) { return; }
                    if (!MainWindow.IsVisible) { return; }
                    Info = "Close Window:" + MainWindow;
                    MainWindow.Close();
                }));
            }

            // Signaled even when there is no window to close, so the waiting start-up is always
            // released.
            AutoResetEvent.Set();
        }

        #endregion

        #region Private_Methord

        /// <summary>
        /// 是否需要忽略这次升级.
        /// </summary>
        /// <param name="lastVersion">升级版本.</param>
        /// <returns></returns>
        private bool IsSkipUpdate(string lastVersion)
        {
            // A prompt is skipped only when not forced, a config exists with the same server
            // version and it was saved under a day ago: saved 10 hours earlier gives about 0.42
            // days and skips; 30 hours gives 1.25 and prompts again.
            var config = AutoUpdateApi.GetUpdateConfig();
            //如果不是强制升级，需要检查本次版本是否提示过了.
            if (!ForceUpdate && config != null && config.LastVersion == lastVersion && (DateTime.Now - config.SaveTime).TotalDays < 1)
            {
                Info = string.Format("需要更新, 但当前版本已经提示过一次, 当前版本{0}, 服务器版本:{1}", LocalVersion, lastVersion);

                // With NeedUpdate false, the Completed status that follows closes the updater.
                NeedUpdate = false;
                Status = UpdaterStatus.Completed;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断更新文件是否存在.
        /// </summary>
        /// <param name="path">文件夹路径.</param>
        /// <returns></returns>
        private static bool HaveDownloadFile(string path)
        {
            // Recursive: top-level files are checked first, then any subfolder holding a file at
            // any depth; a folder holding only empty subfolders yields false.
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return false;
            }
            var dire = new DirectoryInfo(path);
            var fi = dire.GetFiles("*.*", SearchOption.TopDirectoryOnly); //先判断当前目录是否存在文件.
            if (fi.Length > 0)
            {
                return true;
            }
            var dir = dire.GetDirectories("*.*", SearchOption.TopDirectoryOnly); //判断当前目录的子目录是否存在文件.
            return dir.Length != 0 && dir.Any(dir1 => HaveDownloadFile(dir1.FullName));
        }

        /// <summary>
        /// 删除老的更新目录.
        /// </summary>
        private static void DeleteOldDirectory()
        {
            try
            {
                if (!Directory.Exists(DownloadDirectory))
                {
                    return;
                }
                // Each subfolder with a known prefix is deleted when its version differs from
                // LocalVersion; with local "1.2.3", "Whole_1.2.2" is deleted while "Whole_1.2.3"
                // and unprefixed folders are kept.
                var directories = new DirectoryInfo(DownloadDirectory).GetDirectories();
                foreach (DirectoryInfo d in directories)
                {
                    string fileName = d.Name;
                    string version = string.Empty;
                    if (fileName.StartsWith(IncrementFlag))
                    {
                        version = fileName.Remove(0, IncrementFlag.Length);
                    }
                    if (fileName.StartsWith(WholeFlag))
                    {
                        version = fileName.Remove(0, WholeFlag.Length);
                    }

                    if (string.IsNullOrEmpty(version) || version.Equals(LocalVersion))
                    {
                        continue;
                    }
                    Directory.Delete(d.FullName, true);
                }
            }
            catch (Exception ex)
            {
                // A failed deletion is only logged, so the update check goes on.
                Logger.WriteLineError("AutoUpdater.DeleteOldDirectory:" + ex);
            }
        }
        #endregion
    }
}
