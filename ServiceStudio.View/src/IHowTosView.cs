namespace ServiceStudio.View
{
    /// <summary>
    /// The HowTosView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IHowTosView : IHowTosViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
