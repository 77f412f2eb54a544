/*
 * Adapts the JS editor module to IJSEditorView: event subscriptions, RefreshDimensions and the
 * three child-view properties all pass through to the wrapped Component. It also fixes the
 * dialog's default and minimum sizes.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The dialog opens at 724 by 568 pixels and can shrink to 620 by 518.
    /// </summary>
    class JSEditorViewDialogConfiguration : Framework.DialogConfiguration
    {
        public override int Width => 724;

        public override int Height => 568;

        public override int MinWidth => 620;

        public override int MinHeight => 518;
    }

    class JSEditorViewAdapter : ViewAdapter<IJSEditorViewModuleReact>, IJSEditorView
    {
        public JSEditorViewAdapter(JSEditorView view)
            : base((Framework.ExtendedReactView)view)
        {
        }

        public JSEditorViewAdapter(IJSEditorViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {
        }

        public IJSEditorView View => this;

        #region Events

        /// <summary>
        /// A request-style event: the module returns the handler's JSEditorDimensions to the
        /// script, or a default value when nothing is subscribed.
        /// </summary>
        public event JSEditorViewGetDimensionsEventHandler GetDimensions
        {
            add { Component.GetDimensions += value; }
            remove { Component.GetDimensions -= value; }
        }

        public event JSEditorViewHeightsChangedEventHandler HeightsChanged
        {
            add { Component.HeightsChanged += value; }
            remove { Component.HeightsChanged -= value; }
        }

        public event JSEditorViewWidthsChangedEventHandler WidthsChanged
        {
            add { Component.WidthsChanged += value; }
            remove { Component.WidthsChanged -= value; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Runs the script's refreshDimensions method.
        /// </summary>
        public void RefreshDimensions() => Component.RefreshDimensions();

        #endregion

        #region Properties

        /// <summary>
        /// The module fetches these child views with GetOrAddChildView under the names
        /// propertiesPanel, jsScopeTree and jsInput.
        /// </summary>
        public IPropertiesPanelViewModule PropertiesPanel => Component.PropertiesPanel;

        public ITreeViewModule JsScopeTree => Component.JsScopeTree;

        public ILanguageInputViewModule JsInput => Component.JsInput;

        #endregion

        string IWebView.ViewName
        {
            get
            {
                return this.ViewName;
            }
        }
    }
}
