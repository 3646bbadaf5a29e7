/*
 * Holds process-wide static access points: the registered IServiceManager, the dispatcher
 * provider, app settings lookup and a set of file-system paths. SetServiceManager and
 * AssignDispatcherProvider must run before Instance, MainDispatcher or CurrentDispatcher are read.
 * Until then, Instance hands back a no-op manager, MainDispatcher is null and the current-thread
 * dispatcher lookup throws. One lock object guards writes to the manager and dispatcher state.
 * Paths split into two roots: shipped defaults under the application base directory (CurrentPath)
 * and user data under RootPath.
 */
using System;
using System.Configuration;
using System.IO;
using ElviLor.Core.Interfaces;

using System.Reflection;
using System.Windows.Threading;

#pragma warning disable 1587
#pragma warning disable 1591
namespace ElviLor.Core
{

    public static class ServiceManager
    {
        #region service manager 
        private static readonly object ServiceManagerLocker = new object();
        /// <summary>
        /// Fallback that Instance returns before a real manager is set, so early callers get null
        /// services and empty lists instead of a null manager.
        /// </summary>
        private static IServiceManager _dummp = new DummpServiceManager();
        private static IServiceManager _serviceManagerImpl;

        /// <summary>
        /// Every read made before SetServiceManager logs an error and returns the dummy; the read
        /// itself does not take the lock.
        /// </summary>
        public static IServiceManager Instance
        {
            get
            {
                if (_serviceManagerImpl == null)
                {
                    Logger.WriteLineError("Access ServiceManager too early, please initialize it");
                    return _dummp;
                }
                else
                {
                    return _serviceManagerImpl;
                }
            }
        }
        // ReSharper disable once InconsistentNaming
        public static void SetServiceManager(IServiceManager serviceManager)
        {
            lock (ServiceManagerLocker)
            {
                _serviceManagerImpl = serviceManager;
            }
        }
        #endregion 

        #region Dispatcher

        private static IDispatcher _mainDispatcher;
        private static IDispatcherProvider _dispatcherPrivoder;
        public static IDispatcher MainDispatcher
        {
            get
            {
                lock (ServiceManagerLocker)
                {
                    return _mainDispatcher;
                }
            }
        }
        public static IDispatcher CurrentDispatcher
        {
            get
            {

                lock (ServiceManagerLocker)
                {
                    return DispatcherFromCurrentThread();
                }
            }
        }
        public static void AssignDispatcherProvider(IDispatcherProvider dispatcherProvider)
        {
            lock (ServiceManagerLocker)
            {
                // A second assignment is only logged, not refused: the code below still replaces
                // the old provider.
                if (_dispatcherPrivoder != null)
                {
                    Logger.WriteLineError("already assign dispatcherprovider");
                }

                // This check runs after the duplicate warning, so a null argument throws and
                // leaves the current provider and MainDispatcher unchanged.
                if (dispatcherProvider == null)
                {
                    throw new ArgumentException("Null dispatcherProvider");
                }
                _dispatcherPrivoder = dispatcherProvider;
                // MainDispatcher is a snapshot of the provider's Main taken here; a later change
                // inside the provider is not picked up until this method runs again.
                _mainDispatcher = _dispatcherPrivoder.Main;
            }
        }

        /// <summary>
        /// Unlike CurrentDispatcher, this reads the provider without the lock, and it throws
        /// InvalidOperationException when no provider has been assigned.
        /// </summary>
        public static IDispatcher DispatcherFromCurrentThread()
        {
            if (_dispatcherPrivoder == null)
            {
                throw new InvalidOperationException("Null dispatcherProvider");
            }
            return _dispatcherPrivoder.DispatcherFromCurrentThread();
        }
        /// <summary>
        /// Throws InvalidOperationException when SetServiceManager has not yet supplied a manager.
        /// </summary>
        private static void EnsureServiceManager()
        {
            if (_serviceManagerImpl == null)
            {
                throw new InvalidOperationException("Service manager is not initialized yet.");
            }
        }
        #endregion
        /// <summary>
        /// A missing key makes AppSettings[key] return null, and an empty value is treated the same
        /// way, so both return defaultValue. For example, AppSettings("Theme", "Dark") gives "Dark"
        /// unless the config holds a non-empty Theme entry. A ConfigurationErrorsException is
        /// logged and the default is kept.
        /// </summary>
        public static string AppSettings(string key, string defaultValue)
        {
            var ret = defaultValue;

            try
            {
                ret = ConfigurationManager.AppSettings[key];
            }
            catch (ConfigurationErrorsException exception)
            {

                Logger.WriteLineError("AppSettings, exception:" + exception);
            }


            return string.IsNullOrEmpty(ret) ? defaultValue : ret;
        }

        public static string RootPath
        {
            get
            {
                // hack :if design mode, load from current directroy
                if (IsInDesignMode)
                {
                    return Environment.CurrentDirectory;
                }

                // Outside design mode this is the Documents folder joined with "CyneVioData", with
                // environment variables expanded.
                return Environment.ExpandEnvironmentVariables(DataPath);

            }
        }

