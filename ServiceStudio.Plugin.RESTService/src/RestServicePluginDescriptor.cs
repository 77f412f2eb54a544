/*
 * Registers the REST expose plugin by passing a fixed identifier and display name to the base
 * descriptor.
 */
namespace ServiceStudio.Plugin.RESTService
{
    using BridaNia.Model.Plugins;
    
    public class RestServicePluginDescriptor : AbstractPluginDescriptor
    {
        private const string PluginName = "REST (Expose)";

        public RestServicePluginDescriptor()
            : base("{9F9E33DD-B5AB-4CF0-A1B5-089761B4D716}", PluginName)
        {
        }
    }
}
