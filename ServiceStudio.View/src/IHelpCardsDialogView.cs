namespace ServiceStudio.View
{
    /// <summary>
    /// The HelpCardsDialogView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IHelpCardsDialogView : IHelpCardsDialogViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
