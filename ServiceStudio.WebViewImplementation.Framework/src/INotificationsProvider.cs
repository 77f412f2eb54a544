/*
 * RefreshNotifications is its only method; the events are answered by handlers, with
 * GetNotifications returning a ViewNotification array and dismiss and action clicks keyed by
 * string id.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface INotificationsProvider
    {
        event NotificationsProviderDismissEventHandler Dismiss;
        event NotificationsProviderActionClickedEventHandler ActionClicked;
        event NotificationsProviderGetNotificationsEventHandler GetNotifications;
        
        void RefreshNotifications();
    }
}
