using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public partial class LanguageEditorView : ExtendedReactView, ILanguageEditorViewModule
    {
        public LanguageEditorView() : base(new LanguageEditorViewModule()) { }

        protected new LanguageEditorViewModule MainModule => (LanguageEditorViewModule)base.MainModule;

        #region Events

        public event LanguageEditorViewGetTabsEventHandler GetTabs { add => MainModule.GetTabs += value; remove => MainModule.GetTabs -= value; }

        public event LanguageEditorViewTabChangedEventHandler TabChanged { add => MainModule.TabChanged += value; remove => MainModule.TabChanged -= value; }

        #endregion

        #region Functions

        public void SetSelectedTab(string tabId) => MainModule.SetSelectedTab(tabId);

        #endregion
    }
}
