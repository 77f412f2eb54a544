/*
 * Finds the screen bounds of a context menu item named by a dash-separated label path, for
 * pointing the user at it. GetUIElementBounds reads the owner control's context menu.
 * GetTargetInContextMenu walks the path one menu level at a time. GetTargetMenuItem converts the
 * item's position to screen coordinates and hooks SubmenuOpened, so that opening a closed submenu
 * calls NotifyContextMenuChanged. That handler is removed again when the menu closes. Any
 * exception, including a non-AvaloniaObject item or duplicate headers, yields empty bounds.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.CrashAPI.ExecutionExtensions;
using ServiceStudio.CrashAPI;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal class ContextMenuPointerTarget : UIPointerTarget
    {
        internal ContextMenuPointerTarget(IExtendedWebView owner, string menuItemLabel) : base(owner, null!, menuItemLabel)
        { }

        protected override UIElementBounds GetUIElementBounds()
        {
            return Safe.Function(() =>
            {
                ContextMenu? contextMenu = (owner as AbstractViewAdapter)?.Control.ContextMenu;
                List<AvaloniaObject>? menuAsAvaloniaObjects = contextMenu?.Items.Cast<AvaloniaObject>().ToList();

                // A missing owner control or context menu gives empty bounds rather than an error.
                if (menuAsAvaloniaObjects == null)
                    return new UIElementBounds();

                MenuItem? targetMenuItem = GetTargetMenuItem(contextMenu!, menuAsAvaloniaObjects, out var targetPosition);

                if (targetMenuItem == null)
                    return new UIElementBounds();

                return new UIElementBounds
                {
                    x = targetPosition.X,
                    y = targetPosition.Y,
                    height = targetMenuItem.Bounds.Height,
                    width = targetMenuItem.Bounds.Width
                };
            }).OnError((_) => new UIElementBounds()).ExecuteWithSilentErrorHandling("ContextMenuPointerTarget", ExceptionType.DispatchOutsideContext);
        }

        private MenuItem? GetTargetMenuItem(ContextMenu contextMenu, IEnumerable<AvaloniaObject> menuItems, out Point targetPosition)
        {
            targetPosition = new Point(0, 0);
            MenuItem? targetMenuItem = GetTargetInContextMenu(menuItems);

            if (targetMenuItem == null) return targetMenuItem;

            targetPosition = GetPositionInScreen(targetMenuItem);
            SubscribeEvents(contextMenu, targetMenuItem);

            // When the target sits in a submenu, the parent's handler from an earlier call where
            // the parent was the target is removed, since that submenu is now open.
            if (targetMenuItem.Parent is MenuItem parentMenuItem)
            {
                parentMenuItem.SubmenuOpened -= HandleSubmenuOpened;

                var parentPosition = GetPositionInScreen(parentMenuItem);
                // A parent further right than its child means the submenu opened to the left, so
                // the parent item and its position are returned instead of the child.
                if (parentPosition.X > targetPosition.X)
                {
                    targetPosition = parentPosition;
                    return parentMenuItem;
                }
            }

            return targetMenuItem;
        }

        private MenuItem? GetTargetInContextMenu(IEnumerable<AvaloniaObject> firstLevelMenuItems)
        {
            // Each dash-separated part matches one level's header, e.g. "Edit-Paste" looks for
            // "Edit" at the top level, then "Paste" among its items.
            var targets = Target.ToString()!.Split('-');
            IEnumerable<AvaloniaObject> currentLevelMenuItems = firstLevelMenuItems;
            MenuItem? targetMenuItem = null;

            foreach (string target in targets)
            {
                targetMenuItem = FindTargetInMenuItems(currentLevelMenuItems, target);

                if (targetMenuItem == null)
                    break;

                // The walk only descends into open submenus, so with "Edit" closed it returns
                // "Edit" itself. A header that is not found at some level returns null.
                if (targetMenuItem.IsSubMenuOpen)
                    currentLevelMenuItems = targetMenuItem.Items.Cast<AvaloniaObject>().ToList();
                else
                    break;
            }

            return targetMenuItem;
        }

        private static MenuItem? FindTargetInMenuItems(IEnumerable<AvaloniaObject> menuItems, string target)
        {
            // SingleOrDefault throws when two items share a header, which the caller's error
            // handler turns into empty bounds.
            return menuItems
                .OfType<MenuItem>()
                .SingleOrDefault(el => el.Header.ToString() == target);
        }

        private static Point GetPositionInScreen(MenuItem menuItem)
        {
            PixelPoint screenPos = menuItem.PointToScreen(new Point(0, 0));
            return new Point(screenPos.X, screenPos.Y);
        }

        private void HandleSubmenuOpened(object? sender, RoutedEventArgs a)
        {
            NotifyContextMenuChanged();
        }

        private void SubscribeEvents(ContextMenu contextMenu, MenuItem targetMenuItem)
        {
            // Only a target with a closed submenu is hooked, so the pointer can be recomputed once
            // that submenu opens and deeper items become reachable.
            if (targetMenuItem.HasSubMenu && !targetMenuItem.IsSubMenuOpen)
                targetMenuItem.SubmenuOpened += HandleSubmenuOpened;

            // Each call adds a new Closed handler that detaches SubmenuOpened from this target
            // item.
            contextMenu.Closed += (object? sender, RoutedEventArgs args) =>
            {
                targetMenuItem.SubmenuOpened -= HandleSubmenuOpened;
            };
        }

    }

}
