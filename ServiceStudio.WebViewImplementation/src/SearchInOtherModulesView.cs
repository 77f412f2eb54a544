/*
 * Hosts the search-in-other-modules dialog as a standalone view over a fresh
 * SearchInOtherModulesViewModule. Its nine events, two flags and one command all forward to that
 * module, and View lazily builds one cached adapter around this view. The four Get events answer
 * the script's requests for elements, kinds and filters. The click and log events report user
 * actions back to .NET.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation {

    public class SearchInOtherModulesView : ExtendedReactView, ISearchInOtherModulesViewModule {
        private ISearchInOtherModulesView view;
        public ISearchInOtherModulesView View { get { return view ?? (view = new SearchInOtherModulesViewAdapter(this)); } }
        public SearchInOtherModulesView() : base(new SearchInOtherModulesViewModule()) {}
        protected SearchInOtherModulesViewModule MainModule => (SearchInOtherModulesViewModule)base.MainModule;
        /// <summary>
        /// A handler supplies the ElementProperties array the script shows; with no handler
        /// attached, the script receives null.
        /// </summary>
        public event SearchInOtherModulesViewGetPublicElementsEventHandler GetPublicElements { add { MainModule.GetPublicElements += value; } remove { MainModule.GetPublicElements -= value; } }
        public event SearchInOtherModulesViewGetKindsEventHandler GetKinds { add { MainModule.GetKinds += value; } remove { MainModule.GetKinds -= value; } }
        public event SearchInOtherModulesViewGetTextFilterEventHandler GetTextFilter { add { MainModule.GetTextFilter += value; } remove { MainModule.GetTextFilter -= value; } }
        public event SearchInOtherModulesViewGetKindFilterEventHandler GetKindFilter { add { MainModule.GetKindFilter += value; } remove { MainModule.GetKindFilter -= value; } }
        public event SearchInOtherModulesViewOpenClickEventHandler OpenClick { add { MainModule.OpenClick += value; } remove { MainModule.OpenClick -= value; } }
        public event SearchInOtherModulesViewAddDependencyClickEventHandler AddDependencyClick { add { MainModule.AddDependencyClick += value; } remove { MainModule.AddDependencyClick -= value; } }
        public event SearchInOtherModulesViewCancelClickEventHandler CancelClick { add { MainModule.CancelClick += value; } remove { MainModule.CancelClick -= value; } }
        public event SearchInOtherModulesViewGiveUsFeedbackClickEventHandler GiveUsFeedbackClick { add { MainModule.GiveUsFeedbackClick += value; } remove { MainModule.GiveUsFeedbackClick -= value; } }
        /// <summary>
        /// The handler receives the result count as a double, the type the script call uses.
        /// </summary>
        public event SearchInOtherModulesViewLogNumberOfResultsEventHandler LogNumberOfResults { add { MainModule.LogNumberOfResults += value; } remove { MainModule.LogNumberOfResults -= value; } }
        /// <summary>
        /// Both flags live on the module, which sends them to the script as isFeedbackDisabled and
        /// isRenderDataGridFeatureEnabled in its PropertiesValues.
        /// </summary>
        public bool IsFeedbackDisabled { get => MainModule.IsFeedbackDisabled; set => MainModule.IsFeedbackDisabled = value; }
        public bool IsRenderDataGridFeatureEnabled { get => MainModule.IsRenderDataGridFeatureEnabled; set => MainModule.IsRenderDataGridFeatureEnabled = value; }
        /// <summary>
        /// Runs refreshPublicElements in the script and passes no data; the elements themselves are
        /// supplied through the GetPublicElements event.
        /// </summary>
        public void RefreshPublicElements() { MainModule.RefreshPublicElements(); }
    }
}
