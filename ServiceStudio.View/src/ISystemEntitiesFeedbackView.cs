namespace ServiceStudio.View
{
    /// <summary>
    /// The SystemEntitiesFeedbackView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ISystemEntitiesFeedbackView : ISystemEntitiesFeedbackViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
