using System;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public delegate void NotificationsProviderDismissEventHandler(string id);
    /// <summary>
    /// The host supplies the full current list each time; returning an empty array shows no
    /// notifications.
    /// </summary>
    public delegate ViewNotification[] NotificationsProviderGetNotificationsEventHandler();
    
    /// <summary>
    /// Pairs with Notification's Action.Id property.
    /// </summary>
    /// <param name="actionId">Action.Id</param>
    public delegate void NotificationsProviderActionClickedEventHandler(string actionId);
}
