/*
 * Builds REST services on top of the project's HttpClient, each tracing through the given tracer
 * or, when none is given, the provider registry's default one.
 */
using BridaNia.Communication.Rest;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.ServerCommunications.Rest
{
    public static class RestFactory
    {
        public static IRestService CreateRestService(ITracer tracer = null)
        {
            return new RestService(new API.HttpClient(new API.HttpClientInvoker(UserSettings.Settings.Instance.GetCurrentProxyInfo()), tracer ?? BridaNia.Model.DependenciesProviders.Providers.Instance.GetTracer()));
        }

        public static IRestService CreateLoopbackRestService(ITracer tracer = null)
        {
            // The loopback variant creates its invoker without a proxy, whereas CreateRestService
            // uses the user's current proxy settings.
            return new RestService(new API.HttpClient(API.HttpClientInvoker.CreateWithoutProxy(), tracer ?? BridaNia.Model.DependenciesProviders.Providers.Instance.GetTracer()));
        }
    }
}
