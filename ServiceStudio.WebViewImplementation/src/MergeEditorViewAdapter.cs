/*
 * Adapts a merge editor module to IMergeEditorView. Its events, IsFeedbackDisabled and the two
 * methods forward to Component, which the ViewAdapter base supplies. CreateInnerView adds a second
 * step: it builds a module through ViewRegistry and then passes that view name to SetInnerView.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal class MergeEditorViewAdapter : ViewAdapter<IMergeEditorViewModuleReact>, IMergeEditorView
    {
        public MergeEditorViewAdapter(MergeEditorView view) : base(view) { }
        public MergeEditorViewAdapter(IMergeEditorViewModuleReact module, string viewName = null) : base(module, viewName) { }

        public IMergeEditorView View { get { return this; } }

        public event MergeEditorViewGetMergeDataEventHandler GetMergeData { add { Component.GetMergeData += value; } remove { Component.GetMergeData -= value; } }
        public event MergeEditorViewGiveUsFeedbackClickedEventHandler GiveUsFeedbackClicked { add { Component.GiveUsFeedbackClicked += value; } remove { Component.GiveUsFeedbackClicked -= value; } }
        public event MergeEditorViewPreviousDifferenceClickedEventHandler PreviousDifferenceClicked { add { Component.PreviousDifferenceClicked += value; } remove { Component.PreviousDifferenceClicked -= value; } }
        public event MergeEditorViewNextDifferenceClickedEventHandler NextDifferenceClicked { add { Component.NextDifferenceClicked += value; } remove { Component.NextDifferenceClicked -= value; } }

        public bool IsFeedbackDisabled { get { return Component.IsFeedbackDisabled; } set { Component.IsFeedbackDisabled = value; } }
        public void SetInnerView(string innerViewName)
        {
            Component.SetInnerView(innerViewName);
        }
        public void RefreshMergeData()
        {
            Component.RefreshMergeData();
        }
        public T CreateInnerView<T>(string viewName) where T : ServiceStudio.View.IWebView
        {
            // The module is created first, with Component and the given name. SetInnerView then
            // receives the same name, and the instance from ViewRegistry is returned. For example,
            // CreateInnerView<T>("diff") builds a T named "diff" and then calls
            // SetInnerView("diff").
            var innerView = ViewRegistry.NewModule<T>(Component, viewName);
            Component.SetInnerView(viewName);

            return innerView;
        }

        /// <summary>
        /// The explicit implementation means this member appears only through IWebView. It returns
        /// the base's ViewName.
        /// </summary>
        string ServiceStudio.View.IWebView.ViewName { get { return ViewName; } }
    }
}
