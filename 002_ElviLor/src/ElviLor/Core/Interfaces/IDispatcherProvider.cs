using System.Windows.Threading;
 
namespace ElviLor.Core.Interfaces
{
    /// <summary>
    /// Main is one fixed dispatcher, while DispatcherFromCurrentThread depends on the calling
    /// thread and throws if that thread has no Dispatcher.
    /// </summary>
    public interface IDispatcherProvider
    {
        /// <summary>
        /// Main thread IDispatcher
        /// </summary>
        IDispatcher Main { get; }
 
        /// <summary>
        /// Gets an IDispatcher from the current threads Dispatcher
        /// </summary>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">Dispatcher has not been created on this thread</exception>
        IDispatcher DispatcherFromCurrentThread();
    }
}
