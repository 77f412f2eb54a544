/*
 * Initializes a custom object and names the one Property used for the editor.
 */
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors.Properties;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public interface ICustomObjectDescriptor
    {
        void Initialize(ICustomObject widget);
        Property PropertyForEditor { get; }
    }
}
