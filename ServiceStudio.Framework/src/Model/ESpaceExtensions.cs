using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.ServerCommunications;

namespace ServiceStudio.Model
{
    public static class ESpaceExtensions
    {
        /// <summary>
        /// Returns the communications provider of the ESpace, or null
        /// when the ESpace or its RuntimeProperties is null.
        /// </summary>
        /// <param name="eSpace">The ESpace with RuntimeProperties to access.</param>
        /// <returns>The communications provider, or null.</returns>
        public static IServerCommunicationsProvider GetCommunicationsProvider(this ESpace eSpace)
        {
            // The getter delegate is invoked without a null check; only the ESpace and
            // RuntimeProperties are null-guarded.
            return eSpace?.RuntimeProperties?.CommunicationsProviderGetter();
        }

        public static AbstractObject GetObjectInEdition(this ESpace eSpace)
        {
            // Same null handling as GetCommunicationsProvider.
            return eSpace?.RuntimeProperties?.ObjectInEditionGetter();
        }
    }
}
