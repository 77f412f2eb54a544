/*
 * Holds the user-facing detail and description text for three debugger failures. These are
 * developer tools being opened in the debugged browser, an attach that timed out, and a browser
 * that was closed. The class has no behavior; callers pick the pair of strings that matches the
 * failure.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    internal static class ChromeBrowserAdapter
    {
        public const string DeveloperToolsOpenedDetail = "The connection to the browser was lost.";
        public const string DeveloperToolsOpenedDescription = "To prevent this error, do not open the Developer Tools in the browser while debugging.";
        public const string BrowserAttachTimedOutDetail = "The browser used for client-side debugging is unresponsive.";
        /// <summary>
        /// The timeout advice has separate Windows and macOS wording.
        /// </summary>
        public const string BrowserAttachTimedOutDescriptionWin = "If the problem persists, close all Chrome browser instances and try again.";
        public const string BrowserAttachTimedOutDescriptionMac = "If the problem persists, quit all Chrome browser instances (⌘+Q) and try again.";
        public const string BrowserClosedDetail = "The connection to the browser was lost.";
        public const string BrowserClosedDescription = "To prevent this error, do not close the browser being used for debugging";
    }
}
