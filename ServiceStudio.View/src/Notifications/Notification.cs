/*
 * Holds one notification's content, which is set only at creation. Each instance gets a fresh Id
 * and its local creation time. TryDisable disables it once and drops its action callbacks.
 */
using System;
using System.Runtime.CompilerServices;

namespace ServiceStudio.View.Notifications;

public class Notification
{
    public string Title { get; init; }
    public string Message { get; init; }
    public string Icon { get; init; }
    public NotificationAction[] Actions { get; init; }
    public NotificationDuration Duration { get; init; }
    public string OwnerId { get; init; }
    public string DisplayInOwnerId { get; init; }

    public Guid Id { get; } = Guid.NewGuid();

    public DateTime DateTime { get; } = DateTime.Now;

    public bool IsDisabled { get; private set; }

    public bool TryDisable()
    {
        // Repeat calls return false, so only the first call releases callbacks.
        if (IsDisabled) return false;

        IsDisabled = true;
        foreach (NotificationAction notificationAction in this.Actions ?? Array.Empty<NotificationAction>()) notificationAction.ReleaseCallback();

        return true;
    }

    public bool IsNew { get; set; } = true;
    public bool IsToastEligible { get; set; } = true;
}