        public static string ImagesPath
        {
            get
            {
                return Path.Combine(ResoucesPath, "Images");
            }
        }
        /// <summary>
        /// The base directory is joined with "Resources". When the base directory is empty, the
        /// empty base itself is returned.
        /// </summary>
        public static string ResoucesPath
        {
            get
            {
                var root = AppDomain.CurrentDomain.BaseDirectory;

                var resouces = "Resources";
                return !string.IsNullOrEmpty(root) ? Path.Combine(root, resouces) : AppDomain.CurrentDomain.BaseDirectory;
            }
        }
        /// <summary>
        /// A case-sensitive substring test on the executing assembly's location. Any install path
        /// containing that text also counts as design mode, which moves RootPath to the current
        /// directory.
        /// </summary>
        public static bool IsInDesignMode
        {
            get
            {
                var basepath = Assembly.GetExecutingAssembly().Location;
                if (basepath.Contains("VisualStudio"))
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Paths built on CurrentPath point inside the application folder. Those built on RootPath
        /// point into the user data location, so the two families can resolve to unrelated drives.
        /// </summary>
        public static string IndicatorSetting
        {
            get
            {
                return Path.Combine(CurrentPath, "Configs", "IndicatorSetting");
            }
        }
        public static string IndicatorUserDefinePath
        {
            get
            {
                return Path.Combine(RootPath, "Configs", "UserDefine");
            }
        }
        public static string UserDataRootPath
        {
            get { return Path.Combine(RootPath, "Data"); }
        }
        public static string AppConfigDefaultPath
        {
            get
            {
                return Path.Combine(CurrentPath, "Configs", "AppConfig", "Default");
            }
        }
        /// <summary>
        /// For example, with base directory base\, this gives
        /// base\Configs\AppConfig\Default\app.json.
        /// </summary>
        public static string AppConfigDefaultFilePath
        {
            get
            {
                return Path.Combine(AppConfigDefaultPath, "app.json");
            }

        }
        public static string AppBackupCenterFilePath
        {
            get
            {
                return Path.Combine(UserDataRootPath, "BackupCenters.json");
            }
        }
        private static string AppFuturesQuotationsFilePath
        {
            get
            {
                return Path.Combine(UserDataRootPath, "FuturesCache");
            }
        }

        public static string AppConfigUseDefinePath
        {
            get
            {
                return Path.Combine(RootPath, "Configs", "AppConfig", "UserDefine");
            }
        }
        /// <summary>
        /// User-level counterpart of AppConfigDefaultFilePath:
        /// RootPath\Configs\AppConfig\UserDefine\app.json.
        /// </summary>
        public static string AppConfigUserFilePath
        {
            get
            {
                return Path.Combine(AppConfigUseDefinePath, "app.json");
            }

        }
        public static string IndicatorSupportedPath
        {
            get
            {
                return Path.Combine(CurrentPath, "Configs", "IndicatorSetting", "Indicators.json");
            }
        }
        /// <summary>
        /// Creates the cache folder, including any missing parents, but not the file. For fileName
        /// "IF" the result is RootPath\Data\FuturesCache\IF.json.
        /// </summary>
        public static string GetAppFuturesQuotationsFilePath(string fileName)
        {
            if (!Directory.Exists(AppFuturesQuotationsFilePath))
            {
                Directory.CreateDirectory(AppFuturesQuotationsFilePath);
            }
            return Path.Combine(AppFuturesQuotationsFilePath, fileName + ".json");
        }
        /// <summary>
        /// Static readonly initializers run in textual order, so DocumentPath is set before OldPath
        /// and DataPath read it.
        /// </summary>
        private static readonly string DocumentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private static readonly string OldPath = Path.Combine(DocumentPath, "CyneVioData");

        private static readonly string DataPath = OldPath;


        /// <summary>
        /// Copies the old data folder only when it exists, differs from DataPath, and DataPath does
        /// not exist yet. Any exception, including one thrown midway through a partial copy, is
        /// printed to the console and swallowed.
        /// </summary>
        static void SetPathCompatible()
        {
            try
            {
                // 存在路径，但不相等，同时原始路径存在，新路径不存在，兼容拷贝。
                if (!Directory.Exists(OldPath) || OldPath.Equals(DataPath)) return;
                if (Directory.Exists(DataPath)) return;
                CopyDir(OldPath, DataPath);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }

        }

        /// <summary>
        /// Recursive copy of files, then subfolders. A missing source returns silently. File.Copy
        /// without overwrite throws if a target file already exists, which aborts the rest of the
        /// copy.
        /// </summary>
        static void CopyDir(string from, string to)
        {
            if (!Directory.Exists(from))
                return;

            if (!Directory.Exists(to))
            {
                Directory.CreateDirectory(to);
            }

            DirectoryInfo dir = new DirectoryInfo(from);
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                File.Copy(file.FullName, Path.Combine(to, file.Name));
            }
            DirectoryInfo[] dirs = dir.GetDirectories();
            foreach (DirectoryInfo didir in dirs)
            {
                CopyDir(didir.FullName, Path.Combine(to, didir.Name));
            }
        }
        /// <summary>
        /// Set once to the application base directory when the type initializes; the
        /// shipped-default paths above are built from it.
        /// </summary>
        public static readonly string CurrentPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Null-object manager: lookups return null or default, GetServices returns an empty array,
        /// and registrations are discarded.
        /// </summary>
        private class DummpServiceManager : IServiceManager
        {
            public TService GetService<TService>() where TService : class
            {
                return default(TService);
            }

            public void RegisterService(Type serviceId, object service)
            {

            }

            public object TryGetService(Type serviceId)
            {
                return null;
            }

            public object[] GetServices()
            {
                return new object[] { };
            }
        }
    }
}
