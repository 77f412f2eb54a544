// ToolbarViewAdapter.cs - V11 Avalonia adapter for ToolbarView
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// Wraps either a ToolbarView or a bare IToolbarViewModuleReact, and forwards all IToolbarView
/// members to the base's Component cast to IToolbarViewModule. It holds no state of its own.
/// </summary>
internal class ToolbarViewAdapter : ViewAdapter<IToolbarViewModuleReact>, IToolbarView
{
    /// <summary>
    /// Used by ToolbarView.View, which passes the control itself.
    /// </summary>
    public ToolbarViewAdapter(ToolbarView view) : base(view)
    {
    }

    /// <summary>
    /// Used by ToolbarViewModule.GetViewAdapter, which passes the module together with a view name;
    /// that name is an empty string when reached through the module's View.
    /// </summary>
    public ToolbarViewAdapter(IToolbarViewModuleReact module, string viewName = null) : base(module, viewName)
    {
    }

    /// <summary>
    /// Returns the adapter itself rather than a new wrapper.
    /// </summary>
    public IToolbarView View => this;

    // Events delegations
    public event ToolbarViewGetToolbarItemsEventHandler GetToolbarItems
    {
        // The handler is added to the component's event directly. When the component is a
        // ToolbarView, the handler ends up on its ToolbarViewModule's event.
        add => ((IToolbarViewModule)Component).GetToolbarItems += value;
        // Removal needs the same delegate instance that was added. Removing one that was never
        // added changes nothing.
        remove => ((IToolbarViewModule)Component).GetToolbarItems -= value;
    }

    public event ToolbarViewToolbarItemClickedEventHandler ToolbarItemClicked
    {
        add => ((IToolbarViewModule)Component).ToolbarItemClicked += value;
        remove => ((IToolbarViewModule)Component).ToolbarItemClicked -= value;
    }

    public event ToolbarViewToolbarItemDoubleClickedEventHandler ToolbarItemDoubleClicked
    {
        add => ((IToolbarViewModule)Component).ToolbarItemDoubleClicked += value;
        remove => ((IToolbarViewModule)Component).ToolbarItemDoubleClicked -= value;
    }

    public event ToolbarViewToolbarItemContextMenuEventHandler ToolbarItemContextMenu
    {
        add => ((IToolbarViewModule)Component).ToolbarItemContextMenu += value;
        remove => ((IToolbarViewModule)Component).ToolbarItemContextMenu -= value;
    }

    public event ToolbarViewToolbarMouseEnterItemEventHandler ToolbarMouseEnterItem
    {
        add => ((IToolbarViewModule)Component).ToolbarMouseEnterItem += value;
        remove => ((IToolbarViewModule)Component).ToolbarMouseEnterItem -= value;
    }

    public event ToolbarViewToolbarMouseLeaveItemEventHandler ToolbarMouseLeaveItem
    {
        add => ((IToolbarViewModule)Component).ToolbarMouseLeaveItem += value;
        remove => ((IToolbarViewModule)Component).ToolbarMouseLeaveItem -= value;
    }

    public event ToolbarViewToolbarSubMenuClickedEventHandler ToolbarSubMenuClicked
    {
        add => ((IToolbarViewModule)Component).ToolbarSubMenuClicked += value;
        remove => ((IToolbarViewModule)Component).ToolbarSubMenuClicked -= value;
    }

    // Properties delegations
    public ToolbarSize Size
    {
        // This property and the other two pass through on every get and set, with nothing cached
        // here.
        get => ((IToolbarViewModule)Component).Size;
        set => ((IToolbarViewModule)Component).Size = value;
    }

    public ToolbarType Type
    {
        get => ((IToolbarViewModule)Component).Type;
        set => ((IToolbarViewModule)Component).Type = value;
    }

    public ToolbarSubMenuPosition MenuPosition
    {
        get => ((IToolbarViewModule)Component).MenuPosition;
        set => ((IToolbarViewModule)Component).MenuPosition = value;
    }

    // Methods delegations
    public void RefreshToolbarItems() => ((IToolbarViewModule)Component).RefreshToolbarItems();

    #region Explicit IWebView implementation

    /// <summary>
    /// Reachable only through an IWebView reference, and returns the ViewName kept by the
    /// ViewAdapter base.
    /// </summary>
    string IWebView.ViewName => ViewName;

    #endregion Explicit IWebView implementation
}
