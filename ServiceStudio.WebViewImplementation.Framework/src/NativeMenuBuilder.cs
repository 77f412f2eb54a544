/*
 * Fills Avalonia native menus lazily. Top menus start empty, and each submenu stores a rebuild
 * callback in an attached property that runs whenever the submenu raises NeedsUpdate. The callback
 * posts menuItemsGetter to a contextual dispatcher and waits a bounded time for the items, then
 * clears the submenu and refills it through the inherited InnerBuildMenu. Leaf items use the same
 * attached property to hold their click closure, which OnMenuItemClick invokes. Clearing walks the
 * menu tree to unhook handlers and drop those closures before removing items.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using ContextualDispatcher;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.ProcessWatcher.Types;
using ServiceStudio.Telemetry;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using KeyGesture = Avalonia.Input.KeyGesture;
using MenuItem = Avalonia.Controls.MenuItem;

namespace ServiceStudio.WebViewImplementation.Framework
{
    // We built it in this way as Avalonia 11 does not have dynamic menu building
    public class NativeMenuBuilder : AbstractMenuBuilder<NativeMenuItem, NativeMenuItemSeparator>
    {
        /// <summary>
        /// One attached property serves two roles: on a NativeMenu it holds the rebuild callback,
        /// and on a NativeMenuItem it holds the click callback. Its default is null, and the true
        /// argument makes it inherited.
        /// </summary>
        static readonly AttachedProperty<Action?> MenuItemsBuilderProperty =
            AvaloniaProperty.RegisterAttached<AvaloniaObject, Action?>("MenuItemsBuilder", typeof(AvaloniaObject), null, true);

        public static readonly NativeMenuBuilder Instance = new NativeMenuBuilder();

        public void BuildNativeTopMenus(NativeMenu? nativeMenu, IEnumerable<TopMenu> topMenus, Func<InteractionType, IEnumerable<InteractionItem>> menuItemsGetter, IContextualDispatcher contextualDispatcher, Guid contextualDispatcherFrameId, Func<bool> shouldDisableMenus)
        {
            // Runs before the null check because ClearNativeMenuItems already ignores a null menu.
            // Passing false also unhooks NeedsUpdate and drops any rebuild callback stored on the
            // menu itself.
            ClearNativeMenuItems(nativeMenu, false);

            if (nativeMenu == null)
            {
                return;
            }

            foreach (var topMenu in topMenus)
            {
                // Create the menu item
                var topMenuItem = new NativeMenuItem(topMenu.title);

                // Create the sub-menu container
                var topSubMenu = new NativeMenu();
                // Nothing is built here; the submenu fills itself each time it raises NeedsUpdate.
                topSubMenu.NeedsUpdate += OnMenuNeedsUpdate;
                // shouldDisableMenus is a Func that is evaluated on each rebuild, so the disabled
                // state is read when the menu updates rather than when it is created.
                topSubMenu.SetValue(MenuItemsBuilderProperty, () => BuildNativeMenu(topSubMenu, topMenu.id, menuItemsGetter, contextualDispatcher, contextualDispatcherFrameId, shouldDisableMenus()));

                // Add the sub-menu to the menu item
                topMenuItem.Menu = topSubMenu;

                // Add the menu item to the menu
                nativeMenu.Add(topMenuItem);
            }
        }

        protected internal override NativeMenuItem BuildMenuItem(InteractionItem interactionItem, Action<Action> postMenuAction, bool shouldDisableMenus = false)
        {
            var menuItem = new NativeMenuItem();

            // Binding on the click action
            var action = interactionItem.Action;
            if (action != null)
            {
                // The click handler is shared by all items; the per-item closure lives in the
                // attached property and is run by OnMenuItemClick.
                menuItem.Click += OnMenuItemClick;
                menuItem.SetValue(MenuItemsBuilderProperty,
                    () =>
                    {
                        // When built through BuildNativeMenu, postMenuAction is DispatchAction, so
                        // the action is posted to the dispatcher frame. The click is then reported
                        // to telemetry and user-event tracking with underscores removed from the
                        // text.
                        postMenuAction(action); 
                        TelemetryTracker.TriggerNativeMenuItemClick(FormatDisplayName(interactionItem.Text));
                        UserEventTracker.TriggerNativeMenuItemClick(FormatDisplayName(interactionItem.Text));
                    });
            }

            // Binding the other properties
            menuItem.Header = FormatDisplayName(interactionItem.Text);
            // Global disabling overrides the item's own state. For example, an item with IsEnabled
            // true ends up disabled while shouldDisableMenus is true.
            menuItem.IsEnabled = !shouldDisableMenus && interactionItem.IsEnabled;

            var gesture = interactionItem.ShortcutKey.GetGesture();
            // With no gesture for the shortcut, the Gesture property is left unset.
            if (gesture != null)
            {
                menuItem.Gesture = gesture;
            }

            // A null IsChecked counts as unchecked.
            menuItem.IsChecked = interactionItem.IsChecked == true;

            if (interactionItem.Icon.IsEmpty() == false)
            {
                menuItem.Icon = Safe.Function(() =>
                {
                    var iconBitmap = (Bitmap) Images.GetBitmap(interactionItem.Icon, ImageSize.Small, true);
                    // A disabled item gets a dimmed copy of its icon; load errors are swallowed by
                    // the silent handler instead of failing the item.
                    return menuItem.IsEnabled ? iconBitmap : CreateDimmedBitmap(iconBitmap);

                }).ExecuteWithSilentErrorHandling("NativeMenuBuilder::BuildMenuItem - GetBitmap");
            }

            return menuItem;
        }

        protected internal override NativeMenuItemSeparator BuildSeparator()
        {
            return new NativeMenuItemSeparator();
        }

        private static RenderTargetBitmap CreateDimmedBitmap(Bitmap source)
        {
            // Uses the same pixel size and DPI as the source so the copy maps pixel for pixel. The
            // image is drawn at 0.4 opacity to give the faded look.
            var rtb = new RenderTargetBitmap(source.PixelSize, source.Dpi);
            using var ctx = rtb.CreateDrawingContext();
            using (ctx.PushOpacity(0.4))
            {
                ctx.DrawImage(source, new Rect(source.Size));
            }
            return rtb;
        }

        protected override NativeMenuItem BuildMenuItem(string parentItemText, bool shouldDisableMenus = false)
        {
            // Parent items always get an empty submenu for AddMenuItem to fill. Their enabled
            // state comes only from shouldDisableMenus.
            return new NativeMenuItem
            {
                Header = FormatDisplayName(parentItemText),
                IsEnabled = !shouldDisableMenus,
                Menu = new NativeMenu()
            };
        }

        protected override void AddMenuItem(NativeMenuItem parent, AvaloniaObject menuItem)
        {
            // The cast requires every child to be a NativeMenuItemBase; anything else throws
            // InvalidCastException.
            parent.Menu.Add((NativeMenuItemBase)menuItem);
        }

        private static void OnMenuNeedsUpdate(object? sender, EventArgs e)
        {
            // The sender is a menu that was subscribed in BuildNativeTopMenus. If its callback has
            // been cleared, nothing happens.
            var menu = (NativeMenu)sender!;
            var builder = menu.GetValue(MenuItemsBuilderProperty);
            builder?.Invoke();
        }

        private static void OnMenuItemClick(object? sender, EventArgs e)
        {
            // Runs the click closure stored by BuildMenuItem. Items without an action have no
            // closure, so nothing runs.
            var menuItem = (NativeMenuItem)sender!;
            var builder = menuItem.GetValue(MenuItemsBuilderProperty);
            builder?.Invoke();
        }

        public void ClearNativeMenuItems(NativeMenu? nativeMenu, bool reuseNativeMenuInstance)
        {
            if (nativeMenu == null)
            {
                return;
            }

            // Rebuild passes true to refill a menu in place, so its NeedsUpdate hook and rebuild
            // callback survive. Otherwise both are removed.
            if (!reuseNativeMenuInstance)
            {
                nativeMenu.NeedsUpdate -= OnMenuNeedsUpdate;
                nativeMenu.ClearValue(MenuItemsBuilderProperty);
            }

            // Each child item is unhooked, recursing into its submenus, before the list is
            // emptied.
            nativeMenu.Items
                .OfType<NativeMenuItem>()
                .Apply(menuItem => ClearNativeMenuItem(menuItem));
            //This should not be necessary, but nativeMenu.Items still has items even after they are cleared
            nativeMenu.Items.Clear();
        }

        private void ClearNativeMenuItem(NativeMenuItem menuItem)
        {
            menuItem.Click -= OnMenuItemClick;
            menuItem.ClearValue(MenuItemsBuilderProperty);
            // Submenus are cleared with false, fully detaching them, because they are discarded
            // together with their parent item.
            if (menuItem.Menu != null)
            {
                ClearNativeMenuItems(menuItem.Menu, false);
            }
        }

        private IEnumerable<NativeMenuItemBase> BuildMenu(IEnumerable<InteractionItem> interactionItems, Action<Action> postMenuAction, bool shouldDisableMenus)
        {
            // The cast narrows the inherited builder's output so the items can be added to
            // NativeMenu.Items.
            return InnerBuildMenu(interactionItems, postMenuAction, shouldDisableMenus).Cast<NativeMenuItemBase>();
        }

        private void BuildNativeMenu(NativeMenu menu, string menuId,
            Func<InteractionType, IEnumerable<InteractionItem>> menuItemsGetter, IContextualDispatcher contextualDispatcher,
            Guid contextualDispatcherFrameId, bool shouldDisableMenus)
        {
            // While menus are disabled, a menu that already has items is only greyed out
            // recursively and kept as it is. An empty menu still builds, with its items disabled.
            if (shouldDisableMenus && menu.Items.Count > 0)
            {
                // Disable current contents, rebuild when enabled
                DisableMenuItems(menu);
                return;
            }

            IEnumerable<InteractionItem> GetInteractionItems()
            {
                // The menu id must parse as an InteractionType name. If it does not, or there is
                // no getter, the menu gets no items.
                if (menuItemsGetter != null && Enum.TryParse(menuId, out InteractionType interactionType))
                {
                    // MinValue means the posted work has not started yet; the closure overwrites
                    // it when the work begins on the dispatcher.
                    DateTime itemsGettingStartInstant = DateTime.MinValue;
                    // The items are produced on the dispatcher frame while this thread blocks on
                    // the task, for a bounded time only.
                    var getMenuItemsTask = contextualDispatcher
                        .Post(() =>
                        {
                            itemsGettingStartInstant = DateTime.Now;
                            var interactionItems = menuItemsGetter(interactionType);
                            SSTelemetry.Statistics.DurationMilliseconds("BuildNativeMenu::GetMenuItemsGetter", DateTime.Now - itemsGettingStartInstant);
                            return interactionItems;
                        }, contextualDispatcherFrameId);

                    const int initialWaitMs = 250;
                    // We should respond within a reasonable time to avoid a freeze. initialWaitMs gives us a head start if items were cached
                    // in the framework.
                    if (getMenuItemsTask.Wait(TimeSpan.FromMilliseconds(initialWaitMs)))
                    {
                        // For example, if the items arrive after 100 ms, this first wait returns
                        // them at once.
                        return getMenuItemsTask.Result;
                    }

                    const int deadlineMs = 2000;
                    // Ideally, we would measure a 2 sec freeze from a very well-known instant. However, getting a cached version from the framework we lost some precision since we don't have an instant to start this measurement.
                    // (see function: "Func<IEnumerable<InteractionItem>> menuItemsGetter")
                    // We compensate this cache delay we can calculate the more approximated instant when the getMenuItemsGetter started and compensate the upper bound for the timeout.
                    if (itemsGettingStartInstant != DateTime.MinValue)
                    {
                        // The deadline counts 2000 ms from the moment the getter started. For
                        // example, if the getter started 300 ms ago, 1700 ms remain. If it started
                        // more than 2000 ms ago, the remainder is clamped to zero, so Wait only
                        // checks for completion.
                        TimeSpan remainingTimeBeforeFreeze = itemsGettingStartInstant.AddMilliseconds(deadlineMs) - DateTime.Now;
                        if (remainingTimeBeforeFreeze < TimeSpan.Zero)
                        {
                            remainingTimeBeforeFreeze = TimeSpan.Zero;
                        }

                        var completed = getMenuItemsTask.Wait(remainingTimeBeforeFreeze);
                        if (!completed)
                        {
                            string eventText = "BuildNativeMenu :: Action timed out to avoid possible Freeze.";
                            Runtime.Instance.LogToTelemetry(eventText);
                            // Stack capture runs on a separate long-running task so this thread
                            // can return at once with empty items. The exception is logged only
                            // when some thread's stack still shows BuildNativeMenu.
                            Task.Factory.StartNew(() => Safe.Action(() =>
                            {
                                IEnumerable<ThreadInfo> stackTraces = ServiceStudio.ProcessWatcher.ProcessAnalyser.ProcessAnalyser.GetStackTraces();
                                if (HasBuildNativeMenuFrame(stackTraces))
                                {
                                    TimeoutWithStackTracesException timeoutWithStackTracesException = new TimeoutWithStackTracesException("BuildNativeMenu :: Action timed out to avoid Freeze. Check available stackTraces.", JsonSerializer.Serialize(stackTraces));
                                    Providers.Instance.GetGeneralLogger().LogException(timeoutWithStackTracesException, null, ExceptionType.Watchdog);
                                }
                            })
                            .ExecuteWithSilentErrorHandling("NativeMenuBuilder::BuildNativeMenu - LogStackTraces", ExceptionType.Watchdog),
                            CancellationToken.None,
                            TaskCreationOptions.LongRunning,
                            TaskScheduler.Default);
                        }

                        if (completed)
                        {
                            return getMenuItemsTask.Result;
                        }
                    }
                }

                // Reached for an unparseable id, a missing getter, work that never started within
                // the first wait, or a timeout.
                return [];
            }

            void DispatchAction(Action action)
            {
                // Clicked actions are posted to the same dispatcher frame that supplied the items.
                contextualDispatcher.Post(action, contextualDispatcherFrameId);
            }

            void Rebuild()
            {
                var items = GetInteractionItems();

                // Items are fetched before clearing, so the old entries stay until the new list is
                // ready. Passing true keeps the menu's NeedsUpdate hook and rebuild callback.
                ClearNativeMenuItems(menu, true);
                foreach (var menuItem in BuildMenu(items, DispatchAction, shouldDisableMenus))
                {
                    menu.Items.Add(menuItem);
                }
            }

            Rebuild();
        }

        internal static bool HasBuildNativeMenuFrame(
            IEnumerable<ThreadInfo> stackTraces)
        {
            // Matches any frame on any thread whose text contains BuildNativeMenu; null frames are
            // skipped.
            return stackTraces.Any(threadInfo => threadInfo.Stack.Any(s => s?.Contains("BuildNativeMenu") ?? false));
        }
        
        private static void DisableMenuItems(NativeMenu? menu)
        {
            if (menu == null)
            {
                return;
            }

            // Recurses through submenus and stops when an item has no Menu.
            foreach (var child in menu.Items.OfType<NativeMenuItem>())
            {
                child.IsEnabled = false;
                DisableMenuItems(child.Menu);
            }
        }

        private static string FormatDisplayName(string displayName)
        {
            // Removes every underscore; for example, "_File" becomes "File".
            return displayName.Replace("_", "");
        }
    }
}
