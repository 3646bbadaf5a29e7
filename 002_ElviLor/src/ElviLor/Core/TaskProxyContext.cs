/*
 * Pairs a TaskProxy with the callback to run on it; both are set at construction and read-only
 * afterward.
 */
using System;

namespace ElviLor.Core
{
    internal class TaskProxyContext
    {
        public TaskProxyContext(TaskProxy proxy, Action<TaskProxy> action)
        {
            Proxy = proxy;
            Action = action;
        }

        public TaskProxy Proxy { get; private set; }
        public Action<TaskProxy> Action { get; private set; }
    }
}
