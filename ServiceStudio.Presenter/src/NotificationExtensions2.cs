/*
 * Connects web views and aggregator windows to the notification system. SubscribeNotifications
 * attaches a view's request, dismiss and action events to a notifications manager and returns a
 * disposable that detaches them again. Each request or action click filters the manager's
 * notifications by feature flag, owner id and toast settings at that moment. The aggregator
 * helpers find or activate the window that hosts an aggregator presenter through the runtime
 * instance.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Notifications;
using ServiceStudio.View;
using ServiceStudio.View.Notifications;
using System;
using System.Linq;
using System.Reactive.Disposables;

internal static class NotificationExtensions2
{
    public static IDisposable SubscribeNotifications(this IWebView view, string ownerId, INotificationsManager notificationsManager)
    {
        // Both lambdas are kept in locals so the disposal below can remove the same delegate
        // instances; the method-group handlers can be removed because delegate equality compares
        // target and method.
        Func<ServiceStudio.View.Notifications.Notification[]> notificationsRequested = () => GetMatchingNotifications(notificationsManager, ownerId);
        Action<Guid> notificationActionClicked = notificationId => ExecuteNotificationAction(notificationsManager, ownerId, notificationId);
        view.NotificationsRequested += notificationsRequested;
        view.NotificationDismissRequested += notificationsManager.MarkAsRead;
        view.NotificationActionClicked += notificationActionClicked;
        notificationsManager.NotificationsChanged += view.RefreshNotifications;
        return Disposable.Create(() =>
        {
            view.NotificationsRequested -= notificationsRequested;
            view.NotificationDismissRequested -= notificationsManager.MarkAsRead;
            view.NotificationActionClicked -= notificationActionClicked;
            notificationsManager.NotificationsChanged -= view.RefreshNotifications;
        });
    }

    /// <summary>
    /// Any active aggregator window wins, even one that does not host this presenter; only when
    /// none is active does it fall back to this presenter's own window, returning null if that is
    /// missing too.
    /// </summary>
    public static ITopLevelPresenter? GetActiveTopLevelPresenter(this IAggregatorPresenter aggregatorPresenter)
    {
        IAggregatorWindow? aggregatorWindow = RuntimeImplementation.Instance.AggregatorWindows.FirstOrDefault(aggregatorWindow => aggregatorWindow.IsActive) ?? RuntimeImplementation.Instance.GetAggregatorWindow(aggregatorPresenter);
        if (aggregatorWindow is null)
        {
            return null;
        }
        return aggregatorWindow.SelectedTopLevelPresenter;
    }

    /// <summary>
    /// Returns false when the presenter is not registered with the runtime or has no window;
    /// otherwise selects it and activates the window only if it is not already active.
    /// </summary>
    public static bool ActivateAggregator(this IAggregatorPresenter aggregatorPresenter)
    {
        if (!RuntimeImplementation.Instance.Aggregators.Contains(aggregatorPresenter))
        {
            return false;
        }

        var aggregatorWindow = RuntimeImplementation.Instance.GetAggregatorWindow(aggregatorPresenter);
        if (aggregatorWindow == null)
        {
            return false;
        }

        aggregatorWindow.SelectedTopLevelPresenter = aggregatorPresenter;
        if (!aggregatorWindow.IsActive)
        {
            aggregatorWindow.Activate();
        }
        return true;
    }

    private static ServiceStudio.View.Notifications.Notification[] GetMatchingNotifications(INotificationsManager notificationsManager, string ownerId)
    {
        // The feature flag is checked first, so with it off even the empty-owner case yields an
        // empty array.
        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.IdeNotifications)
        {
            return [];
        }
        // A null or empty owner id returns every notification, ignoring the toast setting and the
        // new and eligible filters.
        if (ownerId.IsNullOrEmpty())
        {
            return notificationsManager.Notifications.ToArray();
        }
        if (!ServiceStudio.UserSettings.Settings.Instance.IsToastNotificationEnabled)
        {
            return [];
        }
        // DisplayInOwnerId overrides OwnerId when set: a notification with DisplayInOwnerId null
        // and OwnerId "A" matches owner "A", but one with DisplayInOwnerId "B" does not.
        return (from notification in notificationsManager.Notifications
                where (notification.DisplayInOwnerId ?? notification.OwnerId) == ownerId && notification.IsNew && notification.IsToastEligible
                select notification).ToArray();
    }

    /// <summary>
    /// The list is rebuilt at click time with the same filters, so only notifications currently
    /// visible to this owner can have their actions run.
    /// </summary>
    private static void ExecuteNotificationAction(INotificationsManager notificationsManager, string ownerId, Guid actionId)
    {
        var matchingNotifications = GetMatchingNotifications(notificationsManager, ownerId);
        foreach (var notification in matchingNotifications)
        {
            if (notification.Actions.IsNullOrEmpty())
            {
                continue;
            }

            var notificationActionTarget = notification.Actions.FirstOrDefault(actionTarget => actionTarget.Id == actionId);
            if (notificationActionTarget is null)
            {
                continue;
            }

            // A matching notification is marked read before the disabled check, so clicking an
            // action on a disabled notification still clears its new state.
            if (notification.IsNew)
            {
                notificationsManager.MarkAsRead(notification.Id);
            }

            // A disabled match ends the whole search without invoking anything, even if later
            // notifications hold an action with the same id.
            if (notification.IsDisabled)
            {
                return;
            }

            notificationActionTarget.Action?.Invoke();
        }
    }
}
