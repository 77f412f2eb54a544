/*
 * Keeps a process-wide registry that maps an interface type to the objects registered for it.
 * Deriving from Of<Interface, Concrete> registers one Concrete, created through its parameterless
 * constructor, when that closed generic type's static constructor runs, which happens before the
 * first Concrete instance is constructed. Get<T> reads the list back, and
 * TemporaryOverrideForTestingOn swaps a type's list for a single test object until it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Framework.DependencyInjection
{
    public class AutoRegistryDependency
    {
        /// <summary>
        /// Each list keeps registration order and duplicates, since Register appends without
        /// checking.
        /// </summary>
        static private readonly Dictionary<Type, IList<object>> Providers = new Dictionary<Type, IList<object>>();

        public class Of<Interface, Concrete> : AutoRegistryType
            where Concrete : AutoRegistryType, Interface, new()
        {
            static Of()
            {
                // The Concrete built here does not run this constructor again, because a static
                // constructor runs once per closed generic type.
                Register<Interface>(Activator.CreateInstance<Concrete>());
            }
        }

        static private void Register(Type @interface, object obj)
        {
            if (!Providers.TryGetValue(@interface, out var implementations))
            {
                implementations = new List<object>();
                Providers.Add(@interface, implementations);
            }
            implementations.Add(obj);
        }

        static private void Register<T>(object obj)
        {
            Register(@interface: typeof(T), obj: obj);
        }

        internal class TemporaryOverrideForTestingOn<Interface, Concrete> : IDisposable where Concrete : TemporaryOverrideForTestingOn<Interface, Concrete>, Interface
        {
            public TemporaryOverrideForTestingOn()
            {
                if(Get<Interface>() is {} currentImplementations)
                {
                    this.currentImplementations = currentImplementations.ToList();
                }

                Override(((Interface)(this as Concrete)).ToEnumerable());
            }

            public TemporaryOverrideForTestingOn(Interface testImplementation)
            {
                if (Get<Interface>() is { } currentImplementations)
                {
                    this.currentImplementations = currentImplementations.ToList();
                }

                Override(testImplementation.ToEnumerable());
            }

            private readonly IList<Interface> currentImplementations = new List<Interface>();

            private void Override(IEnumerable<Interface> implementations)
            {
                Providers[typeof(Interface)] = implementations.Cast<object>().ToList();
            }

            public void Dispose()
            {
                // Restores the snapshot taken at construction; if nothing was registered before,
                // an empty list is stored rather than the key being removed.
                Override(currentImplementations);
            }
        }

        /// <summary>
        /// Returns null, not an empty sequence, for an unregistered T; the cast is deferred until
        /// the result is enumerated.
        /// </summary>
        static public IEnumerable<T> Get<T>()
        {
            Providers.TryGetValue(typeof(T), out var implementations);

            return implementations?.Cast<T>();
        }
    }
}
