/*
 * Shortcuts over Providers.Get that fetch the loggers or tracer provider registered for an id, so
 * an id without its own provider gets the default one, then read its general logger or default
 * tracer.
 */
using System.Reactive.Disposables;
using BridaNia.Internal.Db;


using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio;
using ServiceStudio.Common.Observability;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter;


namespace BridaNia.Model.DependenciesProviders
{
    public static class ProviderExtension
    {
        public static ILoggersProvider GetLoggers(this Providers p, string id = null)
        {
            return p.Get<ILoggersProvider>(id);
        }

        public static IGeneralLogger GetGeneralLogger(this Providers p, string id = null)
        {
            return p.GetLoggers(id).GeneralLogger;
        }
        public static ITracer GetTracer(this Providers p, string id = null)
        {
            return p.Get<ITracerProvider>(id).Default;
        }
    }
}
