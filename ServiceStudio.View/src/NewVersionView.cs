/*
 * New version prompt callbacks: the view pulls the version info and reports one of three choices,
 * download, skip this version or remind later.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate NewVersionInfo NewVersionViewGetInitialNewVersionInfoEventHandler();

    public delegate void NewVersionViewDownloadClickEventHandler();

    public delegate void NewVersionViewSkipThisVersionClickEventHandler();

    public delegate void NewVersionViewRemindMeLaterClickEventHandler();
}
