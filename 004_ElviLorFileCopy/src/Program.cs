/*
 * Overwrites a target folder with the contents of a source folder and then starts a program from
 * it, using four command-line arguments: a process name, a source folder, a target folder and an
 * app file name. Main kills running processes under the first and fourth names, mirrors the source
 * tree into the target, deletes the source and, if the app file exists in the target, starts it
 * with the argument force_launcher. Each phase is wrapped in a Performance scope, which logs its
 * start and elapsed time through WriteLog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ElviLor.FileCopy
{
    class Program
    {
        static readonly string DocumentPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        static readonly string DataPath = Path.Combine(DocumentPath, "CyneVioData");
        /// <summary>
        /// The Logs folder is not created here, so if it is missing every append in WriteLog fails
        /// into its catch.
        /// </summary>
        static readonly string LogPath = Path.Combine(Environment.ExpandEnvironmentVariables(DataPath), @"Logs\copy.log");

        static void Main(string[] args)
        {
            // With fewer than four arguments the run exits without writing any log entry.
            if (args == null || args.Length < 4)
                return;

            try
            {
                WriteLog("/////////////////////////////////////////////////////////////////////");
                string processName = args[0];
                string source = args[1];
                string target = args[2];
                string appName = args[3];
                var appPath=Path.Combine(target, appName);
                using (var p = new Performance("StopProcess"))
                {
                    StopProcess(processName);
                    StopProcess(appName);
                }
                // This check runs after the processes are stopped, so they are killed even when
                // the source is missing and nothing is copied.
                if (string.IsNullOrEmpty(source) || !Directory.Exists(source) || string.IsNullOrEmpty(target))
                {
                    WriteLog(string.Format("Error-CopyDirectory->source:{0}, target:{1}", source, target));
                    return;
                }
                using (var p = new Performance("CopyDirectory"))
                {
                    CopyDirectory(source, target);
                }
                using (var p = new Performance("Directory.Delete"))
                {
                    // The source is deleted only after CopyDirectory returns; an exception while
                    // copying jumps to the catch and leaves the source in place.
                    Directory.Delete(source, true);
                }
                using (var p = new Performance("StartUp"))
                {
                    if (File.Exists(appPath))
                    {
                        WriteLog("StartUp:" + appPath);
                        ProcessAppAdmin(appPath, "force_launcher");
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("FileCopy:" + ex);
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Copies the files at each level with overwrite, then recurses into each subfolder with a
        /// same-named folder under target, creating folders as needed; files in target with no
        /// counterpart in source are left alone.
        /// </summary>
        private static void CopyDirectory(string source, string target)
        {
            if (!Directory.Exists(target))
                Directory.CreateDirectory(target);
            DirectoryInfo directory = new DirectoryInfo(source);
            FileInfo[] files = directory.GetFiles("*.*", SearchOption.TopDirectoryOnly);
            foreach (FileInfo file in files)
            {
                var tempPath = Path.Combine(target, file.Name);
                WriteLog("FileCopyTo:" + file.Name + "=>" + tempPath);
                file.CopyTo(tempPath, true);
            }
            DirectoryInfo[] childrens = directory.GetDirectories("*.*", SearchOption.TopDirectoryOnly);
            foreach (DirectoryInfo child in childrens)
            {
                CopyDirectory(child.FullName, Path.Combine(target, child.Name));
            }
        }

        /// <summary>
        /// 杀进程
        /// </summary>
        /// <param name="process">进程名</param>
        static void StopProcess(string process)
        {
            try
            {
                WriteLog("StopProcess:" + process);
                if (!string.IsNullOrEmpty(process))
                {
                    // Each matching process is killed and waited on; the first exception ends the
                    // loop and is only logged, so later matches keep running.
                    var localByName = Process.GetProcessesByName(process);
                    if (localByName.Length > 0)
                    {
                        Process[] processes = localByName;
                        for (int index = 0; index < processes.Length; ++index)
                        {
                            Process current = processes[index];
                            current.Kill();
                            current.WaitForExit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                WriteLog("StopProcess:" + ex);
            }
        }

        static void ProcessAppAdmin(string filePath, string args)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo()
                                                 {
                                                     FileName = filePath,
                                                     Arguments = args,
                                                 };
                Process process = new Process { StartInfo = startInfo };
                process.Start();
            }
            catch (Exception ex)
            {
                WriteLog(string.Format("启动硬盘上的程序异!\n{0} {1}\n{2}", filePath, args, ex));
            }
        }

        public static void WriteLog(string log)
        {
            try
            {
                if (System.IO.File.Exists(LogPath))
                {
                    // For example, a log last written 25 hours ago is emptied before this entry is
                    // appended, while one written 23 hours ago keeps growing.
                    var ts = System.DateTime.Now - new System.IO.FileInfo(LogPath).LastWriteTime;
                    if (ts.TotalHours >= 24)
                    {
                        System.IO.File.WriteAllText(LogPath, string.Empty);
                    }
                }

                System.IO.File.AppendAllText(LogPath, System.Environment.NewLine + System.DateTime.Now.ToString() + ":\t" + log + System.Environment.NewLine);
            }
            catch (Exception ex)
            {
                // A logging failure blocks on ReadLine until a line is entered, pausing whichever
                // step called WriteLog.
                Console.WriteLine("自动更新写入日志异常,请关闭主程序后重试!\n" + ex);
                Console.ReadLine();
            }
        }
    }
}
