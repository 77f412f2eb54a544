/*
 * Connects the AddRemoveReferences script module to .NET code in three layers.
 * AddRemoveReferencesView creates an AddRemoveReferencesViewModule and forwards to it eleven
 * events, three boolean properties, four commands and two child modules. The module is the side
 * that talks to the script. Its booleans go out through PropertiesValues, and its commands run
 * script methods by name through ExecutionEngine. The script calls back into the Properties
 * object, which raises the matching C# event or, for the three Get calls, returns a handler's
 * result. AddRemoveReferencesViewAdapter presents either the control or the module as
 * IAddRemoveReferencesView, again by forwarding to the module.
 */
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    // <view>

    public class AddRemoveReferencesView : ExtendedReactView, IAddRemoveReferencesViewModule
    {
        private IAddRemoveReferencesView view;
        /// <summary>
        /// The adapter is created on first read and cached; it wraps this control, not the module.
        /// </summary>
        public IAddRemoveReferencesView View => view ?? (view = new AddRemoveReferencesViewAdapter(this));

        public AddRemoveReferencesView() : base(new AddRemoveReferencesViewModule()) { }

        /// <summary>
        /// The cast relies on base.MainModule still being the module passed in the constructor.
        /// </summary>
        protected AddRemoveReferencesViewModule MainModule => (AddRemoveReferencesViewModule)base.MainModule;

        /// <summary>
        /// The handler is stored on the module. Whatever it returns is what
        /// Properties.GetDetailsPaneInfo gives the script.
        /// </summary>
        public event AddRemoveReferencesViewGetDetailsPaneInfoEventHandler GetDetailsPaneInfo { add => MainModule.GetDetailsPaneInfo += value; remove => MainModule.GetDetailsPaneInfo -= value; }

        /// <summary>
        /// The handler's return value becomes the result of Properties.GetReferenceListMode.
        /// </summary>
        public event AddRemoveReferencesViewGetReferenceListModeEventHandler GetReferenceListMode { add => MainModule.GetReferenceListMode += value; remove => MainModule.GetReferenceListMode -= value; }

        public event AddRemoveReferencesViewGiveUsFeedbackButtonClickedEventHandler GiveUsFeedbackButtonClicked { add => MainModule.GiveUsFeedbackButtonClicked += value; remove => MainModule.GiveUsFeedbackButtonClicked -= value; }

        /// <summary>
        /// The handler receives the search text unchanged, and that text can be null.
        /// </summary>
        public event AddRemoveReferencesViewListSearchValueChangedEventHandler ListSearchValueChanged { add => MainModule.ListSearchValueChanged += value; remove => MainModule.ListSearchValueChanged -= value; }

        public event AddRemoveReferencesViewReferenceListModeChangedEventHandler ReferenceListModeChanged { add => MainModule.ReferenceListModeChanged += value; remove => MainModule.ReferenceListModeChanged -= value; }

        /// <summary>
        /// Focus and blur arrive as two separate parameterless events.
        /// </summary>
        public event AddRemoveReferencesViewReferenceListSearchFocusedEventHandler ReferenceListSearchFocused { add => MainModule.ReferenceListSearchFocused += value; remove => MainModule.ReferenceListSearchFocused -= value; }

        public event AddRemoveReferencesViewReferenceListSearchBluredEventHandler ReferenceListSearchBlured { add => MainModule.ReferenceListSearchBlured += value; remove => MainModule.ReferenceListSearchBlured -= value; }

        public event AddRemoveReferencesViewMissingEntitiesBannerLinkClickedEventHandler MissingEntitiesBannerLinkClicked { add => MainModule.MissingEntitiesBannerLinkClicked += value; remove => MainModule.MissingEntitiesBannerLinkClicked -= value; }

        public event AddRemoveReferencesViewMissingEntitiesBannerClosedManuallyEventHandler MissingEntitiesBannerClosedManually { add => MainModule.MissingEntitiesBannerClosedManually += value; remove => MainModule.MissingEntitiesBannerClosedManually -= value; }

        /// <summary>
        /// A GetDimensions handler supplies an AddRemoveReferencesDimensions value to the script.
        /// DimensionsChanged delivers one from the script.
        /// </summary>
        public event AddRemoveReferencesViewGetDimensionsEventHandler GetDimensions { add => MainModule.GetDimensions += value; remove => MainModule.GetDimensions -= value; }

        public event AddRemoveReferencesViewDimensionsChangedEventHandler DimensionsChanged { add => MainModule.DimensionsChanged += value; remove => MainModule.DimensionsChanged -= value; }

        /// <summary>
        /// Each of these three values is stored on the module and reaches the script through
        /// PropertiesValues.
        /// </summary>
        public bool IsLibraryModule { get => MainModule.IsLibraryModule; set => MainModule.IsLibraryModule = value; }

        public bool IsFeedbackDisabled { get => MainModule.IsFeedbackDisabled; set => MainModule.IsFeedbackDisabled = value; }

        public bool ReferenceListSearchFocus { get => MainModule.ReferenceListSearchFocus; set => MainModule.ReferenceListSearchFocus = value; }

        /// <summary>
        /// These four commands are the opposite direction to the events: they go from .NET to the
        /// module, which asks the script to run a method.
        /// </summary>
        public void RefreshDetailsPaneInfo()=>
            MainModule.RefreshDetailsPaneInfo();
        public void RefreshReferenceListMode()=>
            MainModule.RefreshReferenceListMode();
        public void SetIsLoadingReference(bool isLoading)=>
            MainModule.SetIsLoadingReference(isLoading);
        public void SetMissingEntitiesBannerVisibility(bool isVisible)=>
            MainModule.SetMissingEntitiesBannerVisibility(isVisible);

        /// <summary>
        /// The two child modules are owned by the main module; this control only passes them
        /// through.
        /// </summary>
        public IListViewModule ReferencesList => MainModule.ReferencesList;

        public ITreeViewModule ReferencesTree => MainModule.ReferencesTree;
    }

    // </view>
}

