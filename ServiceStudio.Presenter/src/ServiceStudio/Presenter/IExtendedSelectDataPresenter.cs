namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Editor of the extended select-data dialog.
    /// </summary>
    public interface IExtendedSelectDataPresenter : IEditorWithSelectionPresenter
    {
    }
}
