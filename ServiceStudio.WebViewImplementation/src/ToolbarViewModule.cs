// ToolbarViewModule.cs - V11 Avalonia
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
/// </summary>
public interface IToolbarViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IToolbarViewModule
{
}

/// <summary>
/// Holds the toolbar's C# state and bridges it to the Toolbar.view script. Calls go out through
/// ExecutionEngine.ExecuteMethod. Calls from the script arrive on the Properties object made by
/// CreateNativeObject, which raises this class's events, and property values go out through
/// PropertiesValues.
/// </summary>
public class ToolbarViewModule : ViewModuleContainer, IToolbarViewModuleReact
{
    /// <summary>
    /// Adapter cached by GetViewAdapter, null until first requested.
    /// </summary>
    private IToolbarView view;

    #region IToolbarView Implementation

    /// <summary>
    /// Passes an empty view name. The property is virtual, so a subclass can return a different
    /// adapter.
    /// </summary>
    public virtual IToolbarView View => GetViewAdapter("");

    /// <summary>
    /// Only the first call builds the adapter, so the viewName of that call is the one kept. For
    /// example, calling GetViewAdapter("b") after View has been read still returns the adapter made
    /// with "".
    /// </summary>
    internal IToolbarView GetViewAdapter(string viewName) => view ?? (view = new ToolbarViewAdapter(this, viewName));

    #endregion

    #region IToolbarViewModule events

    /// <summary>
    /// Raised only by Properties.GetToolbarItems. If several handlers subscribe, only the last
    /// handler's returned array reaches the script.
    /// </summary>
    public event ToolbarViewGetToolbarItemsEventHandler GetToolbarItems;

    public event ToolbarViewToolbarItemClickedEventHandler ToolbarItemClicked;

    public event ToolbarViewToolbarItemDoubleClickedEventHandler ToolbarItemDoubleClicked;

    public event ToolbarViewToolbarItemContextMenuEventHandler ToolbarItemContextMenu;

    public event ToolbarViewToolbarMouseEnterItemEventHandler ToolbarMouseEnterItem;

    public event ToolbarViewToolbarMouseLeaveItemEventHandler ToolbarMouseLeaveItem;

    public event ToolbarViewToolbarSubMenuClickedEventHandler ToolbarSubMenuClicked;

    #endregion IToolbarViewModule events

    #region IToolbarViewModule Properties

    /// <summary>
    /// Plain auto-properties: setting one sends nothing to the script here, and the value is read
    /// only when PropertiesValues is evaluated.
    /// </summary>
    public ToolbarSize Size { get; set; }

    public ToolbarType Type { get; set; }

    public ToolbarSubMenuPosition MenuPosition { get; set; }

    #endregion IToolbarViewModule Properties

    #region IToolbarViewModule Methods

    public void RefreshToolbarItems()
    {
        // The string is the method name looked up on the script side, so renaming it there needs
        // the same change here.
        ExecutionEngine.ExecuteMethod(this, "refreshToolbarItems");
    }

    #endregion IToolbarViewModule Methods

    #region ViewModule Implementation
    /// <summary>
    /// The bundle path, native object name and module name together identify the script counterpart
    /// of this class.
    /// </summary>
    protected override string MainJsSource => @"/ServiceStudio.WebViewImplementation/Generated/Toolbar.view.js";

    protected override string NativeObjectName => "ToolbarView";

    protected override string ModuleName => "Toolbar.view";

    /// <summary>
    /// Each call returns a new Properties bound to this module, and every script-to-C# call passes
    /// through it.
    /// </summary>
    protected override object CreateNativeObject()
    {
        return new Properties(this);
    }

    /// <summary>
    /// Each name is the camelCase form of a Properties method below, so adding an event means
    /// adding both.
    /// </summary>
    protected override string[] Events => new[] {
        "getToolbarItems",
        "toolbarItemClicked",
        "toolbarItemDoubleClicked",
        "toolbarItemContextMenu",
        "toolbarMouseEnterItem",
        "toolbarMouseLeaveItem",
        "toolbarSubMenuClicked",
    };

    /// <summary>
    /// A new array is built on every read, so it carries the Size, Type and MenuPosition values
    /// current at that moment, keyed by camelCase names.
    /// </summary>
    protected override KeyValuePair<string, object>[] PropertiesValues => new[] {
        new KeyValuePair<string, object>("size", Size),
        new KeyValuePair<string, object>("type", Type),
        new KeyValuePair<string, object>("menuPosition", MenuPosition),
    };

    #endregion ViewModule Implementation

    #region Receives events and properties calls

    /// <summary>
    /// Turns each call from the script into the matching event on Owner.
    /// </summary>
    private class Properties : IProperties
    {
        #region View implementation

        protected ToolbarViewModule Owner { get; }

        public Properties(ToolbarViewModule owner)
        {
            Owner = owner;
        }

        #endregion View implementation


        #region Synchronous events

        /// <summary>
        /// Returns null when no handler is attached, because the null-conditional invoke yields
        /// null for a missing delegate.
        /// </summary>
        public ToolbarItem[] GetToolbarItems() => Owner.GetToolbarItems?.Invoke();

        /// <summary>
        /// The id arrives as a double. With no subscriber, the call does nothing.
        /// </summary>
        public void ToolbarItemClicked(double id) => Owner.ToolbarItemClicked?.Invoke(id);

        public void ToolbarItemDoubleClicked(double id) => Owner.ToolbarItemDoubleClicked?.Invoke(id);

        /// <summary>
        /// Passes id, x, y and token through unchanged and in that order.
        /// </summary>
        public void ToolbarItemContextMenu(double id, double x, double y, double token) => Owner.ToolbarItemContextMenu?.Invoke(id, x, y, token);

        public void ToolbarMouseEnterItem(double id) => Owner.ToolbarMouseEnterItem?.Invoke(id);

        public void ToolbarMouseLeaveItem(double id) => Owner.ToolbarMouseLeaveItem?.Invoke(id);
        
        public void ToolbarSubMenuClicked(double id, double x, double y, double token) => Owner.ToolbarSubMenuClicked?.Invoke(id, x, y, token);

        #endregion Synchronous events
    }

    /// <summary>
    /// The set of calls the native object offers; Properties is its implementation.
    /// </summary>
    internal interface IProperties
    {
        #region Methods called from the engine

        ToolbarItem[] GetToolbarItems();
        void ToolbarItemClicked(double id);
        void ToolbarItemDoubleClicked(double id);
        void ToolbarItemContextMenu(double id, double x, double y, double token);
        void ToolbarMouseEnterItem(double id);
        void ToolbarMouseLeaveItem(double id);
        void ToolbarSubMenuClicked(double id, double x, double y, double token);

        #endregion Methods called from the engine
    }

    #endregion Receives events and properties calls
}
