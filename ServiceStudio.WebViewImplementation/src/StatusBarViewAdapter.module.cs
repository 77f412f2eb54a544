/*
 * Constructors for the status bar adapter, over a StatusBarView or over a module with an optional
 * view name.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal partial class StatusBarViewAdapter
    {
        public StatusBarViewAdapter(StatusBarView view) : base(view)
        {
        }

        public StatusBarViewAdapter(IStatusBarViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }
        /// <summary>
        /// Exposes the base ViewName through the IWebView contract.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
