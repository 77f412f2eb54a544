/*
 * Contract for a select-item view module. It exposes its view, declares events that an
 * implementing class raises for listeners to answer or observe, and holds read-write settings for
 * telemetry area, label, search and item loading mode. RefreshItemsList asks the view to reload
 * its list.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ISelectItemViewModule
    {
        ISelectItemView View { get; }

        //Events
        event SelectItemViewGetInputSizeEventHandler GetInputSize;
        event SelectItemViewGetItemsListEventHandler GetItemsList;
        event SelectItemViewGetMaxVisibleItemsEventHandler GetMaxVisibleItems;
        event SelectItemViewGetSelectedItemEventHandler GetSelectedItem;
        event SelectItemViewItemsListRequestedEventHandler ItemsListRequested;
        event SelectItemViewSelectedItemChangedEventHandler SelectedItemChanged;

        //Properties
        string DataTelemetryArea { set; get; }
        string Label { set; get; }
        bool Searchable { set; get; }
        LoadItemsMode LoadItemsMode { set; get; }

        void RefreshItemsList();
    }
}
