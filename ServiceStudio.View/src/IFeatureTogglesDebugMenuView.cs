namespace ServiceStudio.View
{
    /// <summary>
    /// The FeatureTogglesDebugMenuView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IFeatureTogglesDebugMenuView : IFeatureTogglesDebugMenuViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
