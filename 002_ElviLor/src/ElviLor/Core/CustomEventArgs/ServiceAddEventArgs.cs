/*
 * Event data that carries the Type identifying a service being added.
 */
using System;

namespace ElviLor.Core.CustomEventArgs
{
    public class ServiceAddEventArgs : EventArgs
    {
        public Type ServiceId { get; private set; }
        public ServiceAddEventArgs(Type serviceId)
        {
            ServiceId = serviceId;
        }
    }
}
