/*
 * Declares a picker editor with selection whose checked elements can be read or replaced, with
 * events for changes and confirmation.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    public interface IElementPickerPresenter : IEditorPresenter, IPresenterWithSelection
    {
        event Action SelectionConfirmed;
        event Action CheckedElementsChanged;
        IEnumerable<IPickerElement> CheckedElements { get; set; }
    }
}
