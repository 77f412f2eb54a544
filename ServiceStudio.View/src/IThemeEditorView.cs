namespace ServiceStudio.View
{
    /// <summary>
    /// The ThemeEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IThemeEditorView : IThemeEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
