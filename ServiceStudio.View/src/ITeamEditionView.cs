namespace ServiceStudio.View
{
    /// <summary>
    /// The TeamEditionView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ITeamEditionView : ITeamEditionViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
