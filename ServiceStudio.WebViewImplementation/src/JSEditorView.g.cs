using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public partial class JSEditorView : ExtendedReactView, IJSEditorViewModule
    {
        public JSEditorView() : base(new JSEditorViewModule()) { }

        protected new JSEditorViewModule MainModule => (JSEditorViewModule)base.MainModule;

        #region Events

        public event JSEditorViewGetDimensionsEventHandler GetDimensions { add => MainModule.GetDimensions += value; remove => MainModule.GetDimensions -= value; }

        public event JSEditorViewHeightsChangedEventHandler HeightsChanged { add => MainModule.HeightsChanged += value; remove => MainModule.HeightsChanged -= value; }

        public event JSEditorViewWidthsChangedEventHandler WidthsChanged { add => MainModule.WidthsChanged += value; remove => MainModule.WidthsChanged -= value; }

        #endregion

        #region Functions

        public void RefreshDimensions() => MainModule.RefreshDimensions();

        #endregion

        #region Properties

        public IPropertiesPanelViewModule PropertiesPanel => MainModule.PropertiesPanel;

        public ITreeViewModule JsScopeTree => MainModule.JsScopeTree;

        public ILanguageInputViewModule JsInput => MainModule.JsInput;

        #endregion
    }
}
