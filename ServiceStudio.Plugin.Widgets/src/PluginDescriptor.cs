/*
 * Registers the Widgets plugin through the base plugin descriptor under a fixed GUID and the name
 * "Widgets".
 */
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.Widgets
{
    public class PluginDescriptor : AbstractPluginDescriptor
    {
        const string PluginName = "Widgets";

        public PluginDescriptor()
            : base("{ABAE6EBC-BF10-4CF6-8355-C9E618D3B27E}", PluginName)
        { }
    }
}
