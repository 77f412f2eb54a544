/*
 * Describes one labelled notification action; after ReleaseCallback, Action returns null, so check
 * it before invoking.
 */
using System;
using System.Runtime.CompilerServices;

namespace ServiceStudio.View.Notifications;

public class NotificationAction
{
    private Action action;

    public string Label { get; init; }

    public Action Action
    {
        get => action;
        init => action = value;
    }

    public Guid Id { get; } = Guid.NewGuid();

    public bool IsVisible { get; init; } = true;

    internal void ReleaseCallback() => action = null;
}
