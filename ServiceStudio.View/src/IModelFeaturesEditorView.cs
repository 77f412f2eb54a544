namespace ServiceStudio.View
{
    /// <summary>
    /// The ModelFeaturesEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IModelFeaturesEditorView : IModelFeaturesEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
