using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace ElviLor.Core
{
    /// <summary>
    /// Static log over System.Diagnostics.Trace. Lines go to every Trace listener (the text file
    /// added by AddTxtWriterListener, a log window hooked into Trace) and, by ShowLogType, to the
    /// native debug output. It never touches ServiceManager, which logs through it.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Default number of log files kept in the log folder.
        /// </summary>
        public const int MaxAllowedLogFiles = 10;

        private static readonly object Locker = new object();

        private static TextWriterTraceListener _txtListener;

        /// <summary>
        /// Bytes in the current log file, buffered ones included.
        /// </summary>
        private static long _fileSize;

        static Logger()
        {
            LogLevel = TraceLevel.Error;
            ShowLogType = LogType.Both;
            PerLogFileMaxSize = 10 * 1024 * 1024;
            // The buffered text of the file would be lost at exit without this.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush();
        }

        /// <summary>
        /// The log folder, with a trailing separator.
        /// </summary>
        public static string DefaultLogPath { get; set; }

        /// <summary>
        /// Full path of the log file the text listener writes to.
        /// </summary>
        public static string FileName { get; set; }

        /// <summary>
        /// Error lines are written at Error and above, info lines at Info and above.
        /// </summary>
        public static TraceLevel LogLevel { get; set; }

        /// <summary>
        /// DotNet writes through the Trace listeners, Native to the native debug output, Both to both.
        /// </summary>
        public static LogType ShowLogType { get; set; }

        /// <summary>
        /// Size in bytes past which the text listener goes on in a new file; 0 or less never rolls over.
        /// </summary>
        public static int PerLogFileMaxSize { get; set; }

        public static void WriteLineError(string format, params object[] args)
        {
            if (LogLevel >= TraceLevel.Error)
            {
                Write("Error", format, args);
            }
        }

        public static void WriteLineInfo(string format, params object[] args)
        {
            if (LogLevel >= TraceLevel.Info)
            {
                Write("Info", format, args);
            }
        }

        /// <summary>
        /// Writes whatever the level.
        /// </summary>
        public static void ForceWriteLine(string format, params object[] args)
        {
            Write("Force", format, args);
        }

        /// <summary>
        /// Keeps the newest maxLogFiles *.log files in the folder of logPath and deletes the rest.
        /// </summary>
        public static void DeleteExcessLogFile(string logPath, int maxLogFiles)
        {
            var directory = new FileInfo(logPath).Directory;
            if (directory == null || !directory.Exists)
            {
                return;
            }
            var excess = directory.GetFiles("*.log")
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .ThenByDescending(f => f.Name, StringComparer.OrdinalIgnoreCase)
                .Skip(Math.Max(maxLogFiles, 0));
            foreach (var file in excess)
            {
                file.Delete();
            }
        }

        /// <summary>
        /// Adds a Trace listener writing to FileName, in place of any earlier one.
        /// </summary>
        public static void AddTxtWriterListener()
        {
            lock (Locker)
            {
                CloseTxtWriterListener();
                OpenTxtWriterListener(FileName);
            }
        }

        public static void RemoveTxtWriterListener()
        {
            lock (Locker)
            {
                CloseTxtWriterListener();
            }
        }

        /// <summary>
        /// Writes the buffered lines to the file.
        /// </summary>
        public static void Flush()
        {
            lock (Locker)
            {
                if (_txtListener != null)
                {
                    _txtListener.Flush();
                }
            }
        }

        private static void Write(string type, string format, object[] args)
        {
            // Most calls pass exception text, which may hold braces, so only a call with arguments
            // is formatted.
            var message = args != null && args.Length > 0 ? string.Format(format, args) : format;
            var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] [{2}] {3}",
                DateTime.Now, type, Thread.CurrentThread.ManagedThreadId, message);
            lock (Locker)
            {
                if (ShowLogType != LogType.Native)
                {
                    if (_txtListener != null)
                    {
                        RollOverIfFull(line);
                    }
                    Trace.WriteLine(line);
                }
                if (ShowLogType != LogType.DotNet && Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    OutputDebugString(line + Environment.NewLine);
                }
            }
        }

        private static void RollOverIfFull(string line)
        {
            _fileSize += Encoding.UTF8.GetByteCount(line) + Environment.NewLine.Length;
            if (PerLogFileMaxSize <= 0 || _fileSize <= PerLogFileMaxSize)
            {
                return;
            }
            var directory = Path.GetDirectoryName(Path.GetFullPath(FileName));
            var name = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            var path = Path.Combine(directory, name + ".log");
            for (var i = 1; File.Exists(path); i++)
            {
                path = Path.Combine(directory, string.Format("{0}_{1}.log", name, i));
            }
            CloseTxtWriterListener();
            FileName = path;
            OpenTxtWriterListener(path);
            _fileSize = Encoding.UTF8.GetByteCount(line) + Environment.NewLine.Length;
        }

        private static void OpenTxtWriterListener(string fileName)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(fileName));
            Directory.CreateDirectory(directory);
            var writer = new StreamWriter(fileName, true, new UTF8Encoding(false));
            _fileSize = writer.BaseStream.Length;
            _txtListener = new TextWriterTraceListener(writer, "ElviLorTxtWriter");
            Trace.Listeners.Add(_txtListener);
        }

        private static void CloseTxtWriterListener()
        {
            if (_txtListener == null)
            {
                return;
            }
            Trace.Listeners.Remove(_txtListener);
            _txtListener.Flush();
            _txtListener.Close();
            _txtListener = null;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern void OutputDebugString(string message);
    }
}
