/*
 * Keeps one task manager per name for the whole process, so every caller using the same name
 * shares one worker thread and one queue.
 */
using System.Collections.Generic;
using System.Threading;
using ElviLor.Core.Interfaces;

namespace ElviLor.Core
{
    /// <summary>
    /// Hands out one TaskManager per name; the priority counts only when the manager is created.
    /// </summary>
    public class TaskManagerFactory : ITaskManagerFactory
    {
        /// <summary>
        /// Created when the type is first used; every caller gets this same instance.
        /// </summary>
        private static readonly TaskManagerFactory _instance = new TaskManagerFactory();

        private readonly Dictionary<string, ITaskManager> _managers = new Dictionary<string, ITaskManager>();

        public static TaskManagerFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Creation and lookup happen under one lock, so two threads asking for a new name at once
        /// get the same manager rather than two worker threads. Entries are never removed here.
        /// </summary>
        public ITaskManager GetTaskManager(string managerName, ThreadPriority priority = ThreadPriority.Normal)
        {
            lock (_managers)
            {
                ITaskManager manager;
                if (!_managers.TryGetValue(managerName, out manager))
                {
                    // The priority is used only here; later calls with another priority get the
                    // manager as first created.
                    manager = new TaskManager(managerName, priority);
                    _managers[managerName] = manager;
                }
                return manager;
            }
        }
    }
}
