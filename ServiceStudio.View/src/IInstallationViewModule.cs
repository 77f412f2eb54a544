/*
 * Declares the installation view module. It has events for the customize, open-in-browser, live
 * preview and documentation actions and for video logging. Settable values cover the application
 * name, the video URL and two link flags, and methods report progress and completion and read the
 * time left.
 */
namespace ServiceStudio.View;

public interface IInstallationViewModule
{
    IInstallationView View { get; }

    event InstallationViewCustomizeAppClickedEventHandler CustomizeAppClicked;
    event InstallationViewOpenInBrowserClickedEventHandler OpenInBrowserClicked;
    event InstallationViewLivePreviewClickedEventHandler LivePreviewClicked;
    event InstallationViewDocumentationLinkClickedEventHandler DocumentationLinkClicked;
    event InstallationViewLogVideoEventEventHandler LogVideoEvent;
    event InstallationViewLogVideoErrorEventHandler LogVideoError;

    string ApplicationName { get; set; }

    string VideoUrl { get; set; }

    bool ShowDocumentationLink { get; set; }

    bool ShowLivePreviewLink { get; set; }

    void UpdatePercentage(double value);

    void InstallationFinished();

    double GetTimeLeft();
}
