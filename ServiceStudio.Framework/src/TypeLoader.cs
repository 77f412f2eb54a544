using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;

namespace ServiceStudio {
    /// <summary>
    /// Static class that exposes a method to discover types in an assembly while correctly handling exceptions that occur while discovering,
    /// instead of loosing the whole discovery process and halting execution because of a single type that couldn't be read.
    /// </summary>
    public static class TypeLoader {
        /// <summary>
        /// Discovers types that subclass any of the given <paramref name="baseTypesToScan"/> in the specified <paramref name="assemblies"/>;
        /// </summary>
        /// <param name="assemblies">The assemblies to scan for types.</param>
        /// <param name="baseTypesToScan">The base types to scan for.</param>
        /// <returns>True if any type was discovered.</returns>
        public static bool DiscoverTypesInAssemblies(IEnumerable<Assembly> assemblies, params Type[] baseTypesToScan) {
            bool hasFoundAnyType = false;
            foreach (Assembly assembly in assemblies) {
                hasFoundAnyType |= DiscoverTypesInAssembly(assembly, delegate (Type type) {
                    // Forcing the static constructor is the registration step, since found types
                    // register themselves there. The runtime runs each constructor at most once,
                    // so repeated discovery does not re-register.
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                }, baseTypesToScan);
            }
            return hasFoundAnyType;
        }
        
        /// <summary>
        /// Discovers all types in the given assembly that subclass any of the other given <paramref name="baseTypesToScan"/>.
        /// This is done by scanning the assembly's code and invoking the class constructor,
        /// which should normally not execute any code and register itself in its own static constructor.
        /// </summary>
        /// <param name="assembly">The assembly in which to discover types.</param>
        /// <param name="baseTypesToScan">The base types to scan for.</param>
        /// <returns>True if any type was discovered.</returns>
        public static bool DiscoverTypesInAssembly(Assembly assembly, params Type[] baseTypesToScan) {
            return DiscoverTypesInAssembly(assembly, delegate (Type type) {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }, baseTypesToScan);
        }

        /// <summary>
        /// Discovers all types in the given assembly matching <paramref name="baseTypesToScan"/> and invokes <paramref name="onTypeFound"/>
        /// on them.
        /// </summary>
        /// <param name="assembly">The assembly in which to discover types.</param>
        /// <param name="onTypeFound">The callback to be invoked on types found.</param>
        /// <param name="baseTypesToScan">The base types to scan for.</param>
        /// <returns>True if any type was discovered.</returns>
        /// <exception cref="ArgumentException">If no <paramref name="baseTypesToScan"/> are specified.</exception>
        public static bool DiscoverTypesInAssembly(Assembly assembly, Action<Type> onTypeFound, params Type[] baseTypesToScan) {
            // Tracks types already reported within this single call only. A separate call reports
            // them again.
            var loadedTypes = new HashSet<Type>();
            bool hasFoundAnyType = false;
            try {
                // Serializes discovery across threads, so two scans do not run the same callback
                // and static constructors at the same time.
                lock (typeof(TypeLoader)) {
                    foreach (Type type in TryGetTypes(assembly)) {
                        try {
                            // A failing type is logged and skipped, so one bad type does not stop
                            // the rest of the assembly from being scanned.
                            hasFoundAnyType |= ScanType(type, onTypeFound, loadedTypes, baseTypesToScan);
                        } catch (Exception e) {
                            Providers.Instance.GetGeneralLogger().LogException(e, "Error scanning type " + type.FullName);
                        }
                    }
                }
            } catch (Exception e) {
                Providers.Instance.GetGeneralLogger().LogException(e, "Error scanning assembly " + assembly.GetName());
            }
            return hasFoundAnyType;
        }

        private static IEnumerable<Type> TryGetTypes(Assembly assembly) {
            try {
                return assembly.GetTypes();
            } catch (ReflectionTypeLoadException e) {
                // Types that failed to load come back as null entries in e.Types. Dropping them
                // lets the types that did load still be scanned.
                var types = e.Types.Where(t => t != null).ToArray();
                Providers.Instance.GetGeneralLogger().LogException(e, "Unable to scan some types in assembly " + assembly.GetName());
                return types;
            }
        }

        private static bool ScanType(Type type, Action<Type> onTypeFound, HashSet<Type> loadedTypes, params Type[] baseTypesToScan) {
            // Runs for every type, so an empty baseTypesToScan fails here. The caller's per-type
            // catch then logs that failure instead of raising it.
            baseTypesToScan.MustNotBeEmpty();

            bool hasSubclassType = false;
            // Types with no base type (interfaces, System.Object) and open generic definitions are
            // never matched. Interface targets are matched by full name, and class targets only by
            // strict subclassing, so a base type never matches itself.
            if (type.BaseType != null && !type.IsGenericTypeDefinition &&
                baseTypesToScan.Any(typeToScan => typeToScan.IsInterface ? type.GetInterface(typeToScan.FullName) != null : type.IsSubclassOf(typeToScan))) {
                hasSubclassType = true;
                // Walks up the ancestor chain, reporting each class until one already seen, so a
                // shared base is reported and expanded only once per call. The loop never reports
                // System.Object, or any type with no base type such as an interface.
                for (Type t = type; t != null && t.BaseType != null; t = t.BaseType) {
                    // When Add returns false this type and every ancestor above it were already
                    // handled, so the rest of the walk can be cut short.
                    if (!loadedTypes.Add(t)) {
                        break;
                    }

                    onTypeFound(t);

                    // Nested types are scanned with the same filter, so only nested types matching
                    // baseTypesToScan are reported, together with their own ancestors.
                    foreach (Type nested in t.GetNestedTypes()) {
                        if (nested.IsGenericTypeDefinition) {
                            // A generic nested type is closed with the outer type's generic
                            // arguments only when the counts match. For example, a nested Inner<T>
                            // of Outer<T> becomes Inner<int> when the outer type is Outer<int>.
                            // Other open nested types are skipped.
                            if (nested.GetGenericArguments().Length == t.GetGenericArguments().Length) {
                                ScanType(nested.MakeGenericType(t.GetGenericArguments()), onTypeFound, loadedTypes, baseTypesToScan);
                            }
                        } else {
                            ScanType(nested, onTypeFound, loadedTypes, baseTypesToScan);
                        }
                    }
                }
            }
            return hasSubclassType;
        }
    }
}
