/*
 * Connects a select view to its callers. The constructor pushes the label, search and load-mode
 * settings to the view, subscribes handlers so the view can pull the items, selection, input size
 * and visible-item count from this presenter whenever it needs them, and then loads the view.
 * Callers supply items through SetItems, which refreshes the view afterwards. When the user
 * changes the selection in the view, subscribers are told first and the stored selection is
 * updated after.
 */
using System;
using ServiceStudio.View;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter
{
    public sealed class SelectItemPresenter : ISelectItemPresenter
    {
        public event Action ItemsListRequested;
        public event Action<Item> SelectedItemChanged;

        private readonly string id;
        private readonly ISelectItemView view;

        public string Id => id;

        private Item selectedItem;
        public Item SelectedItem
        {
            get => selectedItem;
            set => selectedItem = value;
        }

        public ISelectItemView View => view;
        private IEnumerable<Item> itemsList;
        public IEnumerable<Item> ItemsList
        {
            get => itemsList;
            set => itemsList = value;
        }

        private int maxVisibleItems;
        public int MaxVisibleItems
        {
            get => maxVisibleItems;
            set => maxVisibleItems = value;
        }

        private InputSize inputSize;
        public InputSize InputSize
        {
            get => inputSize;
            set => inputSize = value;
        }
        
        public SelectItemPresenter(
            string id,
            ISelectItemView view,
            string label,
            int maxVisibleItems,
            InputSize inputSize,
            bool searchable,
            string telemetryArea = "",
            LoadItemsMode loadItemsMode = LoadItemsMode.AllItems
            )
        {
            this.id = id;
            this.view = view;
            this.MaxVisibleItems = maxVisibleItems;
            this.InputSize = inputSize;
            view.Label = label;
            view.DataTelemetryArea = telemetryArea;
            view.LoadItemsMode = loadItemsMode;
            
            view.Searchable = searchable;
            view.GetSelectedItem += ViewOnGetSelectedItem;
            view.GetItemsList += ViewOnGetItemsList;
            view.GetInputSize += ViewOnGetInputSize;
            view.GetMaxVisibleItems += ViewOnGetMaxVisibleItems;
            view.SelectedItemChanged += ViewOnSelectedItemChanged;
            view.ItemsListRequested += ViewOnItemsListRequested;

            // Load is called only after every handler is attached, so any values the view pulls
            // while loading come from this presenter.
            view.Load();
        }

        private Item[] ViewOnGetItemsList()
        {
            // The caller's sequence is enumerated again each time the view asks for the list.
            return itemsList.ToArray();
        }

        private void ViewOnItemsListRequested()
        {
            ItemsListRequested?.Invoke();
        }
        
        private Item ViewOnGetSelectedItem()
        {
            return SelectedItem;
        }

        private double ViewOnGetMaxVisibleItems()
        {
            return maxVisibleItems;
        }
        
        private InputSize ViewOnGetInputSize()
        {
            return inputSize;
        }
        
        private void ViewOnSelectedItemChanged(Item newSelectedItem)
        {
            // Subscribers run before SelectedItem is assigned, so reading SelectedItem inside a
            // handler still gives the previous item; handlers must use the argument.
            SelectedItemChanged?.Invoke(newSelectedItem);
            SelectedItem = newSelectedItem;
        }

        public void SetItems(IEnumerable<Item> newItems, Item defaultSelection)
        {
            var itemsListEnum = newItems;
            ItemsList = itemsListEnum;

            // The current selection is kept when its key is non-empty and still in the new list.
            // For example, key "a" is kept when the new items contain "a", but an empty or absent
            // key falls back to defaultSelection.
            SelectedItem = !SelectedItem.key.IsNullOrEmpty() && itemsList.Any(i => i.key == SelectedItem.key) ? SelectedItem : defaultSelection;

            // Count() enumerates newItems once more to log how many items were found.
            SSTelemetry.SystemEvent.Generic(
                Constants.DataSourceCreationResult,
                parameters: new TelemetryParameters {{Constants.ParameterDataSourcesFound, newItems.Count()}}
            );
            
            // The refresh comes last so the view reads both the new list and the resolved
            // selection.
            view.RefreshItemsList();
        }
    }
}
