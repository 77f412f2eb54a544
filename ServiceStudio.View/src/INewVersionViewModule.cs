/*
 * Provides the new version view with download, remind-later and skip-version events, an
 * initial-info event and a settable icon URL.
 */
namespace ServiceStudio.View;

public interface INewVersionViewModule
{
    INewVersionView View { get; }

    event NewVersionViewDownloadClickEventHandler DownloadClick;
    event NewVersionViewRemindMeLaterClickEventHandler RemindMeLaterClick;
    event NewVersionViewSkipThisVersionClickEventHandler SkipThisVersionClick;
    event NewVersionViewGetInitialNewVersionInfoEventHandler GetInitialNewVersionInfo;

    string IconUrl { get; set; }
}
