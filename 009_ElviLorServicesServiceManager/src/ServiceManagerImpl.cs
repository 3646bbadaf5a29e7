using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Core;
using ElviLor.Core.CustomEventArgs;
using ElviLor.Core.Interfaces;


namespace ElviLor.Services.ServiceManager
{
    public class ServiceManagerImpl : IServiceManager
    {
        /// <summary>
        /// Static, so every instance shares this one lock.
        /// </summary>
        private static object _mutex = new object();

        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        /// <summary>
        /// Keeps pairs in registration order.
        /// </summary>
        private readonly List<KeyValuePair<Type, object>> _serviceList = new List<KeyValuePair<Type, object>>();
        private readonly Dictionary<object, string> _serviceNames = new Dictionary<object, string>();

        public event EventHandler<ServiceAddEventArgs> ServiceAdded;

        public void RegisterService(Type serviceId, object service)
        {
            lock (_mutex)
            {
                // The first registration for a type wins. A duplicate is only logged and returns
                // without raising ServiceAdded.
                if (_services.ContainsKey(serviceId))
                {
                    Logger.WriteLineError("Warning, service with id '{0}' already exists", serviceId.Name);
                    return;
                }
                Logger.ForceWriteLine("Service.Register: {0}", serviceId.Name);
                _services[serviceId] = service;
                // Keyed by the service object, so an object registered under two types keeps the
                // later type's name.
                _serviceNames[service] = serviceId.Name;
                _serviceList.Add(new KeyValuePair<Type, object>(serviceId, service));
            }
            // Copying the handler to a local stops a concurrent unsubscribe from nulling it
            // between the check and the call. Raising it outside the lock keeps listeners from
            // running while other threads wait.
            var h = ServiceAdded;
            if (h != null)
            {
                h(this, new ServiceAddEventArgs(serviceId));
            }
        }

        /// <summary>
        /// The TryGetService(Type serviceId) method is a means of retrieving a specific service/controller from the system through its Type
        /// </summary>
        public object TryGetService(Type serviceId)
        {
            object value;
            lock (_mutex)
                _services.TryGetValue(serviceId, out value);
            return value;
        }
        /// <summary>
        /// The GetService<TService>() method is a means of retrieving a specific service/controller from the system
        /// </summary>
        public TService GetService<TService>() where TService : class
        {
            // Null when nothing is registered for the type or the stored object isn't a TService.
            return TryGetService(typeof(TService)) as TService;
        }
        /// <summary>
        /// Get an array of all services
        /// </summary>
        public object[] GetServices()
        {
            lock (_mutex)
                return _serviceList.Select(p => p.Value).ToArray();
        }
    }
}
