/*
 * Hosts the merge editor's script module. Calls from .NET go out by script method name through
 * ExecutionEngine.ExecuteMethod. Calls from the script come back through the Properties object
 * from CreateNativeObject and are raised as the four events below. IsFeedbackDisabled reaches the
 * base only as a value in PropertiesValues, and GetViewAdapter creates and caches a single
 * adapter.
 */
using System.Collections.Generic;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IMergeEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IMergeEditorViewModule
    {
    }

    public partial class MergeEditorViewModule : ReactViewControl.ViewModuleContainer, IMergeEditorViewModuleReact
    {
        /// <summary>
        /// Cache for the one adapter; it stays null until GetViewAdapter first runs.
        /// </summary>
        private ServiceStudio.View.IMergeEditorView view;
        public virtual ServiceStudio.View.IMergeEditorView View
        {
            get
            {
                return GetViewAdapter("");
            }
        }

        internal ServiceStudio.View.IMergeEditorView GetViewAdapter(string viewName)
        {
            // Only the first call's viewName is used. Later calls return the cached adapter,
            // whatever name they pass.
            return this.view ?? (this.view = new MergeEditorViewAdapter(this, viewName));
        }

        /// <summary>
        /// Setting this calls no script method; the value is picked up only when PropertiesValues
        /// is read.
        /// </summary>
        public bool IsFeedbackDisabled { get; set; }
        public void SetInnerView(string innerViewName)
        {
            // innerViewName is passed on as is. MergeEditorViewAdapter.CreateInnerView calls this
            // right after creating the module with that name.
            ExecutionEngine.ExecuteMethod(this, "setInnerView", innerViewName);
        }
        public void RefreshMergeData()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshMergeData");
        }
        public event ServiceStudio.View.MergeEditorViewGetMergeDataEventHandler GetMergeData;
        public event ServiceStudio.View.MergeEditorViewGiveUsFeedbackClickedEventHandler GiveUsFeedbackClicked;
        public event ServiceStudio.View.MergeEditorViewPreviousDifferenceClickedEventHandler PreviousDifferenceClicked;
        public event ServiceStudio.View.MergeEditorViewNextDifferenceClickedEventHandler NextDifferenceClicked;

        protected override string MainJsSource { get { return "/ServiceStudio.WebViewImplementation/Generated/MergeEditor.view.js"; } }
        protected override string NativeObjectName { get { return "MergeEditorView"; } }
        protected override string ModuleName { get { return "MergeEditor.view"; } }
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }
        protected override string[] Events
        {
            get
            {
                // The camelCase names of the four Properties methods, in the same order as
                // IProperties.
                return new string[] { "getMergeData", "giveUsFeedbackClicked", "previousDifferenceClicked", "nextDifferenceClicked" };
            }
        }
        protected override KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                // Built on each read, so the value sent is IsFeedbackDisabled as it stands at that
                // moment.
                return new KeyValuePair<string, object>[]
                {
                    new KeyValuePair<string, object>("isFeedbackDisabled", IsFeedbackDisabled)
                };
            }
        }
    }
}
