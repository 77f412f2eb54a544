using System;

using ServiceStudio.Presenter.StylesEditor;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Defines the interface for the Style Editor Presenter
    /// </summary>
    public interface ICssEditorPresenter : IEditorPresenter, IStylesProvider
    {
        /// <summary>
        /// Raised when SelectedTabIndex changes.
        /// </summary>
        event Action SelectedTabChanged;
        event Action OpenThemeEditorClicked;
        int SelectedTabIndex { get; }
        /// <summary>
        /// Selects the tab that holds the given language input.
        /// </summary>
        void SelectTabAssociatedTo(ILanguageInputPresenter presenter);

        /// <summary>
        /// The Help Id used on the tab related to the editor
        /// </summary>
        int HelpId { get; }
    }
}
