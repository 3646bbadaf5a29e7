/*
 * Runs queued work one item at a time on a single dedicated background thread, in the order it was
 * queued. The three StartNewTaskProxy overloads all wrap the caller's delegate into an
 * Action<TaskProxy> and queue it with its proxy. The worker waits on the shared lock, takes the
 * next item, runs it, then runs the proxy's continuation. Exceptions from the task, the
 * continuation or an Idle handler are logged, and the loop goes on. Close ends the loop once the
 * current task returns.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ElviLor.Core.Interfaces;

namespace ElviLor.Core
{
    /// <summary>
    /// Runs named work one task after another, in the order given, on its own worker thread of the
    /// given priority. A task that throws is logged and the next one runs.
    /// </summary>
    public class TaskManager : ITaskManager
    {
        /// <summary>
        /// This one lock guards the queue, the running slot and the closed flag, and it is also the
        /// monitor the worker waits on. Every change to those fields must happen under it so that
        /// Pulse and Wait stay in step.
        /// </summary>
        private readonly object _locker = new object();
        private readonly Queue<TaskProxyContext> _pending = new Queue<TaskProxyContext>();
        private readonly Thread _worker;
        /// <summary>
        /// Set by the worker while a task runs and cleared right after it, so TaskCount counts a
        /// task that has been dequeued but not finished.
        /// </summary>
        private TaskProxyContext _running;
        private bool _closed;

        public TaskManager(string name, ThreadPriority priority)
        {
            Name = name;
            // A background thread does not keep the process alive at exit, so a task still running
            // then is cut off and its continuation may never run.
            _worker = new Thread(Run)
            {
                Name = name,
                Priority = priority,
                IsBackground = true
            };
            // Started here, so a task queued straight after construction is picked up without any
            // separate start call.
            _worker.Start();
        }

        public string Name { get; private set; }

        /// <summary>
        /// Tasks waiting plus the one running.
        /// </summary>
        public int TaskCount
        {
            get
            {
                lock (_locker)
                {
                    // For example, with three tasks waiting and one executing, the count is 3 + 1
                    // = 4. It is 0 only when the queue is empty and no task is between dequeue and
                    // completion.
                    return _pending.Count + (_running != null ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Raised on the worker thread each time a task finishes and the queue is empty at that
        /// moment.
        /// </summary>
        public event EventHandler Idle;

        public TaskProxy StartNewTaskProxy(string taskName, Action action, Action<TaskProxy> continueWithAction = null)
        {
            // Wrapped so the worker can call every kind of task the same way; the proxy's Tag
            // stays null in this overload.
            return Enqueue(new TaskProxy(taskName, null, continueWithAction), proxy => action());
        }

        public TaskProxy StartNewTaskProxy(string taskName, Action<TaskProxy> action, Action<TaskProxy> continueWithAction = null, object tag = null)
        {
            return Enqueue(new TaskProxy(taskName, tag, continueWithAction), action);
        }

        public TaskProxy StartNewTaskProxy(string taskName, Action<object> action, object tag, Action<TaskProxy> continueWithAction = null)
        {
            // The tag is read from the proxy when the task runs, not when it is queued, so a Tag
            // set on the proxy in between is the value the action receives.
            return Enqueue(new TaskProxy(taskName, tag, continueWithAction), proxy => action(proxy.Tag));
        }

        /// <summary>
        /// Drops every task that has not started; the running one finishes.
        /// </summary>
        public void CancelAllTasks()
        {
            lock (_locker)
            {
                // Dropped tasks never run and their continuations are never called; a task already
                // dequeued is not affected.
                _pending.Clear();
            }
        }

        /// <summary>
        /// Drops the tasks that have not started and ends the worker thread once the running task
        /// is done. Tasks started afterwards are canceled at once.
        /// </summary>
        public void Close()
        {
            lock (_locker)
            {
                _closed = true;
                _pending.Clear();
                // Wakes the worker if it is waiting on an empty queue, so it sees _closed and
                // leaves its loop. A worker busy with a task sees the flag after that task and its
                // continuation finish.
                Monitor.PulseAll(_locker);
            }
        }

        private TaskProxy Enqueue(TaskProxy proxy, Action<TaskProxy> action)
        {
            lock (_locker)
            {
                if (_closed)
                {
                    // The proxy is still returned, but its action and continuation never run.
                    Logger.WriteLineError("TaskManager '{0}' is closed, task '{1}' is not run", Name, proxy.Name);
                    return proxy;
                }
                _pending.Enqueue(new TaskProxyContext(proxy, action));
                // A single Pulse is enough because only the one worker thread ever waits on this
                // lock.
                Monitor.Pulse(_locker);
            }
            return proxy;
        }

        private void Run()
        {
            while (true)
            {
                TaskProxyContext context;
                lock (_locker)
                {
                    // Loops because a thread can wake from Wait with nothing to do; it sleeps
                    // again until work arrives or the manager closes.
                    while (_pending.Count == 0 && !_closed)
                    {
                        Monitor.Wait(_locker);
                    }
                    // Close has already emptied the queue, so once closed the worker returns here
                    // and takes nothing more.
                    if (_closed)
                    {
                        return;
                    }
                    context = _pending.Dequeue();
                    // Set under the same lock as the dequeue, so TaskCount never sees the task in
                    // neither place.
                    _running = context;
                }

                // Run outside the lock so that queueing, canceling and TaskCount do not block
                // while a long task executes.
                Execute(context);

                bool idle;
                lock (_locker)
                {
                    _running = null;
                    // Decided under the lock, but a task queued right after it is released can
                    // still start after Idle has been raised.
                    idle = _pending.Count == 0;
                }
                if (idle)
                {
                    OnIdle();
                }
            }
        }

        private void Execute(TaskProxyContext context)
        {
            var proxy = context.Proxy;
            try
            {
                // The action gets its own proxy, which is how tagged tasks read Tag.
                context.Action(proxy);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TaskManager '{0}', task '{1}' failed: {2}", Name, proxy.Name, ex);
            }

            // The continuation runs even when the action threw, so it cannot tell success from
            // failure through this call.
            if (proxy.ContinueWithAction != null)
            {
                try
                {
                    proxy.ContinueWithAction(proxy);
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("TaskManager '{0}', continuation of task '{1}' failed: {2}", Name, proxy.Name, ex);
                }
            }
        }

        private void OnIdle()
        {
            // Copied to a local first, so a handler removed on another thread between the check
            // and the call cannot leave a null delegate.
            var handler = Idle;
            if (handler == null)
            {
                return;
            }
            try
            {
                // Caught so that a failing handler cannot end the worker thread and stop every
                // later task.
                handler(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TaskManager '{0}', Idle handler failed: {1}", Name, ex);
            }
        }
    }
}
