/*
 * Hosts the list as a React view control. The constructor hands a fresh ListViewModule to the
 * ExtendedReactView base, and every event, property and command below is a one-line pass-through
 * to that module, which carries the values and the script calls. View wraps the control itself in
 * a ListViewAdapter for code written against IListView. Apart from the cached adapter, the control
 * keeps no list state.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.WebViewImplementation.Framework;
    using ServiceStudio.View;

    public class ListView : ExtendedReactView, IListViewModule
    {
        private IListView view;
        /// <summary>
        /// Built on first read and cached, so every later read returns the same adapter. It is
        /// separate from the adapter that ListViewModule.View caches for itself.
        /// </summary>
        public IListView View => view ?? (view = new ListViewAdapter(this));

        /// <summary>
        /// Each control owns its own module instance, created as the argument to the base
        /// constructor.
        /// </summary>
        public ListView()
            : base(new ListViewModule())
        {
        }

        /// <summary>
        /// Recovers the typed module from the base. The constructor supplies a ListViewModule,
        /// which is the type this cast expects.
        /// </summary>
        protected ListViewModule MainModule => (ListViewModule)base.MainModule;

        /// <summary>
        /// Subscribing here attaches the handler to the module's own event. Removing it through
        /// either the control or the module therefore detaches the same delegate.
        /// </summary>
        public event ListViewGetItemsEventHandler GetItems { add { MainModule.GetItems += value; } remove { MainModule.GetItems -= value; } }
        public event ListViewGetLoadingInformationEventHandler GetLoadingInformation { add { MainModule.GetLoadingInformation += value; } remove { MainModule.GetLoadingInformation -= value; } }
        public event ListViewItemDoubleClickedEventHandler ItemDoubleClicked { add { MainModule.ItemDoubleClicked += value; } remove { MainModule.ItemDoubleClicked -= value; } }
        public event ListViewItemInteractionItemClickedEventHandler ItemInteractionItemClicked { add { MainModule.ItemInteractionItemClicked += value; } remove { MainModule.ItemInteractionItemClicked -= value; } }
        public event ListViewDragEndEventHandler DragEnd { add { MainModule.DragEnd += value; } remove { MainModule.DragEnd -= value; } }
        /// <summary>
        /// Setters only store the value on the module. It reaches the script through the module's
        /// PropertiesValues pairs; for example, Mode is sent as "mode".
        /// </summary>
        public bool IsMultipleSelectionEnabled { get { return MainModule.IsMultipleSelectionEnabled; } set { MainModule.IsMultipleSelectionEnabled = value; } }
        public TelemetryInfoLegacy TelemetryData { get { return MainModule.TelemetryData; } set { MainModule.TelemetryData = value; } }
        public TelemetryInfoLegacy TelemetryDataForListItem { get { return MainModule.TelemetryDataForListItem; } set { MainModule.TelemetryDataForListItem = value; } }
        public ListItemSize ListItemSize { get { return MainModule.ListItemSize; } set { MainModule.ListItemSize = value; } }
        public ListMode Mode { get { return MainModule.Mode; } set { MainModule.Mode = value; } }
        public bool HasDraggableHint { get { return MainModule.HasDraggableHint; } set { MainModule.HasDraggableHint = value; } }
        public bool HasAnimation { get { return MainModule.HasAnimation; } set { MainModule.HasAnimation = value; } }
        public bool IsPopupMode { get { return MainModule.IsPopupMode; } set { MainModule.IsPopupMode = value; } }
        public bool DebounceSelection { get { return MainModule.DebounceSelection; } set { MainModule.DebounceSelection = value; } }
        public ListDesignMode DesignMode { get { return MainModule.DesignMode; } set { MainModule.DesignMode = value; } }
        public ListItemIconSize IconSize { get { return MainModule.IconSize; } set { MainModule.IconSize = value; } }
        /// <summary>
        /// Commands run on the module, which sends the matching camelCase method name to the script
        /// with no arguments.
        /// </summary>
        public void RefreshItemsList() { MainModule.RefreshItemsList(); }
        public void RefreshSelection() { MainModule.RefreshSelection(); }
        public void RefreshLoadingInformation() { MainModule.RefreshLoadingInformation(); }
        public void SelectNextItem() { MainModule.SelectNextItem(); }
        public void SelectPreviousItem() { MainModule.SelectPreviousItem(); }
        public void SelectCurrentItem() { MainModule.SelectCurrentItem(); }
        public void Show() { MainModule.Show(); }
        public void Hide() { MainModule.Hide(); }
    }
}
