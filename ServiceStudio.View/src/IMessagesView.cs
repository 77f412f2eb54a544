/*
 * A view implementing its own module interface that creates inner views of an IWebView type for a
 * placeholder.
 */
using System;

namespace ServiceStudio.View;

public interface IMessagesView : IMessagesViewModule, IWebView, IEditorWithSelectionView, IEditorView, IView, IDisposable, IDragSourceSubject, IDropTargetSubject
{
    ViewInterfaceType CreateInnerView<ViewInterfaceType>(string placeholder) where ViewInterfaceType : IWebView;
}
