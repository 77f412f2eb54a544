namespace ServiceStudio.View
{
    /// <summary>
    /// The ShortcutKeysView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IShortcutKeysView : IShortcutKeysViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
