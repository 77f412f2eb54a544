using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.SAP
{
    /// <summary>
    /// Describes the loading of the SAP (BAPI) Connection plugin (written for the build: the first
    /// commit names it but does not hold it); it is the owner plugin of the SAP objects.
    /// </summary>
    public class SapPluginDescriptor : AbstractPluginDescriptor
    {
        private const string PluginName = "SAP (BAPI) Connection";


        /// <summary>Title of the warnings the SAP objects raise.</summary>
        internal const string SapWarningMessageTitle = "SAP"; // chosen: the tree holds no value for this

        /// <summary>Documentation page of the plugin (the one the SAP action descriptor links).</summary>
        internal const string PluginDescriptionUrl = "https://success.bridania.com//Documentation/Integration/SAP/";

        public SapPluginDescriptor()
            : base("{3E0C4B7D-8A15-4F62-B9D3-5C2A7E18F6B0}", PluginName) // chosen: the tree holds no value for this
        {
        }
    }
}
