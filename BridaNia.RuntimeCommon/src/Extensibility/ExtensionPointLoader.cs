/*
 * Finds the implementations of an extension point type once, caches them per type, and runs a
 * callback on each inside a fresh ExtensibilityContext. Execute builds the context from the given
 * settings, looks up or loads the implementations under a lock, and applies the callback; failures
 * other than ExtensibilityException are traced and wrapped in one. The context is disposed whether
 * or not the callback throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Extensibility.Exceptions;
using BridaNia.RuntimeCommon;

namespace BridaNia.Extensibility
{
    internal static class ExtensionPointLoaderCache
    {
        static readonly IDictionary<Type, IEnumerable> cache = new Dictionary<Type, IEnumerable>();

        public static IEnumerable Get(Type type)
        {
            IEnumerable ret;
            lock (cache)
            {
                // Yields null when the type was never stored, which tells GetImplementations to
                // load it.
                ret = cache.TryGetValue(type, out ret) ? ret : null;
            }
            return ret;
        }

        public static void Put(Type type, IEnumerable spis)
        {
            lock (cache)
            {
                // Add throws on a key already present; GetImplementations calls Put only after Get
                // returned null under the per-type lock.
                cache.Add(type, spis);
            }
        }
    }

    public static class ExtensionPointLoader<T> where T : BridaNiaExtensionPoint
    {
        private static IEnumerable<T> GetImplementations()
        {
            IEnumerable<T> ret;
            lock (typeof(T))
            {
                ret = (IEnumerable<T>)ExtensionPointLoaderCache.Get(typeof(T));
                if (ret == null)
                {
                    ExtensionPointLoaderCache.Put(typeof(T), ret = GetProviders());
                    // GetProviders as written returns an empty sequence, so count is 0 and only
                    // the short debug line is written.
                    int count = ret.Count();

                    if (count == 0)
                    {
                        OSTrace.Debug("ExtensionPointLoader: Loaded {0} {1} extensions.", count, typeof(T).Name);
                    } else
                    {
                        OSTrace.Debug("ExtensionPointLoader: Loaded {0} {1} extensions:\n\t{2}", count, typeof(T).Name, ret.Select(t => t.GetType().FullName).StrCat("\n\t"));
                    }
                }
            }
            return ret;
        }

        public static void Execute(Action<T> invocation, Configurations settings)
        {
            using (new ExtensibilityContext(settings))
            {
                Execute(invocation);
            }
        }

        public static void Execute(Action<T> invocation, Configurations settings, SymbolicLinksHandler symbolicLinksHandler)
        {
            using (new ExtensibilityContext(settings, symbolicLinksHandler))
            {
                Execute(invocation);
            }
        }

        private static void Execute(Action<T> invocation)
        {
            try
            {
                GetImplementations().Apply(invocation);
            } catch (ExtensibilityException e)
            {
                throw e;
            } catch (Exception e)
            {
                OSTrace.Exception(e);
                throw new ExtensibilityException(e);
            }
        }

       [ST(TransformWith = STTransformWith.ReplaceBodyTransform,
          Args = new[] { "return java.util.ServiceLoader.load(classTypeArg_T.getTypeClass(), classTypeArg_T.getTypeClass().getClassLoader());" })]
        static IEnumerable<T> GetProviders()
        {
            return Enumerable.Empty<T>();
        }
    }
}
