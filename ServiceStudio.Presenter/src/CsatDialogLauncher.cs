/*
 * Keeps at most one thank-you popup open: a repeat call brings the open popup to the front instead
 * of creating another.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System;

internal static class CsatDialogLauncher
{
    private static IDialogPresenter thankYouPopup;

    public static void ShowThankYouDialog(ITopLevelPresenter topLevelPresenter, string baseUrl)
    {
        if (thankYouPopup != null)
        {
            thankYouPopup.Activate();
            return;
        }

        var (presenter, dialogView, thankYouView) = topLevelPresenter.CreateDialog<ICSATThankYouView>(StringResources.LookupString(18137), baseUrl);
        dialogView.Type = DialogType.Popup;
        thankYouView.Close += presenter.Close;

        // Clearing the cached presenter on close lets the next call build a new popup, not
        // reactivate a closed one.
        presenter.Closed += () => thankYouPopup = null;
        thankYouPopup = presenter;

        thankYouView.Load();
        presenter.Display();
    }
}
