namespace ServiceStudio.View
{
    /// <summary>
    /// The SnakeGameView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ISnakeGameView : ISnakeGameViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
