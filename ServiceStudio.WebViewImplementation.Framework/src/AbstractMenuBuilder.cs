/*
 * Turns a flat sequence of InteractionItems into the top-level list of Avalonia menu objects,
 * nesting items under parent menu items named by ParentItemText. Subclasses create the concrete
 * items, separators and parents and attach the children. InnerBuildMenu drives these calls in
 * input order and returns only the top-level objects. A parent is created lazily the first time an
 * item names it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

using ServiceStudio.Presenter;

namespace ServiceStudio.WebViewImplementation.Framework;

public abstract class AbstractMenuBuilder<MenuItemType, SeparatorType>
    where MenuItemType : AvaloniaObject
    where SeparatorType : AvaloniaObject
{
    protected internal abstract MenuItemType BuildMenuItem(
        InteractionItem interactionItem,
        Action<Action> executeMenuAction,
        bool shouldDisableMenus = false);

    protected internal abstract SeparatorType BuildSeparator();

    protected abstract MenuItemType BuildMenuItem(
       string parentItemText,
       bool shouldDisableMenus = false);

    protected abstract void AddMenuItem(MenuItemType parent, AvaloniaObject menuItem);

    protected IEnumerable<AvaloniaObject> InnerBuildMenu(
        IEnumerable<InteractionItem>? interactionItems,
        Action<Action> executeMenuAction,
        bool shouldDisableMenus = false)
    {
        if (interactionItems is null)
            return Enumerable.Empty<AvaloniaObject>();

        var items = new List<AvaloniaObject>();
        // Maps item text to the built object so a later item can find its parent by text. The
        // first object registered under a text wins.
        var allItems = new Dictionary<string, AvaloniaObject>();

        void AddMenuItemToAllItems(string menuItemName, AvaloniaObject? menuItem)
        {
            if (menuItem is null || menuItemName is null)
                return;

            if (!allItems.TryGetValue(menuItemName, out _))
                allItems.Add(menuItemName, menuItem);
        }

        foreach (var interactionItem in interactionItems)
        {
            AvaloniaObject menuItem;
            if (interactionItem.IsSeparator)
            {
                // Consecutive separators collapse only at the top level: [A, sep, sep, B] yields
                // A, separator, B. Separators placed under a parent are not checked.
                if (items.LastOrDefault() is Separator)
                {
                    continue;
                }

                menuItem = BuildSeparator();
            }
            else
            {
                menuItem = BuildMenuItem(interactionItem, executeMenuAction, shouldDisableMenus);
            }

            // Items whose parent is a combo box are not nested and go to the top level.
            if (interactionItem.HasParent && !interactionItem.ParentItemIsComboBox)
            {
                // A parent found here is reused, including an earlier ordinary item with that
                // text, which lets menus nest deeper. Otherwise a new parent is built and appended
                // to the top level.
                if (!allItems.TryGetValue(interactionItem.ParentItemText, out var parentItem))
                {
                    parentItem = BuildMenuItem(interactionItem.ParentItemText, shouldDisableMenus);
                    items.Add(parentItem);
                    AddMenuItemToAllItems(interactionItem.ParentItemText, parentItem);
                }

                // Separators are never registered, so they can never become parents.
                if (interactionItem.IsSeparator == false)
                    AddMenuItemToAllItems(interactionItem.Text, menuItem);

                AddMenuItem((MenuItemType)parentItem, menuItem);
            }
            else
            {
                if (interactionItem.IsSeparator == false)
                    AddMenuItemToAllItems(interactionItem.Text, menuItem);

                items.Add(menuItem);
            }
        }

        return items;
    }
}
