/*
 * Adds collection metadata for the input parameters of a web destination.
 */
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model.Interfaces
{
    public interface IExecutableWebDestinationWithNoOutputs : IWebDestination
    {
        CollectionMetadata InputParametersCollectionMetadata { get; }
    }
}
