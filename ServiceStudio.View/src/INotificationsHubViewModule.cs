/*
 * Exposes the notifications hub view with close and clear-all events.
 */
namespace ServiceStudio.View;

public interface INotificationsHubViewModule
{
    INotificationsHubView View { get; }

    event NotificationsHubViewCloseEventHandler Close;
    event NotificationsHubViewClearAllEventHandler ClearAll;
}
