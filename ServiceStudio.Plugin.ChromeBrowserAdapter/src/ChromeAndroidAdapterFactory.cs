/*
 * Registers the Android device adapter under a fixed id. For mobile segmentation kinds it creates
 * an AndroidDevice, with the order value 2, and reports the assembly that holds
 * ChromeDevToolsProtocolClient as the one the adapter comes from.
 */
using System.Reflection;
using BridaNia.Communication.Rest;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Debugger;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    /// <summary>
    /// Offers the Android device adapter for mobile segmentation kinds, beside the iOS one.
    /// </summary>
    [BrowserAdapter("{5B0F6C1E-2D7A-4C39-9E4B-8A61D3F07C52}")]
    public sealed class ChromeAndroidAdapterFactory : BrowserAdapterFactory<ChromeAndroidAdapterFactory>
    {
        public override string Description => "Android device";

        public override int Order => 2;

        /// <summary>
        /// Only the three services are passed on, so the AndroidDevice keeps its default debugging
        /// port and timeout.
        /// </summary>
        public override IBrowser CreateBrowserAdapter(IRestService restService, ILoggingService loggingService, ITelemetryService telemetryService, string baseTmpDir)
        {
            return new AndroidDevice(restService, loggingService, telemetryService);
        }

        public override bool AppliesTo(SegmentationKind kind)
        {
            return SegmentationUtil.IsMobile(kind);
        }

        public override Assembly GetAssembly()
        {
            return typeof(ChromeDevToolsProtocolClient).Assembly;
        }
    }
}
