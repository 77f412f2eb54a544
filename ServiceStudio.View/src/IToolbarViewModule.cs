/*
 * Contract for a toolbar module. The implementer raises GetToolbarItems to get its items and
 * raises events for clicks, double clicks, context menus, mouse enter and leave and submenu
 * clicks. Callers set size, type and submenu position, then call RefreshToolbarItems.
 */
using ServiceStudio.Presenter;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface IToolbarViewModule
    {
        IToolbarView View { get; }

        //Events
        event ToolbarViewGetToolbarItemsEventHandler GetToolbarItems;
        event ToolbarViewToolbarItemClickedEventHandler ToolbarItemClicked;
        event ToolbarViewToolbarItemDoubleClickedEventHandler ToolbarItemDoubleClicked;
        event ToolbarViewToolbarItemContextMenuEventHandler ToolbarItemContextMenu;
        event ToolbarViewToolbarMouseEnterItemEventHandler ToolbarMouseEnterItem;
        event ToolbarViewToolbarMouseLeaveItemEventHandler ToolbarMouseLeaveItem;
        event ToolbarViewToolbarSubMenuClickedEventHandler ToolbarSubMenuClicked;
            
        //Properties
        ToolbarSize Size { set; get; }
        ToolbarType Type { set; get; }
        ToolbarSubMenuPosition MenuPosition { set; get; }

        void RefreshToolbarItems();
    }    
}
