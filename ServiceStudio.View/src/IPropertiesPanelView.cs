/*
 * A view implementing its own module interface, with generic calls that create a companion view by
 * name and add one.
 */
using System;

namespace ServiceStudio.View;

public interface IPropertiesPanelView : IPropertiesPanelViewModule, IWebView, IEditorWithSelectionView, IEditorView, IView, IDisposable, IDragSourceSubject, IDropTargetSubject
{
    T CreateCompanionView<T>(string viewName) where T : IWebView;

    void AddCompanionView<T>(T editorView) where T : IWebView;
}
