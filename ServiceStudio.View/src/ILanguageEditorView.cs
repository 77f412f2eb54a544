/*
 * A view that also implements its own module interface and creates language input views by id.
 */
using System;

namespace ServiceStudio.View;

public interface ILanguageEditorView : ILanguageEditorViewModule, IWebView, IEditorWithSelectionView, IEditorView, IView, IDisposable, IDragSourceSubject, IDropTargetSubject
{
    ILanguageInputView CreateLanguageInputView(string languageInputId);
}
