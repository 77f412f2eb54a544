using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BridaNia.RuntimeCommon;
using System.Collections.Concurrent;
using BridaNia.Internal.Db;
using System.Runtime.CompilerServices;
using ServiceStudio.Model;

namespace ServiceStudio
{
    /// <summary>
    /// Use this to mark types that auto-register themselves, when first loaded, into some sort of manager or repository.
    /// </summary>
    public abstract class AutoRegistryType
    {
        /// <summary>
        /// Lock to be used with type auto-registry operations globally, in order to avoid deadlocks when hooking on new type discoveries.
        /// </summary>
        public static readonly object AutoRegistryTypeLock = typeof(Loader);

        /// <summary>
        /// Every constructed instance reports itself to the loader, so subclasses register on
        /// construction without extra code.
        /// </summary>
        internal AutoRegistryType()
        {
            Loader.AcknowledgeNewType(this);
        }

        /// <summary>
        /// Indicates whether or not this type is singleton and should be remembered and accessible from other code.
        /// </summary>
        internal virtual bool IsSingleton { get { return true; } }

        public sealed class Loader
        {
            private static readonly Dictionary<string, AutoRegistryType> allRegisteredTypes =
                new Dictionary<string, AutoRegistryType>();

            /// <summary>
            /// Singletons are keyed by full type name; a second instance of the same singleton type
            /// makes Add throw, and the discovery handlers then are not called.
            /// </summary>
            internal static void AcknowledgeNewType(AutoRegistryType obj)
            {
                lock (AutoRegistryTypeLock)
                {
                    if (obj.IsSingleton)
                    {
                        allRegisteredTypes.Add(obj.GetType().FullName, obj);
                    }
                    // Handlers run inside the global lock, so they must not block on another
                    // thread that waits for this lock.
                    onNewTypeDiscovered?.Invoke(obj);
                }
            }
            /// <summary>
            /// Throws KeyNotFoundException for unknown names; these reads take the global lock.
            /// </summary>
            public static AutoRegistryType GetInstance(string typeFullName)
            {
                lock (AutoRegistryTypeLock) { return allRegisteredTypes[typeFullName]; }
            }
            public static bool TryGetInstance(string typeFullName, out AutoRegistryType value)
            {
                lock (AutoRegistryTypeLock) { return allRegisteredTypes.TryGetValue(typeFullName, out value); }
            }
            private static Action<AutoRegistryType> onNewTypeDiscovered;
            public static event Action<AutoRegistryType> OnNewTypeDiscovered
            {
                add { lock (AutoRegistryTypeLock) { onNewTypeDiscovered += value; } }
                remove { lock (AutoRegistryTypeLock) { onNewTypeDiscovered -= value; } }
            }
            private static Action onNewTypesDiscovered;
            public static event Action OnNewTypesDiscovered
            {
                add { lock (AutoRegistryTypeLock) { onNewTypesDiscovered += value; } }
                remove { lock (AutoRegistryTypeLock) { onNewTypesDiscovered -= value; } }
            }
            /// <summary>
            /// The batch event fires once after all assemblies are scanned, and only if any scan
            /// reported new types.
            /// </summary>
            public static void Init(IEnumerable<Assembly> assemblies)
            {
                var foundAny = false;
                assemblies.Apply(asm =>
                    foundAny |= TypeLoader.DiscoverTypesInAssembly(asm, new[] { typeof(AutoRegistryType) }));
                if (foundAny)
                {
                    onNewTypesDiscovered?.Invoke();
                }
            }
        }

        #region Object Identity

        /// <summary>
        /// Identity is reference-based and sealed so subclasses cannot make two registered
        /// instances compare equal.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public sealed override bool Equals(object obj)
        {
            return this == obj;
        }

        #endregion
    }
    /// <summary>
    /// Use this to mark types that auto-register themselves, when first loaded, into some sort of manager or repository.
    /// </summary>
    /// <typeparam name="ConcreteType">The type that should derive from AutoRegistryType, allowing the loader to know the static type.</typeparam>
    public abstract class AutoRegistryType<ConcreteType> : AutoRegistryType
        where ConcreteType : AutoRegistryType<ConcreteType>, new()
    {
        /// <summary>
        /// Creating this static instance runs the base constructor, which is what registers the
        /// concrete type.
        /// </summary>
        public static readonly ConcreteType Instance = new ConcreteType();
    }
}
