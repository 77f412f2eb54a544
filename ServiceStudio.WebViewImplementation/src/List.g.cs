namespace ServiceStudio.WebViewImplementation
{
    using System.Collections.Generic;
    using ReactViewControl;
    using ServiceStudio.WebViewImplementation.Framework;
    using ServiceStudio.View;

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IListViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IListViewModule
    {
    }

    public class ListViewModule : ViewModuleContainer, IListViewModuleReact
    {
        private IListView view;
        public virtual IListView View => GetViewAdapter("");
        internal IListView GetViewAdapter(string viewName) => view ?? (view = new ListViewAdapter(this, viewName));

        public event ListViewGetItemsEventHandler GetItems;
        public event ListViewGetLoadingInformationEventHandler GetLoadingInformation;
        public event ListViewItemDoubleClickedEventHandler ItemDoubleClicked;
        public event ListViewItemInteractionItemClickedEventHandler ItemInteractionItemClicked;
        public event ListViewDragEndEventHandler DragEnd;
        public bool IsMultipleSelectionEnabled { get; set; }
        public TelemetryInfoLegacy TelemetryData { get; set; }
        public TelemetryInfoLegacy TelemetryDataForListItem { get; set; }
        public ListItemSize ListItemSize { get; set; }
        public ListMode Mode { get; set; }
        public bool HasDraggableHint { get; set; }
        public bool HasAnimation { get; set; }
        public bool IsPopupMode { get; set; }
        public bool DebounceSelection { get; set; }
        public ListDesignMode DesignMode { get; set; }
        public ListItemIconSize IconSize { get; set; }
        public void RefreshItemsList() { ExecutionEngine.ExecuteMethod(this, "refreshItemsList"); }
        public void RefreshSelection() { ExecutionEngine.ExecuteMethod(this, "refreshSelection"); }
        public void RefreshLoadingInformation() { ExecutionEngine.ExecuteMethod(this, "refreshLoadingInformation"); }
        public void SelectNextItem() { ExecutionEngine.ExecuteMethod(this, "selectNextItem"); }
        public void SelectPreviousItem() { ExecutionEngine.ExecuteMethod(this, "selectPreviousItem"); }
        public void SelectCurrentItem() { ExecutionEngine.ExecuteMethod(this, "selectCurrentItem"); }
        public void Show() { ExecutionEngine.ExecuteMethod(this, "show"); }
        public void Hide() { ExecutionEngine.ExecuteMethod(this, "hide"); }
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/List.view.js";
        protected override string NativeObjectName => "ListView";
        protected override string ModuleName => "List.view";
        protected override object CreateNativeObject() => new Properties(this);
        protected override string[] Events => new[] { "getItems", "getLoadingInformation", "itemDoubleClicked", "itemInteractionItemClicked", "dragEnd" };
        protected override KeyValuePair<string, object>[] PropertiesValues => new[]
    {
      new KeyValuePair<string, object>("isMultipleSelectionEnabled", IsMultipleSelectionEnabled),
      new KeyValuePair<string, object>("telemetryData", TelemetryData),
      new KeyValuePair<string, object>("telemetryDataForListItem", TelemetryDataForListItem),
      new KeyValuePair<string, object>("listItemSize", ListItemSize),
      new KeyValuePair<string, object>("mode", Mode),
      new KeyValuePair<string, object>("hasDraggableHint", HasDraggableHint),
      new KeyValuePair<string, object>("hasAnimation", HasAnimation),
      new KeyValuePair<string, object>("isPopupMode", IsPopupMode),
      new KeyValuePair<string, object>("debounceSelection", DebounceSelection),
      new KeyValuePair<string, object>("designMode", DesignMode),
      new KeyValuePair<string, object>("iconSize", IconSize),
    };

        private class Properties : IProperties
        {
            protected ListViewModule Owner { get; }
            public Properties(ListViewModule owner) { Owner = owner; }
            public ListViewItem[] GetItems() { return Owner.GetItems?.Invoke(); }
            public LoadingInformation GetLoadingInformation() { return Owner.GetLoadingInformation?.Invoke() ?? default(LoadingInformation); }
            public void ItemDoubleClicked(string itemKey) { Owner.ItemDoubleClicked?.Invoke(itemKey); }
            public void ItemInteractionItemClicked(string itemKey, double interactionItemId) { Owner.ItemInteractionItemClicked?.Invoke(itemKey, interactionItemId); }
            public void DragEnd() { Owner.DragEnd?.Invoke(); }
        }

        internal interface IProperties
        {
            ListViewItem[] GetItems();
            LoadingInformation GetLoadingInformation();
            void ItemDoubleClicked(string itemKey);
            void ItemInteractionItemClicked(string itemKey, double interactionItemId);
            void DragEnd();
        }
    }
}
