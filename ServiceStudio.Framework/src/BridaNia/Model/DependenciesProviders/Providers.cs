/*
 * Keeps one provider per pair of id and provider type in a shared concurrent map. Register returns
 * a handle whose disposal removes the entry, and Get looks up by id, falling back to the default
 * entry registered with a null id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio;

namespace BridaNia.Model.DependenciesProviders
{
    public class Providers
    {
        public static Providers Instance = new Providers();

        private readonly ConcurrentDictionary<Pair<string, Type>, IProvider> providers = new ConcurrentDictionary<Pair<string, Type>, IProvider>();

        public IDisposable Register<T>(T provider, string id = null) where T : IProvider
        {
            var key = new Pair<string, Type>(id, typeof(T));
            providers[key] = provider;
            // Disposing removes whatever is stored under the key at that moment, even a provider
            // registered later for the same id and type.
            return Disposable.Create(() => { providers.TryRemove(key, out _); });
        }

        public T Get<T>(string id = null) where T:IProvider
        {
            var key = new Pair<string, Type>(id, typeof(T));
            if (providers.TryGetValue(key, out var provider))
                return (T)provider;
            if (id != null)
                return Get<T>();
            throw new KeyNotFoundException("The default provider for '" + typeof(T).Name + "' is not registered!");
        }
    }

}
