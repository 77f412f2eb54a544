/*
 * A view control that creates an AdvancedQueryEditorViewModule and forwards five events, two
 * refresh commands and six child modules to it. View wraps the control in a cached
 * AdvancedQueryEditorViewAdapter.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    // <view>

    public class AdvancedQueryEditorView : ExtendedReactView, IAdvancedQueryEditorViewModule
    {
        private IAdvancedQueryEditorView view;
        /// <summary>
        /// The adapter is created on first read and reused after that.
        /// </summary>
        public IAdvancedQueryEditorView View => view ?? (view = new AdvancedQueryEditorViewAdapter(this));

        public AdvancedQueryEditorView() : base(new AdvancedQueryEditorViewModule()) { }

        /// <summary>
        /// The cast relies on base.MainModule still being the module passed in the constructor.
        /// </summary>
        protected AdvancedQueryEditorViewModule MainModule => (AdvancedQueryEditorViewModule)base.MainModule;

        /// <summary>
        /// Subscriptions are added to and removed from the module's events, so the control holds no
        /// handlers of its own.
        /// </summary>
        public event AdvancedQueryEditorViewTabChangedEventHandler TabChanged { add => MainModule.TabChanged += value; remove => MainModule.TabChanged -= value; }

        public event AdvancedQueryEditorViewGetSelectedTabEventHandler GetSelectedTab { add => MainModule.GetSelectedTab += value; remove => MainModule.GetSelectedTab -= value; }

        public event AdvancedQueryEditorViewGetDimensionsEventHandler GetDimensions { add => MainModule.GetDimensions += value; remove => MainModule.GetDimensions -= value; }

        public event AdvancedQueryEditorViewAdvancedQueryEditorHeightsChangedEventHandler AdvancedQueryEditorHeightsChanged { add => MainModule.AdvancedQueryEditorHeightsChanged += value; remove => MainModule.AdvancedQueryEditorHeightsChanged -= value; }

        public event AdvancedQueryEditorViewQueryTreeAndPropertiesWidthsChangedEventHandler QueryTreeAndPropertiesWidthsChanged { add => MainModule.QueryTreeAndPropertiesWidthsChanged += value; remove => MainModule.QueryTreeAndPropertiesWidthsChanged -= value; }

        /// <summary>
        /// Both commands go to the module unchanged.
        /// </summary>
        public void RefreshDimensions()=>
            MainModule.RefreshDimensions();
        public void RefreshSelectedTab()=>
            MainModule.RefreshSelectedTab();

        /// <summary>
        /// The child modules belong to the main module. SqlInput and SqlExecuted share
        /// ILanguageInputViewModule, and the two grids share IDataGridViewModule, so the property
        /// name is what tells them apart.
        /// </summary>
        public IPropertiesPanelViewModule PropertiesPanel => MainModule.PropertiesPanel;

        public ITreeViewModule QueryTree => MainModule.QueryTree;

        public ILanguageInputViewModule SqlInput => MainModule.SqlInput;

        public ILanguageInputViewModule SqlExecuted => MainModule.SqlExecuted;

        public IDataGridViewModule TestInputsDataGrid => MainModule.TestInputsDataGrid;

        public IDataGridViewModule TestOutputDataGrid => MainModule.TestOutputDataGrid;
    }

    // </view>
}
