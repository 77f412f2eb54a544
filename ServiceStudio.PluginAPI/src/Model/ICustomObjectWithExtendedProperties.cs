/*
 * A custom object exposing its extended properties, each identified by name.
 */
namespace ServiceStudio.PluginAPI.Model;

public interface ICustomObjectWithExtendedProperties : ICustomObject
{
    IEnumerable<IExtendedProperty> ExtendedProperties { get; }
}
