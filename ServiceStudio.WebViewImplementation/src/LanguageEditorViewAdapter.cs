/*
 * Adapts the language editor module to ILanguageEditorView: the tab events and SetSelectedTab
 * forward to the wrapped Component, and language input child views are created on request by id.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The dialog opens at 900 by 500 pixels; its minimum is 300 wide and 400 high.
    /// </summary>
    class LanguageEditorViewDialogConfiguration : Framework.DialogConfiguration
    {
        public override int Width => 900;

        public override int Height => 500;

        public override int MinWidth => 300;

        public override int MinHeight => 400;
    }

    class LanguageEditorViewAdapter : ViewAdapter<ILanguageEditorViewModuleReact>, ILanguageEditorView
    {
        public LanguageEditorViewAdapter(LanguageEditorView view)
            : base((Framework.ExtendedReactView)view)
        {
        }

        public LanguageEditorViewAdapter(ILanguageEditorViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {
        }

        public ILanguageEditorView View => this;

        #region Events

        /// <summary>
        /// The script asks for tabs through this event; with no subscriber, the module hands it
        /// null.
        /// </summary>
        public event LanguageEditorViewGetTabsEventHandler GetTabs
        {
            add { Component.GetTabs += value; }
            remove { Component.GetTabs -= value; }
        }

        public event LanguageEditorViewTabChangedEventHandler TabChanged
        {
            add { Component.TabChanged += value; }
            remove { Component.TabChanged -= value; }
        }

        #endregion

        #region Functions

        public void SetSelectedTab(string tabId) => Component.SetSelectedTab(tabId);

        #endregion

        #region Child views

        /// <summary>
        /// Each languageInputId is passed to GetOrAddChildView as the child's name; the returned
        /// adapter is the one that the child's GetViewAdapter gives for an empty view name.
        /// </summary>
        ILanguageInputView ILanguageEditorView.CreateLanguageInputView(string languageInputId) => Component.GetOrAddChildView<LanguageInputViewModule>(languageInputId).GetViewAdapter("");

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
