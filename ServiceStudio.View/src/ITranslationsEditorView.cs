namespace ServiceStudio.View
{
    /// <summary>
    /// The TranslationsEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ITranslationsEditorView : ITranslationsEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
