/*
 * Wraps a list view component behind the IListView contract. Every event subscription, property
 * access and command is forwarded to the Component supplied by the ViewAdapter base, so the
 * adapter keeps no state of its own. It can be built from a ListView control or from a module plus
 * a view name. ListViewModule.GetViewAdapter takes the second route with an empty name, and
 * ListView.View takes the first. The dialog configuration beside it overrides nothing, so it keeps
 * every DialogConfiguration default.
 */
namespace ServiceStudio.WebViewImplementation
{
  using ServiceStudio.WebViewImplementation.Framework;
  using ServiceStudio.View;
  
  internal class ListViewDialogConfiguration : DialogConfiguration
  {
  }
  
  internal class ListViewAdapter : ViewAdapter<IListViewModuleReact>, IListView
  {
    public ListViewAdapter(ListView view) : base(view) { }
    public ListViewAdapter(IListViewModuleReact module, string viewName = null) : base(module, viewName) { }
    
    /// <summary>
    /// Returns the adapter itself, so asking it for its view yields the same instance.
    /// </summary>
    public IListView View => this;
    /// <summary>
    /// Add and remove pass straight to the component's events, so the handlers are stored there.
    /// With a ListViewModule, its Properties object raises them when the script calls getItems and
    /// the others. GetItems then yields null when nobody is subscribed, and GetLoadingInformation
    /// yields the default value.
    /// </summary>
    public event ListViewGetItemsEventHandler GetItems { add { Component.GetItems += value; } remove { Component.GetItems -= value; } }
    public event ListViewGetLoadingInformationEventHandler GetLoadingInformation { add { Component.GetLoadingInformation += value; } remove { Component.GetLoadingInformation -= value; } }
    public event ListViewItemDoubleClickedEventHandler ItemDoubleClicked { add { Component.ItemDoubleClicked += value; } remove { Component.ItemDoubleClicked -= value; } }
    public event ListViewItemInteractionItemClickedEventHandler ItemInteractionItemClicked { add { Component.ItemInteractionItemClicked += value; } remove { Component.ItemInteractionItemClicked -= value; } }
    public event ListViewDragEndEventHandler DragEnd { add { Component.DragEnd += value; } remove { Component.DragEnd -= value; } }
    /// <summary>
    /// Reads and writes go to the component. A ListViewModule keeps them as plain properties and
    /// lists them in PropertiesValues under camelCase names.
    /// </summary>
    public bool IsMultipleSelectionEnabled { get { return Component.IsMultipleSelectionEnabled; } set { Component.IsMultipleSelectionEnabled = value; } }
    public TelemetryInfoLegacy TelemetryData { get { return Component.TelemetryData; } set { Component.TelemetryData = value; } }
    public TelemetryInfoLegacy TelemetryDataForListItem { get { return Component.TelemetryDataForListItem; } set { Component.TelemetryDataForListItem = value; } }
    public ListItemSize ListItemSize { get { return Component.ListItemSize; } set { Component.ListItemSize = value; } }
    public ListMode Mode { get { return Component.Mode; } set { Component.Mode = value; } }
    public bool HasDraggableHint { get { return Component.HasDraggableHint; } set { Component.HasDraggableHint = value; } }
    public bool HasAnimation { get { return Component.HasAnimation; } set { Component.HasAnimation = value; } }
    public bool IsPopupMode { get { return Component.IsPopupMode; } set { Component.IsPopupMode = value; } }
    public bool DebounceSelection { get { return Component.DebounceSelection; } set { Component.DebounceSelection = value; } }
    public ListDesignMode DesignMode { get { return Component.DesignMode; } set { Component.DesignMode = value; } }
    public ListItemIconSize IconSize { get { return Component.IconSize; } set { Component.IconSize = value; } }
    /// <summary>
    /// Commands carry no arguments. A ListViewModule turns each one into
    /// ExecutionEngine.ExecuteMethod with the camelCase name, so RefreshItemsList becomes
    /// "refreshItemsList".
    /// </summary>
    public void RefreshItemsList() { Component.RefreshItemsList(); }
    public void RefreshSelection() { Component.RefreshSelection(); }
    public void RefreshLoadingInformation() { Component.RefreshLoadingInformation(); }
    public void SelectNextItem() { Component.SelectNextItem(); }
    public void SelectPreviousItem() { Component.SelectPreviousItem(); }
    public void SelectCurrentItem() { Component.SelectCurrentItem(); }
    public void Show() { Component.Show(); }
    public void Hide() { Component.Hide(); }
    
    /// <summary>
    /// Explicit IWebView member that exposes the ViewName held by the base adapter.
    /// </summary>
    string IWebView.ViewName => ViewName;
  }
}
