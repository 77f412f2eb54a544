/*
 * Connects a toolbar view to an array of presenter items. The constructor applies the view's size,
 * type and menu position, subscribes to its events and then loads it. The view pulls the item list
 * through GetToolbarItems and reports clicks, menus and hover as a numeric index into the current
 * array, which the handlers turn into that item's actions. SetItems replaces the array and
 * refreshes the view only when the contents differ, and drag requests are passed on to this
 * presenter's own events.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ServiceStudio.DragDrop;
using ServiceStudio.View;

namespace ServiceStudio.Presenter;

public class ToolbarPresenter : IToolbarPresenter
{
    private readonly IToolbarView view;
    
    /// <summary>
    /// Held weakly, so a finished task can be collected; once collected, the next click is no
    /// longer blocked.
    /// </summary>
    private System.WeakReference<Task> lastExecuteInViewTask;
    
    /// <summary>
    /// Starts empty so the handlers and GetToolbarItems work before SetItems is first called.
    /// </summary>
    private IToolbarPresenterItem[] items = Array.Empty<IToolbarPresenterItem>();
    
    public ToolbarPresenter(IToolbarView view, ToolbarSize size = ToolbarSize.Medium, ToolbarType type = ToolbarType.Text, ToolbarSubMenuPosition subMenuPosition = ToolbarSubMenuPosition.AlignMenuBox)
    {
        this.view = view;
        view.Size = size;
        view.Type = type;
        view.MenuPosition = subMenuPosition;
        view.GetToolbarItems += ViewGetToolbarItems;
        view.ToolbarItemClicked += ViewToolbarItemClicked;
        view.ToolbarItemDoubleClicked += ViewToolbarItemDoubleClicked;
        view.ToolbarItemContextMenu += ViewToolbarItemContextMenu;
        view.ToolbarSubMenuClicked += ViewToolbarSubMenuClicked;
        view.ToolbarMouseEnterItem += ViewToolbarMouseEnterItem;
        view.ToolbarMouseLeaveItem += ViewToolbarMouseLeaveItem;
        view.DragSourceRequested += View_DragSourceRequested;
        ((IDragSourceSubject)view).DragStartRequested += View_DragStartRequested;
        // Called last so every handler is attached before the view loads.
        view.Load();
    }

    public event DragSourceRequestedEventHandler DragSourceRequested;

    public event DragStartRequestedEventHandler DragStartRequested;

    /// <summary>
    /// Returns false and skips the refresh when the new items match the current ones; a null
    /// argument stores an empty array.
    /// </summary>
    public bool SetItems(IToolbarPresenterItem[] newItems)
    {
        if (AreSame(newItems))
        {
            return false;
        }

        items = newItems ?? Array.Empty<IToolbarPresenterItem>();
        view.RefreshToolbarItems();
        return true;
    }

    private bool AreSame(IToolbarPresenterItem[] newItems)
    {
        // When either array is null or the lengths differ, they match only if both are null; three
        // old items against two new gives false.
        if (items == null || newItems == null ||
            items.Length != newItems.Length)
        {
            return items == null && newItems == null;
        }

        for (int i = 0; i < newItems.Length; i++)
        {
            var item1 = items.ElementAt(i);
            var item2 = newItems.ElementAt(i);

            var(tool1, tool2) = (item1.toolbarItem, item2.toolbarItem);
            var(action1, action2) = (item1.action, item2.action);
            // Items match when their toolbar items are equal and their actions are equal. A null
            // action matches only a null action.
            if (!tool1.Equals(tool2) ||
                !Equals(action1, action2))
            {
                return false;
            }
        }

        return true;
    }

    private ToolbarItem[] ViewGetToolbarItems()
    {
        return items.Select(i => i.toolbarItem).ToArray();
    }

    private void ViewToolbarItemClicked(double index)
    {
        // The view sends the index as a double, which is truncated: 2.0 gives 2. Indexes at or
        // past the end, for example after SetItems shrank the list, are ignored.
        int intIndex = (int)index;
         
        if (intIndex >= items.Length)
        {
            return;
        }

        var action = items[intIndex].action;
        AsyncExecuteActionInView(action);
    }

    private void ViewToolbarItemDoubleClicked(double index)
    {
        int intIndex = (int)index;

        if (intIndex >= items.Length)
        {
            return;
        }
        
        var action = items[intIndex].doubleClickAction;
        AsyncExecuteActionInView(action);
    }

    /// <summary>
    /// Runs the action through the view only when no earlier run is still in progress, so a click
    /// during a running action is dropped, not queued. A null action does nothing, and the loop
    /// body runs at most once.
    /// </summary>
    private void AsyncExecuteActionInView(Action action)
    {
        Action localAction = action;
        while (localAction is not null)
        {
            var lastTask = this.lastExecuteInViewTask; 
            if (lastTask is not null && lastTask.TryGetTarget(out var task) && !task.IsCompleted)
            {
                break;
            }
            
            this.lastExecuteInViewTask = new System.WeakReference<Task>(view.AsyncExecuteInView(action));
            break;
        }
    }

    private void ViewToolbarItemContextMenu(double index, double mouseX, double mouseY, double anchorY)
    {
        int intIndex = (int)index;

        if(intIndex >= items.Length)
        {
            return;
        }
        var item = items[intIndex];
        if(item.contextMenuAction != null)
        {
            // The context menu action receives the mouse position and anchor and runs only while
            // the view is not disposed.
            ViewExtensions2.InvokeIfNotDisposed(view, () => item.contextMenuAction.Invoke(new ContextMenuArgs(mouseX, mouseY, anchorY)));
        }
    }

    private void ViewToolbarSubMenuClicked(double index, double mouseX, double mouseY, double anchorY)
    {
        int intIndex = (int)index;

        if (intIndex >= items.Length)
        {
            return;
        }
        var menuItems = items[intIndex].children;

        // An item without children shows no submenu.
        if (menuItems != null)
        {
            view.ShowContextMenu(menuItems, mouseX, mouseY, anchorY);
        }
    }

    private void ViewToolbarMouseEnterItem(double index)
    {
        int intIndex = (int)index;

        if (intIndex >= items.Length)
        {
            return;
        }

        var item = items[intIndex];
        if (item != null)
        {
            // The item's enter action is passed on as is, even if null.
            ViewExtensions2.InvokeIfNotDisposed(view, item.mouseEnterAction);
        }
    }

    private void ViewToolbarMouseLeaveItem(double index)
    {
        int intIndex = (int)index;

        if (intIndex >= items.Length)
        {
            return;
        }

        var item = items[intIndex];
        if (item != null)
        {
            ViewExtensions2.InvokeIfNotDisposed(view, item.mouseLeaveAction);
        }
    }

    private IDraggableObject View_DragSourceRequested(string sourceType)
    {
        // Returns null when nothing is subscribed.
        return this.DragSourceRequested?.Invoke(sourceType);
    }

    private DragInfo View_DragStartRequested(IDraggableObject elementToDrag)
    {
        return this.DragStartRequested?.Invoke(elementToDrag);
    }
}
