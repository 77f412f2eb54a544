namespace ServiceStudio.View
{
    /// <summary>
    /// The SelectOptionView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ISelectOptionView : ISelectOptionViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
