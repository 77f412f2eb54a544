namespace ServiceStudio.View
{
    /// <summary>
    /// The DataSetSmartAssistantView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IDataSetSmartAssistantView : IDataSetSmartAssistantViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
