using System;

namespace ElviLor.Core
{
    /// <summary>
    /// A named piece of work queued on a TaskManager, with its optional tag.
    /// </summary>
    public class TaskProxy
    {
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

        internal Action<TaskProxy> ContinueWithAction { get; private set; }
    }
}
