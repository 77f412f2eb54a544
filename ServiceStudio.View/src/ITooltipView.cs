namespace ServiceStudio.View
{
    /// <summary>
    /// The TooltipView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ITooltipView : ITooltipViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
