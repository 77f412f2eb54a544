using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IJSEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IJSEditorViewModule
    {
    }

    public class JSEditorViewModule : ViewModuleContainer, IJSEditorViewModuleReact
    {
        #region Resources

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/JSEditor.view.js";

        protected override string NativeObjectName => "JSEditorView";

        protected override string ModuleName => "JSEditor.view";

        protected override object CreateNativeObject() => new Properties(this);

        #endregion

        #region Child views

        public virtual IJSEditorView View => GetViewAdapter("");

        private IJSEditorView view;
        internal IJSEditorView GetViewAdapter(string viewName) => view ??= new JSEditorViewAdapter(this, viewName);

        #endregion

        #region Events

        public event JSEditorViewGetDimensionsEventHandler GetDimensions;

        public event JSEditorViewHeightsChangedEventHandler HeightsChanged;

        public event JSEditorViewWidthsChangedEventHandler WidthsChanged;

        #endregion

        #region Events fire

        private class Properties : IProperties
        {
            protected JSEditorViewModule Owner { get; }

            public Properties(JSEditorViewModule owner) { Owner = owner; }

            public JSEditorDimensions GetDimensions() => Owner.GetDimensions?.Invoke() ?? default(JSEditorDimensions);

            public void HeightsChanged(JSEditorHeights heights) => Owner.HeightsChanged?.Invoke(heights);

            public void WidthsChanged(JSEditorWidths widths) => Owner.WidthsChanged?.Invoke(widths);
        }

        internal interface IProperties
        {
            JSEditorDimensions GetDimensions();

            void HeightsChanged(JSEditorHeights heights);

            void WidthsChanged(JSEditorWidths widths);
        }

        #endregion

        protected override string[] Events => new[] { "getDimensions", "heightsChanged", "widthsChanged" };

        #region Functions

        public void RefreshDimensions() => ExecutionEngine.ExecuteMethod(this, "refreshDimensions");

        #endregion

        #region Child views

        public IPropertiesPanelViewModule PropertiesPanel => GetOrAddChildView<PropertiesPanelViewModule>("propertiesPanel");

        public ITreeViewModule JsScopeTree => GetOrAddChildView<TreeViewModule>("jsScopeTree");

        public ILanguageInputViewModule JsInput => GetOrAddChildView<LanguageInputViewModule>("jsInput");

        #endregion
    }
}
