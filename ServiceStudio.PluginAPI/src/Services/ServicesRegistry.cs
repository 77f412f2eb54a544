/*
 * Keeps one implementation per interface type in a static dictionary keyed by the generic type
 * argument, so registration and lookup must name the same interface type.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Services {
    /// <summary>
    /// Central registry for service implementations.
    /// </summary>
    static class ServicesRegistry {

        /// <summary>
        /// Without overrideExisting, Dictionary.Add throws if that interface is already registered;
        /// with it, the existing entry is replaced.
        /// </summary>
        internal static void RegisterService<ServiceInterfaceType>(ServiceInterfaceType service, bool overrideExisting = false) {
            var iface = typeof(ServiceInterfaceType);

            if (overrideExisting) {
                Services[iface] = service;
            } else {
                Services.Add(iface, service);
            }
        }
            

        internal static ServiceInterfaceType GetService<ServiceInterfaceType>() {
            var iface = typeof(ServiceInterfaceType);
            return (ServiceInterfaceType) Services[iface];
        }

        private static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

    }
}
