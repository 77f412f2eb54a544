using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.REST
{
    /// <summary>
    /// Describes the loading of Consume REST APIs plugin.
    /// </summary>
    public class RestClientPluginDescriptor
        : AbstractPluginDescriptor
    {
        /// <summary>
        /// Shown as the plugin's display name; the GUID passed to the base constructor identifies
        /// the plugin.
        /// </summary>
        private const string PluginName = "Consume REST APIs";

        /// <summary>
        /// Describes the Consume REST APIs plugin.
        /// </summary>
        public RestClientPluginDescriptor()
            :
            base("{DBD10700-DF69-4F1E-AA00-3694177AE3EF}", PluginName)
        {
        }
    }
}
