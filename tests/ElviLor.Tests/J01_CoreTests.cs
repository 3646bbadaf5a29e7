using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ElviLor.Core;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J01, the part that runs here: the logger as the client's start sets it up.
    /// </summary>
    [Collection("Logger")]
    public class J01_CoreTests
    {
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
            for (var i = 0; i < 4; i++)
            {
                var old = Path.Combine(folder, "2020010" + i + "_000000.log");
                File.WriteAllText(old, "old");
                File.SetLastWriteTimeUtc(old, new DateTime(2020, 1, 1 + i, 0, 0, 0, DateTimeKind.Utc));
            }
            // As AppViewModel.InitializeLoggers: level from the setting, excess files deleted,
            // then a new file with its listener.
            Logger.LogLevel = (TraceLevel)Enum.Parse(typeof(TraceLevel), ServiceManager.AppSettings("logLevel", "Info"));
            var logPath = folder + Path.DirectorySeparatorChar;
            Logger.DeleteExcessLogFile(logPath, 2);
            var fileName = Path.Combine(new FileInfo(logPath).Directory.FullName, "20240101_120000.log");
            Logger.FileName = fileName;
            Logger.AddTxtWriterListener();
            try
            {
                Logger.ForceWriteLine("System started, first log message. \r\nLogFile:{0}", "20240101_120000.log");
                Logger.WriteLineError("System.Exception: bad {json} at X");
                Logger.WriteLineInfo("info {0}", 42);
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
            Assert.Equal(new[] { "20200102_000000.log", "20200103_000000.log", "20240101_120000.log" }, kept);
        }

        [Fact]
        public void LoggerGoesOnInANewFilePastTheMaximumSize()
        {
            var folder = NewLogFolder();
            var first = Path.Combine(folder, "20240101_120000.log");
            var size = Logger.PerLogFileMaxSize;
            Logger.PerLogFileMaxSize = 200;
            Logger.FileName = first;
            Logger.AddTxtWriterListener();
            try
            {
                for (var i = 0; i < 6; i++)
                {
                    Logger.ForceWriteLine("line {0} {1}", i, new string('x', 40));
                }
                Logger.Flush();
            }
            finally
            {
                Logger.RemoveTxtWriterListener();
                Logger.PerLogFileMaxSize = size;
            }

            var files = Directory.GetFiles(folder, "*.log");
            Assert.True(files.Length >= 2);
            Assert.All(files, f => Assert.True(new FileInfo(f).Length <= 200));
            var all = string.Concat(files.OrderBy(f => f).Select(File.ReadAllText));
            Assert.Equal(6, Enumerable.Range(0, 6).Count(i => all.Contains("line " + i + " ")));
        }
    }
}
