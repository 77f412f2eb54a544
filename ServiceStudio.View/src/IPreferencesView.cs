namespace ServiceStudio.View
{
    /// <summary>
    /// The PreferencesView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IPreferencesView : IPreferencesViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
