using BridaNia.Communication.Rest;
using ServiceStudio.PluginAPI.Debugger;
using System;
using System.Diagnostics;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    /// <summary>
    /// The Chrome desktop browser, launched as process "chrome" with the debugging flags of
    /// ChromiumBasedBrowser; its type is also the lock that every Chromium-based browser shares
    /// while setting up its user data directory.
    /// </summary>
    public class Chrome : ChromiumBasedBrowser
    {
        public const string BrowserName = "Chrome";

        /// <summary>
        /// Static so the port and process of the Chrome launched in this run are shared by every
        /// Chrome instance.
        /// </summary>
        private static int lastChromeDebuggingPort;
        private static Process chromeProcess;

        public Chrome(IRestService restService, string baseTmpDir, ILoggingService loggingService = null, ITelemetryService telemetryService = null, int debuggingPort = 0, TimeSpan? timeout = null, bool reuseExistingSession = true)
            : base(restService, baseTmpDir, loggingService, telemetryService, debuggingPort, timeout, reuseExistingSession)
        {}

        public override string Name => BrowserName;
        public override string DownloadLink => "https://www.google.com/chrome";

        protected override string BrowserProcessName { get; } = "chrome";

        protected override int LastChromeDebuggingPort
        {
            get => lastChromeDebuggingPort;
            set => lastChromeDebuggingPort = value;
        }

        protected override Process BrowserProcess
        {
            get => chromeProcess;
            set => chromeProcess = value;
        }
    }
}
