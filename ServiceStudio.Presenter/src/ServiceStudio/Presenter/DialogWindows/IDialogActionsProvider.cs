using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter.DialogWindows
{
    /// <summary>
    /// Represents any class that can provide actions to execute for a dialog. 
    /// The objects that implement this interface can be assigned to a dialog
    /// in order to be able do determine which actions are visible in its 
    /// footer
    ///
    /// The expected behavior is for this interface to work along with a DialogPresenter.
    /// Other dialogs that need any specific behavior on actions must extend from dialogs that already support it.
    /// </summary>
    public interface IDialogActionsProvider
    {
        /// <summary>
        /// Signals that the actions of the source object were updated an the destination dialog may need to update its
        /// actions after receiving this event
        /// </summary>
        event Action ActionsUpdated;

        /// <summary>
        /// The dialog calls this again after ActionsUpdated to rebuild the actions in its footer.
        /// </summary>
        IEnumerable<DialogAction> GetDialogActions();
    }
}
