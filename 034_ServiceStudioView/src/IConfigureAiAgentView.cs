namespace ServiceStudio.View
{
    /// <summary>
    /// The ConfigureAiAgentView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IConfigureAiAgentView : IConfigureAiAgentViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
