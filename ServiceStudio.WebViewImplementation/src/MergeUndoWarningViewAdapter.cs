/*
 * Adapts a merge undo warning module to IMergeUndoWarningView. Its only event subscribes handlers
 * on Component, and View returns the adapter itself.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal class MergeUndoWarningViewAdapter : ViewAdapter<IMergeUndoWarningViewModuleReact>, IMergeUndoWarningView
    {
        public MergeUndoWarningViewAdapter(MergeUndoWarningView view) : base(view) { }
        public MergeUndoWarningViewAdapter(IMergeUndoWarningViewModuleReact module, string viewName = null) : base(module, viewName) { }

        public IMergeUndoWarningView View { get { return this; } }

        public event MergeUndoWarningViewImpactUnderstoodToggledEventHandler ImpactUnderstoodToggled { add { Component.ImpactUnderstoodToggled += value; } remove { Component.ImpactUnderstoodToggled -= value; } }

        /// <summary>
        /// Explicit IWebView member that returns the ViewName held by the ViewAdapter base.
        /// </summary>
        string ServiceStudio.View.IWebView.ViewName { get { return ViewName; } }
    }
}
