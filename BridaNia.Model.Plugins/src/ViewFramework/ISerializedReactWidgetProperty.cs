/*
 * A serialized widget property value that also carries a data fetch status.
 */
using BridaNia.CodeGeneration;

namespace BridaNia.Model.Plugins.ViewFramework
{
    public interface ISerializedReactWidgetProperty : ISerializedWidgetProperty
    {
        Expression DataFetchStatus { get; }
    }
}
