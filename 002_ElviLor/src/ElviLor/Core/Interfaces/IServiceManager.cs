using System;
 
namespace ElviLor.Core.Interfaces
{
    /// <summary>
    /// An interface providing access to the relvant services.
    /// </summary>
    public interface IServiceManager
    {
        /// <summary>
        /// Gets a service instance by type.
        /// </summary>
        /// <typeparam name="TService">The type of service to retrieve.</typeparam>
        /// <returns>The specified service, or null if the service cannot be found.</returns>
        TService GetService<TService>() where TService : class;
 
        /// <summary>
        /// Registers a service object.
        /// </summary>
        /// <param name="serviceId">The type of service being registered.</param>
        /// <param name="service">A service object.</param>
        /// <exception cref="ArgumentNullException">
        /// serviceId is null
        /// -or-
        /// service is null
        /// </exception>
        /// <exception cref="ArgumentException">
        /// serviceId is already registered!
        /// -or-
        /// service does not implement IService!
        /// </exception>
        void RegisterService(Type serviceId, object service);
 
        /// <summary>
        /// Tries to retrieve an instance of the specified service type.
        /// </summary>
        /// <param name="serviceId">The type of service to return.</param>
        /// <returns>The specified service or null if the service cannot be found.</returns>
        /// <exception cref="ArgumentNullException">serviceId is null</exception>
        object TryGetService(Type serviceId);
 
        /// <summary>
        /// Return the still valid services in chronological order.
        /// </summary>
        /// <returns></returns>
        object[] GetServices();
    }
}
