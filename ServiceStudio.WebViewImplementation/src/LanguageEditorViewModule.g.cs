using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    public partial class LanguageEditorViewModule
    {
        #region Resources

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/LanguageEditor.view.js";

        protected override string NativeObjectName => "LanguageEditorView";

        protected override string ModuleName => "LanguageEditor.view";

        protected override object CreateNativeObject() => new Properties(this);

        #endregion

        #region Events fire

        private class Properties : IProperties
        {
            protected LanguageEditorViewModule Owner { get; }

            public Properties(LanguageEditorViewModule owner) { Owner = owner; }

            public TabInfo[] GetTabs() => Owner.GetTabs?.Invoke()?? null;

            public void TabChanged(string newTabId) => Owner.TabChanged?.Invoke(newTabId);
        }

        internal interface IProperties
        {
            TabInfo[] GetTabs();

            void TabChanged(string newTabId);
        }

        #endregion

        protected override string[] Events => new[] { "getTabs", "tabChanged" };
    }
}
