namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface for an editor that can have read only mode and represents itself in AbstractEditorWithSelectionPresenter presenter
    /// </summary>
    public interface IEditorWithSelectionPresenter : IEditorPresenter, IPresenterWithSelection,
        IPresenterWithSelectionOrdering, IPresenterWithKeyboardInteractions,
        IPresenterWithContextMenuInteraction, IPresenterWithEditorWithSelectionPresenter
    {
        /// <summary>
        /// Gets the Abstract presenter implementing presenter representations (selection for instance)
        /// </summary>
        AbstractEditorWithSelectionPresenter AsPresenter { get; }

        /// <summary>
        /// In read-only mode edits are blocked, though selection still works.
        /// </summary>
        bool ReadOnlyMode { get; set; }
    }
}
