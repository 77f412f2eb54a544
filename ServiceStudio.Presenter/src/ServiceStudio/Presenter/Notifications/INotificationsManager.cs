using ServiceStudio.Presenter.NotificationsService.Sound;
using ServiceStudio.View.Notifications;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter.Notifications
{
    /// <summary>
    /// The notifications manager provides a way to handle notifications.
    /// The notification manager is a singleton, but Presenters can request for test Presenters.
    /// 
    /// The reason that single instance is a singleton and not a service is the fact we want to be able to inject
    /// notifications in the Presenter constructor.  
    /// </summary>
    public interface INotificationsManager
    {
        /// <summary>
        /// Raised when the notification list or its read state changes.
        /// </summary>
        event Action NotificationsChanged;

        IEnumerable<Notification> Notifications { get; }

        bool HasNewNotifications { get; }

        /// <summary>
        /// sound is optional; with null, the call passes no sound.
        /// </summary>
        void Notify(Notification notification, NotificationSound? sound = null);
        void MarkAsRead(Guid id);
        void MarkAllAsRead();
        void Clear();
        /// <summary>
        /// Marks the notifications of the given owner id as belonging to a closed owner.
        /// </summary>
        void MarkOwnerClosed(string ownerId);
    }
}
