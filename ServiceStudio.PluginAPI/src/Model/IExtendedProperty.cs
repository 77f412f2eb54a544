/*
 * Minimal view of an extended property, exposing only its name.
 */
namespace ServiceStudio.PluginAPI.Model;

public interface IExtendedProperty
{
	string Name { get; }
}
