/*
 * Gives the JS editor control one lazily created adapter that exposes it as IJSEditorView.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public partial class JSEditorView : ExtendedReactView, IJSEditorViewModule
    {
        private IJSEditorView view;
        public IJSEditorView View => view ??= new JSEditorViewAdapter(this);
    }
}
