/*
 * Shows a non-modal error dialog for the window that owns a top-level presenter. At most one such
 * dialog exists at a time, tracked in a static field. A new dialog closes the previous one, and
 * the field is cleared when a dialog closes. The dialog is sized by its own content and placed
 * near the bottom-right corner of the owner window, inset by DialogSpacing.
 */
using ServiceStudio.View;
using System;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;

static class DialogWindowManager {

    const int DialogSpacing = 40;
    /// <summary>
    /// Looks up the owner aggregator window once and shows the dialog for that window's selected
    /// top-level presenter. If there is no owner aggregator, nothing is shown.
    /// </summary>
    public static void ShowDialogForOwner(ITopLevelPresenter topLevelPresenter, Action moreInfoCallback = null) {
        var topMostTopLevelPresenter = topLevelPresenter;
        while (topMostTopLevelPresenter != null) {
            IAggregatorWindow aggregatorOwner = topLevelPresenter.GetOwnerAggregatorWindow();

            if (aggregatorOwner != null) {
                SetDisplayErrorDialog(aggregatorOwner.SelectedTopLevelPresenter, aggregatorOwner, moreInfoCallback);
            }

            break;
        }
    }

    static IDialogPresenter topLevelErrorDialogPresenter;

    static void SetDisplayErrorDialog(ITopLevelPresenter topLevelPresenter, IAggregatorWindow aggregatorSource, Action moreInfoCallback = null) {
        // Closes any dialog that is still open before creating the replacement.
        topLevelErrorDialogPresenter?.Close();

        var result = topLevelPresenter.CreateDialog<IDiscreetErrorView>(StringResources.LookupString(4473), StringResources.LookupString(4491));

        IDialogPresenter discreetErrorWindowPresenter = result.dialogPresenter;

        IDialogView discreetErrorWindowViewModule = result.dialogView;
        discreetErrorWindowViewModule.Type = DialogType.NonModal;

        var discreetErrorWindow = result.viewInterface;
        discreetErrorWindow.OnClose += DiscreetErrorWindow_OnClose;

        // The more-info option is offered only when a callback is given. Clicking it closes the
        // dialog and then runs the callback.
        discreetErrorWindow.HasMoreInfo = moreInfoCallback != null;
        if (discreetErrorWindow.HasMoreInfo) {
            discreetErrorWindow.OnClickedForMoreInfo += () => DiscreetErrorWindow_OnMoreInfo(moreInfoCallback);
        }
        // Takes the content's size and places the window. For example, with owner left 100, owner
        // width 1200, dialog width 400 and scale 1, left = 100 + (1200 - 400 - 40) * 1 = 860. When
        // the owner is maximized, the origin is 0. Scaling applies to the offset only, not to the
        // origin.
        discreetErrorWindow.Resize += (height, width) => {
            int discreetWindowWidth = (int)width;

            int discreetWindowHeight = (int)height;

            discreetErrorWindowPresenter.View.Width = discreetWindowWidth;
            discreetErrorWindowPresenter.View.Height = discreetWindowHeight;

            bool isMaximized = aggregatorSource.View.IsMaximized;
            double scale = aggregatorSource.View.Scaling;

            int left = isMaximized ? 0 : aggregatorSource.View.Left;
            int top = isMaximized ? 0 : aggregatorSource.View.Top;

            discreetErrorWindowPresenter.View.Left = (int)(left + ((aggregatorSource.View.Width - width - DialogSpacing) * scale));
            discreetErrorWindowPresenter.View.Top = (int)(top + ((aggregatorSource.View.Height - height - DialogSpacing) * scale));
        };

        discreetErrorWindowPresenter.Closed += () => {
            topLevelErrorDialogPresenter = null;
        };

        // The field is set before Load and Display, so a close raised during loading finds this
        // dialog.
        topLevelErrorDialogPresenter = discreetErrorWindowPresenter;

        discreetErrorWindow.Load();
        discreetErrorWindowPresenter.Display();
    }

    static void DiscreetErrorWindow_OnClose() {
        topLevelErrorDialogPresenter?.Close();
    }
    static void DiscreetErrorWindow_OnMoreInfo(Action moreInfoCallback) {
        topLevelErrorDialogPresenter?.Close();
        moreInfoCallback();
    }
}
