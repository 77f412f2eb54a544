/*
 * Exposes the PropertyType that a property takes at runtime.
 */
namespace BridaNia.Model.Plugins.Model
{
    public interface IExpressionProperty
    {
        PropertyType RuntimeType { get; }
    }
}
