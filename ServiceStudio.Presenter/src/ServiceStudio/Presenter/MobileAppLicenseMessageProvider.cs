/*
 * Shows a fixed-size modal dialog around an IMobileAppLicenseMessageView and reports the user's
 * choice to the callback. The static constructor sets the size, button ids and labels once, on
 * first use. Display wires three handlers. The view's acknowledgement toggles the confirm button
 * and refreshes the footer. The footer asks for its buttons on demand. A footer click closes the
 * dialog and calls the callback with true for confirm and false for cancel.
 */
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System;

namespace ServiceStudio.Presenter
{
    public static class MobileAppLicenseMessageProvider
    {
        private static readonly int _dialogWidth;
        private static readonly int _dialogHeight;
        private static readonly string _cancelId;
        private static readonly string _confirmId;
        private static readonly string _cancelLabel;
        private static readonly string _confirmLabel;
        private static readonly string _dialogTitle;

        static MobileAppLicenseMessageProvider()
        {
            _dialogWidth = 672;
            _dialogHeight = 300;
            _cancelId = "MobileAppLicenseMessageProvider_Cancel";
            _confirmId = "MobileAppLicenseMessageProvider_Confirm";
            _cancelLabel = StringResources.LookupString(53488);
            _confirmLabel = StringResources.LookupString(53476);
            _dialogTitle = StringResources.LookupString(53480);
        }

        public static void Display(ITopLevelPresenter topLevelPresenter, Action<bool> accepted)
        {
            // CreateDialog returns the dialog presenter, its frame view and the typed content view
            // as one tuple.
            var (dialogPresenter, dialogView, mobileAppLicenseMessageView) = topLevelPresenter.CreateDialog<IMobileAppLicenseMessageView>(StringResources.LookupString(53436), _dialogTitle);

            dialogView.ConfigureLayout(_dialogWidth, _dialogHeight, _dialogWidth, _dialogHeight, false);
            dialogView.Type = DialogType.Default;

            // The confirm button is created once and captured, so the handler below and
            // GetFooterActions work on the same object. It starts disabled until the content view
            // reports an acknowledgement.
            var confirmButton = new DialogFooterAction
            {
                id = _confirmId,
                isEnabled = false,
                label = _confirmLabel,
                alignment = DialogFooterActionAlignment.Right,
                actionType = DialogFooterActionType.Secondary
            };

            // Subscribed before Load, so an acknowledgement change raised while loading still
            // updates the button.
            mobileAppLicenseMessageView.AcknowledgedChanged += (bool acknowledged) =>
            {
                confirmButton.isEnabled = acknowledged;
                dialogView.RefreshFooter();
            };
            mobileAppLicenseMessageView.Load();

            // The button list is rebuilt on every request, but the confirm button is the shared
            // instance, so its isEnabled state carries over between refreshes.
            dialogView.GetFooterActions += () =>
            {
                return new[]
                {
                    confirmButton,
                    new DialogFooterAction
                    {
                        id = _cancelId,
                        isEnabled = true,
                        label = _cancelLabel,
                        alignment = DialogFooterActionAlignment.Right,
                        actionType = DialogFooterActionType.Cancel
                    }
                };
            };

            dialogView.FooterActionTriggered += (string actionId) =>
            {
                // Ids other than confirm and cancel fall through both branches, leaving the dialog
                // open and the callback uncalled.
                bool isConfirmed = actionId == _confirmId;

                if (isConfirmed)
                {
                    // The dialog is closed before the callback runs, so the callback sees it
                    // already closed.
                    dialogPresenter.Close();
                    accepted(true);
                }
                else if (actionId == _cancelId)
                {
                    dialogPresenter.Close();
                    accepted(false);
                }
            };

            // Fills the footer once before showing, with confirm disabled and cancel enabled.
            dialogView.RefreshFooter();
            dialogPresenter.DisplayModal(false, null);
        }
    }
}
