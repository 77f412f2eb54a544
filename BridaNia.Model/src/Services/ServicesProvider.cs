using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BridaNia.Model {
    /// <summary>
    /// Holds the registered services. Services register themselves when their instance is built (see
    /// <see cref="Service"/>); the one registered last for a service interface wins, so an assembly loaded
    /// after another (such as a ".Private" companion) overrides what that one registered.
    /// </summary>
    public sealed class ServicesProvider {

        public static ServicesProvider Instance { get; } = new ServicesProvider();

        private readonly List<Service> services = new List<Service>();

        private ServicesProvider() {
        }

        internal void Register(Service service) {
            lock (services) {
                services.Add(service);
            }
        }

        /// <summary>
        /// The service that implements <typeparamref name="T"/>, or null when none is registered.
        /// </summary>
        public T GetService<T>() where T : class {
            lock (services) {
                for (int i = services.Count - 1; i >= 0; i--) {
                    if (services[i] is T service) {
                        return service;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Initialization for the model API without the IDE: forces the class constructors of the service
        /// types of the loaded assemblies (those that the runtime's discovery hasn't reached yet register
        /// now), then lets every registered service initialize itself.
        /// </summary>
        public void StandaloneInitialize(Assembly entryAssembly) {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                foreach (var type in GetTypes(assembly)) {
                    if (!type.IsAbstract && !type.IsGenericTypeDefinition && typeof(Service).IsAssignableFrom(type)) {
                        RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    }
                }
            }
            Service[] registered;
            lock (services) {
                registered = services.ToArray();
            }
            foreach (var service in registered) {
                service.StandaloneInitialize(entryAssembly);
            }
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly) {
            try {
                return assembly.GetTypes();
            } catch (ReflectionTypeLoadException e) {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