namespace ServiceStudio.WebViewImplementation
{
    // <view>

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IAddRemoveReferencesViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IAddRemoveReferencesViewModule
    {
    }

    public class AddRemoveReferencesViewModule : ViewModuleContainer, IAddRemoveReferencesViewModuleReact, IAddRemoveReferencesViewModule
    {
        private IAddRemoveReferencesView? view;
        public virtual IAddRemoveReferencesView View => GetViewAdapter("");
        /// <summary>
        /// The first call creates and caches the adapter, and later calls return it whatever
        /// viewName they pass, so View returns whichever adapter was created first.
        /// </summary>
        internal IAddRemoveReferencesView GetViewAdapter(string? viewName) => view ?? (view = new AddRemoveReferencesViewAdapter(this, viewName));

        /// <summary>
        /// Each event field stays null until a handler is attached, and Properties checks for that
        /// before invoking.
        /// </summary>
        public event AddRemoveReferencesViewGetDetailsPaneInfoEventHandler? GetDetailsPaneInfo;

        public event AddRemoveReferencesViewGetReferenceListModeEventHandler? GetReferenceListMode;

        public event AddRemoveReferencesViewGiveUsFeedbackButtonClickedEventHandler? GiveUsFeedbackButtonClicked;

        public event AddRemoveReferencesViewListSearchValueChangedEventHandler? ListSearchValueChanged;

        public event AddRemoveReferencesViewReferenceListModeChangedEventHandler? ReferenceListModeChanged;

        public event AddRemoveReferencesViewReferenceListSearchFocusedEventHandler? ReferenceListSearchFocused;

        public event AddRemoveReferencesViewReferenceListSearchBluredEventHandler? ReferenceListSearchBlured;

        public event AddRemoveReferencesViewMissingEntitiesBannerLinkClickedEventHandler? MissingEntitiesBannerLinkClicked;

        public event AddRemoveReferencesViewMissingEntitiesBannerClosedManuallyEventHandler? MissingEntitiesBannerClosedManually;

        public event AddRemoveReferencesViewGetDimensionsEventHandler? GetDimensions;

        public event AddRemoveReferencesViewDimensionsChangedEventHandler? DimensionsChanged;

        /// <summary>
        /// These are plain auto-properties. Setting one only stores it, and in this class the
        /// script sees the value only through PropertiesValues.
        /// </summary>
        public bool IsLibraryModule { get; set; }

        public bool IsFeedbackDisabled { get; set; }

        public bool ReferenceListSearchFocus { get; set; }
        /// <summary>
        /// ExecutionEngine runs the camelCase script method on this module. The .NET call returns
        /// nothing.
        /// </summary>
        public void RefreshDetailsPaneInfo() => ExecutionEngine.ExecuteMethod(this, "refreshDetailsPaneInfo");
        public void RefreshReferenceListMode() => ExecutionEngine.ExecuteMethod(this, "refreshReferenceListMode");
        /// <summary>
        /// The bool is passed as the script method's only argument; for example, true for a load in
        /// progress.
        /// </summary>
        public void SetIsLoadingReference(bool isLoading) => ExecutionEngine.ExecuteMethod(this, "setIsLoadingReference", isLoading);
        public void SetMissingEntitiesBannerVisibility(bool isVisible) => ExecutionEngine.ExecuteMethod(this, "setMissingEntitiesBannerVisibility", isVisible);

