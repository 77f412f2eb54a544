/*
 * Supplies a top-pane view with its menus, the state of its publish button and the mini hub
 * dialog, and runs the view's click events. On macOS the menus go to the native menu bar; on other
 * platforms the view gets them as an array. SetServerToolbarItems stores the server items and
 * works out the button state from the first item. It also decides whether an extra action exists,
 * and each view refresh reads all of this through GetTopPaneInfo. TopPaneService builds the
 * ordered list of top menus from the fixed, debug and support flags, and one static mini hub
 * dialog is shared by every instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using BridaNia.GuidedTour.Framework;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    public class TopPanePresenter : ITopPanePresenter, IDisposable
    {
        // Mini hub dialog shared by all top panes
        private static IDialogPresenter _dialogPresenter;

        /// <summary>
        /// Set only by RefreshOneCPExtraButtonState, to RefreshToolbar or null; whether it is null
        /// decides oneCPHasExtraAction.
        /// </summary>
        private Action _toolbarButtonClicked;
        /// <summary>
        /// True from ShowContextMenu until the view raises ContextMenuClosed, and reported as
        /// oneCPExtraActionActive.
        /// </summary>
        private bool _buttonShown;
        private readonly ISearchBarPresenter _searchPresenter;
        private readonly IToolbarPresenter _toolbarPresenter;
        private readonly ITopLevelPresenter _topLevelPresenter;
        private readonly ITopPaneView _view;
        /// <summary>
        /// Starts as an empty array, so Count and indexing work before SetServerToolbarItems is
        /// first called.
        /// </summary>
        private IReadOnlyList<InteractionItem> _serverToolbarItems = Array.Empty<InteractionItem>();
        private OneCPState _oneCPState = OneCPState.Idle;
        private bool _oneCPButtonActive;

        public event GetMenuItemsHandler GetMenuItems;

        /// <summary>
        /// The &amp;&amp; short-circuits, so FeaturesProvider.Values is read only once
        /// IsInitialized is true.
        /// </summary>
        private static bool AreFeaturesInitialized => FeaturesProvider.IsInitialized && FeaturesProvider.Values.MiniHub_GA;

        /// <summary>
        /// On macOS, collects the shortcut of every item in each native top menu, drops the default
        /// key and the edit keys, then tests membership; on other platforms the answer is always
        /// false.
        /// </summary>
        public bool ShouldBeHandledByNativeMenu(ShortcutKey shortcutKey)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return false;
            }

            var shortcutHashes = new HashSet<ShortcutKey>();

            void AddFeature(InteractionItem interactionItem)
            {
                shortcutHashes.Add(interactionItem.ShortcutKey);
            }

            foreach (var topMenu in GetNativeTopMenus())
            {
                // Menu ids are InteractionType names written by CreateTopMenu, so TryParse maps
                // them back; an id that does not parse is skipped.
                if (Enum.TryParse(topMenu.id, out InteractionType interactionType))
                {
                    QueryMenuItems(interactionType).Apply(AddFeature);
                }
            }

            // Items with no shortcut add default(ShortcutKey), and removing it keeps a default key
            // from ever matching.
            shortcutHashes.Remove(default(ShortcutKey));

            void RemoveEditModifiers(ShortcutKey key)
            {
                shortcutHashes.Remove(key);
            };

            // Copy, cut, paste, select all, delete, undo and redo are removed, so this method
            // returns false for them even when a menu item declares one.
            ShortcutKeysToKeep.Apply(RemoveEditModifiers);

            return shortcutHashes.Contains(shortcutKey);
        }

        /// <summary>
        /// Only a non-fixed pane subscribes to the publish button events and gets a search
        /// presenter; in a fixed pane _searchPresenter stays null and GetTopPaneInfo reports only
        /// the mini hub.
        /// </summary>
        public TopPanePresenter(ITopLevelPresenter topLevelPresenter, ITopPaneView view, ISearchService searchService)
        {
            _view = view;
            _topLevelPresenter = topLevelPresenter;
            view.IsFixed = topLevelPresenter.IsFixed;

            view.GetMenuItems += QueryMenuItems;
            view.MiniHubClicked += Event_MiniHubClicked;

            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                view.GetNativeTopMenus += GetNativeTopMenus;
            }
            else
            {
                // This view takes an array, so the lazy menu sequence is built again and
                // materialized on each call.
                view.GetTopPaneMenus += () => GetNativeTopMenus().ToArray();
            }
            _toolbarPresenter = PresenterFactory.Current.CreateToolbarPresenter(view.Toolbar.View, ToolbarSize.Large, ToolbarType.TopBar, ToolbarSubMenuPosition.BelowLeft);

            if (topLevelPresenter.IsFixed)
            {
                view.GetTopPaneInfo += TopbarOnlyGetTopPaneInfo;
            }
            else
            {
                view.GetTopPaneInfo += GetTopPaneInfo;
                view.OneCPClicked += View_OneCPClicked;
                view.OneCPExtraActionClicked += View_OneCPExtraActionClicked;
                _searchPresenter = PresenterFactory.Current.CreateSearchBarPresenter(Strings.SearchPateLeft_SearchModulesEnvironments, topLevelPresenter.As<IAggregatorPresenter>(), view.SearchBar.View, searchService);
            }
            // Support mode changes which menus GetTopMenus returns, so the menus are refreshed;
            // Dispose removes this subscription.
            Runtime.Instance.SupportModeStatusChanged += Instance_SupportModeStatusChanged;
            // Load is called after every handler is attached, so any callback the view raises
            // while loading finds a handler.
            view.Load();
        }

        private void Instance_SupportModeStatusChanged(bool obj)
        {
            RefreshTopPaneViewMenus();
        }

        public void SetToolbarItems(IEnumerable<InteractionItem> items)
        {
            _toolbarPresenter.SetItems(items.ToToolbarPresenterItems(null));
            _view.RefreshTopPaneView();
        }

        public void SetServerToolbarItems(IEnumerable<InteractionItem> items)
        {
            // The items are copied to an array so that Count and [0] stay stable even if the
            // caller's sequence is lazy. With no items, the state falls back to Idle and inactive.
            _serverToolbarItems = items.ToArray();
            (_oneCPState, _oneCPButtonActive) = _serverToolbarItems.Count > 0
                ? ComputeOneCPState(_serverToolbarItems[0])
                : (_oneCPState: OneCPState.Idle, _oneCPButtonActive: false);
            // Must run after the state update, because the extra action depends on the new state
            // and item count. For example, two items whose first icon is Action_Publish1Click give
            // Idle and an extra action, while a first icon of Action_PublishInProgressLarge gives
            // Running and none.
            RefreshOneCPExtraButtonState();
            _view.RefreshTopPaneView();
        }

        public void ExpandSearchBar()
        {
            _searchPresenter.ExpandSearchBar();
        }

        private void RefreshTopPaneViewMenus()
        {
            if (RuntimeImplementation.Instance.IsOSPlatform(OSPlatform.OSX))
            {
                _view.RefreshNativeTopMenus();
            }
            else
            {
                _view.RefreshTopPaneViewMenus();
            }
        }

        private IEnumerable<TopMenu> GetNativeTopMenus()
        {
            // The flags are read on each call, so the menus follow the current debug and support
            // modes.
            return TopPaneService.GetTopMenus(_topLevelPresenter.IsFixed, Runtime.Instance.DebugMode, Runtime.Instance.SupportMode);
        }

        /// <summary>
        /// The icons the publish (1-Click Publish) toolbar command shows in each of its states
        /// (PublishOnServerToolBar), which ComputeOneCPState reads the button state from.
        /// </summary>
        private static class Images
        {
            public const string EnvironmentToolbar_CPCompile = "Action_Publish1Click";
            public const string EnvironmentToolbar_OneCPRun = "Action_PublishInProgressLarge";
            public const string EnvironmentToolbar_CancelSmall24 = "Action_PublishCancel"; // chosen: the tree holds no value for this
            public const string EnvironmentToolbar_OneCPWarningError = "Tree_NotPublishable";
        }

        /// <summary>
        /// Maps the first item's icon to a state. Running and WarningError are always active
        /// whatever IsEnabled says, while Idle and Cancel follow IsEnabled. An unknown icon yields
        /// Idle and inactive, the same as having no items.
        /// </summary>
        private static (OneCPState _oneCPState, bool _oneCPButtonActive) ComputeOneCPState(InteractionItem interactionItem)
        {
            switch (interactionItem.Icon.ImageFile)
            {
                case Images.EnvironmentToolbar_CPCompile:
                    return (OneCPState.Idle, interactionItem.IsEnabled);
                case Images.EnvironmentToolbar_OneCPRun:
                    return (OneCPState.Running, true);
                case Images.EnvironmentToolbar_CancelSmall24:
                    return (OneCPState.Cancel, interactionItem.IsEnabled);
                case Images.EnvironmentToolbar_OneCPWarningError:
                    return (OneCPState.WarningError, true);
            }
            return (_oneCPState: OneCPState.Idle, _oneCPButtonActive: false);
        }

        private TopPaneInfo GetTopPaneInfo()
        {
            // With no server items the button is idle and disabled and has no extra action; the
            // tooltip and telemetry label are left unset.
            if (_serverToolbarItems.Count <= 0)
            {
                return new TopPaneInfo
                {
                    oneCPState = OneCPState.Idle,
                    oneCPIsDisabled = true,
                    oneCPHasExtraAction = false,
                    oneCPExtraActionActive = false,
                    showMiniHub = AreFeaturesInitialized
                };
            }

            InteractionItem interactionItem = _serverToolbarItems[0];
            var hasExtraAction = _toolbarButtonClicked != null;

            return new TopPaneInfo
            {
                oneCPState = _oneCPState,
                oneCPIsDisabled = !_oneCPButtonActive,
                oneCPTooltip = interactionItem.ToolTipOverride ?? interactionItem.Text,
                oneCPTelemetryLabel = interactionItem.TelemetryLabel,
                oneCPHasExtraAction = hasExtraAction,
                oneCPExtraActionActive = hasExtraAction && _buttonShown,
                showMiniHub = AreFeaturesInitialized,
            };
        }

        /// <summary>
        /// Used in fixed views, where only the mini hub visibility is reported.
        /// </summary>
        private static TopPaneInfo TopbarOnlyGetTopPaneInfo()
        {
            // Every publish button field keeps its default value.
            return new TopPaneInfo
            {
                showMiniHub = AreFeaturesInitialized
            };
        }

        private void View_OneCPClicked()
        {
            var primaryButton = _serverToolbarItems.FirstOrDefault();
            // With no items, or a first item without an Action, the click does nothing.
            primaryButton?.Action?.Invoke();
        }

        private void View_OneCPExtraActionClicked()
        {
            // Null unless the button is Idle with more than one server item, in which case the
            // click is ignored.
            _toolbarButtonClicked?.Invoke();
        }

        private void RefreshOneCPExtraButtonState()
        {
            switch (_oneCPState)
            {
                case OneCPState.Idle:
                    // For example, three items in the Idle state give a menu listing all three,
                    // including the primary item.
                    _toolbarButtonClicked = _serverToolbarItems.Count > 1 ? RefreshToolbar : null;
                    break;
                default:
                    _toolbarButtonClicked = null;
                    break;
            }
        }

        private void RefreshToolbar()
        {
            ShowContextMenu(_serverToolbarItems);
        }

        private void ShowContextMenu(IEnumerable<InteractionItem> toolbarExtraActionsMenuItems)
        {
            // Set before the first refresh below, so the view draws the extra button as active
            // while the menu is open.
            _buttonShown = true;

            // Called when the context menu is closed
            void DisableButton()
            {
                _buttonShown = false;

                // The handler removes itself, so each menu opening resets the flag exactly once
                // and repeated openings do not pile up handlers.
                _view.ContextMenuClosed -= DisableButton;
                _view.RefreshTopPaneView();
            }

            _view.ContextMenuClosed += DisableButton;

            _view.RefreshTopPaneView();
            // The menu is placed at the button's left edge, at the height of the pane, so it
            // appears just below the pane.
            var buttonLeft = _view.GetOneCPButtonLeft();
            var top = _view.GetTopPaneHeight();
            _view.ShowContextMenu(toolbarExtraActionsMenuItems, buttonLeft, top);
        }

        private IEnumerable<InteractionItem> QueryMenuItems(InteractionType interactionType)
            => GetMenuItems?.Invoke(interactionType) ?? Enumerable.Empty<InteractionItem>();

        private void Event_MiniHubClicked()
        {
            // A second click closes the open dialog; its Closed handler then clears the field.
            if (_dialogPresenter != null)
            {
                _dialogPresenter.Close();
                return;
            }

            var anchorRect = _view.TryGetUIElementPointerTarget(TopPaneElementKeys.TopPaneMiniHub.ToString(), default(PointerTargetType));

            _dialogPresenter = MiniHubProvider.Instance.ShowDialog(_topLevelPresenter, anchorRect);
            // Clearing the field here lets the next click open a new dialog.
            _dialogPresenter.Closed += () => { _dialogPresenter = null; };
        }

        /// <summary>
        /// Queries menu items via the subscriber callback, grouping them under their parent items
        /// </summary>
        private IEnumerable<InteractionItem> GetInteractionItems(string parentItemText, InteractionType interactionType)
        {
            // Changes the items in place. For example, under "Edit", item A with no parent and
            // items B and C with parent "X" come out as A (its parent set to "Edit"), then a
            // created "X" item whose parent is "Edit", then B and C; the "X" item is added only
            // once.
            var interactionItems = QueryMenuItems(interactionType);

            var list = new List<InteractionItem>();

            foreach (var item in interactionItems)
            {
                // For every valid interaction item, define the parentItemText (that will allow the menu to display submenus and icons)
                if (item.ParentItemText.IsNullOrEmpty())
                {
                    item.ParentItemText = parentItemText;
                }
                else //To avoid redundancy, we validate if the parent menu item already exists and avoid to add a second identical one
                    if (list.All(compareItem => compareItem.Text != item.ParentItemText))
                {
                    list.Add(new InteractionItem(interactionType, item.Label)
                    {
                        Text = item.ParentItemText,
                        ParentItemText = parentItemText,
                    });
                }

                list.Add(item);
            }

            return list;
        }

        public void Dispose()
        {
            // This removes only the support-mode subscription made in the constructor.
            Runtime.Instance.SupportModeStatusChanged -= Instance_SupportModeStatusChanged;
        }

        /// <summary>
        /// Built once, when the type is initialized, from the mappings current at that moment.
        /// </summary>
        private static readonly HashSet<ShortcutKey> ShortcutKeysToKeep = new HashSet<ShortcutKey>
        {
            ShortcutKeysMappings.Current.CopyShortcutKey,
            ShortcutKeysMappings.Current.CopyAlternativeShortcutKey,
            ShortcutKeysMappings.Current.CutShortcutKey,
            ShortcutKeysMappings.Current.CutAlternativeShortcutKey,
            ShortcutKeysMappings.Current.PasteShortcutKey,
            ShortcutKeysMappings.Current.PasteAlternativeShortcutKey,
            ShortcutKeysMappings.Current.SelectAllElementsShortcutKey,
            ShortcutKeysMappings.Current.DeleteAssignmentOrPropertyOrElementShortcutKey,
            ShortcutKeysMappings.Current.UndoShortcutKey,
            ShortcutKeysMappings.Current.RedoShortcutKey
        };
    }

    public static class TopPaneService
    {
        private const string EnvironmentTitle = "Environment";
        private const string ModuleTitle = "Module";
        private const string AppTitle = "App";
        private const string EditTitle = "Edit";
        private const string ViewTitle = "View";
        private const string DebuggerTitle = "Debugger";
        private const string HelpTitle = "Help";
        private const string DebugTitle = "Debug";
        private const string SupportTitle = "Support";

        /// <summary>
        /// The order is Environment (fixed) or Module, then Edit, then App and View (non-fixed
        /// only), then Support, then Debugger (debug only), then Help (debug or support). For
        /// example, a non-fixed pane with debug off and support on gives Module, Edit, App, View,
        /// Support, Help.
        /// </summary>
        internal static IEnumerable<TopMenu> GetTopMenus(bool isFixed, bool debugMode, bool supportMode)
        {
            if (isFixed)
            {
                yield return TopMenuDefinitions.EnvironmentMenu;
            }
            else
            {
                yield return TopMenuDefinitions.ModuleMenu;
            }

            yield return TopMenuDefinitions.EditMenu;

            if (!isFixed)
            {
                yield return TopMenuDefinitions.AppMenu;

                yield return TopMenuDefinitions.ViewMenu;
            }

            yield return TopMenuDefinitions.SupportMenu;

            if (debugMode)
            {
                yield return TopMenuDefinitions.DebuggerMenu;
            }

            if (debugMode || supportMode)
            {
                yield return TopMenuDefinitions.HelpMenu;
            }
        }

        private static TopMenu CreateTopMenu(InteractionType interactionType, string title)
        {
            // The id is the enum name, which ShouldBeHandledByNativeMenu parses back into an
            // InteractionType.
            return new TopMenu()
            {
                id = interactionType.ToString(),
                title = title
            };
        }

        /// <summary>
        /// Each menu is created once and shared, so every call to GetTopMenus yields the same
        /// TopMenu instances.
        /// </summary>
        internal static class TopMenuDefinitions
        {
            public static readonly TopMenu EnvironmentMenu = CreateTopMenu(InteractionType.ServerMenu, EnvironmentTitle);
            public static readonly TopMenu ModuleMenu = CreateTopMenu(InteractionType.ModuleMenu, ModuleTitle);
            public static readonly TopMenu EditMenu = CreateTopMenu(InteractionType.EditMenu, EditTitle);
            public static readonly TopMenu AppMenu = CreateTopMenu(InteractionType.App, AppTitle);
            public static readonly TopMenu ViewMenu = CreateTopMenu(InteractionType.ViewMenu, ViewTitle);
            public static readonly TopMenu SupportMenu = CreateTopMenu(InteractionType.SupportMenu, SupportTitle);
            public static readonly TopMenu DebuggerMenu = CreateTopMenu(InteractionType.DebuggerMenu, DebuggerTitle);
            public static readonly TopMenu HelpMenu = CreateTopMenu(InteractionType.HelpMenu, HelpTitle);
        }
    }
}
