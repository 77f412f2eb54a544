/*
 * A view implementing its own module interface that creates inner views of any IWebView type by
 * name.
 */
using System;

namespace ServiceStudio.View;

public interface IMergeEditorView : IMergeEditorViewModule, IWebView, IEditorWithSelectionView, IEditorView, IView, IDisposable, IDragSourceSubject, IDropTargetSubject
{
    ViewInterfaceType CreateInnerView<ViewInterfaceType>(string innerViewName) where ViewInterfaceType : IWebView;
}
