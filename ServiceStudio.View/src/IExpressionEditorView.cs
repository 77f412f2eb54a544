namespace ServiceStudio.View
{
    /// <summary>
    /// The ExpressionEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IExpressionEditorView : IExpressionEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
