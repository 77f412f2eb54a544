/*
 * A view implementing its own module interface, in which editor views are created and added
 * through separate generic calls.
 */
using System;

namespace ServiceStudio.View;

public interface IMultipleEditorsView : IMultipleEditorsViewModule, IWebView, IEditorWithSelectionView, IEditorView, IView, IDisposable, IDragSourceSubject, IDropTargetSubject
{
    T CreateEditorView<T>() where T : IWebView;

    void AddEditorView<T>(T editorView) where T : IWebView;
}
