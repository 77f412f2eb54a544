namespace ServiceStudio.View
{
    /// <summary>
    /// The PromptInputView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IPromptInputView : IPromptInputViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