        /// <summary>
        /// GetOrAddChildView is called on every read, using the key referencesList and the
        /// ListViewModule type.
        /// </summary>
        public IListViewModule ReferencesList => GetOrAddChildView<ListViewModule>("referencesList");

        /// <summary>
        /// The tree child is requested the same way, using the key referencesTree and the
        /// TreeViewModule type.
        /// </summary>
        public ITreeViewModule ReferencesTree => GetOrAddChildView<TreeViewModule>("referencesTree");

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/AddRemoveReferences.view.js";

        /// <summary>
        /// The script reaches the Properties object from CreateNativeObject under this name.
        /// </summary>
        protected override string NativeObjectName => "AddRemoveReferencesView";

        protected override string ModuleName => "AddRemoveReferences.view";

        protected override object CreateNativeObject() => new Properties(this);

        /// <summary>
        /// There are eleven names, one for each Properties method, in the same order as
        /// IProperties.
        /// </summary>
        protected override string[] Events =>
        [
            "getDetailsPaneInfo",
            "getReferenceListMode",
            "giveUsFeedbackButtonClicked",
            "listSearchValueChanged",
            "referenceListModeChanged",
            "referenceListSearchFocused",
            "referenceListSearchBlured",
            "missingEntitiesBannerLinkClicked",
            "missingEntitiesBannerClosedManually",
            "getDimensions",
            "dimensionsChanged"
        ];

        /// <summary>
        /// A new array is built on each read, so it reflects the latest property values under their
        /// camelCase keys.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues =>
        [
            new KeyValuePair<string, object>("isLibraryModule", IsLibraryModule),
            new KeyValuePair<string, object>("isFeedbackDisabled", IsFeedbackDisabled),
            new KeyValuePair<string, object>("referenceListSearchFocus", ReferenceListSearchFocus)
        ];
        /// <summary>
        /// This object receives the script's calls and turns each one into a raise of the owner's
        /// event.
        /// </summary>
        private class Properties : IProperties
        {
            protected AddRemoveReferencesViewModule Owner { get; }

            public Properties(AddRemoveReferencesViewModule owner)
            {
                Owner = owner;
            }
            /// <summary>
            /// With no handler the result is the type's default value. With several handlers, the
            /// delegate returns the last one's result; for example, handlers returning A then B
            /// give B.
            /// </summary>
            public DetailsPaneInfo GetDetailsPaneInfo() => Owner.GetDetailsPaneInfo?.Invoke() ?? default;

            /// <summary>
            /// The same rule applies here: no handler gives the default, and several handlers give
            /// the last one's value.
            /// </summary>
            public ReferenceListViewMode GetReferenceListMode() => Owner.GetReferenceListMode?.Invoke() ?? default;

            public void GiveUsFeedbackButtonClicked() => Owner.GiveUsFeedbackButtonClicked?.Invoke();

            /// <summary>
            /// The filter is passed through unchanged, including null.
            /// </summary>
            public void ListSearchValueChanged(string? filter) => Owner.ListSearchValueChanged?.Invoke(filter);

            public void ReferenceListModeChanged(ReferenceListViewMode newMode) => Owner.ReferenceListModeChanged?.Invoke(newMode);

            public void ReferenceListSearchFocused() => Owner.ReferenceListSearchFocused?.Invoke();

            public void ReferenceListSearchBlured() => Owner.ReferenceListSearchBlured?.Invoke();

            public void MissingEntitiesBannerLinkClicked() => Owner.MissingEntitiesBannerLinkClicked?.Invoke();

            public void MissingEntitiesBannerClosedManually() => Owner.MissingEntitiesBannerClosedManually?.Invoke();

            /// <summary>
            /// Without a handler the script gets a default AddRemoveReferencesDimensions.
            /// </summary>
            public AddRemoveReferencesDimensions GetDimensions() => Owner.GetDimensions?.Invoke() ?? default;

            public void DimensionsChanged(AddRemoveReferencesDimensions dimensions) => Owner.DimensionsChanged?.Invoke(dimensions);
        }

        /// <summary>
        /// These are the calls the script can make on the native object.
        /// </summary>
        internal interface IProperties
        {
            DetailsPaneInfo GetDetailsPaneInfo();
            ReferenceListViewMode GetReferenceListMode();
            void GiveUsFeedbackButtonClicked();
            void ListSearchValueChanged(string? filter);
            void ReferenceListModeChanged(ReferenceListViewMode newMode);
            void ReferenceListSearchFocused();
            void ReferenceListSearchBlured();
            void MissingEntitiesBannerLinkClicked();
            void MissingEntitiesBannerClosedManually();
            AddRemoveReferencesDimensions GetDimensions();
            void DimensionsChanged(AddRemoveReferencesDimensions dimensions);
        }
    }

