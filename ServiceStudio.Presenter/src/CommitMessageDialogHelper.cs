/*
 * Opens a modal dialog that asks for a commit message on behalf of an aggregator presenter. It
 * creates the dialog with an id made from the presenter's id plus a suffix, builds a
 * commit-message presenter for its view, and lets the caller configure that presenter. It then
 * places the dialog over the owner window, makes the presenter supply the footer actions, and
 * shows the dialog modally. Whenever the presenter raises Confirmed, with either true or false, a
 * local handler unsubscribes itself and closes the dialog.
 */
using System;
using Avalonia.Controls;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.CommitMessage;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

internal static class CommitMessageDialogHelper
{
    internal static void ShowCommitMessageDialog(IAggregatorPresenter iApresenter, Action<ICommitMessagePresenter> configurePresenter)
    {
        const string COMMIT_MESSAGE_POSTFIX = "-commit-message";

        // For an aggregator id of "abc", the dialog id becomes "abc-commit-message".
        string dialogId = iApresenter.Id + COMMIT_MESSAGE_POSTFIX;
        
        var (presenter, dialogView, commitMessageView) = iApresenter.CreateDialog<ICommitMessageView>(dialogId, StringResources.LookupString(240347));
        var commitMessagePresenter = PresenterFactory.Current.CreateCommitMessagePresenter(commitMessageView);

        // This is subscribed before the caller's callback runs, so on Confirmed the dialog closes
        // before any handler the caller adds. Those handlers still run, because unsubscribing
        // during an invocation does not change that invocation's delegate list.
        commitMessagePresenter.Confirmed += HandleConfirmation;
        configurePresenter?.Invoke(commitMessagePresenter);
        
        ConfigureDialogPosition(iApresenter, dialogView);

        // This is registered before DisplayModal so the footer buttons come from the
        // commit-message presenter.
        presenter.RegisterDialogActionsProvider(commitMessagePresenter);
        presenter.DisplayModal(false, null);
        return;

        // Local helper to handle dialog confirmation and clean up event subscription
        void HandleConfirmation(bool confirmed, string message)
        {
            commitMessagePresenter.Confirmed -= HandleConfirmation;
            presenter.Close();
        }
    }

    private const int SAVE_CHANGES_DIALOG_WIDTH = 584;
    private const int SAVE_CHANGES_DIALOG_HEIGHT = 150;

    /// <summary>
    /// Centres the dialog horizontally over the owner window and puts it a fixed, scaled distance
    /// below the window's top. If the owner view, the last activated window, the screens or a
    /// screen is missing, it returns early and the dialog keeps its default position.
    /// </summary>
    private static void ConfigureDialogPosition(IAggregatorPresenter aggregatorPresenter, IDialogView dialogView)
    {
        IAggregatorWindow parentAggregatorWindow = aggregatorPresenter.GetOwnerAggregatorWindow();
        
        IAggregatorWindowView aggregatorWindowView = parentAggregatorWindow?.View;
        
        var lastActivatedWindow = ViewImplementationProvider.Instance.LastActivatedWindow as Window;
        var screens = ViewImplementationProvider.Instance.GetScreens();

        if (aggregatorWindowView == null || lastActivatedWindow == null || screens == null)
        {
            return;
        }

        var screen = screens.ScreenFromWindow(lastActivatedWindow) ?? screens.Primary;
        if (screen == null)
        {
            return;
        }

        // A scaling of zero or less is treated as 1.0.
        double scaling = screen.Scaling > 0 ? screen.Scaling : 1.0;

        int windowWidth = Convert.ToInt32(aggregatorWindowView.Width * scaling);
        int saveChangesDialogWidth = Convert.ToInt32(SAVE_CHANGES_DIALOG_WIDTH * scaling);
        
        // Example: scaling 1.5 and a window width of 1000 give a window width of 1500 and a dialog
        // width of 876, so X = Left + 312. Integer division drops any half pixel.
        int dialogX = aggregatorWindowView.Left + (windowWidth - saveChangesDialogWidth) / 2;
        // The height constant serves as the vertical offset, so at scaling 1.5 Y = Top + 225.
        int dialogY = aggregatorWindowView.Top + Convert.ToInt32(SAVE_CHANGES_DIALOG_HEIGHT * scaling);

        dialogView.ConfigurePosition(dialogX, dialogY);
    }
}
