/*
 * A widget property serialized as a code expression value.
 */
using BridaNia.CodeGeneration;

namespace BridaNia.Model.Plugins.ViewFramework
{
    public interface ISerializedWidgetProperty
    {
        Expression Value { get; }
    }
}
