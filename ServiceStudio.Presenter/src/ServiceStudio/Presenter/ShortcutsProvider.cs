/*
 * Builds the grouped list of keyboard shortcuts for the shortcut keys dialog and opens that
 * dialog. Shortcuts come from auto-registered commands that have a description, a defined group
 * and a key passing a filter. Those commands are deduplicated by key and group, and then a fixed
 * set of extra entries is added. The merged list is sorted by group and then by position, and
 * grouped by group. The dialog pulls the list through its GetGroups callback, and each filter the
 * user applies is reported to telemetry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Commands;
using ServiceStudio.View;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using static BridaNia.Telemetry.Constants;

namespace ServiceStudio.Presenter {
    public static class ShortcutsProvider {
        private const string ShortcutKeysDialogId = "ShortcutKeysDialogId";

        /// <summary>
        /// Fixed-value shortcut record for keys that have no command of their own. Its getters
        /// ignore their mappings and presenter arguments, and its alternative key is always NoKey.
        /// </summary>
        private class ShortcutEntry : ICommandShortcutAttributes {

            public ShortcutKey ShortcutKey { get; private set; }
            public string ShortcutDescription { get; private set; }
            public ShortcutGroup ShortcutGroup { get; private set; }
            public ShortcutKey AlternativeShortcutKey { get; private set; }
            public int ShortcutPosition { get; private set; }

            public ShortcutEntry(string shortcutDescription, ShortcutGroup shortcutGroup, ShortcutKey shortcutKey, int shortcutPosition) {
                ShortcutDescription = shortcutDescription;
                ShortcutGroup = shortcutGroup;
                ShortcutKey = shortcutKey;
                ShortcutPosition = shortcutPosition;
                AlternativeShortcutKey = ShortcutKey.NoKey;
            }

            public ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings) {
                return AlternativeShortcutKey;
            }

            public ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings) {
                return ShortcutKey;
            }

            public string GetShortcutDescription(IBaseTopLevelPresenter targetPresenter) {
                return ShortcutDescription;
            }
        }

        /// <summary>
        /// Two commands count as duplicates when they resolve to the same key under the given
        /// mappings and belong to the same group. Distinct therefore keeps only the first command
        /// for each key and group pair.
        /// </summary>
        private class ShortcutKeyComparer : IEqualityComparer<ICommand> {
            private readonly ShortcutKeysMappings _mappings;
            public ShortcutKeyComparer(ShortcutKeysMappings mappings) {
                _mappings = mappings;
            }
            public bool Equals(ICommand item1, ICommand item2) {
                return item1.GetShortcutKey(_mappings) == item2.GetShortcutKey(_mappings) && item1.ShortcutGroup == item2.ShortcutGroup;
            }

            public int GetHashCode(ICommand item) {
                // Joins the key's description with the group name, covering the same two parts
                // that Equals compares.
                return (item.GetShortcutKey(_mappings).GetDescription(_mappings) + item.ShortcutGroup.ToString()).GetHashCode();
            }
        }

        /// <summary>
        /// These entries describe shortcuts handled outside the command registry. Their positions
        /// interleave with the positions of commands in the same group, for example undo at 5 and
        /// redo at 6 in UI.
        /// </summary>
        private static IEnumerable<ICommandShortcutAttributes> GetExtraShortcuts(ShortcutKeysMappings mappings) {
            yield return new ShortcutEntry( TextIds.undoText, ShortcutGroup.UI, mappings.UndoShortcutKey, 5);
            yield return new ShortcutEntry(TextIds.redoText, ShortcutGroup.UI, mappings.RedoShortcutKey, 6);
            yield return new ShortcutEntry(TextIds.labelSelectAllElementsShortcut, ShortcutGroup.UI, mappings.SelectAllElementsShortcutKey, 15);
            yield return new ShortcutEntry(TextIds.labelOpenElementShortcut, ShortcutGroup.UI, mappings.PrimaryActionShortcutKey, 16);
            yield return new ShortcutEntry(TextIds.labelSecondaryActionShortcut, ShortcutGroup.UI, ShortcutKey.One, 17);
            yield return new ShortcutEntry(TextIds.labelNewElementShortcut, ShortcutGroup.IdeExplorerTree, mappings.CreateNewElementShortcutKey, 7);
            yield return new ShortcutEntry(TextIds.labelNewFolderShortcut, ShortcutGroup.IdeExplorerTree, AddRemoveReferencesFlow.RefreshAllShortcut, 9);
            yield return new ShortcutEntry(TextIds.labelBackShortcut, ShortcutGroup.SurfaceBehaviors, mappings.GoBackShortcutKey, 1);
            yield return new ShortcutEntry(TextIds.labelForwardShortcut, ShortcutGroup.SurfaceBehaviors, mappings.GoForwardShortcutKey, 2);
            yield return new ShortcutEntry(TextIds.labelSelectLeftSideShortcut, ShortcutGroup.SurfaceBehaviors, mappings.MapShortcutToPlatform(ShortcutKey.Left), 5);
            yield return new ShortcutEntry(TextIds.labelSelectRightSideShortcut, ShortcutGroup.SurfaceBehaviors, mappings.MapShortcutToPlatform(ShortcutKey.Right), 6);
            yield return new ShortcutEntry(TextIds.labelSelectUpperSideShortcut, ShortcutGroup.SurfaceBehaviors, mappings.MapShortcutToPlatform(ShortcutKey.Up), 7);
            yield return new ShortcutEntry(TextIds.labelSelectBottomSideShortcut, ShortcutGroup.SurfaceBehaviors, mappings.MapShortcutToPlatform(ShortcutKey.Down), 8);
            yield return new ShortcutEntry(TextIds.labelSelectChildrenShortcut, ShortcutGroup.OtherKeys, mappings.SelectFollowingElementsShortcutKey, 1);
            yield return new ShortcutEntry(TextIds.runMainModuleLabel, ShortcutGroup.UI, ShortcutKey.F5, 20);
            yield return new ShortcutEntry(TextIds.labelPreferencesShortcut, ShortcutGroup.UI, mappings.OpenPreferencesShortcutKey, 21);
            yield return new ShortcutEntry(TextIds.labelEditSourceCode, ShortcutGroup.OtherKeys, AdvancedQueryEditor.TestSqlShortcut, 22);
        }

        /// <summary>
        /// Primary listing: a command is kept only if it has a primary key, and the extra entries
        /// are appended.
        /// </summary>
        public static IEnumerable<IGrouping<ShortcutGroup, ICommandShortcutAttributes>> GetShortcuts(ShortcutKeysMappings mappings, IBaseTopLevelPresenter targetPresenter) {
            return GetShortcuts(mappings, (item => item.GetShortcutKey(mappings) != ShortcutKey.NoKey), GetExtraShortcuts(mappings), targetPresenter);
        }

        /// <summary>
        /// Alternative listing: a command is kept only if it has an alternative key, and no extra
        /// entries are added because they never carry one.
        /// </summary>
        public static IEnumerable<IGrouping<ShortcutGroup, ICommandShortcutAttributes>> GetAlternativeShortcuts(ShortcutKeysMappings mappings, IBaseTopLevelPresenter targetPresenter) {
            return GetShortcuts(mappings, (item => item.GetAlternativeShortcutKey(mappings) != ShortcutKey.NoKey), Enumerable.Empty<ICommandShortcutAttributes>(), targetPresenter);
        }

        private static IEnumerable<IGrouping<ShortcutGroup, ICommandShortcutAttributes>> GetShortcuts(ShortcutKeysMappings mappings, Func<ICommand, bool> getShortcutFilter, IEnumerable<ICommandShortcutAttributes> otherGetShortcutsFilter, IBaseTopLevelPresenter targetPresenter) {
            // Extra entries bypass Distinct, so an entry that shares a key and group with a
            // command appears alongside it, while extras whose key is NoKey are dropped. The
            // second OrderBy is stable, so items end up sorted by group and, within a group, stay
            // in position order: a UI item at 5 stays ahead of one at 6. GroupBy then returns the
            // groups in that order.
            return Command.GetAllAutoRegisterCommands()
                .Where(it => it.GetShortcutDescription(targetPresenter) != null && it.ShortcutGroup != ShortcutGroup.Undefined && getShortcutFilter(it))
                .Distinct(new ShortcutKeyComparer(mappings))
                .Concat(otherGetShortcutsFilter.Where(it => it.GetShortcutKey(mappings) != ShortcutKey.NoKey))
                .OrderBy(it => it.ShortcutPosition)
                .OrderBy(it => it.ShortcutGroup)
                .GroupBy(it => it.ShortcutGroup, it => it);
        }

        /// <summary>
        /// The listing shows ShortcutKeysMappings.Current, which is fixed for the platform when it
        /// is first used, so there are no keyboard settings to refresh first.
        /// </summary>
        public static void ShowShortcutKeysDialog(IBaseTopLevelPresenter target) {

            // If a dialog with this id is already open, it is activated and the method returns
            // instead of creating another one.
            var dialogView = ViewImplementationProvider.Instance.TryActivateDialog(ShortcutKeysDialogId);
            if (dialogView) {
                return;
            }

            var (dialogPresenter, dialog, shortcutKeyView) = StandaloneDialogProvider.CreateDialog<IShortcutKeysView>(ShortcutKeysDialogId, TextIds.labelShortcutKeysTitle);
            dialog.Type = DialogType.MediumNoMinSize;
            // The callback rebuilds the whole list on every call. Each group becomes a
            // ShortcutsGroup named after the group, and each entry becomes a Shortcut holding the
            // key text, the alternative key text and the description.
            shortcutKeyView.GetGroups += delegate() {
                var groups = new List<ShortcutsGroup>();
                var mappings = ShortcutKeysMappings.Current;
                // Only the primary listing is used, so a command that has an alternative key but
                // no primary key is not shown.
                foreach (var it in GetShortcuts(mappings, target)) {
                    var group = new ShortcutsGroup() {
                        name = it.Key.GetDisplayName()
                    };
                    var shortcuts = new List<Shortcut>();
                    foreach (var shortcut in it) {
                        var itemView = new Shortcut() {
                            key = shortcut.GetShortcutKey(mappings).GetDescription(mappings)
                        };
                        // alternativeKey stays unset when there is no alternative key, as with
                        // every extra entry.
                        if (shortcut.GetAlternativeShortcutKey(mappings) != ShortcutKey.NoKey) {
                            itemView.alternativeKey = shortcut.GetAlternativeShortcutKey(mappings).GetDescription(mappings);
                        }
                        itemView.description = shortcut.GetShortcutDescription(target);
                        shortcuts.Add(itemView);
                    }
                    group.shortcuts = shortcuts.ToArray();
                    groups.Add(group);
                }
                return groups.ToArray();
            };
            // A close request from the view closes the dialog presenter.
            shortcutKeyView.Close += dialogPresenter.Close;
            // Each filter the user applies is sent to telemetry.
            shortcutKeyView.FilterApplied += ShortcutKeysFilterApplied;
            // All handlers are attached before the view is loaded and the dialog is displayed.
            shortcutKeyView.Load();

            dialogPresenter.Display();
        }

        /// <summary>
        /// Records whether filter text was already present, together with the new filter text, as a
        /// generic statistics event under the shortcut filter name.
        /// </summary>
        private static void ShortcutKeysFilterApplied(bool previously, String appliedFilter) {
            var telemetryParameters = new TelemetryParameters {
                {PREVIOUSLY_HAD_FILTER_TEXT, previously},
                {FILTER_TEXT, appliedFilter}
            };

            SSTelemetry.Statistics.Generic(STATISTICS_SHORTCUT_KEYS_FILTER_NAME, telemetryParameters, STATISTICS_SHORTCUT_KEYS_FILTER_NAME);
        }
    }
}
