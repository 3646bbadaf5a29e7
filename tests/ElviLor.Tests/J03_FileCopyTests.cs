/*
 * Each test runs ElviLor.FileCopy.exe under mono as a child process, with HOME pointed into a
 * temporary tree so its copy.log lands under home/CyneVioData/Logs. Its arguments are the process
 * to stop, the source folder, the target folder and the app to launch. The first test expects the
 * source to be copied over the target, files only in the target to be kept, the source to be
 * deleted and the app to be started with force_launcher. The second expects a missing source to be
 * logged and three arguments to do nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J03: the update installer run from its own start under Mono on a folder tree.
    /// </summary>
    public class J03_FileCopyTests
    {
        static string Run(string home, params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ElviLor.FileCopy.exe");
            // Each argument is quoted so a path with spaces stays one argument.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
            };
            // The installer's log folder follows HOME, which NewTree has already created.
            info.EnvironmentVariables["HOME"] = home;
            // MONO_IOMAP=all lets Mono resolve paths regardless of case and backslashes.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(info))
            {
                // Closing input gives the child end-of-file instead of leaving it waiting for a
                // key.
                p.StandardInput.Close();
                // Reading all output before WaitForExit keeps a full output pipe from blocking the
                // child.
                var output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                return output;
            }
        }

        static string NewTree(out string home)
        {
            var root = Path.Combine(Path.GetTempPath(), "j03-" + Guid.NewGuid().ToString("N"));
            home = Path.Combine(root, "home");
            // The client creates the log folder before it hands over to the installer.
            Directory.CreateDirectory(Path.Combine(home, "CyneVioData", "Logs"));
            return root;
        }

        [Fact]
        public void J03_CopiesTreeDeletesSourceAndRelaunchesApp()
        {
            var root = NewTree(out var home);
            var source = Path.Combine(root, "download");
            var target = Path.Combine(root, "install");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(source, "a.dll"), "new");
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "sub");
            File.WriteAllText(Path.Combine(target, "a.dll"), "old");
            File.WriteAllText(Path.Combine(target, "keep.txt"), "kept");
            var marker = Path.Combine(root, "launched");
            var app = Path.Combine(source, "app.sh");
            // The script writes its arguments into the marker file, which shows what the installer
            // launched it with.
            File.WriteAllText(app, "#!/bin/sh\necho \"$@\" > \"" + marker + "\"\n");
            Process.Start("chmod", "+x \"" + app + "\"").WaitForExit();

            Run(home, "NoSuchProcess", source, target, "app.sh");

            Assert.Equal("new", File.ReadAllText(Path.Combine(target, "a.dll")));
            Assert.Equal("sub", File.ReadAllText(Path.Combine(target, "sub", "b.txt")));
            Assert.Equal("kept", File.ReadAllText(Path.Combine(target, "keep.txt")));
            Assert.False(Directory.Exists(source));
            // The launch is not awaited by the installer, so this polls up to 100 times at 100 ms,
            // ten seconds in all.
            for (var i = 0; i < 100 && !File.Exists(marker); i++)
                System.Threading.Thread.Sleep(100);
            Assert.Equal("force_launcher", File.ReadAllText(marker).Trim());
            Assert.Contains("StopProcess:NoSuchProcess", File.ReadAllText(Path.Combine(home, "CyneVioData", "Logs", "copy.log")));
        }

        [Fact]
        public void J03_MissingSourceLeavesTargetAndFewArgumentsDoNothing()
        {
            var root = NewTree(out var home);
            var target = Path.Combine(root, "install");
            Directory.CreateDirectory(target);

            Run(home, "NoSuchProcess", Path.Combine(root, "nothing"), target, "app.sh");
            Assert.Empty(Directory.GetFileSystemEntries(target));
            Assert.Contains("Error-CopyDirectory", File.ReadAllText(Path.Combine(home, "CyneVioData", "Logs", "copy.log")));

            var quiet = NewTree(out var quietHome);
            // With only three arguments the installer is expected to do nothing, not even create
            // copy.log.
            Run(quietHome, "NoSuchProcess", target, target);
            Assert.Empty(Directory.GetFiles(Path.Combine(quietHome, "CyneVioData", "Logs")));
        }
    }
}
