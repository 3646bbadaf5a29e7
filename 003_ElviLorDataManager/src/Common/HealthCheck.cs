/*
 * Keeps the quote site reachable: a timer checks the current quote base URL, and when it does not
 * answer, the saved backup centers are tried in order. The first backup that answers becomes the
 * new base URL and is marked as the checked center in the saved list. A flag set with Interlocked
 * lets only one check run at a time, even when timer callbacks overlap.
 */
using System;
using System.Linq;
using System.Threading;
using ElviLor.Core;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.DataManager.Common
{
    /// <summary>
    /// 行情站点健康检查：运行时每隔Interval检查当前行情站点（hqfut/healthcheck.ashx）；
    /// 不通时依次检查保存的备用中心，切换到第一个可用的站点。
    /// </summary>
    public class HealthCheck
    {
        /// <summary>
        /// In milliseconds, so the first check comes 30 seconds after Start and then every 30
        /// seconds.
        /// </summary>
        private const int Interval = 30000;
        private static readonly HealthCheck instance = new HealthCheck();
        private readonly object timerLock = new object();
        private Timer timer;
        /// <summary>
        /// 1 while a check is running, 0 otherwise; changed only through Interlocked.
        /// </summary>
        private int checking;

        private HealthCheck()
        {
        }

        /// <summary>
        /// 唯一的实例
        /// </summary>
        public static HealthCheck Instance()
        {
            return instance;
        }

        /// <summary>
        /// 开始定时检查（已开始时不变）
        /// </summary>
        public void Start()
        {
            lock (timerLock)
            {
                // The null check under the lock keeps repeated Start calls from creating a second
                // timer.
                if (timer == null)
                    timer = new Timer(state => Check(), null, Interval, Interval);
            }
        }

        /// <summary>
        /// 停止检查
        /// </summary>
        public void End()
        {
            lock (timerLock)
            {
                if (timer != null)
                {
                    // A callback already running may still complete after this returns.
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        /// <summary>
        /// 检查一次；当前站点不通时切换到可用的备用中心
        /// </summary>
        private void Check()
        {
            // A check slower than the interval would otherwise overlap the next one and could
            // switch sites twice.
            if (Interlocked.Exchange(ref checking, 1) == 1)
                return;
            try
            {
                var current = ApiUrls.BaseHqUrl;
                // The current site answering ends the check; the backups are read only when it
                // fails.
                if (HttpUtility.GetWebStatusCode(current))
                    return;
                Logger.WriteLineError("HealthCheck: {0} does not answer", current);
                var centers = ConfigManager.LoadBackupCenters();
                if (centers == null || centers.Data == null)
                    return;
                // Empty URLs and the failing current URL are skipped, so the order in the saved
                // list decides which reachable center is chosen.
                foreach (var center in centers.Data.Where(x => !string.IsNullOrEmpty(x.BackupUrl) && x.BackupUrl != current))
                {
                    if (!HttpUtility.GetWebStatusCode(center.BackupUrl))
                        continue;
                    Logger.WriteLineInfo("HealthCheck: switch to {0}", center.BackupUrl);
                    ApiUrls.SetBaseHqUrl(center.BackupUrl);
                    // Exactly one center, the chosen one, ends up with IsCheck set.
                    foreach (var c in centers.Data)
                        c.IsCheck = c == center;
                    ConfigManager.SaveBackupCenters(centers);
                    // If no center answers, nothing changes and the next timer tick tries again.
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("HealthCheck:" + ex);
            }
            finally
            {
                // In finally, so the flag is cleared after every early return and after an
                // exception.
                Interlocked.Exchange(ref checking, 0);
            }
        }
    }
}
