/*
 * Hosts a select-item control as a React view. The script side pulls its size, item list,
 * visible-item limit and current selection from the host through events, and reports list requests
 * and selection changes back. SelectItemView owns a SelectItemViewModule and forwards events,
 * properties and RefreshItemsList to it, and SelectItemViewAdapter does the same behind
 * ISelectItemView for either the view or a module. The module stores the four settings and hands
 * them to the script through PropertiesValues. It routes script calls through a nested Properties
 * object, which raises its events or returns defaults when nobody listens.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    public class SelectItemView : ExtendedReactView, ISelectItemViewModule
    {
        private ISelectItemView view = null!;
        /// <summary>
        /// The adapter is created on the first read and reused after that.
        /// </summary>
        public ISelectItemView View => view ?? (view = new SelectItemViewAdapter(this));

        /// <summary>
        /// Each view builds its own module, and every member below reaches it through MainModule.
        /// </summary>
        public SelectItemView() : base(new SelectItemViewModule()){}

        /// <summary>
        /// The typed cast relies on the constructor having passed a SelectItemViewModule to the
        /// base.
        /// </summary>
        protected new SelectItemViewModule MainModule => (SelectItemViewModule) base.MainModule;

        public event SelectItemViewGetInputSizeEventHandler? GetInputSize
        {
            add { MainModule.GetInputSize += value; }
            remove { MainModule.GetInputSize -= value; }
        }
        
        public event SelectItemViewGetItemsListEventHandler? GetItemsList
        {
            add { MainModule.GetItemsList += value; }
            remove { MainModule.GetItemsList -= value; }
        }
        
        public event SelectItemViewGetMaxVisibleItemsEventHandler? GetMaxVisibleItems
        {
            add { MainModule.GetMaxVisibleItems += value; }
            remove { MainModule.GetMaxVisibleItems -= value; }
        }
        
        public event SelectItemViewGetSelectedItemEventHandler? GetSelectedItem
        {
            add { MainModule.GetSelectedItem += value; }
            remove { MainModule.GetSelectedItem -= value; }
        }
        
        public event SelectItemViewItemsListRequestedEventHandler? ItemsListRequested
        {
            add { MainModule.ItemsListRequested += value; }
            remove { MainModule.ItemsListRequested -= value; }
        }
        
        public event SelectItemViewSelectedItemChangedEventHandler? SelectedItemChanged
        {
            add { MainModule.SelectedItemChanged += value; }
            remove { MainModule.SelectedItemChanged -= value; }
        }
        
        /// <summary>
        /// The value is stored on the module, not here, so the view and any adapter over the module
        /// see the same value.
        /// </summary>
        public string? DataTelemetryArea
        {
            get => MainModule.DataTelemetryArea;
            set => MainModule.DataTelemetryArea = value;
        }
        
        public string? Label
        {
            get => MainModule.Label;
            set => MainModule.Label = value;
        }
        
        public bool Searchable
        {
            get => MainModule.Searchable;
            set => MainModule.Searchable = value;
        }
        
        public LoadItemsMode LoadItemsMode
        {
            get => MainModule.LoadItemsMode;
            set => MainModule.LoadItemsMode = value;
        }
        
        /// <summary>
        /// Delegates to the module, which sends refreshItemsList to the script side.
        /// </summary>
        public void RefreshItemsList()
        {
            MainModule.RefreshItemsList();
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ISelectItemViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ISelectItemViewModule
    {
    }

    public class SelectItemViewModule : ReactViewControl.ViewModuleContainer, ISelectItemViewModuleReact
    {
        private ISelectItemView view = null!;
        public virtual ISelectItemView View => GetViewAdapter("");
        /// <summary>
        /// Caches the first adapter, so a later call with a different viewName still returns it and
        /// keeps the first call's name.
        /// </summary>
        internal ISelectItemView GetViewAdapter(string viewName) => view ?? (view = new SelectItemViewAdapter(this, viewName));

        /// <summary>
        /// These backing events are raised by Properties when the script calls in, and any of them
        /// may have no subscriber.
        /// </summary>
        public event SelectItemViewGetInputSizeEventHandler? GetInputSize;
        public event SelectItemViewGetItemsListEventHandler? GetItemsList;
        public event SelectItemViewGetMaxVisibleItemsEventHandler? GetMaxVisibleItems;
        public event SelectItemViewGetSelectedItemEventHandler? GetSelectedItem;
        public event SelectItemViewItemsListRequestedEventHandler? ItemsListRequested;
        public event SelectItemViewSelectedItemChangedEventHandler? SelectedItemChanged;

        /// <summary>
        /// Plain auto-properties whose current values reach the script through PropertiesValues.
        /// </summary>
        public string? DataTelemetryArea { get; set; }
        public string? Label { get; set; }
        public bool Searchable { get; set; }
        public LoadItemsMode LoadItemsMode { get; set; }

        /// <summary>
        /// Runs the script method refreshItemsList on this module through ExecutionEngine; nothing
        /// is returned to the caller.
        /// </summary>
        public void RefreshItemsList()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshItemsList");
        }

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/SelectItem.view.js";

        protected override string NativeObjectName => "SelectItemView";

        protected override string ModuleName => "SelectItem.view";

        /// <summary>
        /// Returns a new Properties bound to this module, and script calls to it raise the events
        /// above.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Each of the six names pairs with the IProperties method of the same name written in
        /// camelCase, in the same order.
        /// </summary>
        protected override string[] Events => new[] { "getInputSize", "getItemsList", "getMaxVisibleItems", "getSelectedItem", "itemsListRequested", "selectedItemChanged" };

        /// <summary>
        /// A new array is built on every read, so it carries the values current at that moment. The
        /// null-forgiving operator lets a null DataTelemetryArea or Label pass through as null, and
        /// LoadItemsMode is passed as its enum value.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new[]
        {
            new KeyValuePair<string, object>("dataTelemetryArea", DataTelemetryArea!),
            new KeyValuePair<string, object>("label", Label!),
            new KeyValuePair<string, object>("searchable", Searchable),
            new KeyValuePair<string, object>("loadItemsMode", LoadItemsMode),
        };

        /// <summary>
        /// The methods that return values answer queries from the script, and the void methods
        /// relay notifications to the host events.
        /// </summary>
        internal interface IProperties
        {
            InputSize GetInputSize();
            Item[]? GetItemsList();
            double GetMaxVisibleItems();
            Item GetSelectedItem();
            void ItemsListRequested();
            void SelectedItemChanged(Item selectedItem);
        }

        private class Properties : IProperties
        {
            protected SelectItemViewModule Owner { get; }

            public Properties(SelectItemViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// With no subscriber the script gets default(InputSize); with several handlers, the
            /// last one's result is returned.
            /// </summary>
            public InputSize GetInputSize()
            {
                return Owner.GetInputSize?.Invoke() ?? default;
            }
            
            /// <summary>
            /// With no subscriber this returns null, which the nullable return type allows.
            /// </summary>
            public Item[]? GetItemsList()
            {
                return Owner.GetItemsList?.Invoke() ?? null;
            }
            
            /// <summary>
            /// With no subscriber this returns 0, so an unhandled view reports zero visible items.
            /// </summary>
            public double GetMaxVisibleItems()
            {
                return Owner.GetMaxVisibleItems?.Invoke() ?? 0;
            }
            
            /// <summary>
            /// With no subscriber this returns default(Item).
            /// </summary>
            public Item GetSelectedItem()
            {
                return Owner.GetSelectedItem?.Invoke() ?? default;
            }
            
            public void ItemsListRequested()
            {
                Owner.ItemsListRequested?.Invoke();
            }
            
            /// <summary>
            /// Passes the item the script selected to subscribers unchanged; nothing happens when
            /// there is no subscriber.
            /// </summary>
            public void SelectedItemChanged(Item selectedItem)
            {
                Owner.SelectedItemChanged?.Invoke(selectedItem);
            }
        }
    }
    
    /// <summary>
    /// Adds nothing, so a dialog hosting this view uses the base DialogConfiguration settings.
    /// </summary>
    class SelectItemViewDialogConfiguration : Framework.DialogConfiguration {}
    
    /// <summary>
    /// Every member forwards to Component from the ViewAdapter base, so this adapter holds no state
    /// of its own.
    /// </summary>
    class SelectItemViewAdapter : ViewAdapter<ISelectItemViewModuleReact>, ISelectItemView
    {
        public SelectItemViewAdapter(SelectItemView view) : base(view) {}
        public SelectItemViewAdapter(ISelectItemViewModuleReact module, string? viewName = null) : base(module, viewName) {}

        public ISelectItemView View => this;        
        
        public event SelectItemViewGetInputSizeEventHandler? GetInputSize
        {
            add { Component.GetInputSize += value; }
            remove { Component.GetInputSize -= value; }
        }
        
        public event SelectItemViewGetItemsListEventHandler? GetItemsList
        {
            add { Component.GetItemsList += value; }
            remove { Component.GetItemsList -= value; }
        }
        
        public event SelectItemViewGetMaxVisibleItemsEventHandler? GetMaxVisibleItems
        {
            add { Component.GetMaxVisibleItems += value; }
            remove { Component.GetMaxVisibleItems -= value; }
        }
        
        public event SelectItemViewGetSelectedItemEventHandler? GetSelectedItem
        {
            add { Component.GetSelectedItem += value; }
            remove { Component.GetSelectedItem -= value; }
        }
        
        public event SelectItemViewItemsListRequestedEventHandler? ItemsListRequested
        {
            add { Component.ItemsListRequested += value; }
            remove { Component.ItemsListRequested -= value; }
        }
        
        public event SelectItemViewSelectedItemChangedEventHandler? SelectedItemChanged
        {
            add { Component.SelectedItemChanged += value; }
            remove { Component.SelectedItemChanged -= value; }
        }
        
        public string? DataTelemetryArea
        {
            get => Component.DataTelemetryArea;
            set => Component.DataTelemetryArea = value;
        }
        
        public string? Label
        {
            get => Component.Label;
            set => Component.Label = value;
        }
        
        public bool Searchable
        {
            get => Component.Searchable;
            set => Component.Searchable = value;
        }
        
        public LoadItemsMode LoadItemsMode
        {
            get => Component.LoadItemsMode;
            set => Component.LoadItemsMode = value;
        }
        
        public void RefreshItemsList()
        {
            Component.RefreshItemsList();
        }

        /// <summary>
        /// Exposes the base ViewName to callers holding the adapter as IWebView.
        /// </summary>
        string? IWebView.ViewName => ViewName;
    }
}
