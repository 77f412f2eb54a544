namespace ServiceStudio.View
{
    /// <summary>
    /// The SelectItemDialogView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ISelectItemDialogView : ISelectItemDialogViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
