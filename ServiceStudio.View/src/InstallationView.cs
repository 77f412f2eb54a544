/*
 * Callbacks an installation view raises: four parameterless click notifications for documentation,
 * open in browser, live preview and app customization, and two that log a video event by name or a
 * video error by message.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void InstallationViewDocumentationLinkClickedEventHandler();

    public delegate void InstallationViewOpenInBrowserClickedEventHandler();

    public delegate void InstallationViewLivePreviewClickedEventHandler();

    public delegate void InstallationViewCustomizeAppClickedEventHandler();

    public delegate void InstallationViewLogVideoEventEventHandler(string eventName);

    public delegate void InstallationViewLogVideoErrorEventHandler(string errorMessage);
}
