using System.Collections.Generic;

using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Presenters that keep track of the order in which items were selected.
    /// </summary>
    public interface IPresenterWithSelectionOrdering
    {
        /// <summary>
        /// Gets the selected items in the order they have been selected in the UI
        /// </summary>
        IEnumerable<object> SelectedItems { get; }
        /// <summary>
        /// Returns the repository that goes with the given presenter.
        /// </summary>
        object GetRepository(IPresenter presenter);
    }
}
