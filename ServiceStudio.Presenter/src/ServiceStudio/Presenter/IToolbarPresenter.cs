/*
 * Declares a toolbar presenter that takes its items as an array, reports the outcome as a bool and
 * raises drag events. It also declares the item shape: a toolbar item with click, hover,
 * double-click and context-menu actions, plus a list of child interaction items.
 */
using System;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IToolbarPresenter
    {
        event DragSourceRequestedEventHandler DragSourceRequested;
        event DragStartRequestedEventHandler DragStartRequested;

        bool SetItems(IToolbarPresenterItem[] items);
    }

    public interface IToolbarPresenterItem
    {
        ToolbarItem toolbarItem { get; set; }
        Action action { get; set; }
        Action mouseEnterAction { get; set; }
        Action mouseLeaveAction { get; set; }
        Action doubleClickAction { get; set; }
        Action<ContextMenuArgs> contextMenuAction { get; set; }
        System.Collections.Generic.IList<InteractionItem> children { get; set; }
    }
}
