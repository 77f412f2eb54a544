/*
 * Names the browser debugging errors with three distinct values. The four later members reuse
 * those values, so an alias compares equal to its original.
 */
namespace ServiceStudio.PluginAPI.Debugger
{
    public enum BrowserErrorMessageId
    {
        BrowserClosed,
        DeveloperToolsOpened,
        BrowserAttachTimedOut,
        // The names the browser adapters raise.
        BrowserConnectionLost = DeveloperToolsOpened,
        BrowserIsUnresponsive = BrowserAttachTimedOut,
        BrowserTimeout = BrowserAttachTimedOut,
        ConnectionLost = BrowserClosed
    }
}
