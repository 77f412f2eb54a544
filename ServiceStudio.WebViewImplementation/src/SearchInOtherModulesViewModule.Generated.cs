using ReactViewControl;
using ServiceStudio.View;
using System;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ISearchInOtherModulesViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ISearchInOtherModulesViewModule
    {
    }

    /// <summary>
    /// Module for searching public elements in other modules; the script pulls the elements, kinds
    /// and filters from native handlers and reports clicks and result counts back.
    /// </summary>
    public class SearchInOtherModulesViewModule : ViewModuleContainer, ISearchInOtherModulesViewModuleReact
    {
        /// <summary>
        /// Gets a new adapter for this module
        /// </summary>
        private ISearchInOtherModulesView view;
        public virtual ISearchInOtherModulesView View => GetViewAdapter("");

        /// <summary>
        /// Cached after the first call, so only the first viewName takes effect.
        /// </summary>
        internal ISearchInOtherModulesView GetViewAdapter(string viewName) => view ?? (view = new SearchInOtherModulesViewAdapter(this, viewName));


        /// <summary>
        /// Event handler for the GetPublicElements event
        /// </summary>
        public event SearchInOtherModulesViewGetPublicElementsEventHandler GetPublicElements;

        /// <summary>
        /// Event handler for the GetKinds event
        /// </summary>
        public event SearchInOtherModulesViewGetKindsEventHandler GetKinds;

        /// <summary>
        /// Event handler for the GetTextFilter event
        /// </summary>
        public event SearchInOtherModulesViewGetTextFilterEventHandler GetTextFilter;

        /// <summary>
        /// Event handler for the GetKindFilter event
        /// </summary>
        public event SearchInOtherModulesViewGetKindFilterEventHandler GetKindFilter;

        /// <summary>
        /// Event handler for the OpenClick event
        /// </summary>
        public event SearchInOtherModulesViewOpenClickEventHandler OpenClick;

        /// <summary>
        /// Event handler for the AddDependencyClick event
        /// </summary>
        public event SearchInOtherModulesViewAddDependencyClickEventHandler AddDependencyClick;

        /// <summary>
        /// Event handler for the CancelClick event
        /// </summary>
        public event SearchInOtherModulesViewCancelClickEventHandler CancelClick;

        /// <summary>
        /// Event handler for the GiveUsFeedbackClick event
        /// </summary>
        public event SearchInOtherModulesViewGiveUsFeedbackClickEventHandler GiveUsFeedbackClick;

        /// <summary>
        /// Event handler for the LogNumberOfResults event
        /// </summary>
        public event SearchInOtherModulesViewLogNumberOfResultsEventHandler LogNumberOfResults;

        /// <summary>
        /// Property for the IsFeedbackDisabled
        /// </summary>
        public bool IsFeedbackDisabled { get; set; }

        /// <summary>
        /// Property for the IsRenderDataGridFeatureEnabled
        /// </summary>
        public bool IsRenderDataGridFeatureEnabled { get; set; }

        /// <summary>
        /// Method refreshPublicElements defined in the JavaScript
        /// </summary>
        public void RefreshPublicElements()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshPublicElements");
        }




        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/SearchInOtherModules.view.js";

        /// <summary>
        /// The script looks up this object as "Search", not by the view name used by the other
        /// modules.
        /// </summary>
        protected override string NativeObjectName => "Search";

        protected override string ModuleName => "SearchInOtherModules.view";

        #region Native Object and Events

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        internal interface IProperties
        {
            ElementProperties[] GetPublicElements();
            KindProperties[] GetKinds();
            string GetTextFilter();
            string GetKindFilter();
            void OpenClick(ElementProperties args);
            void AddDependencyClick(ElementProperties args);
            void CancelClick();
            void GiveUsFeedbackClick();
            void LogNumberOfResults(double args);
        }

        private class Properties : IProperties
        {

            protected SearchInOtherModulesViewModule Owner { get; }
            public Properties(SearchInOtherModulesViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// Each getter returns null to the script when no handler is attached, so the script
            /// has to cope with a missing list or filter.
            /// </summary>
            public ElementProperties[] GetPublicElements()
            {
                return Owner.GetPublicElements?.Invoke() ?? null;
            }
            public KindProperties[] GetKinds()
            {
                return Owner.GetKinds?.Invoke() ?? null;
            }
            public string GetTextFilter()
            {
                return Owner.GetTextFilter?.Invoke() ?? null;
            }
            public string GetKindFilter()
            {
                return Owner.GetKindFilter?.Invoke() ?? null;
            }
            public void OpenClick(ElementProperties args)
            {
                Owner.OpenClick?.Invoke(args);
            }
            public void AddDependencyClick(ElementProperties args)
            {
                Owner.AddDependencyClick?.Invoke(args);
            }
            public void CancelClick()
            {
                Owner.CancelClick?.Invoke();
            }
            public void GiveUsFeedbackClick()
            {
                Owner.GiveUsFeedbackClick?.Invoke();
            }
            /// <summary>
            /// The script reports the count as a double, as JavaScript numbers are.
            /// </summary>
            public void LogNumberOfResults(double args)
            {
                Owner.LogNumberOfResults?.Invoke(args);
            }
        }

        /// <summary>
        /// Each entry is the camel-case name of an IProperties method the script can call.
        /// </summary>
        protected override string[] Events => new[]
        {
            "getPublicElements",
            "getKinds",
            "getTextFilter",
            "getKindFilter",
            "openClick",
            "addDependencyClick",
            "cancelClick",
            "giveUsFeedbackClick",
            "logNumberOfResults"
        };

        /// <summary>
        /// Both flags are read each time this is accessed and sent under their camel-case names.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[]
        {
            new KeyValuePair<string, object>("isFeedbackDisabled", IsFeedbackDisabled),
            new KeyValuePair<string, object>("isRenderDataGridFeatureEnabled", IsRenderDataGridFeatureEnabled)
        };
        #endregion
    }
}
