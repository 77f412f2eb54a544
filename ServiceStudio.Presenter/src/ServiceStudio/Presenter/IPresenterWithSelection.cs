/*
 * Presenter with a settable selection of command targets, plus a separate setter and event for
 * changes attributed to the user.
 */
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter
{
    public interface IPresenterWithSelection : IPresenter
    {
        event System.Action SelectionChangedByUser;

        IEnumerable<ICommandTarget> Selection { get; set; }
        void SetSelectionAsChangedByUser(IEnumerable<ICommandTarget> selection);
    }
}