    internal class AddRemoveReferencesViewAdapter : ViewAdapter<IAddRemoveReferencesViewModuleReact>, IAddRemoveReferencesView
    {
        /// <summary>
        /// This constructor wraps the control; through it the adapter still reaches the same
        /// module.
        /// </summary>
        public AddRemoveReferencesViewAdapter(AddRemoveReferencesView view) : base(view) { }
        /// <summary>
        /// This constructor wraps the module directly; viewName goes to the base ViewAdapter.
        /// </summary>
        public AddRemoveReferencesViewAdapter(IAddRemoveReferencesViewModuleReact module, string? viewName = null) : base(module, viewName)
        { }

        public IAddRemoveReferencesView View => this;

        /// <summary>
        /// Component is the wrapped module, so subscriptions made here are shared with the control
        /// and with other adapters over that module.
        /// </summary>
        public event AddRemoveReferencesViewGetDetailsPaneInfoEventHandler GetDetailsPaneInfo { add => Component.GetDetailsPaneInfo += value; remove => Component.GetDetailsPaneInfo -= value; }

        public event AddRemoveReferencesViewGetReferenceListModeEventHandler GetReferenceListMode { add => Component.GetReferenceListMode += value; remove => Component.GetReferenceListMode -= value; }

        public event AddRemoveReferencesViewGiveUsFeedbackButtonClickedEventHandler GiveUsFeedbackButtonClicked { add => Component.GiveUsFeedbackButtonClicked += value; remove => Component.GiveUsFeedbackButtonClicked -= value; }

        public event AddRemoveReferencesViewListSearchValueChangedEventHandler ListSearchValueChanged { add => Component.ListSearchValueChanged += value; remove => Component.ListSearchValueChanged -= value; }

        public event AddRemoveReferencesViewReferenceListModeChangedEventHandler ReferenceListModeChanged { add => Component.ReferenceListModeChanged += value; remove => Component.ReferenceListModeChanged -= value; }

        public event AddRemoveReferencesViewReferenceListSearchFocusedEventHandler ReferenceListSearchFocused { add => Component.ReferenceListSearchFocused += value; remove => Component.ReferenceListSearchFocused -= value; }

        public event AddRemoveReferencesViewReferenceListSearchBluredEventHandler ReferenceListSearchBlured { add => Component.ReferenceListSearchBlured += value; remove => Component.ReferenceListSearchBlured -= value; }

        public event AddRemoveReferencesViewMissingEntitiesBannerLinkClickedEventHandler MissingEntitiesBannerLinkClicked { add => Component.MissingEntitiesBannerLinkClicked += value; remove => Component.MissingEntitiesBannerLinkClicked -= value; }

        public event AddRemoveReferencesViewMissingEntitiesBannerClosedManuallyEventHandler MissingEntitiesBannerClosedManually { add => Component.MissingEntitiesBannerClosedManually += value; remove => Component.MissingEntitiesBannerClosedManually -= value; }

        public event AddRemoveReferencesViewGetDimensionsEventHandler GetDimensions { add => Component.GetDimensions += value; remove => Component.GetDimensions -= value; }

        public event AddRemoveReferencesViewDimensionsChangedEventHandler DimensionsChanged { add => Component.DimensionsChanged += value; remove => Component.DimensionsChanged -= value; }

        public bool IsLibraryModule { get => Component.IsLibraryModule; set => Component.IsLibraryModule = value; }

        public bool IsFeedbackDisabled { get => Component.IsFeedbackDisabled; set => Component.IsFeedbackDisabled = value; }

        public bool ReferenceListSearchFocus { get => Component.ReferenceListSearchFocus; set => Component.ReferenceListSearchFocus = value; }
        /// <summary>
        /// Commands pass through the module, which forwards them to the script.
        /// </summary>
        public void RefreshDetailsPaneInfo() => Component.RefreshDetailsPaneInfo();
        public void RefreshReferenceListMode() => Component.RefreshReferenceListMode();
        public void SetIsLoadingReference(bool isLoading) => Component.SetIsLoadingReference(isLoading);
        public void SetMissingEntitiesBannerVisibility(bool isVisible) => Component.SetMissingEntitiesBannerVisibility(isVisible);

        /// <summary>
        /// The child modules come from the module, which looks them up by key.
        /// </summary>
        public IListViewModule ReferencesList => Component.ReferencesList;

        public ITreeViewModule ReferencesTree => Component.ReferencesTree;

        /// <summary>
        /// The explicit implementation returns the base ViewAdapter's name.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
    // </view>

    /// <summary>
    /// Simple dialog configuration.
    /// </summary>
    internal class AddRemoveReferencesViewDialogConfiguration : Framework.DialogConfiguration { }
}
