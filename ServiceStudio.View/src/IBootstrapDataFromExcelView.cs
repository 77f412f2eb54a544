namespace ServiceStudio.View
{
    /// <summary>
    /// The BootstrapDataFromExcelView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IBootstrapDataFromExcelView : IBootstrapDataFromExcelViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
