// ToolbarView.cs - V11 Avalonia
using System;
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// React-backed control that implements IToolbarViewModule by relaying every member to the
/// ToolbarViewModule created in its constructor. Because nothing is stored here, the control and
/// its module always expose the same state and events.
/// </summary>
public class ToolbarView : ExtendedReactView, IToolbarViewModule
{
    /// <summary>
    /// Cached adapter, which stays null until View is first read.
    /// </summary>
    private IToolbarView view;

    #region IToolbarView Implementation

    /// <summary>
    /// Builds the ToolbarViewAdapter on first access and returns that same instance afterwards. The
    /// adapter wraps this control rather than the module, so calls through it pass through one more
    /// level of forwarding.
    /// </summary>
    public IToolbarView View => view ?? (view = new ToolbarViewAdapter(this));

    #endregion

    /// <summary>
    /// Each control gets a fresh ToolbarViewModule, which is handed to ExtendedReactView as its
    /// main module.
    /// </summary>
    public ToolbarView() : base(new ToolbarViewModule()) { }

    /// <summary>
    /// Casts the base main module back to the concrete type. The cast holds because the only
    /// constructor supplies a ToolbarViewModule.
    /// </summary>
    protected ToolbarViewModule MainModule => (ToolbarViewModule)base.MainModule;

    #region IToolbarViewModule events

    public event ToolbarViewGetToolbarItemsEventHandler GetToolbarItems
    {
        // Handlers land on the module's field-like event. The module's Properties object raises
        // that event when the script side calls in.
        add => MainModule.GetToolbarItems += value;
        remove => MainModule.GetToolbarItems -= value;
    }

    public event ToolbarViewToolbarItemClickedEventHandler ToolbarItemClicked
    {
        add => MainModule.ToolbarItemClicked += value;
        remove => MainModule.ToolbarItemClicked -= value;
    }

    public event ToolbarViewToolbarItemDoubleClickedEventHandler ToolbarItemDoubleClicked
    {
        add => MainModule.ToolbarItemDoubleClicked += value;
        remove => MainModule.ToolbarItemDoubleClicked -= value;
    }

    public event ToolbarViewToolbarItemContextMenuEventHandler ToolbarItemContextMenu
    {
        add => MainModule.ToolbarItemContextMenu += value;
        remove => MainModule.ToolbarItemContextMenu -= value;
    }

    public event ToolbarViewToolbarMouseEnterItemEventHandler ToolbarMouseEnterItem
    {
        add => MainModule.ToolbarMouseEnterItem += value;
        remove => MainModule.ToolbarMouseEnterItem -= value;
    }

    public event ToolbarViewToolbarMouseLeaveItemEventHandler ToolbarMouseLeaveItem
    {
        add => MainModule.ToolbarMouseLeaveItem += value;
        remove => MainModule.ToolbarMouseLeaveItem -= value;
    }

    public event ToolbarViewToolbarSubMenuClickedEventHandler ToolbarSubMenuClicked
    {
        add => MainModule.ToolbarSubMenuClicked += value;
        remove => MainModule.ToolbarSubMenuClicked -= value;
    }

    #endregion IToolbarViewModule events

    #region IToolbarViewModule Properties

    /// <summary>
    /// Size, Type and MenuPosition live on the module, which reads them when it builds its
    /// PropertiesValues list.
    /// </summary>
    public ToolbarSize Size
    {
        get => MainModule.Size;
        set => MainModule.Size = value;
    }

    public ToolbarType Type
    {
        get => MainModule.Type;
        set => MainModule.Type = value;
    }

    public ToolbarSubMenuPosition MenuPosition
    {
        get => MainModule.MenuPosition;
        set => MainModule.MenuPosition = value;
    }

    #endregion IToolbarViewModule Properties

    #region IToolbarViewModule Methods

    public void RefreshToolbarItems()
    {
        // Asks the module to run refreshToolbarItems on the script side. The items themselves are
        // supplied only through the GetToolbarItems handler.
        MainModule.RefreshToolbarItems();
    }

    #endregion IToolbarViewModule Methods
}
