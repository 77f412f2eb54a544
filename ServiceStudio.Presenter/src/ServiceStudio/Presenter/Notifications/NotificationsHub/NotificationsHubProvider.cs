/*
 * Opens the notifications hub as a minimal standalone dialog placed near the top-right corner of
 * the main window. ShowNotificationsHub subscribes the dialog to the shared notifications manager
 * and routes the hub's Close and ClearAll events to the dialog and the manager. It positions the
 * dialog before displaying it. Closing the dialog disposes the subscription and marks every
 * notification as read.
 */
using System;
using ServiceStudio.View;
using ServiceStudio.View.Notifications;

namespace ServiceStudio.Presenter.Notifications.NotificationsHub
{
    public static class NotificationsHubProvider
    {
        private const string DIALOG_ID = "NotificationsHubDialogId";

        // The width of the dialog area (for expanded notifications: DependenciesStatusGroupedNotificationComponent.ets, DependenciesChangesGroupedNotificationComponent.ets or TicketCreatedGroupedNotificationComponent.ets)
        // is 441 px (with top and trailing margins of 32 and 8 px)
        private const int DIALOG_EXPANDED_AREA_WIDTH = 441;
        private const int DIALOG_TOP_MARGIN = 32;
        private const int DIALOG_TRAILING_MARGIN = 8;

        public static void ShowNotificationsHub(IAggregatorWindowView windowView)
        {
            var (dialogPresenter, dialogView, notificationsHubView) = StandaloneDialogProvider.CreateDialog<INotificationsHubView>(DIALOG_ID, string.Empty);
            dialogView.Type = DialogType.Minimal;

            // The returned subscription is kept so that the Closed handler below can dispose it.
            var notificationsReadObserver = dialogView.SubscribeNotifications(null, NotificationsManager.Instance);

            dialogView.RefreshNotifications();

            dialogPresenter.Closed += () =>
            {
                notificationsReadObserver.Dispose();
                NotificationsManager.Instance.MarkAllAsRead();
            };

            notificationsHubView.Load();

            notificationsHubView.Close += dialogPresenter.Close;

            notificationsHubView.ClearAll += () =>
            {
                NotificationsManager.Instance.Clear();
            };

            NotificationsHubProvider.ConfigureHubPosition(windowView, dialogView);

            dialogPresenter.Display();
        }

        internal static void ConfigureHubPosition(IAggregatorWindowView windowView, IDialogView dialogView)
        {
            // Define proper coordinate placement based on main window's proportions
            double scaling = windowView.Scaling > 0 ? windowView.Scaling : 1d;
            // Widths and margins are multiplied by the window scaling, and zero or negative
            // scaling is treated as 1. Left and Top are used as given. For example, with scaling
            // 1.5 and Width 1200, windowWidth is 1800 and dialogWidth is 662 (661.5 rounded to
            // even). The trailing margin is 12 and the top margin is 48, so x is Left + 1126 and y
            // is Top + 48.
            int windowWidth = Convert.ToInt32(windowView.Width * scaling);
            int dialogWidth = Convert.ToInt32(DIALOG_EXPANDED_AREA_WIDTH * scaling);
            int trailingMargin = Convert.ToInt32(DIALOG_TRAILING_MARGIN * scaling);
            int topMargin = Convert.ToInt32(DIALOG_TOP_MARGIN * scaling);

            int xCoordinate = windowView.Left + windowWidth - dialogWidth - trailingMargin;
            int yCoordinate = windowView.Top + topMargin;

            // Set coordinates
            dialogView.ConfigurePosition(xCoordinate, yCoordinate);
        }
    }
}
