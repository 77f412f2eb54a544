/*
 * Extension methods that gather the interaction items (commands) that apply to a command target,
 * turn selections into single or multi-selection targets or drag objects, strip accelerator
 * underscores from labels, and apply one lock call across every ESpace in an array.
 * ApplicableInteractions widens the target into a list of related targets and builds an optional
 * filter from a shortcut key and visibility. GetInteractions then checks auto-registered commands
 * and provider commands against each of those targets. SortCustomInteractions finally moves items
 * with custom commands to the outer groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;

namespace ServiceStudio {

    public static class CommandExtensions {

        /// <summary>
        /// Placeholder in WithoutAccelerators that keeps double underscores apart while single
        /// underscores are removed.
        /// </summary>
        private const string SURROGATE = "\u00A0";

        public static IEnumerable<InteractionItem> ApplicableInteractions(this IPresenter targetPresenter, ICommandTarget target, InteractionType interactionType, bool onlyVisible = false) {
            // The default ShortcutKey turns off shortcut matching in the overload below.
            return ApplicableInteractions(targetPresenter, target, interactionType, default(ShortcutKey), onlyVisible);
        }

        public static IEnumerable<InteractionItem> ApplicableInteractions(this IPresenter targetPresenter, ICommandTarget target, InteractionType interactionType, ShortcutKey shortcutKey, bool onlyVisible = false) {
            // With no target the presenter's special items are returned as they are, without the
            // shortcut or visibility filters.
            if (target == null)
                return targetPresenter.GetSpecialInteractionItems(interactionType);

            // Every command is checked against each entry here: the target itself, then any
            // wrapped target, then an intermediate child that has commands. So one command can
            // yield an item per matching target.
            List<ICommandTarget> targets = new List<ICommandTarget>();
            targets.Add(target);
            var objectTarget = target as AbstractObject;
            // A wrapper is only unwrapped when the target is not itself an AbstractObject.
            if (objectTarget == null) {
                var commandTargetWrapper = target as ICommandTargetWrapper;
                if (commandTargetWrapper != null) {
                    targets.Add(commandTargetWrapper.WrappedCommandTarget);
                    objectTarget = commandTargetWrapper.WrappedCommandTarget as AbstractObject;
                }
            }

            if (objectTarget != null) {
                var commandsIntermediateObject = objectTarget.GetDirectChildrenOfType<IIntermediateObjectWithCommands>().FirstIfSingleOrDefault();
                if (commandsIntermediateObject != null)
                    targets.Add(commandsIntermediateObject);
            }

            // A key equal to the default value means no shortcut filter is needed.
            var forShortcutKey = shortcutKey != default(ShortcutKey);
            Func<ICommand, ICommandTarget, IPresenter, bool> commandAvailabilityCheck = null;

            if (forShortcutKey) {
                // A command matches if either its primary or its alternative key, in the current
                // platform mappings, equals the requested key.
                commandAvailabilityCheck = (cmd, t, tp) => cmd.GetCurrentPlatformShortcutKey(t, tp) == shortcutKey || cmd.GetCurrentPlatformAlternativeShortcutKey(t, tp) == shortcutKey;
            }

            if (onlyVisible) {
                // The earlier check is captured so both filters are combined: a command must be
                // visible and, if a key was given, also match it.
                var existingExtraChecks = commandAvailabilityCheck;
                commandAvailabilityCheck = (cmd, t, tp) => cmd.IsVisible && (existingExtraChecks?.Invoke(cmd, t, tp) ?? true);
            }

            // A null result becomes an empty array, so callers never get null back from here.
            return GetInteractions(targetPresenter, targets, interactionType, commandAvailabilityCheck, forShortcutKey)?.SortCustomInteractions() ?? Array.Empty<InteractionItem>();
        }

        public static IEnumerable<InteractionItem> SortCustomInteractions(this IEnumerable<InteractionItem> interactionItems)
        {
            // Count() walks the sequence. With zero or one item there is nothing to reorder.
            if (interactionItems.Count() <= 1)
                return interactionItems;

            var customInvokeCommands = interactionItems.Where(i => i.HasCustomCommand);
            if (customInvokeCommands.IsEmpty())
                return interactionItems;

            // Example: with group orders from 2 to 5, custom context-menu items move to group 1
            // and custom toolbar items to group 6. Their in-group order stays the same. Items are
            // changed in place and the same sequence is returned.
            var minGroup = interactionItems.Min(i => i.Order.GroupOrder);
            var maxGroup = interactionItems.Max(i => i.Order.GroupOrder);

            customInvokeCommands.Where(i => i.InteractionType == InteractionType.UIEditorContextMenu).Apply(i => i.Order = new InteractionItemOrder(minGroup - 1, i.Order.InGroupOrder));
            customInvokeCommands.Where(i => i.InteractionType == InteractionType.UIEditorToolBar).Apply(i => i.Order = new InteractionItemOrder(maxGroup + 1, i.Order.InGroupOrder));

            return interactionItems;
        }

        private static bool InnerAppliesTo(ICommand command, ICommandTarget target, IPresenter targetPresenter, Func<ICommand, ICommandTarget, IPresenter, bool> extraCheck)
        {
            // The extra check runs only after AppliesTo has passed.
            return command.AppliesTo(target, targetPresenter) && (extraCheck == null || extraCheck(command, target, targetPresenter));
        }

        private static IList<InteractionItem> GetInteractions(IPresenter targetPresenter, IList<ICommandTarget> targets, InteractionType interactionType, Func<ICommand, ICommandTarget, IPresenter, bool> extraCheck, bool forShortcutKey) {
            var items = new List<InteractionItem>();
            // Each auto-registered command for this interaction type is paired with every target.
            items.AddRange(
                // Auto-Register Commands
                from cmd in Command.GetAutoRegisterCommandsFor(interactionType).SelectMany(cmd => targets, (cmd, t) => new { cmd, t })
                where InnerAppliesTo(cmd.cmd, cmd.t, targetPresenter, extraCheck)
                select Command.GetInteractionItem(cmd.cmd, cmd.t, targetPresenter, interactionType, forShortcutKey));

            // Each provider is asked for commands per target. Every returned command is still
            // checked against the interaction type and then goes through the same target and
            // extra-check test.
            items.AddRange(
                // Commands from providers
                from a in CommandProvider.GetCommandProvidersFor(interactionType).SelectMany(commandProvider => targets, (commandProvider, t) => new { commandProvider, t })
                         .SelectMany(a => a.commandProvider.GetApplicableCommands(a.t, targetPresenter), (a, cmd) => new { a, cmd })
                where a.cmd.AppliesTo(interactionType) && InnerAppliesTo(a.cmd, a.a.t, targetPresenter, extraCheck)
                select Command.GetInteractionItem(a.cmd, a.a.t, targetPresenter, interactionType, forShortcutKey));
            return items;
        }

        public static ICommandTarget ToCommandTarget<T>(this IEnumerable<T> selection, AbstractObject objectInEdition = null) where T : ICommandTarget {
            // An empty or null selection gives a no-selection target that carries the object being
            // edited.
            if (selection.IsNullOrEmpty())
                return new NoSelectionCommandTarget(objectInEdition);

            ICommandTarget singleObject = selection.FirstIfSingleOrDefault();
            if (singleObject != null)
                return singleObject;

            // For several items, the result falls back to no selection if any pair is null or has
            // a null Second.
            var objects = MultipleSelectionCommandTarget.Select(selection.Cast<ICommandTarget>());

            if (objects.Any(obj => obj == null || obj.Second == null))
                return new NoSelectionCommandTarget(objectInEdition);

            return new MultipleSelectionCommandTarget(objects);
        }

        public static IEnumerable<AbstractObject> ToObjects(this ICommandTarget target) {
            // The result holds no objects for an empty selection and the stored objects for a
            // multiple selection. Any other target is taken as a single AbstractObject.
            if (target is NoSelectionCommandTarget)
                return Enumerable.Empty<AbstractObject>();
            if (target is MultipleSelectionCommandTarget)
                return ((MultipleSelectionCommandTarget) target).Objects;

            return (target as AbstractObject).ToEnumerable();
        }
        public static ShortcutKey GetCurrentPlatformShortcutKey(this ICommand command, ICommandTarget target, IPresenter targetPresenter)
        {
            // Keys are resolved against the current platform mappings, so the same command can
            // report different keys on different platforms.
            return command.GetShortcutKey(target, targetPresenter, ShortcutKeysMappings.Current);
        }
        public static ShortcutKey GetCurrentPlatformAlternativeShortcutKey(this ICommand command, ICommandTarget target, IPresenter targetPresenter)
        {
            return command.GetAlternativeShortcutKey(target, targetPresenter, ShortcutKeysMappings.Current);
        }

        public static IDraggableObject ToDraggableObject(this IEnumerable<IDraggableObject> selection, IPresenter presenter) {
            // An empty selection is not allowed. A single item is returned as the drag object
            // itself.
            selection.MustNotBeEmpty();

            IDraggableObject singleObject = selection.FirstIfSingleOrDefault();
            if (singleObject != null)
                return singleObject;

            var sourceSelection = new SourceSelection(selection, presenter);
            // If the selection reduces to zero or one root object, null is returned and no
            // multi-item drag is built.
            if (sourceSelection.RootObjectsInOrder.IsEmptyOrSingle())
                return null;

            return new MultipleSelectionDrag(sourceSelection.RootObjectsInOrder);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public static PresenterContext GetPresenterContext(this IBaseAggregatorPresenter aggregator) {
            // A null aggregator gives null. The same object is passed as both constructor
            // arguments.
            return aggregator == null ? null : new PresenterContext(aggregator, aggregator);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public static PresenterContext GetPresenterContext(this IBaseTopLevelPresenter topLevelPresenter) {
            return (topLevelPresenter == null) ? null : new PresenterContext(topLevelPresenter, topLevelPresenter);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public static string WithoutAccelerators(this string s) {
            return s.WithoutAccelerators(false);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public static string WithoutAccelerators(this string s, bool replaceDoubleBySingleUnderscore) {
            // Example: "_File__Name" becomes "File" + placeholder + "Name" and then "File__Name",
            // or "File_Name" when the flag is set. Replace with null removes each match.
            return s.Replace("__", SURROGATE).Replace("_", null).Replace(SURROGATE, replaceDoubleBySingleUnderscore ? "_": "__");
		}

        internal static void EnterUpgradeableReadLock(this ESpace[] eSpaces)
        {
            // Each ESpace is locked in array order. A matching Exit call on the same array is
            // needed to release the locks.
            eSpaces.Apply(e => e.EnterUpgradeableReadLock());
        }

        internal static void ExitUpgradeableReadLock(this ESpace[] eSpaces)
        {
            eSpaces.Apply(e => e.ExitUpgradeableReadLock());
        }

        internal static void EnterWriteLock(this ESpace[] eSpaces)
        {
            // Write locks are taken one ESpace at a time, so every caller should use the same
            // array order.
            eSpaces.Apply(e => e.EnterWriteLock());
        }

        internal static void ExitWriteLock(this ESpace[] eSpaces)
        {
            eSpaces.Apply(e => e.ExitWriteLock());
        }
    }
}
