namespace ServiceStudio.View
{
    /// <summary>
    /// The GuidedAssistanceView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IGuidedAssistanceView : IGuidedAssistanceViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
