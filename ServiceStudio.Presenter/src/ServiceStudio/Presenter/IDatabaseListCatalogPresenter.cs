/*
 * Exposes the selected database list entry and an event for when that selection changes.
 */
using System;

using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IDatabaseListCatalogPresenter : IBasePresenter
    {
        event Action SelectionChanged;
        DatabaseListEntry SelectedEntry { get; }
    }
}
