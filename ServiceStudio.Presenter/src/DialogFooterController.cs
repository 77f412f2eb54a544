/*
 * Connects a set of DialogAction objects to an IDialogView footer. The constructor subscribes to
 * the view's events. SetActions stores a snapshot of the actions and asks the view to refresh, and
 * the view then pulls the mapped footer entries through GetFooterActions. When a footer button
 * fires, its string id is matched back to an action's Guid and that action's delegate runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

/// <summary>
/// Manages the footer actions of IDialogView.
/// </summary>
internal class DialogFooterController
{
    private readonly IDialogView dialogView;

    private IEnumerable<DialogAction> dialogActions = Array.Empty<DialogAction>();

    public DialogFooterController(IDialogView dialogView)
    {
        this.dialogView = dialogView;

        dialogView.GetFooterActions += HandleGetFooterActions;
        dialogView.FooterActionTriggered += this.HandleFooterActionTriggered;
    }

    public void SetActions(IEnumerable<DialogAction> dialogActions)
    {
        // ToArray snapshots the sequence, so later changes to the caller's collection do not reach
        // the footer; null becomes an empty list.
        this.dialogActions = dialogActions?.ToArray() ?? Array.Empty<DialogAction>();

        dialogView.RefreshFooter();
    }

    #region Handle Events

    private void HandleFooterActionTriggered(string actionId)
    {
        // An id that matches no action, or an action whose delegate is null, does nothing.
        this.dialogActions.FirstOrDefault(a => a.Id.ToString() == actionId)?.Action?.Invoke();
    }

    private DialogFooterAction[] HandleGetFooterActions()
    {
        return this.dialogActions.Select(MapViewFooterAction).ToArray();
    }

    private DialogFooterAction MapViewFooterAction(DialogAction dialogAction)
    {
        // The id is the Guid's default string form, the same form the trigger handler compares
        // against.
        return new DialogFooterAction
        {
            id = dialogAction.Id.ToString(),
            alignment = dialogAction.Alignment,
            label = dialogAction.Label,
            tooltip = dialogAction.Tooltip,
            isEnabled = dialogAction.IsEnabled,
            actionType = dialogAction.ActionType,
            telemetryData = dialogAction.TelemetryData
        };
    }

    #endregion Handle Events
}
