using System;

namespace ElviLor.Core
{
    /// <summary>
    /// A named piece of work queued on a TaskManager, with its optional tag and its outcome.
    /// </summary>
    public class TaskProxy
    {
        private readonly object _locker = new object();
        private bool _isCompleted;
        private bool _isCanceled;
        private Exception _exception;

        internal TaskProxy(string name, object tag, Action<TaskProxy> continueWithAction)
        {
            Name = name;
            Tag = tag;
            ContinueWithAction = continueWithAction;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The optional tag given when the task was started.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// True once the work has run, whether it failed or not.
        /// </summary>
        public bool IsCompleted
        {
            get { lock (_locker) return _isCompleted; }
            internal set { lock (_locker) _isCompleted = value; }
        }

        /// <summary>
        /// True when the work was dropped before it ran.
        /// </summary>
        public bool IsCanceled
        {
            get { lock (_locker) return _isCanceled; }
            internal set { lock (_locker) _isCanceled = value; }
        }

        /// <summary>
        /// The exception the work threw, or null.
        /// </summary>
        public Exception Exception
        {
            get { lock (_locker) return _exception; }
            internal set { lock (_locker) _exception = value; }
        }

        internal Action<TaskProxy> ContinueWithAction { get; private set; }
    }
}
