/*
 * Common contract for creators that build or update an IRestClient from Swagger info. Every
 * parameter after swaggerInfo is optional and defaults to null.
 */
using ServiceStudio.PluginAPI;
using BridaNia.Model;

namespace ServiceStudio.Plugin.REST.UI.RestClientCreators
{
    public interface IRestClientCreator
    {
        IRestClient TryCreateOrUpdateRestClient(IWorkspace workspace, IESpace eSpace, ISwaggerInfo swaggerInfo, 
            IKey key = null, string endpoint = null, RefreshRest refresh = null, IRestClient client = null);
    }
}
