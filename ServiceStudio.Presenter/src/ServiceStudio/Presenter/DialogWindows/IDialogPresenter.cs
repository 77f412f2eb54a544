using System;
using ServiceStudio.Common;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.DialogWindows
{
    /// <summary>
    /// Presenter for a dialog window that shows modally or non-modally and takes its footer actions
    /// from registered providers.
    /// </summary>
    public interface IDialogPresenter
    {
        event Action Closed;
        event Action<ServiceStudio.View.ClosingEventArgs> Closing;

        IDialogWindowView View { get; }

        void Activate();
        /// <summary>
        /// The return value reports the dialog result. isTrueModal and behavior are optional.
        /// </summary>
        bool DisplayModal(bool isTrueModal = false, ExecutionBehavior? behavior = null);
        void Display();
        void Close();
        /// <summary>
        /// Closes the dialog and sets the given result.
        /// </summary>
        void Close(bool dialogResult);
        /// <summary>
        /// Pair with EnableClose to block closing during a step and then allow it again.
        /// </summary>
        void DisableClose();
        void EnableClose();

        /// <summary>
        /// Register an object that can provide actions to be used by this dialog
        /// </summary>
        void RegisterDialogActionsProvider(IDialogActionsProvider provider);
    }
}
