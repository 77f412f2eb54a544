/*
 * Notifications hub callbacks for closing the hub and clearing all notifications, both without
 * arguments.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void NotificationsHubViewCloseEventHandler();

    public delegate void NotificationsHubViewClearAllEventHandler();
}
