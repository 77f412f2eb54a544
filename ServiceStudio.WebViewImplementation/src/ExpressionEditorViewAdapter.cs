/*
 * Presents an expression editor module or view as IExpressionEditorView. It forwards all six event
 * subscriptions, LikeButtonVisible, both refresh calls and the two child views to the Component
 * from the ViewAdapter base. The adapter keeps no fields of its own. Handlers added here are
 * stored on the module, and the module invokes them when the script raises the matching event
 * names. It can wrap a whole view, or a module together with an optional view name.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    class ExpressionEditorViewAdapter : ViewAdapter<IExpressionEditorViewModuleReact>, IExpressionEditorView
    {

        public ExpressionEditorViewAdapter(ExpressionEditorView view) : base(view)
        {
        }

        /// <summary>
        /// Reached from ExpressionEditorViewModule.GetViewAdapter, which passes the module and the
        /// requested view name.
        /// </summary>
        public ExpressionEditorViewAdapter(IExpressionEditorViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself, so every route leads to the same IExpressionEditorView
        /// object.
        /// </summary>
        public IExpressionEditorView View => this;

        public event ExpressionEditorViewTabChangedEventHandler TabChanged
        {
            add => Component.TabChanged += value;
            remove => Component.TabChanged -= value;
        }

        /// <summary>
        /// GetDescription, GetStatus and GetDimensions return values to the script. When several
        /// handlers are attached, the module uses the last handler's result.
        /// </summary>
        public event ExpressionEditorViewGetDescriptionEventHandler GetDescription
        {
            add => Component.GetDescription += value;
            remove => Component.GetDescription -= value;
        }

        public event ExpressionEditorViewGetStatusEventHandler GetStatus
        {
            add => Component.GetStatus += value;
            remove => Component.GetStatus -= value;
        }

        public event ExpressionEditorViewOperatorButtonClickEventHandler OperatorButtonClick
        {
            add => Component.OperatorButtonClick += value;
            remove => Component.OperatorButtonClick -= value;
        }

        public event ExpressionEditorViewGetDimensionsEventHandler GetDimensions
        {
            add => Component.GetDimensions += value;
            remove => Component.GetDimensions -= value;
        }

        public event ExpressionEditorViewExpressionEditorDimensionsChangedEventHandler ExpressionEditorDimensionsChanged
        {
            add => Component.ExpressionEditorDimensionsChanged += value;
            remove => Component.ExpressionEditorDimensionsChanged -= value;
        }

        public bool LikeButtonVisible
        {
            get => Component.LikeButtonVisible;
            // Writes go to the module, which sends the value to the script as "likeButtonVisible".
            set => Component.LikeButtonVisible = value;
        }

        public void RefreshDescription()
        {
            // Forwarded to the module, which runs the script method "refreshDescription".
            // RefreshStatus works the same way.
            Component.RefreshDescription();
        }

        public void RefreshStatus()
        {
            Component.RefreshStatus();
        }

        /// <summary>
        /// Read from the module on each access, which fetches the child view by name.
        /// </summary>
        public ILanguageInputViewModule LanguageInput => Component.LanguageInput;

        public ITreeViewModule ScopeTree => Component.ScopeTree;

        /// <summary>
        /// Maps IWebView.ViewName to the name held by the ViewAdapter base.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
