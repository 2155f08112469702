using System;
using System.Collections.Generic;

namespace Core.Logic.Managers
{
    /// <summary>
    /// One service per type, keyed by the generic argument it is added under, so an object can be
    /// registered both as itself and as an interface. Get of a missing service gives null.
    /// </summary>
    public static class ServiceLocator
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// A later Add under the same type replaces the earlier service.
        /// </summary>
        public static void Add<T>(T service)
        {
            services[typeof(T)] = service;
        }

        public static T Get<T>()
        {
            object service;
            return services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
        }

        /// <summary>
        /// Removes the service only while it is still the one registered, so an object going away
        /// does not remove the one that replaced it.
        /// </summary>
        public static void Remove<T>(T service)
        {
            object current;
            if (services.TryGetValue(typeof(T), out current) && ReferenceEquals(current, service))
            {
                services.Remove(typeof(T));
            }
        }
    }
}
