/*
 * Serves as the plugin's descriptor. Constructing it registers the UI automation provider, and it
 * supplies the module name prefix and bundle resource paths that rendering definitions combine
 * into module names and file lists.
 */
using NRWidgetsResources;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    public class PluginDescriptor : WidgetsPluginDescriptor
    {
        public PluginDescriptor()
        {
            ServiceStudio.PluginAPI.Model.UI.UIProviders.RegisterUIAutomationProvider(UIAutomationProvider.Instance);
        }
        public override string JavascriptBundleName => Resources.RuntimeJavascriptResourcePath;

        public override string JavascriptDesignTime => Resources.DesignTimeJavascriptResourcePath;

        public override string ModuleNamePrefix => "BridaNia/ReactWidgets";

        public override string StylesheetBundleName => Resources.DesignTimeCssResourcePath;

    }
}
