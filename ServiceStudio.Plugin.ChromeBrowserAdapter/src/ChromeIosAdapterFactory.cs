/*
 * Registers a browser-adapter factory for iOS devices that applies only to mobile segmentation,
 * creates an IosDevice, and reports the assembly that holds the Chrome protocol client.
 */
using System.Reflection;
using BridaNia.Communication.Rest;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Debugger;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    /// <summary>
    /// The GUID attribute identifies this adapter.
    /// </summary>
    [BrowserAdapter("{AD6C2398-E60E-42FC-859D-0C92BA5D7C17}")]
    public sealed class ChromeIosAdapterFactory : BrowserAdapterFactory<ChromeIosAdapterFactory>
    {
        public override string Description => "iOS device";
        /// <summary>
        /// Order value 3, relative to the other adapter factories.
        /// </summary>
        public override int Order => 3;

        public override IBrowser CreateBrowserAdapter(IRestService restService, ILoggingService loggingService, ITelemetryService telemetryService, string baseTmpDir)
        {
            return new IosDevice(restService, loggingService, telemetryService);
        }

        /// <summary>
        /// Offered only for segmentation kinds that report IsMobile.
        /// </summary>
        public override bool AppliesTo(SegmentationKind kind)
        {
            return kind.IsMobile();
        }

        public override Assembly GetAssembly()
        {
            return typeof(ChromeDevToolsProtocolClient).Assembly;
        }
    }
}
