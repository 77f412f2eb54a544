namespace ServiceStudio.View
{
    /// <summary>
    /// The LicensesView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ILicensesView : ILicensesViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
