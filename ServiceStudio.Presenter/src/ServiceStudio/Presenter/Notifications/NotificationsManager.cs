using ServiceStudio.Presenter.NotificationsService.Sound;
using ServiceStudio.UserSettings;
using ServiceStudio.View.Notifications;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Presenter.Notifications
{
    public class NotificationsManager : INotificationsManager
    {
        /// <summary>
        /// The queue holds at most 30; the oldest are dropped first, so a new notification is
        /// always kept.
        /// </summary>
        private const int MAX_NOTIFICATIONS_COUNT = 30; // When adding a new notification, we need to ensure it is included since it can be important.
        /// <summary>
        /// Settable so another manager can replace the shared instance.
        /// </summary>
        private static INotificationsManager _instance = new NotificationsManager();
        private readonly ConcurrentQueue<Notification> _queue = new();
        private event Action? _notificationsChangedHandler;

        public static INotificationsManager Instance
        {
            get => _instance;
            set => _instance = value;
        }

        public event Action NotificationsChanged
        {
            add
            {
                _notificationsChangedHandler += value;
            }
            remove
            {
                _notificationsChangedHandler -= value;
            }
        }

        /// <summary>
        /// Returns a snapshot, so callers can enumerate while notifications are added or removed.
        /// </summary>
        public IEnumerable<Notification> Notifications => _queue.ToArray();

        public bool HasNewNotifications => _queue.Any(notification => notification.IsNew);

        public void Notify(Notification notification, NotificationSound? sound)
        {
            ArgumentNullException.ThrowIfNull(notification, nameof(notification));

            // If feature isn't enabled, don't show any notification to the user
            if (!FeaturesProvider.Values.IdeNotifications)
            {
                return;
            }

            //CARE: Assuming when a notification is added its always possible to show it as a notification
            notification.IsToastEligible = Settings.Instance.IsToastNotificationEnabled;

            //CARE: Added before evaluating the settings, since we still need to store the notifications in the list.
            _queue.Enqueue(notification); //CARE: Assuming a notification is always possible to be shown as a toaster
            while (_queue.Count > MAX_NOTIFICATIONS_COUNT && _queue.TryDequeue(out _));
            // Listeners are told about every stored notification, even when no sound is played.
            _notificationsChangedHandler?.Invoke();

            // The sound is played only when both the toast and the sound setting are on.
            if (sound == null) return;

            // CARE: Sound already has the value of Settings.Instance.IsToastNotificationEnabled
            if (Settings.Instance.IsToastNotificationEnabled &&
                Settings.Instance.IsNotificationSoundEnabled)
                SoundNotificationService.Instance.Play(sound.Value);
        }

        public void MarkAsRead(Guid id)
        {
            // Searches a snapshot; an id that is unknown or already dropped does nothing.
            var notification = Notifications.FirstOrDefault(item => item.Id == id);
            if (notification is null || !notification.IsNew)
            {
                return;
            }

            notification.IsNew = false;
            _notificationsChangedHandler?.Invoke();
        }

        public void MarkAllAsRead()
        {
            // The change event fires once for the whole batch, and not at all if nothing was new.
            var newNotifications = Notifications.Where(item => item.IsNew).ToArray();
            if (newNotifications.Length == 0)
            {
                return;
            }

            foreach (Notification item in newNotifications)
            {
                item.IsNew = false;
            }
            _notificationsChangedHandler?.Invoke();
        }

        public void Clear()
        {
            _queue.Clear();
            _notificationsChangedHandler?.Invoke();
        }

        public void MarkOwnerClosed(string ownerId)
        {
            if (ownerId.IsNullOrEmpty())
            {
                return;
            }

            bool hasAnyStateChanged = false;
            foreach (Notification item in _queue)
            {
                // The event fires only if at least one matching notification was actually
                // disabled.
                if (item.OwnerId == ownerId && item.TryDisable())
                {
                    hasAnyStateChanged = true;
                }
            }

            if (hasAnyStateChanged)
            {
                _notificationsChangedHandler?.Invoke();
            }
        }
    }
}
