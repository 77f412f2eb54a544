namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface for a presenter that is capable to host, and manage, a set of editors
    /// </summary>
    public interface IEditorPresenterHost : IPresenter
    {
        /// <summary>
        /// Returns if an editor can be closed
        /// </summary>
        bool CanCloseEditor(IEditorPresenter editor);

        /// <summary>
        /// Closes and editor
        /// </summary>
        /// <param name="editor"></param>
        void CloseEditor(IEditorPresenter editor);
    }
}
