namespace ServiceStudio.View
{
    /// <summary>
    /// The SelectItemView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ISelectItemView : ISelectItemViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
