using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.SOAP
{
    // describes the given plugin so Service Studio will know how to load it
    public class SOAPPluginDescriptor : AbstractPluginDescriptor
    {
        /// <summary>
        /// Display name; the GUID below identifies the plugin and must stay stable.
        /// </summary>
        const string PluginName = "Consume SOAP";

        public SOAPPluginDescriptor() : base("{AD9C3979-6DC6-477F-B92B-84B1B77D4D0B}", PluginName) { }
    }
}
