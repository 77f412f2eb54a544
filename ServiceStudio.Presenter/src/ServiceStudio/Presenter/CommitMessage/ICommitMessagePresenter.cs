using System;
using ServiceStudio.Presenter.DialogWindows;

namespace ServiceStudio.Presenter.CommitMessage
{
    /// <summary>
    /// Presenter providing actions for confirming or cancelling GIT commit
    /// </summary>
    public interface ICommitMessagePresenter : IDialogActionsProvider
    {
        /// <summary>
        /// The first argument is false when the dialog closed without committing; the second is the
        /// commit label.
        /// </summary>
        event Action<bool /*didCommit*/, string /*Commit label*/> Confirmed;
    }
}
