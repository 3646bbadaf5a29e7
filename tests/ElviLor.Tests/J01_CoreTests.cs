/*
 * These tests exercise the static Logger, TaskManager and ServiceManagerImpl as the client's start
 * sets them up. Logger keeps its level, file name, maximum size and listener in static state, so
 * each logging test adds the text-writer listener and removes it in finally, and puts back any
 * value it changed. The Collection attribute keeps tests in this collection from running at the
 * same time as each other. TaskManager work runs on another thread, so the tests wait on
 * ManualResetEventSlim with ten-second timeouts instead of sleeping.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ElviLor.Core;
using ElviLor.Core.Interfaces;
using ElviLor.Services.ServiceManager;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J01, the part that runs here: the logger, the task managers and the service manager as the
    /// client's start sets them up.
    /// </summary>
    [Collection("Logger")]
    public class J01_CoreTests
    {
        /// <summary>
        /// A fresh GUID folder per call keeps file counts free of other runs and other tests.
        /// </summary>
        static string NewLogFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "j01-" + Guid.NewGuid().ToString("N"), "Logs");
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void J01_LoggerSetUpAsAtStartWritesLinesAtTheirLevelsAndDropsExcessFiles()
        {
            var folder = NewLogFolder();
            // Names run 20200100 to 20200103 with write times Jan 1 to Jan 4, one day apart. With
            // a limit of 2, the two newest, 20200102 and 20200103, are the ones the assertion at
            // the end expects to survive.
            for (var i = 0; i < 4; i++)
            {
                var old = Path.Combine(folder, "2020010" + i + "_000000.log");
                File.WriteAllText(old, "old");
                File.SetLastWriteTimeUtc(old, new DateTime(2020, 1, 1 + i, 0, 0, 0, DateTimeKind.Utc));
            }
            // As AppViewModel.InitializeLoggers: level from the setting, excess files deleted,
            // then a new file with its listener.
            Logger.LogLevel = (TraceLevel)Enum.Parse(typeof(TraceLevel), ServiceManager.AppSettings("logLevel", "Info"));
            // The trailing separator makes FileInfo(logPath).Directory the log folder itself,
            // which is how the new file's path is built below.
            var logPath = folder + Path.DirectorySeparatorChar;
            Logger.DeleteExcessLogFile(logPath, 2);
            var fileName = Path.Combine(new FileInfo(logPath).Directory.FullName, "20240101_120000.log");
            Logger.FileName = fileName;
            Logger.AddTxtWriterListener();
            try
            {
                Logger.ForceWriteLine("System started, first log message. \r\nLogFile:{0}", "20240101_120000.log");
                // There are no format arguments here, and the test expects the braces to appear
                // unchanged in the file.
                Logger.WriteLineError("System.Exception: bad {json} at X");
                Logger.WriteLineInfo("info {0}", 42);
                // At Error the info line below is dropped and the error kept; at Off even the
                // error is dropped, but ForceWriteLine still writes. The single
                // DoesNotContain("dropped") covers both dropped lines.
                Logger.LogLevel = TraceLevel.Error;
                Logger.WriteLineInfo("dropped info");
                Logger.WriteLineError("error {0}", "kept");
                Logger.LogLevel = TraceLevel.Off;
                Logger.WriteLineError("dropped error");
                Logger.ForceWriteLine("forced");
            }
            finally
            {
                Logger.RemoveTxtWriterListener();
                // Error is the level the other tests in this class also leave behind.
                Logger.LogLevel = TraceLevel.Error;
            }

            var text = File.ReadAllText(fileName);
            Assert.Contains("LogFile:20240101_120000.log", text);
            Assert.Contains("[Error]", text);
            Assert.Contains("System.Exception: bad {json} at X", text);
            Assert.Contains("info 42", text);
            Assert.Contains("error kept", text);
            Assert.Contains("forced", text);
            Assert.DoesNotContain("dropped", text);
            var kept = Directory.GetFiles(folder, "*.log").Select(Path.GetFileName).OrderBy(n => n).ToArray();
            // The four old files minus the two oldest deleted, plus the new file, give exactly
            // three names.
            Assert.Equal(new[] { "20200102_000000.log", "20200103_000000.log", "20240101_120000.log" }, kept);
        }

        [Fact]
        public void LoggerGoesOnInANewFilePastTheMaximumSize()
        {
            var folder = NewLogFolder();
            var first = Path.Combine(folder, "20240101_120000.log");
            var size = Logger.PerLogFileMaxSize;
            // Each forced line carries 40 'x' characters, so six lines cannot fit in 200 bytes.
            // The logger must split them over at least two files, none longer than 200, while
            // every line still appears somewhere.
            Logger.PerLogFileMaxSize = 200;
            Logger.FileName = first;
            Logger.AddTxtWriterListener();
            try
            {
                for (var i = 0; i < 6; i++)
                {
                    Logger.ForceWriteLine("line {0} {1}", i, new string('x', 40));
                }
                // Flushing before the files are measured and read makes their content complete.
                Logger.Flush();
            }
            finally
            {
                Logger.RemoveTxtWriterListener();
                // The size limit is static, so the earlier value is put back for other tests.
                Logger.PerLogFileMaxSize = size;
            }

            var files = Directory.GetFiles(folder, "*.log");
            Assert.True(files.Length >= 2);
            Assert.All(files, f => Assert.True(new FileInfo(f).Length <= 200));
            var all = string.Concat(files.OrderBy(f => f).Select(File.ReadAllText));
            Assert.Equal(6, Enumerable.Range(0, 6).Count(i => all.Contains("line " + i + " ")));
        }

        [Fact]
        public void J01_TaskManagerRunsNamedWorkInOrderOnItsOwnThreadAndGoesOnAfterAFailure()
        {
            var folder = NewLogFolder();
            var fileName = Path.Combine(folder, "tasks.log");
            // The name given here is expected as the worker thread's name, which the threads list
            // checks.
            var manager = new TaskManager("J01Worker", ThreadPriority.BelowNormal);
            var done = new ManualResetEventSlim();
            var idle = new ManualResetEventSlim();
            var order = new List<string>();
            var threads = new List<string>();
            manager.Idle += (s, e) => idle.Set();
            Action<string> record = name =>
            {
                // Record runs on the worker thread; the lock guards both lists as one step.
                lock (order)
                {
                    order.Add(name);
                    threads.Add(Thread.CurrentThread.Name);
                }
            };
            Logger.LogLevel = TraceLevel.Error;
            Logger.FileName = fileName;
            Logger.AddTxtWriterListener();
            try
            {
                manager.StartNewTaskProxy("first", () => record("first"));
                // The throw must be logged with the task's name and the raw message, and the
                // tagged and last tasks must still run after it.
                manager.StartNewTaskProxy("failing", proxy => { record("failing"); throw new InvalidOperationException("task broke {x}"); });
                manager.StartNewTaskProxy("tagged", tag => record((string)tag), "tagged");
                // Idle is looked for only after the last task.
                manager.StartNewTaskProxy("last", () => record("last"), proxy => { idle.Reset(); done.Set(); });
                Assert.True(done.Wait(10000));
                Assert.True(idle.Wait(10000));
            }
            finally
            {
                Logger.RemoveTxtWriterListener();
                // Close stops the worker so the test leaves no running thread.
                manager.Close();
            }

            Assert.Equal(new[] { "first", "failing", "tagged", "last" }, order);
            Assert.All(threads, name => Assert.Equal("J01Worker", name));
            var text = File.ReadAllText(fileName);
            Assert.Contains("'failing' failed", text);
            Assert.Contains("task broke {x}", text);
        }

        [Fact]
        public void TaskManagerCancelAllTasksDropsWaitingWorkAndCloseStopsIt()
        {
            var manager = new TaskManager("J01Cancel", ThreadPriority.Normal);
            var idle = new ManualResetEventSlim();
            manager.Idle += (s, e) => idle.Set();
            var started = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var ran = new List<string>();
            // The blocker holds the single worker, so "dropped" is still waiting when
            // CancelAllTasks runs.
            manager.StartNewTaskProxy("blocker", () => { started.Set(); release.Wait(10000); });
            Assert.True(started.Wait(10000));
            manager.StartNewTaskProxy("dropped", () => { lock (ran) ran.Add("dropped"); });
            manager.CancelAllTasks();
            // The running blocker is still counted; only the waiting task was removed.
            Assert.Equal(1, manager.TaskCount);
            release.Set();

            // The manager goes on after CancelAllTasks.
            var after = new ManualResetEventSlim();
            manager.StartNewTaskProxy("after", () => { lock (ran) ran.Add("after"); after.Set(); });
            Assert.True(after.Wait(10000));

            started.Reset();
            release.Reset();
            manager.StartNewTaskProxy("blocker2", () => { started.Set(); release.Wait(10000); });
            Assert.True(started.Wait(10000));
            manager.StartNewTaskProxy("pending", () => { lock (ran) ran.Add("pending"); });
            // Close comes while blocker2 runs and "pending" waits. Neither "pending" nor "late",
            // queued after Close, is expected to run, yet Idle must still be raised and TaskCount
            // fall to 0.
            manager.Close();
            // Clears the Idle signal from the earlier "after" run, so the wait below sees only an
            // Idle raised after Close.
            idle.Reset();
            release.Set();
            manager.StartNewTaskProxy("late", () => { lock (ran) ran.Add("late"); });
            Assert.True(idle.Wait(10000));

            Assert.Equal(new[] { "after" }, ran);
            Assert.Equal(0, manager.TaskCount);
        }

        [Fact]
        public void J01_ServiceManagerImplRegistersAndReturnsServicesAsAtStart()
        {
            var services = new ServiceManagerImpl();
            // As AppViewModel.InitializeServices: the factory, then its "Main" manager.
            services.RegisterService(typeof(ITaskManagerFactory), TaskManagerFactory.Instance);
            var taskManager = TaskManagerFactory.Instance.GetTaskManager("Main", ThreadPriority.Normal);
            services.RegisterService(typeof(ITaskManager), taskManager);
            // A second registration for a type is logged and ignored.
            services.RegisterService(typeof(ITaskManager), new object());

            Assert.Same(taskManager, services.GetService<ITaskManager>());
            // Asking the factory for "Main" again, without a priority, is expected to return the
            // same manager as before.
            Assert.Same(taskManager, TaskManagerFactory.Instance.GetTaskManager("Main"));
            Assert.Same(TaskManagerFactory.Instance, services.TryGetService(typeof(ITaskManagerFactory)));
            Assert.Null(services.GetService<IDispatcherProvider>());
            // Registration order is kept, and the ignored second registration does not appear.
            Assert.Equal(new object[] { TaskManagerFactory.Instance, taskManager }, services.GetServices());
        }
    }
}
