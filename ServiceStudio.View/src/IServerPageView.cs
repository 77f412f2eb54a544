/*
 * Server page view: joins its module contract with web-view, selection and drag-drop roles, and
 * creates typed inner web views.
 */
using ServiceStudio.CopyPaste;


namespace ServiceStudio.View
{
    public interface IServerPageView : IServerPageViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
        T CreateInnerView<T>() where T : IWebView;
    }
}
