/*
 * Refresh modes; Silent is first, so it is the default value 0.
 */
namespace ServiceStudio.Presenter
{
    public enum RefreshMode
    {
        Silent,
        Force,
        ForceSilent,
        ForceSilentOffline,
        Cancelled
    }
}
