/*
 * Constructors for the trial popup adapter, over a StandardEditionTrialPopupView or over a module
 * with an optional view name.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal partial class StandardEditionTrialPopupViewAdapter
    {
        public StandardEditionTrialPopupViewAdapter(StandardEditionTrialPopupView view) : base(view)
        {
        }

        public StandardEditionTrialPopupViewAdapter(IStandardEditionTrialPopupViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }
        /// <summary>
        /// Exposes the base ViewName through the IWebView contract.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
