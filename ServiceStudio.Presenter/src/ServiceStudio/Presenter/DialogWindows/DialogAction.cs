using System;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.DialogWindows;

/// <summary>
/// An action to display in Dialog footer.
///
/// Nre providers can add to dialogs the actions that they want.
/// Note that it is their responsibility coordinate this with the DialogThread.
/// If opened as modeless, multiple instances can show the same buttons.
/// </summary>
public class DialogAction
{
    /// <summary>
    /// A new Guid per instance; the footer maps it to a string id and matches triggered actions
    /// back by that string, so two instances never share an id.
    /// </summary>
    public Guid Id { get; } = Guid.NewGuid();

    /// <summary>
    /// Being required, every initializer must set this, so the default true is never what ends up
    /// stored.
    /// </summary>
    public required bool IsEnabled { get; init; } = true;

    public required DialogFooterActionAlignment Alignment { get; init; } = DialogFooterActionAlignment.Right;

    public required string Label { get; init; }

    public required string Tooltip { get; init; }

    public required Action Action { get; init; }

    public required DialogFooterActionType ActionType { get; init; }

    public required DialogViewTelemetry TelemetryData { get; init; }
}
