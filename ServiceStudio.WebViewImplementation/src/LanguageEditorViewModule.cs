/*
 * Holds the language editor's tab events, which the script raises through the Properties object,
 * and turns SetSelectedTab into a call to the script's setSelectedTab method.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ILanguageEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ILanguageEditorViewModule
    {
    }

    public partial class LanguageEditorViewModule : ViewModuleContainer, ILanguageEditorViewModuleReact
    {
        private ILanguageEditorView view;
        public virtual ILanguageEditorView View => GetViewAdapter("");

        /// <summary>
        /// Lazily cached; the viewName of the first call sticks for all later ones.
        /// </summary>
        internal ILanguageEditorView GetViewAdapter(string viewName) => view ??= new LanguageEditorViewAdapter(this, viewName);

        #region Events

        public event LanguageEditorViewGetTabsEventHandler GetTabs;
        public event LanguageEditorViewTabChangedEventHandler TabChanged;

        #endregion

        #region Functions

        /// <summary>
        /// tabId is passed unchanged as the script method's argument.
        /// </summary>
        public void SetSelectedTab(string tabId) => ExecutionEngine.ExecuteMethod(this, "setSelectedTab", tabId);

        #endregion
    }
}
