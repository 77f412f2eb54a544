/*
 * Declares a list module. The view raises events to fetch items and loading information and to
 * report double-clicks, item interaction clicks and the end of a drag. Settable properties
 * configure multiple selection, telemetry for the list and its items, item size, mode, draggable
 * hints, animation, popup mode, selection debouncing, design mode and icon size. Methods refresh
 * items, selection or loading data, move the selection to the next, previous or current item, and
 * show or hide the list.
 */
namespace ServiceStudio.View;

public interface IListViewModule
{
    IListView View { get; }

    event ListViewGetItemsEventHandler GetItems;
    event ListViewGetLoadingInformationEventHandler GetLoadingInformation;
    event ListViewItemDoubleClickedEventHandler ItemDoubleClicked;
    event ListViewItemInteractionItemClickedEventHandler ItemInteractionItemClicked;
    event ListViewDragEndEventHandler DragEnd;

    bool IsMultipleSelectionEnabled { get; set; }

    TelemetryInfoLegacy TelemetryData { get; set; }

    TelemetryInfoLegacy TelemetryDataForListItem { get; set; }

    ListItemSize ListItemSize { get; set; }

    ListMode Mode { get; set; }

    bool HasDraggableHint { get; set; }

    bool HasAnimation { get; set; }

    bool IsPopupMode { get; set; }

    bool DebounceSelection { get; set; }

    ListDesignMode DesignMode { get; set; }

    ListItemIconSize IconSize { get; set; }

    void RefreshItemsList();

    void RefreshSelection();

    void RefreshLoadingInformation();

    void SelectNextItem();

    void SelectPreviousItem();

    void SelectCurrentItem();

    void Show();

    void Hide();
}
