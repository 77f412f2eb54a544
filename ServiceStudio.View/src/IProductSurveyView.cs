namespace ServiceStudio.View
{
    /// <summary>
    /// The ProductSurveyView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IProductSurveyView : IProductSurveyViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
