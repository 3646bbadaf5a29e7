using System.Threading;
 
namespace ElviLor.Core.Interfaces
{
    /// <summary>
    /// An interface for the implementation of task manager factories.
    /// </summary>
    public interface ITaskManagerFactory
    {
        /// <summary>
        /// Returns a new or a already instantiated task manager of specified priority.
        /// </summary>
        /// <param name="managerName"></param>
        /// <param name="priority">The priority.</param>
        /// <returns></returns>
        ITaskManager GetTaskManager(string managerName, ThreadPriority priority = ThreadPriority.Normal);
    }
}
