/*
 * Styles editor view: joins its module contract with web-view, selection and drag-drop roles, can
 * reload, and tracks an owner id with a change event.
 */
using ServiceStudio.CopyPaste;
using System;

namespace ServiceStudio.View
{
    public interface IStylesEditorView : IStylesEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
        void ReloadView();

        event OwnerChangedEventHandler OwnerChanged;
        Guid OwnerUniqueId { set; get; }
    }
}
