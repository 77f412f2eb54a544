namespace ServiceStudio.View
{
    /// <summary>
    /// The AboutCrossPlatformView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IAboutCrossPlatformView : IAboutCrossPlatformViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
