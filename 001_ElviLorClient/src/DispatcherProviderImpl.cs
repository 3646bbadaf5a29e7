/*
 * Exposes WPF dispatchers through IDispatcher. The dispatcher given at construction is treated as
 * the main one, and its wrapper is built once and reused. Calls from any other thread get a new
 * wrapper around that thread's own dispatcher, so callers can tell the main thread's dispatcher
 * apart by reference.
 */
using ElviLor.Core.Interfaces;
using ElviLor.Services.UIService;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;


namespace ElviLor.Client
{
    /// <summary>
    /// Dispatcher provider.  Use this for accessing the application dispatchers.
    /// </summary>
    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
    public class DispatcherProviderImpl : IDispatcherProvider
    {
        private DispatcherWrapper _mainDispatcherWrapper;
        private System.Threading.Thread _mainThread;

        /// <summary>
        /// Gets the main dispatcher.
        /// </summary>
        /// <value>The main.</value>
        public IDispatcher Main { get { return _mainDispatcherWrapper; } }

        public DispatcherProviderImpl(Dispatcher main)
        {
            _mainDispatcherWrapper = new DispatcherWrapper(main);
            // A dispatcher with no owning thread is rejected, because DispatcherFromCurrentThread
            // identifies the main dispatcher by comparing threads.
            if (main.Thread == null) {
                throw new System.InvalidOperationException();
            }
            _mainThread = main.Thread;

        }


        public IDispatcher DispatcherFromCurrentThread()
        {
            // CurrentDispatcher creates a dispatcher for the calling thread if it has none, so a
            // non-null wrapper is always returned.
            var currDispatcher = Dispatcher.CurrentDispatcher;
            if (object.ReferenceEquals(_mainThread, currDispatcher.Thread))
                return _mainDispatcherWrapper;
            else
                return new DispatcherWrapper(currDispatcher);
        }
    }
}
