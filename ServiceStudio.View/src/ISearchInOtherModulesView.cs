namespace ServiceStudio.View
{
    /// <summary>
    /// The SearchInOtherModulesView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ISearchInOtherModulesView : ISearchInOtherModulesViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
