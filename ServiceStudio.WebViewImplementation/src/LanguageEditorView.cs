/*
 * Gives the language editor control one lazily created adapter that exposes it as
 * ILanguageEditorView and is shared by every caller.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public partial class LanguageEditorView : ExtendedReactView, ILanguageEditorViewModule
    {
        ILanguageEditorView view;
        public ILanguageEditorView View => view ??= new LanguageEditorViewAdapter(this);
    }
}
