/*
 * Provides single-instance activation and logging startup for the client. SingleInstanceStart
 * declares user32 calls for a named window message, plus a hook that brings the main window
 * forward when that message arrives. AppViewModel points the logger at a Logs folder under the
 * root path and registers the core services. It then configures logging from app settings in this
 * order: trace level, log-file count and size, file listener, log type, and a periodic flush
 * timer. When isHorm is true, the profiler level is left alone, existing listeners and the flush
 * timer are removed first, and the optional logging-window listener is skipped.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using ElviLor.Core;
using ElviLor.Core.Interfaces;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.InputService;
using ElviLor.Presentation.Controls;
using ElviLor.Presentation.Controls.DrawLine;
using ElviLor.Presentation.ViewModels;
using ElviLor.Services.ServiceManager;
using ElviLor.Services.UIService;

namespace ElviLor.Client
{
    /// <summary>
    /// Pairs a message id registered by name with a window-procedure hook that reacts to it, so
    /// another process can activate this window.
    /// </summary>
    public static class SingleInstanceStart
    {
        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern int RegisterWindowMessage(string message);

        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// Stays 0 until code assigns it the id returned by RegisterWindowMessage.
        /// </summary>
        public static int m_Message = 0;

        /// <summary>
        /// Passing this as the hwnd to PostMessage posts the message to every top-level window.
        /// </summary>
        public const int HWND_BROADCAST = 0xffff;


        /// <summary>
        /// The signature fits a WPF HwndSource hook. It never sets handled and always returns zero,
        /// so normal processing of every message continues.
        /// </summary>
        public static IntPtr HandleMessages(IntPtr handle, int message, IntPtr wParameter, IntPtr lParameter, ref bool handled)
        {
            if (message == m_Message) {
                //活动窗口
                if (Application.Current.MainWindow.WindowState == WindowState.Minimized) Application.Current.MainWindow.WindowState = WindowState.Maximized;
                // Setting Topmost to true and then back to its saved value raises the window above
                // the others without leaving it pinned on top.
                bool topmost = Application.Current.MainWindow.Topmost;
                Application.Current.MainWindow.Topmost = true;
                Application.Current.MainWindow.Topmost = topmost;
            }
            return IntPtr.Zero;
        }
    }
    public class AppViewModel : ViewModel
    {
        private Timer _logFlushTimer;

        public AppViewModel()
        {
            // The trailing separator makes FileInfo in InitializeLoggers treat Logs as the
            // directory rather than as a file name.
            Logger.DefaultLogPath = Path.Combine(ServiceManager.RootPath, "Logs\\");
        }

        public void InitializeServices(ServiceManagerImpl serviceManagerImpl)
        {
            // The factory is registered first, then the Main task manager obtained from it at
            // normal thread priority.
            serviceManagerImpl.RegisterService(typeof(ITaskManagerFactory), TaskManagerFactory.Instance);
            var taskManager = TaskManagerFactory.Instance.GetTaskManager("Main", ThreadPriority.Normal);
            serviceManagerImpl.RegisterService(typeof(ITaskManager), taskManager);
            serviceManagerImpl.RegisterService(typeof(IUiService), new UiServiceImpl());
            serviceManagerImpl.RegisterService(typeof(IHotKeyService), new InputServiceImpl());
            serviceManagerImpl.RegisterService(typeof(IDrawLineService), new DrawLineService());
        }

        public void InitializeLoggers(Boolean isHorm = false)
        {

            // Only outside isHorm mode is every profiler level enabled.
            if (!isHorm) {
                Profiler.ProfilerLevel = ElviLor.Infrastructure.ProfilerEnum.All;


            }



            // A missing or unparsable logLevel setting yields TraceLevel.Off.
            var traceLevel = ParseTraceLevel(ServiceManager.AppSettings("logLevel", TraceLevel.Off.ToString()));






            var maxLogFiles = ParseMaxLogFiles();


            this.InitializeLoggers(traceLevel, Logger.DefaultLogPath, maxLogFiles, isHorm);

            // An unparsable LogType value falls back to default(LogType) in ParseLogType, not to
            // Both.
            var logType = this.ParseLogType(ServiceManager.AppSettings("LogType", LogType.Both.ToString()));
            Logger.ShowLogType = logType;
            var flushTimerSeconds = 5000;
            var writeToDisk = 1;
            // Both values are fixed, so the timer is always created. It first fires after 5000 ms
            // and then every 5000 ms, calling OnFlushLog on a thread-pool thread.
            if (writeToDisk == 1 && flushTimerSeconds > 0) {
                _logFlushTimer = new Timer(this.OnFlushLog, null, flushTimerSeconds, flushTimerSeconds);
            }
        }


        /// <summary>
        /// A failure while deleting old log files is held in ex and logged only after the new file
        /// listener exists, because there is nowhere to record it earlier.
        /// </summary>
        public void InitializeLoggers(TraceLevel traceLevel, String logPath, int maxLogFiles, Boolean isHorm)
        {
            Logger.LogLevel = traceLevel;

            FileInfo logFileInfo = new FileInfo(logPath);
            Exception ex = null;
            DirectoryInfo logDirectoryInfo = logFileInfo.Directory;
            try {

                Logger.DeleteExcessLogFile(logPath, maxLogFiles);

            }
            catch (Exception e) {
                ex = e;
            }
            // The file name is the local start time, so a start at 14:30:05 gives a name ending
            // _143005.log. Two starts within the same second would share a name.
            var now = DateTime.Now;
            String logFileName = string.Format("{0}.log", now.ToString("yyyyMMdd_HHmmss"));
            String logFilePath = Path.Combine(logDirectoryInfo.FullName, logFileName);
            // In isHorm mode the flush timer and the existing text listener are removed before the
            // new file listener is added.
            if (isHorm) {

                RemoveListeners();
            }
            Logger.FileName = logFilePath;
            Logger.AddTxtWriterListener();
            if (!isHorm) AddLoggingWindowTraceListener();
            Logger.ForceWriteLine("System started, first log message. \r\nLogFile:{0}", logFileName);

            if (ex != null) {
                Logger.ForceWriteLine("Create log failed. ex:{0}", ex);
            }
        }

        private void AddLoggingWindowTraceListener()
        {
            // Only the exact string "1" enables the logging window; any other value, or no
            // setting, skips it.
            String loggerWindowEnabled = ServiceManager.AppSettings("LoggingWindowEnabled", "0");
            if (loggerWindowEnabled == "1") {
                String fileAssemblyLoggerWindow = Path.Combine(ServiceManager.CurrentPath, "CyneVio.Test.LogWindow.dll");

                // The assembly file must exist in the current path before it is loaded by name;
                // otherwise the method returns quietly.
                if (!File.Exists(fileAssemblyLoggerWindow)) {
                    return;
                }

                try {

                    System.Reflection.Assembly assemblyTest = System.Reflection.Assembly.Load("CyneVio.Test.LogWindow");
                    var typeLoggerWindowTraceListener = assemblyTest.GetType("CyneVio.Test.LogWindow.Utilities.LoggerWindowTraceListener");
                    // Active is invoked as a static method with no arguments. If the type is not
                    // found, GetType returns null and the next call throws, which lands in the
                    // catch below.
                    var addMethod = typeLoggerWindowTraceListener.GetMethod("Active");
                    if (addMethod != null) {
                        addMethod.Invoke(null, null);
                    }



                }
                catch (Exception ex) {
                    Logger.WriteLineError("Failed to execute method in:{0}-{1}-{2}. arguments:{3}.\r\nexception:{4}",
                        "CyneVio.Test.LogWindow",
                        "CyneVio.Test.LogWindow.Utilities.LoggerWindowTraceListener",
                        "Active",
                        null,
                        ex.ToString()
                        );
                }
            }
        }

        /// <summary>
        /// The timer field is cleared even if Dispose throws. The text listener is detached
        /// afterwards either way.
        /// </summary>
        public void RemoveListeners()
        {
            if (_logFlushTimer != null) {
                try {
                    _logFlushTimer.Dispose();
                }
                finally {
                    _logFlushTimer = null;
                }
            }
            Logger.RemoveTxtWriterListener();
        }

        private void OnFlushLog(object state)
        {
            Logger.Flush();
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive and also accepts numeric strings. Any failure is
        /// reported through Trace and returns Off.
        /// </summary>
        internal TraceLevel ParseTraceLevel(string enumString)
        {
            TraceLevel traceLevel = TraceLevel.Off;
            try {
                traceLevel = (TraceLevel)(Enum.Parse(typeof(TraceLevel), enumString));
            }
            catch (Exception) {
                Trace.WriteLine(string.Format("Failed to Parse Enum. Invalid enum string {0} is defined for type TraceLevel", enumString));
            }
            return traceLevel;
        }

        internal LogType ParseLogType(string enumString)
        {
            LogType logtype = default(LogType);
            try {
                logtype = (LogType)(Enum.Parse(typeof(LogType), enumString));
            }
            catch (Exception) {
                Trace.WriteLine(string.Format("Failed to Parse Enum. Invalid enum string {0} is defined for type LogType", enumString));
            }
            return logtype;
        }



        /// <summary>
        /// Falls back to Logger.MaxAllowedLogFiles when MaxLogFiles is missing or not an integer.
        /// As a side effect, it also sets the per-file size limit.
        /// </summary>
        static int ParseMaxLogFiles()
        {
            int maxLogFiles;
            bool isSuccess = int.TryParse(ServiceManager.AppSettings("MaxLogFiles", Logger.MaxAllowedLogFiles.ToString(System.Globalization.CultureInfo.InvariantCulture)), out maxLogFiles);
            if (!isSuccess) {
                maxLogFiles = Logger.MaxAllowedLogFiles;
            }

            int perLogFileMaxMb;
            isSuccess = int.TryParse(ServiceManager.AppSettings("PerLogFileMaxSize", string.Empty), out perLogFileMaxMb);
            if (isSuccess) {
                // The setting is in megabytes: 10 becomes 10,485,760 bytes. An absent or
                // unparsable value leaves the size unchanged.
                Logger.PerLogFileMaxSize = perLogFileMaxMb * 1024 * 1024;
            }

            return maxLogFiles;
        }

    }
}
