/*
 * Exposes a search-in-other-modules component behind the ISearchInOtherModulesView contract by
 * forwarding each event subscription, property and method call to Component, which the ViewAdapter
 * base provides. The adapter keeps no state of its own. Subscribers attach directly to the
 * component's events, and property reads return the component's current values. It can wrap a
 * whole view, or a module with an optional view name that goes to the base and is later reported
 * through IWebView.ViewName.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class SearchInOtherModulesViewAdapter : ViewAdapter<ISearchInOtherModulesViewModuleReact>, ISearchInOtherModulesView
    {
        /// <summary>
        /// Hands the view to the base adapter, which supplies the Component used by every member
        /// below.
        /// </summary>
        public SearchInOtherModulesViewAdapter(SearchInOtherModulesView view) : base(view) {}
        /// <summary>
        /// Wraps a module directly; viewName is passed to the base and is null when omitted.
        /// </summary>
        public SearchInOtherModulesViewAdapter(ISearchInOtherModulesViewModuleReact module, string? viewName = null) : base(module, viewName) {}

        /// <summary>
        /// Returns the adapter itself, so callers asking for View get this same forwarding object.
        /// </summary>
        public ISearchInOtherModulesView View => this;        
        
        /// <summary>
        /// The add and remove accessors act on the component's own event, so the adapter never
        /// raises GetPublicElements itself and holds no handler list of its own.
        /// </summary>
        public event SearchInOtherModulesViewGetPublicElementsEventHandler? GetPublicElements
        {
            add { Component.GetPublicElements += value; }
            remove { Component.GetPublicElements -= value; }
        }
        
        public event SearchInOtherModulesViewGetKindsEventHandler? GetKinds
        {
            add { Component.GetKinds += value; }
            remove { Component.GetKinds -= value; }
        }
        
        public event SearchInOtherModulesViewGetTextFilterEventHandler? GetTextFilter
        {
            add { Component.GetTextFilter += value; }
            remove { Component.GetTextFilter -= value; }
        }
        
        public event SearchInOtherModulesViewGetKindFilterEventHandler? GetKindFilter
        {
            add { Component.GetKindFilter += value; }
            remove { Component.GetKindFilter -= value; }
        }
        
        public event SearchInOtherModulesViewOpenClickEventHandler? OpenClick
        {
            add { Component.OpenClick += value; }
            remove { Component.OpenClick -= value; }
        }
        
        public event SearchInOtherModulesViewAddDependencyClickEventHandler? AddDependencyClick
        {
            add { Component.AddDependencyClick += value; }
            remove { Component.AddDependencyClick -= value; }
        }
        
        public event SearchInOtherModulesViewCancelClickEventHandler? CancelClick
        {
            add { Component.CancelClick += value; }
            remove { Component.CancelClick -= value; }
        }
        
        public event SearchInOtherModulesViewGiveUsFeedbackClickEventHandler? GiveUsFeedbackClick
        {
            add { Component.GiveUsFeedbackClick += value; }
            remove { Component.GiveUsFeedbackClick -= value; }
        }
        
        public event SearchInOtherModulesViewLogNumberOfResultsEventHandler? LogNumberOfResults
        {
            add { Component.LogNumberOfResults += value; }
            remove { Component.LogNumberOfResults -= value; }
        }
        
        /// <summary>
        /// Reads and writes go straight to the component, with no cached copy here.
        /// </summary>
        public bool IsFeedbackDisabled
        {
            get => Component.IsFeedbackDisabled;
            set => Component.IsFeedbackDisabled = value;
        }
        
        public bool IsRenderDataGridFeatureEnabled
        {
            get => Component.IsRenderDataGridFeatureEnabled;
            set => Component.IsRenderDataGridFeatureEnabled = value;
        }
        
        /// <summary>
        /// Forwards the refresh request unchanged and adds no checks of its own.
        /// </summary>
        public void RefreshPublicElements()
        {
            Component.RefreshPublicElements();
        }

        /// <summary>
        /// Explicit implementation that exposes the base ViewName to callers holding the adapter as
        /// IWebView.
        /// </summary>
        string? IWebView.ViewName => ViewName;
    }
}
