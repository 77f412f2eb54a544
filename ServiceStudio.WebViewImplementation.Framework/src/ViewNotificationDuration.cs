/*
 * Display durations for notifications; Short is zero and the default.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum ViewNotificationDuration
    {
        Short,
        Long,
        Persistent
    }
}
