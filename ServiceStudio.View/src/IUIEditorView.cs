/*
 * UI editor view: joins its module contract with web-view, selection and drag-drop roles, and
 * raises an image stream request event.
 */
using ServiceStudio.CopyPaste;

namespace ServiceStudio.View
{
    public interface IUIEditorView : IUIEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
        event ImageStreamRequestedHandler ImageStreamRequested;
    }
}
