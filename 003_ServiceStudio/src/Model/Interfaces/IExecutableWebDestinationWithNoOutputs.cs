using ServiceStudio.AmbientContext;
using ServiceStudio.EventHandling.SourceModel.Targets;
using ServiceStudio.Model.Containers;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Executable web destination exposing only input parameter metadata.
    /// </summary>
    public interface IExecutableWebDestinationWithNoOutputs : IWebDestination
    {
        CollectionMetadata InputParametersCollectionMetadata { get; }
    }
}
