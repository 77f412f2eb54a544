/*
 * Contracts for the dialogs used when a device or browser cannot be used for debugging, plus the
 * texts for connection errors. Each dialog interface has properties the caller fills in and
 * parameterless events for the user's choices. Only the device-not-found Help event carries a
 * value, the HelpType to open. ChromiumBrowserAdapter holds pairs of detail and description
 * strings for three cases: a lost connection caused by Developer Tools, an attach timeout and a
 * closed browser.
 */
using ServiceStudio.PluginAPI.Debugger;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    public delegate void TroubleshootDeviceNotFoundTryAgainEventHandler();
    public delegate void TroubleshootDeviceNotFoundCancelEventHandler();
    public delegate void TroubleshootDeviceNotFoundHelpEventHandler(HelpType helpType);

    public interface ITroubleshootDeviceNotFound
    {
        event TroubleshootDeviceNotFoundTryAgainEventHandler TryAgain;
        event TroubleshootDeviceNotFoundCancelEventHandler Cancel;
        event TroubleshootDeviceNotFoundHelpEventHandler Help;

        DeviceType DeviceType { get; set; }
        SystemOS SystemOS { get; set; }
    }

    public delegate void BrowserNotInstalledTryAgainEventHandler();
    public interface IBrowserNotInstalled
    {
        event BrowserNotInstalledTryAgainEventHandler TryAgain;

        string BrowserName { get; set; }
        string DownloadLink { get; set; }
    }

    public delegate void ChromeUnresponsiveCloseClickedEventHandler();
    public interface IChromeUnresponsive
    {
        event ChromeUnresponsiveCloseClickedEventHandler CloseClicked;

        string BrowserName { get; set; }
        string DescriptionErrorMessage { get; set; }
    }

    public delegate void OpenAppOpenHelpEventHandler();
    public interface IOpenApp
    {
        event OpenAppOpenHelpEventHandler OpenHelp;
    }
    /// <summary>
    /// DeveloperToolsOpenedDetail and BrowserClosedDetail hold the same text, so those two cases
    /// differ only in their description. The attach-timeout case has separate Windows and Mac
    /// descriptions, and the Mac one names the ⌘+Q shortcut.
    /// </summary>
    internal static class ChromiumBrowserAdapter
    {
        public const string DeveloperToolsOpenedDetail = "The connection to the browser was lost.";
        public const string DeveloperToolsOpenedDescription = "To prevent this error, do not open the Developer Tools in the browser while debugging.";
        
        public const string BrowserAttachTimedOutDetail = "The browser used for client-side debugging is unresponsive.";
        public const string BrowserAttachTimedOutDescriptionWin = "If the problem persists, close all browser instances and try again.";
        public const string BrowserAttachTimedOutDescriptionMac = "If the problem persists, quit all browser instances (⌘+Q) and try again.";

        public const string BrowserClosedDetail = "The connection to the browser was lost.";
        public const string BrowserClosedDescription = "To prevent this error, do not close the browser being used for debugging";
    }
}
