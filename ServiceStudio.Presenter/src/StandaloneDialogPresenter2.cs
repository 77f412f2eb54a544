/*
 * Shows the wrapped view as a standalone window on Display and refuses modal display by throwing.
 */
using System;
using ServiceStudio.Common;
using ServiceStudio.View;

internal class StandaloneDialogPresenter2 : DialogWindowPresenter
{
    public StandaloneDialogPresenter2(IDialogWindowView dialogView, ITelemetryInteractionProvider customTelemetry = null)
        : base(dialogView, customTelemetry)
    {
    }

    public override void Display()
    {
        dialogWindowView.DisplayStandalone();
    }

    public override bool DisplayModal(bool isTrueModal = false, ExecutionBehavior behavior = null)
    {
        // Modal display is not supported here, regardless of arguments.
        throw new InvalidOperationException(StringResources.LookupString(247840));
    }
}
