namespace ServiceStudio.View
{
    /// <summary>
    /// The LanguageInputView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ILanguageInputView : ILanguageInputViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
