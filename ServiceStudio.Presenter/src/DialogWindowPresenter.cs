/*
 * Wraps an IDialogWindowView and forwards activation, closing, display and the Closed/Closing
 * subscriptions to it. When a telemetry provider is supplied, its handlers are attached to the
 * view and detached when the window closes. Footer actions come from an IDialogActionsProvider.
 * They are read once at registration and again on each ActionsUpdated. They are then pushed
 * through a single, lazily created DialogFooterController, but only when the inner view is an
 * IDialogView.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Common;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

internal class DialogWindowPresenter : IDialogPresenter
{
    private DialogFooterController dialogLogic;
    protected readonly IDialogWindowView dialogWindowView;

    public DialogWindowPresenter(IDialogWindowView dialogView, ITelemetryInteractionProvider customTelemetry = null)
    {
        this.dialogWindowView = dialogView;

        if (customTelemetry != null)
        {
            var customTelemetryDisposable = ViewExtensions2.SubscribeTelemetry(
                dialogView.InnerView,
                customTelemetry.GetCustomTelemetry);

            View.TopMenusRequested += customTelemetry.GetTopMenus;
            View.MenuItemsRequested += customTelemetry.GetInteractionItems;

            // Cleanup runs from the view's own Closed event, so the menu handlers are removed and
            // the telemetry subscription is disposed only once the window has closed.
            View.Closed += () =>
            {
                View.TopMenusRequested -= customTelemetry.GetTopMenus;
                View.MenuItemsRequested -= customTelemetry.GetInteractionItems;

                customTelemetryDisposable.Dispose();
            };
        }
    }

    public IDialogWindowView View => dialogWindowView;

    /// <summary>
    /// Add and remove go straight to the view's event, so subscribers are held by the view, not by
    /// this presenter.
    /// </summary>
    public event Action Closed
    {
        add => dialogWindowView.Closed += value;
        remove => dialogWindowView.Closed -= value;
    }

    public event Action<ClosingEventArgs> Closing
    {
        add => dialogWindowView.Closing += value;
        remove => dialogWindowView.Closing -= value;
    }

    public void Activate()
    {
        dialogWindowView.Activate();
    }

    public void Close()
    {
        dialogWindowView.Close();
    }

    public void Close(bool dialogResult)
    {
        dialogWindowView.Close(dialogResult);
    }

    public void DisableClose()
    {
        dialogWindowView.DisableClose();
    }

    public void EnableClose()
    {
        dialogWindowView.EnableClose();
    }

    public virtual void Display()
    {
        dialogWindowView.Display();
    }

    public virtual bool DisplayModal(bool isTrueModal = false, ExecutionBehavior behavior = null)
    {
        return dialogWindowView.DisplayModal(isTrueModal, behavior);
    }

    public void RegisterDialogActionsProvider(IDialogActionsProvider provider)
    {
        // The update handler is attached before the first read, so an update raised right after
        // registration is still handled.
        provider.ActionsUpdated += () =>
        {
            UpdateActions(provider.GetDialogActions());
        };

        UpdateActions(provider.GetDialogActions());
    }

    private void UpdateActions(IEnumerable<DialogAction> dialogActions)
    {
        if (dialogWindowView.InnerView is IDialogView dialogViewModule)
        {
            // Created on first use and reused, so the view's footer events are subscribed only
            // once. When the inner view is not an IDialogView, the actions are dropped.
            this.dialogLogic ??= new DialogFooterController(dialogViewModule);
            this.dialogLogic.SetActions(dialogActions);
        }
    }
}
