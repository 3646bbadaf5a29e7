using System;
 
namespace ElviLor.Core.Interfaces
{
    /// <summary>
    /// An interface providing access to managed tasks.
    /// </summary>
    public interface ITaskManager
    {
        /// <summary>
        /// Gets the number of the managed tasks.
        /// </summary>
        /// <value>
        /// The number of active tasks.
        /// </value>
        int TaskCount { get; }
 
        /// <summary>
        /// Cancels all tasks.
        /// </summary>
        void CancelAllTasks();
 
        /// <summary>
        /// Creates a TaskProxy and starts the task
        /// </summary>
        /// <param name="taskName">Name of the task to start.</param>
        /// <param name="action">Action to perform within the task.</param>
        /// <param name="continueWithAction">The continue with action.</param>
        /// <returns></returns>
        TaskProxy StartNewTaskProxy(string taskName, Action action, Action<TaskProxy> continueWithAction = null);
 
        /// <summary>
        /// Creates a TaskProxy and starts the task
        /// </summary>
        /// <param name="taskName">Name of the task to start.</param>
        /// <param name="action">Action to perform within the task.</param>
        /// <param name="continueWithAction">The continue with action.</param>
        /// <param name="tag">An optional tag.</param>
        /// <returns></returns>
        TaskProxy StartNewTaskProxy(string taskName, Action<TaskProxy> action, Action<TaskProxy> continueWithAction = null, object tag = null);
 
        /// <summary>
        /// Creates a TaskProxy and starts the task
        /// </summary>
        /// <param name="taskName">Name of the task  to start.</param>
        /// <param name="action">The action to execute inside the task. Allow to pass an additional optional tag reference to the action.</param>
        /// <param name="tag">The optional tag, added to the TaskProxy created by this method.</param>
        /// <param name="continueWithAction">The action executed after the task has completed. It gets notified by the proxy parameter.</param>
        /// <returns></returns>
        TaskProxy StartNewTaskProxy(string taskName, Action<object> action, object tag, Action<TaskProxy> continueWithAction = null);
 
        /// <summary>
        /// Terminate the ThreadManager.
        /// Abort all non running threads, and bring down the Thread Dispatcher.
        /// </summary>
        void Close();
 
        /// <summary>
        /// Informs that no task is pending
        /// </summary>
        event EventHandler Idle;
    }
}
