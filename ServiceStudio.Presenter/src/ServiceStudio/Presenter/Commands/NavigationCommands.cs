using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NREvents;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.ScriptFlows;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.StylesEditor;
using ServiceStudio.Scope;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using ServiceStudio.Properties;
using Comment = ServiceStudio.Model.Nodes.Comment;

namespace ServiceStudio.Presenter.Commands
{
    using Link = ServiceStudio.Model.WebWidgets.Link;

    /// <summary>
    /// Static container only; the commands nested in it are reached through AutoRegistryType or
    /// through the attribute-driven command lookup, and the private helpers below are shared by all
    /// of them.
    /// </summary>
    public static class NavigationCommands
    {
        /// <summary>Where the data set editor's pop-out commands are offered.</summary>
        private static class CommandInteractionType
        {
            /// <summary>
            /// The pop-out and pop-in commands use this one constant both in their Command
            /// attributes and in the switch of CustomizeInteractionItem, so changing it moves the
            /// toolbar buttons and their tooltips together.
            /// </summary>
            public const InteractionType Toolbar = InteractionType.DataSetEditorToolbar;
        }

        /// <summary>
        /// Used by GoToDefinition and by the Navigate commands. For example, a definition that is a
        /// go-to-destination node pointing at some screen makes navigation land on that screen
        /// rather than on the node.
        /// </summary>
        private static AbstractObject GetNavigableTarget(AbstractObject target)
        {
            // A go-to-destination node resolves to its destination; when the node has no
            // destination, or the target is any other object, the target itself is returned.
            return (target as AbstractGoToDestinationNode) is { } node
                ? node.GetDestination() is { } destination
                    ? destination.AsAbstractObject
                    : target
                : target;
        }

        /// <summary>
        /// Shared by the scope-entry, caret-token and variable-value commands, so that their
        /// availability check, label, icon and execution all resolve the same owner. The result can
        /// be null when the entry has no owner object; GoToDefinitionFromExpressionEditorScopeEntry
        /// checks for that before using it.
        /// </summary>
        private static AbstractObject GetEntryOwner(ScopeEntry entry)
        {
            AbstractObject target = entry.OwnerObject;

            // An anonymous structure attribute whose type is a named, non-anonymous type resolves
            // to that type, so navigation lands on the type definition rather than the attribute.
            if (target is AnonymousStructureAttribute anonymousStructureAttribute && anonymousStructureAttribute.Type is not null and not AnonymousStructure)
                target = anonymousStructureAttribute.Type;

            return target;
        }

        /// <summary>
        /// Keeps the default of opening the pane; only the Navigate commands pass an explicit flag.
        /// </summary>
        private static CommandResult SelectAndOpenIfEditable(AbstractObject target)
        {
            return SelectAndOpenIfEditable(target, true);
        }

        /// <summary>
        /// Objects with no editor, or whose editor supports preview, are only selected in the tree;
        /// others are opened in their editor.
        /// </summary>
        private static CommandResult SelectAndOpenIfEditable(AbstractObject target, bool openPane)
        {
            // The lookup passes no property and always MergeContext.None, so the presenter's merge
            // context plays no part here, unlike Open.InnerAppliesTo, which uses the presenter's
            // context.
            var editor = EditorRegistry.FindElement(target, null, MergeContext.None);

            // For example, an object whose editor supports preview gets a Select result, as does
            // an object with no registered editor. Both results let the eSpace tree change tab.
            if (editor == null || editor.SupportsPreview) return CommandResult.Select(target).AllowingToChangeESpaceTreeTab();
            // In case the object is editable it will jump to the editable that is associated with it, otherwise it will just select the element in the ESpace Tree
            return CommandResult.Open(target, openPane).AllowingToChangeESpaceTreeTab();
        }

        /// <summary>
        /// Same as the three-argument overload with syncWithOtherPresenters set to true.
        /// </summary>
        public static void NavigateTo(IAggregatorPresenter aggregator, AbstractObject target)
        {
            NavigateTo(aggregator, target, true);
        }

        public static void NavigateTo(IAggregatorPresenter aggregator, AbstractObject target, bool syncWithOtherPresenters)
        {
            // The flag only chooses between the two Navigate subclasses. Each ends in
            // SelectAndOpenIfEditable and passes its SyncWithOtherPresenters value as the openPane
            // argument of CommandResult.Open, so false opens the editor without the pane.
            if (syncWithOtherPresenters)
                AutoRegistryType<NavigateWithSyncOtherPresenters>.Instance.Execute(target, aggregator);
            else
                AutoRegistryType<NavigateWithoutSyncOtherPresenters>.Instance.Execute(target, aggregator);
        }

        public static void SelectText(IAggregatorPresenter aggregator, AbstractObject obj, PropertyDescriptor prop, TextSelection textSelection)
        {
            // CreateSelectAppropriateCommandResult returns null for a hidden property, and that
            // null is passed straight to HandleCommandComplete.
            aggregator.HandleCommandComplete(CreateSelectAppropriateCommandResult(aggregator, obj, prop, textSelection));
        }

        /// <summary>
        /// Used as the first guard in Open, OpenDefaultProperty, SelectInsideOwner and
        /// GoToDefinition, which all refuse when this is true. OpenMergedTextPropertyInESpaceTree
        /// is the reverse: it applies only when this is true.
        /// </summary>
        private static bool NavigateToHiddenObject(AbstractObject target, IPresenter targetPresenter)
        {
            // Only in a merge, and only in the eSpace tree, an object hidden from the diff tree
            // counts as hidden; elsewhere this is always false.
            return MergeContextExtensions.IsMerge(targetPresenter.MergeContext) &&
                   (targetPresenter is IESpaceTreePresenter && !target.Match.IsUserVisibleInDiffTree);
        }

        /// <summary>
        /// Returns null after reporting when the property is hidden and hidden properties are not
        /// shown, so the caller handles no command result.
        /// </summary>
        private static CommandResult CreateSelectAppropriateCommandResult(IAggregatorPresenter aggregator, AbstractObject objToSelect, PropertyDescriptor propertyDescriptor, TextSelection textSelection)
        {
            // Debug checks: both arguments must be set. A null descriptor would otherwise fail in
            // the visibility check just below.
            DebugExtensions.MustBeSet(propertyDescriptor);
            DebugExtensions.MustBeSet(textSelection);
            // The ShowHiddenProperties user setting turns off the visibility rule entirely, so
            // with it on even hidden properties are navigated to.
            if (!Settings.Instance.ShowHiddenProperties && !propertyDescriptor.IsUserVisible(objToSelect))
            {
                // Debug mode shows a message to the user; otherwise the same condition is logged
                // as a silently handled error and nothing is shown.
                var existingPropertyDescriptor = propertyDescriptor;
                // verify if is debug mode
                if (Runtime.Instance.DebugMode)
                {
                    Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.NavigateToHiddenProperty, new [] { existingPropertyDescriptor.DisplayName});
                } 
                else
                {
                    // The exception is never thrown to the caller. It is created only so that the
                    // silent error handling can record it under the given id with
                    // ExceptionType.IgnoreError, in the aggregator's presenter context.
                    Safe.Action(() => throw new InvalidOperationException(
                            $@"Can't open a property ""{existingPropertyDescriptor.DisplayName}"" hidden in the ""{objToSelect.AbstractObjectKind.DisplayName}""")).
                        ExecuteWithSilentErrorHandling(OSNoBreak.Navigate_UnableToOpenPropertyHiddenInObject,
                            ExceptionType.IgnoreError, aggregator.GetPresenterContext());
                }
                return null;
            }
            // Editable text widgets and comments are selected with the text range because their
            // text is edited in place rather than in a property editor.
            if (objToSelect is IWidgetWithEditableText text
                && propertyDescriptor == text.TextPropertyDescriptor)
                return CommandResult.Select(objToSelect, null, textSelection).AllowingToChangeESpaceTreeTab();
            if (objToSelect is Comment)
            {
                // A comment is expected to be reached only through its text property.
                DebugExtensions.MustBe(propertyDescriptor, Comment.TextPropertyDescriptor);
                return CommandResult.Select(objToSelect, null, textSelection).AllowingToChangeESpaceTreeTab();
            }

            // The lookup is made for this property, not for the whole object, and outside any
            // merge context.
            var editor = EditorRegistry.FindElement(objToSelect, propertyDescriptor, MergeContext.None);
            // Opens only when an editor exists, does not support undo, and can apply a merge to
            // this property; all other cases select the property with the text range.
            var isEditable = editor != null && !editor.SupportsUndo &&
                             editor.CanApplyMerge(objToSelect, propertyDescriptor, MergeContext.None);

            // For example, a textual verification message that starts at 10 with length 5 ends
            // here as an Open or a Select that carries TextSelection(10, 5). Both let the eSpace
            // tree change tab.
            return isEditable
                ? CommandResult.Open(objToSelect, propertyDescriptor, textSelection).AllowingToChangeESpaceTreeTab()
                : CommandResult.Select(objToSelect, propertyDescriptor, textSelection).AllowingToChangeESpaceTreeTab();
        }

        public static void OpenProperty(IAggregatorPresenter aggregator, AbstractObject obj, PropertyDescriptor prop)
        {
            // Unlike Select and SelectText, this Open is not marked as allowed to change the
            // eSpace tree tab.
            aggregator.HandleCommandComplete(CommandResult.Open(obj, prop));
        }

        public static void Select(IAggregatorPresenter aggregator, AbstractObject obj, PropertyDescriptor prop)
        {
            // The advanced query SQL property is always opened rather than selected.
            aggregator.HandleCommandComplete(prop == AdvancedQuery.SQLPropertyDescriptor ? CommandResult.Open(obj, prop) :
                CommandResult.Select(obj, prop).AllowingToChangeESpaceTreeTab());
        }

        /// <summary>
        /// Walks the parent presenter chain, including the presenter itself, and returns true on
        /// the first one of type T.
        /// </summary>
        private static bool ExistsParentOfType<T>(this IPresenter presenter)
        {
            var tmp = presenter;
            while (tmp is not null)
            {
                if (tmp is T)
                    return true;
                tmp = tmp.ParentPresenter;
            }

            return false;
        }

        private static void SetSelectedPresenterESpaceVisibility(IPresenter target, bool visibility)
        {
            // When the presenter has no aggregator, nothing happens.
            var aggregator = target.Aggregator();

            // Switches the tree tab only when it differs from the requested visibility, and passes
            // false as the last argument.
            if (aggregator is not null && AggregatorPresenterExtensions.IsESpaceTreeTabActive(aggregator) != visibility)
                AggregatorPresenterExtensions.SetESpaceTreeTabActive(aggregator, visibility, false);
        }

        /// <summary>
        /// Opens the object in its registered editor. It is not visible as a menu item, but it is
        /// bound to F9 and Enter, and its icon is the object kind's icon.
        /// </summary>
        [Command(
            InteractionType.ESpaceTreeContextMenu
            | InteractionType.WidgetTreeItemContextMenu
            | InteractionType.UIEditorToolBar
            | InteractionType.UIEditorContextMenu
            | InteractionType.WindowContextMenu
            | InteractionType.AllDebuggerContextMenus
            | InteractionType.ESpaceTreeContextMenu
            | InteractionType.ESpaceTreeContextMenu
            | InteractionType.ESpaceTreeButton,
            "_Open",
            IsReadOnly = true, IsVisible = false, ShortcutKey = ShortcutKey.F9, AlternativeShortcutKey = ShortcutKey.Enter)]
        public sealed class Open : AutoRegistryCommand<Open, AbstractObject>
        {
            /// <summary>
            /// Its result is consulted by OpenDefaultProperty and SelectInsideOwner, which step
            /// aside whenever Open applies. Widening or narrowing this rule therefore changes which
            /// command handles double-click, F9 and Enter on nodes and other objects.
            /// </summary>
            protected override bool InnerAppliesTo(AbstractObject target, IPresenter targetPresenter)
            {
                // Server-side entities and tables are excluded, as is the presenter's root object;
                // an editor must exist for the object in the current merge context.
                return !NavigateToHiddenObject(target, targetPresenter) &&
                       target.IsUserVisible &&
                       target is not AbstractEntity { IsClientEntity: false } &&
                       target is not ServiceStudio.Model.WebWidgets.Table &&
                       !targetPresenter.IsRoot(target) &&
                       EditorRegistry.FindElement(target, null, targetPresenter.MergeContext) != null;
            }

            protected override CommandResult InnerExecute(AbstractObject target)
            {
                return CommandResult.Open(target);
            }

            protected override Icon GetIcon(AbstractObject target, IPresenter targetPresenter)
            {
                return target.AbstractObjectKind.Icon;
            }
        }

        [Command(
            InteractionType.UIEditorContextMenu, "_More...",
            Icon = "ServiceStudio.Common/Images/Properties.ico", IsReadOnly = true, IsVisible = false, ShortcutKey = ShortcutKey.F9, AlternativeShortcutKey = ShortcutKey.Enter)]
        public sealed class MoreFromEntityDiagram : AutoRegistryCommand<MoreFromEntityDiagram, DiagramEntity>
        {
            /// <summary>
            /// Opens the entity behind the diagram element rather than the diagram element itself.
            /// </summary>
            protected override CommandResult InnerExecute(DiagramEntity target)
            {
                return CommandResult.Open(target.Entity);
            }
        }

        /// <summary>
        /// Offered only in object tree context menus; it opens a single property editor instead of
        /// an object editor.
        /// </summary>
        [Command(InteractionType.AllAbstractObjectTreesContextMenus, IsReadOnly = true)]
        public sealed class OpenDefaultProperty : AutoRegistryCommand<OpenDefaultProperty, AbstractObject>
        {
            /// <summary>
            /// The default property is opened on double-click only when no other command claims the
            /// object: no object editor, a property editor, and no Open, GoToDefinition or
            /// create-default-implementation. Nodes in the eSpace tree are also left out.
            /// </summary>
            protected override bool InnerAppliesTo(AbstractObject target, IPresenter targetPresenter)
            {
                if (NavigateToHiddenObject(target, targetPresenter))
                {
                    return false;
                }
                // GetDisplayName and GetIcon below read DefaultProperty without a null check, so
                // they rely on this rule having rejected objects that have none.
                var existingPropertyDescriptor = target.DefaultProperty;

                if (existingPropertyDescriptor == null)
                {
                    return false;
                }

                // A dimmed property, or one that is not meant to open on double-click, is never
                // offered.
                if (existingPropertyDescriptor.ShowDimmed(target) || !existingPropertyDescriptor.OpenOnDoubleClick(target))
                {
                    return false;
                }

                // An editor for the whole object means Open handles the double-click instead.
                if (EditorRegistry.FindElement(target, null, targetPresenter.MergeContext) != null)
                {
                    return false;
                }

                // Without an editor for the default property itself there is nothing to open, so
                // the command steps aside.
                if (EditorRegistry.FindElement(target, existingPropertyDescriptor, targetPresenter.MergeContext) == null)
                {
                    return false;
                }

                // The next three checks defer to other commands. Each one calls that command's
                // full AppliesTo, including its own hidden-object and visibility guards, on the
                // instance obtained through AutoRegistryType.
                if (AutoRegistryType<Open>.Instance.AppliesTo(target, targetPresenter))
                {
                    return false;
                }

                if (AutoRegistryType<GoToDefinition>.Instance.AppliesTo(target, targetPresenter))
                {
                    return false;
                }

                if (AutoRegistryType<CreateDefaultImplementationCommands.CreateDefaultImplementationFromObject>.Instance.AppliesTo(target, targetPresenter))
                {
                    return false;
                }

                if (targetPresenter is IESpaceTreePresenter)
                {
                    if (target is AbstractNode)
                    {
                        return false;
                    }
                }

                return true;
            }

            protected override CommandResult InnerExecute(AbstractObject target)
            {
                // The default property is read again here, so it must be the same descriptor that
                // AppliesTo checked.
                return CommandResult.Open(target, target.DefaultProperty);
            }

            protected override string GetDisplayName(AbstractObject target, IPresenter targetPresenter)
            {
                PropertyDescriptor prop = target.DefaultProperty;
                // The advanced query SQL property gets a fixed label from the string resources
                // instead of a prefix plus the property name.
                if (prop == AdvancedQuery.SQLPropertyDescriptor)
                {
                    return StringResources.LookupString(283730);
                }

                string result;
                // In a merge, or for a read-only property, the label uses the not-editable prefix;
                // expression properties use the edit prefix.
                if (targetPresenter.MergeContext.IsMerge() || prop.IsReadOnly(target))
                {
                    result = CommonStrings.OpenCommandDisplayNamePrefixNotEditable;
                }
                else if (prop is IExpressionPropertyDescriptor)
                {
                    result = CommonStrings.OpenCommandDisplayNamePrefixEdit;
                }
                else
                {
                    result = CommonStrings.OpenCommandDisplayNamePrefix;
                }

                // The property's display name, with its group, is appended to the chosen prefix.
                return result + prop.GetDisplayNameWithGroup(target);
            }

            protected override Icon GetIcon(AbstractObject target, IPresenter targetPresenter)
            {
                var prop = target.DefaultProperty;
                // For the SQL property the object's own icon is used, matching its special label.
                if (prop == AdvancedQuery.SQLPropertyDescriptor)
                {
                    return target.Icon;
                }

                return prop.Icon;
            }

            protected override ShortcutKey GetShortcutKey(AbstractObject target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                var node = target;
                if (node is null)
                    return ShortcutKey.None;

                // A hidden object whose parent already offers navigation or a default property
                // gives up F9 so the parent's command keeps the key; GetParent must not return
                // null here.
                if (!node.IsUserVisible && (node.GetParent().AbstractObjectKind.NavigationProperty is not null || node.GetParent().DefaultProperty is not null))
                    return ShortcutKey.None;

                return ShortcutKey.F9;
            }

            protected override ShortcutKey GetAlternativeShortcutKey(AbstractObject target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                // The loop runs at most once; it only checks whether a hidden target's parent has
                // a default property.
                while (!target.IsUserVisible)
                {
                    if (target.GetParent().DefaultProperty != null)
                    {
                        return ShortcutKey.None;
                    }

                    break;
                }

                return ShortcutKey.Enter;
            }
        }

        /// <summary>
        /// Opens the script's JavaScript child at its default property rather than the script
        /// itself. The icon also comes from that child, so target.JavaScript must be set.
        /// </summary>
        [Command(
            InteractionType.UIEditorContextMenu | InteractionType.UIEditorContextMenu,
            DisplayName = "Edit Script", ShortcutDescription = "View and edit Script's contents.", ShortcutKey = ShortcutKey.F9, AlternativeShortcutKey = ShortcutKey.Enter, IsReadOnly = true)]
        public sealed class OpenScriptJavaScript : AutoRegistryCommand<OpenScriptJavaScript, Script>
        {
            protected override CommandResult InnerExecute(Script target)
            {
                return CommandResult.Open(target.JavaScript, target.JavaScript.DefaultProperty);
            }

            protected override Icon GetIcon(Script target, IPresenter targetPresenter)
            {
                return target.JavaScript.Icon;
            }
        }

        [Command(
            InteractionType.FlowEditorContextMenu,
            DisplayName = "Open switch condition",
            Icon = "ServiceStudio.Framework/Images/Switch.ico",
            IsVisible = false, ShortcutKey = ShortcutKey.F9, AlternativeShortcutKey = ShortcutKey.Enter)]
        public sealed class OpenSwitchCondition : AutoRegistryCommand<OpenSwitchCondition, Condition>
        {
            protected override bool InnerAppliesTo(Condition condition)
            {
                // Only conditions that have a switch condition get the command, so InnerExecute
                // normally finds one when it repeats this lookup.
                return condition.GetSwitchCondition() != null;
            }

            protected override CommandResult InnerExecute(Condition condition, IPresenter targetPresenter)
            {
                // The switch condition is looked up again rather than kept from InnerAppliesTo; if
                // it has become null, the command returns null and nothing opens.
                var switchCondition = condition.GetSwitchCondition();

                // Acts as an if: the loop body returns on its first pass.
                while (switchCondition != null)
                {
                    // The editor opens directly on the switch condition's value property, not on
                    // the condition node.
                    return CommandResult.Open(switchCondition, SwitchCondition.ValuePropertyDescriptor);
                }

                return null;
            }
        }

        [Command(
            InteractionType.AllEditorContextMenus,
            DisplayName = "Open single assignment",
            Icon = "ServiceStudio.Framework/Images/Assign.ico",
            IsVisible = false, ShortcutKey = ShortcutKey.F9, AlternativeShortcutKey = ShortcutKey.Enter
        )]
        public sealed class OpenAssignSingleAssignment : AutoRegistryCommand<OpenAssignSingleAssignment, Assign>
        {
            protected override bool InnerAppliesTo(Assign target)
            {
                // Applies to zero or one assignment; with one it opens its value, with none it
                // creates an assignment and edits its variable.
                return target.Assignments.Count() <= 1;
            }

            protected override CommandResult InnerExecute(Assign target, IPresenter targetPresenter)
            {
                // With at most one assignment allowed by InnerAppliesTo, a non-null result here is
                // the only assignment, and its value property is opened.
                var assignment = CollectionsExtensions.FirstIfSingleOrDefault(target.Assignments);
                if (assignment != null)
                {
                    return CommandResult.Open(assignment, Assignment.ValuePropertyDescriptor);
                }

                // The new assignment is built for this assign before any editor runs. The cast to
                // AbstractPresenter in the next call throws if the presenter is another kind of
                // IPresenter.
                var newAssignment = new Assignment(target);
                // Exactly one editor candidate must exist for the variable property, or Single
                // throws.
                var applied = EditorRegistry.GetCandidates(newAssignment, Assignment.VariablePropertyDescriptor, MergeContext.None)
                    .Single()
                    .ApplyMerge((AbstractPresenter) targetPresenter, MergeContext.None, newAssignment, Assignment.VariablePropertyDescriptor, null, null);
                // When the editor does not apply the new assignment, the current command is rolled
                // back, discarding the assignment created above.
                if (!applied)
                {
                    Command.RollbackCurrentCommand(targetPresenter.Aggregator);
                }

                // Both paths return null: the editor has already applied, or the command was
                // rolled back, so the aggregator has nothing left to open or select.
                return null;
            }
        }

        /// <summary>
        /// Selects a widget or node inside the editor of its owner, which is opened first.
        /// </summary>
        [Command(
            InteractionType.UIEditorContextMenu,
            ShortcutKey = ShortcutKey.F9, AlternativeShortcutKey = ShortcutKey.Enter, IsReadOnly = true)]
        public sealed class SelectInsideOwner : AutoRegistryCommand<SelectInsideOwner, AbstractObject>
        {
            /// <summary>
            /// Nodes are handled here only when neither Open nor OpenInBrowser applies; widgets
            /// only when they are not reference elements.
            /// </summary>
            protected override bool InnerAppliesTo(AbstractObject target, IPresenter targetPresenter)
            {
                if (NavigateToHiddenObject(target, targetPresenter))
                {
                    return false;
                }
                // A node is claimed here only after Open and OpenInBrowser have both declined it,
                // so these three commands never compete for the same node.
                if (target is AbstractNode)
                {
                    if (AutoRegistryType<Open>.Instance.AppliesTo(target, targetPresenter))
                    {
                        return false;
                    }

                    return !AutoRegistryType<OpenInBrowser>.Instance.AppliesTo(target, targetPresenter);
                }

                if (target is AbstractWidget)
                {
                    return target is not IReferenceElement;
                }

                return false;
            }

            /// <summary>
            /// Used by InnerExecute, GetDisplayName and GetIcon alike, so the label and icon name
            /// the same owner that gets opened.
            /// </summary>
            private AbstractObject GetOwner(AbstractObject target)
            {
                // The loop body returns on its first pass: widgets resolve to their owner, and
                // other objects to their parent.
                while (target is AbstractWidget item)
                {
                    return item.Owner.AsAbstractObject;
                }

                return target.GetParent();
            }

            protected override CommandResult InnerExecute(AbstractObject target, IPresenter targetPresenter)
            {
                // The owner is opened first, then the target is returned for selection, so the
                // selection happens inside the open owner.
                targetPresenter.Aggregator().HandleCommandComplete(CommandResult.Open(GetOwner(target)));
                return CommandResult.Select(target);
            }

            protected override string GetDisplayName(AbstractObject target, IPresenter targetPresenter)
            {
                // The label is the select-inside prefix plus the owner's command display name, not
                // the target's.
                return CommonStrings.SelectInsideOwnerCommandDisplayNamePrefix +
                       GetOwner(target).DisplayNameForCommand();
            }

            protected override Icon GetIcon(AbstractObject target, IPresenter targetPresenter)
            {
                return GetOwner(target).Icon;
            }
        }

        /// <summary>
        /// This is the merge-only counterpart of the hidden-object guard. It is available in merge,
        /// bound to F9 and Enter on the merge editor toolbar, and hidden as a menu item.
        /// </summary>
        [Command(InteractionType.MergeEditorToolBar,
            ShortcutKey = ShortcutKey.F9, AlternativeShortcutKey = ShortcutKey.Enter, IsReadOnly = true,
            IsAvailableInMerge = true, IsVisible = false)]
        public sealed class OpenMergedTextPropertyInESpaceTree : AutoRegistryCommand<OpenMergedTextPropertyInESpaceTree, AbstractObject>
        {
            protected override bool InnerAppliesTo(AbstractObject target, IPresenter targetPresenter)
            {
                // Applies only to objects hidden from the merge diff tree that are widgets or
                // nodes with merged content of their own.
                if (NavigateToHiddenObject(target, targetPresenter))
                {
                    return ObjectHasMergedTextProperty(target) || IsMergedNodeWithContent(target);
                }

                return false;
            }

            private static bool ObjectHasMergedTextProperty(AbstractObject target)
            {
                // This check and the next one differ only in the type tested, IWidget or
                // AbstractNode; both require the object's own merge state to carry merged content.
                return target is IWidget && target.Match.GetSelfMergeState().HasMergedContent();
            }

            private static bool IsMergedNodeWithContent(AbstractObject target)
            {
                return target is AbstractNode && target.Match.GetSelfMergeState().HasMergedContent();
            }

            protected override CommandResult InnerExecute(AbstractObject target, IPresenter targetPresenter)
            {
                GetMergedProperty(
                    target, out var mergePropertyPair, out var noMergedPropertyObj);

                // When no merged property is found, the property is null and the object is the
                // target, so the target itself is opened without a specific property.
                return CommandResult.Open(noMergedPropertyObj, mergePropertyPair?.Property);
            }

            /// <summary>
            /// Properties with unresolved conflicts take priority; only when none exist does the
            /// search fall back to any merged property.
            /// </summary>
            private void GetMergedProperty(AbstractObject target, out PropertyPair mergedPropertyPair, out AbstractObject objectWithMergedProperty)
            {
                var objectToQuery = target;
                GetMergedPropertyInner(
                    objectToQuery, out mergedPropertyPair, out objectWithMergedProperty,
                    mergeState => mergeState.HasConflictsToResolve());

                // Example: a widget with one property in conflict and another merely merged opens
                // the conflicting one; the merged one is found only when nothing in the first pass
                // has a conflict to resolve.
                if (mergedPropertyPair is null)
                {
                    GetMergedPropertyInner(target, out mergedPropertyPair, out objectWithMergedProperty,
                        mergeState => mergeState.IsMerged());
                }
            }

            /// <summary>
            /// Searches the object's own visible properties first, then children that match the
            /// predicate. When nothing is found, the property is null and the object stays the
            /// target.
            /// </summary>
            private void GetMergedPropertyInner(AbstractObject target,
                out PropertyPair mergedPropertyPair, out AbstractObject objectWithMergedProperty,
                Func<MergeState, bool> mergeCompareFunc)
            {
                objectWithMergedProperty = target;
                // Only the properties visible on the object's match are searched, and the first
                // match in their order wins.
                mergedPropertyPair = target.Match.GetVisibleProperties()
                    .FirstOrDefault(p => mergeCompareFunc.Invoke(p.MergeState));

                if (mergedPropertyPair != null)
                {
                    return;
                }

                // Children are filtered by their own merge state first. A child that passes but
                // has no matching visible property is skipped, and the loop goes on to the next
                // child.
                var children = target.Match.Children.Where(
                    child => mergeCompareFunc.Invoke(child.GetSelfMergeState()));
                foreach (var child in children)
                {
                    // The pair is overwritten on every child, so when no child has a match it ends
                    // as null and the object is still the target.
                    mergedPropertyPair = child.GetVisibleProperties().FirstOrDefault(p => mergeCompareFunc.Invoke(p.MergeState));
                    if (mergedPropertyPair is null)
                    {
                        continue;
                    }

                    // The object reported is the child's AnyObject, which is then opened with the
                    // found property.
                    objectWithMergedProperty = child.AnyObject;
                    return;
                }
            }

            protected override string GetDescription(AbstractObject target, IPresenter targetPresenter)
            {
                // The description is a fixed English string rather than a resource lookup.
                return
                    "Use this quick operation on one of the child elements of a node to reveal and compare various modifications made to that element on local and remote.";
            }

            protected override string GetDisplayName(AbstractObject target, IPresenter targetPresenter)
            {
                return Resources.OpenElementForMergeResolution;
            }

            protected override Icon GetIcon(AbstractObject target, IPresenter targetPresenter)
            {
                return target.Icon;
            }
        }

        /// <summary>
        /// Goes to the object named by the kind's navigation property, for example the element a
        /// reference points at.
        /// </summary>
        [Command(
            InteractionType.AllEditorContextMenus
            | InteractionType.ESpaceTreeContextMenu
            | InteractionType.ESpaceTreeContextMenu
            | InteractionType.WidgetTreeItemContextMenu
            | InteractionType.UIEditorToolBar
            | InteractionType.UIEditorContextMenu
            | InteractionType.UIEditorContextMenu
            | InteractionType.UIEditorContextMenu
            | InteractionType.FlowEditorContextMenu
            | InteractionType.FlowEditorContextMenu
            | InteractionType.MergeEditorToolBar
            ,
            IsReadOnly = true)]
        public sealed class GoToDefinition : AutoRegistryCommand<GoToDefinition, AbstractObject>
        {
            protected override bool InnerAppliesTo(AbstractObject target, IPresenter targetPresenter)
            {
                if (NavigateToHiddenObject(target, targetPresenter))
                {
                    return false;
                }
                // Kinds without a navigation property never get this command; GetDisplayName,
                // GetIcon and the shortcut methods below read the property without a null check.
                var prop = target.AbstractObjectKind.NavigationProperty;
                if (prop is null)
                {
                    return false;
                }

                // Definitions must be visible and shown in the eSpace tree, or be a node, link or
                // widget, so the command never points at something it cannot display.
                var value = target.AbstractObjectKind.NavigationProperty.GetValue(target) as AbstractObject;

                if (value is null || !value.IsUserVisible)
                {
                    return false;
                }

                // Nodes listed in the eSpace tree are skipped here, leaving them to other
                // commands.
                if (targetPresenter is IESpaceTreePresenter && target is AbstractNode)
                {
                    return false;
                }

                // The definition's tab in the eSpace tree must be visible for its own eSpace, or
                // the command is not offered.
                if (!value.IsESpaceTreeTabVisible(value.OwnerESpace))
                {
                    return false;
                }

                // For example, a visible widget definition qualifies even when its kind is not
                // shown in the eSpace tree, because widgets, nodes and links are shown in their
                // own editors.
                return value.AbstractObjectKind.IsShownInESpaceTree || value is AbstractNode || value is AbstractLink || value is AbstractWidget;
            }

            protected override CommandResult InnerExecute(AbstractObject target, IPresenter targetPresenter)
            {
                // The tree tab is turned off before navigating, so the definition shows in its
                // editor.
                SetSelectedPresenterESpaceVisibility(targetPresenter, false);

                // The navigation value is read again and resolved through GetNavigableTarget, so a
                // go-to-destination node leads to its destination. The null-forgiving operator
                // only silences the compiler; a non-null value is ensured by InnerAppliesTo.
                return SelectAndOpenIfEditable(
                    GetNavigableTarget((AbstractObject) target.AbstractObjectKind.NavigationProperty.GetValue(target))!);
            }

            protected override string GetDisplayName(AbstractObject target, IPresenter targetPresenter)
            {
                var definition = GetNavigableTarget(
                    (AbstractObject) target.AbstractObjectKind.NavigationProperty.GetValue(target))!;

                return CommonStrings.GoToDefinitionCommandDisplayNamePrefix + definition.DisplayNameForCommand();
            }

            protected override Icon GetIcon(AbstractObject target, IPresenter targetPresenter)
            {
                // The icon comes from the raw navigation value, without the go-to-destination
                // resolution that the label and the execution use.
                return target.AbstractObjectKind.NavigationProperty.GetIconForValue(target.AbstractObjectKind
                    .NavigationProperty.GetValue(target));
            }

            protected override ShortcutKey GetShortcutKey(AbstractObject target, IPresenter targetPresenter,
                ShortcutKeysMappings mappings)
            {
                var node = target;
                // Advanced query records and objects with their own editor do not take the key,
                // leaving it to Open.
                if (node is null || node is AdvancedQueryRecord)
                    return ShortcutKey.None;

                if (EditorRegistry.FindElement(node, null, targetPresenter.MergeContext) != null)
                    return ShortcutKey.None;

                // Trace: a visible target with no editor of its own gets F9. A hidden one gets F9
                // only when its parent has neither a navigation property nor a default property,
                // the same parent rule OpenDefaultProperty uses.
                if (node.IsUserVisible)
                    return ShortcutKey.F9;

                if (node.GetParent().AbstractObjectKind.NavigationProperty is not null || node.GetParent().DefaultProperty is not null)
                    return ShortcutKey.None;

                return ShortcutKey.F9;
            }

            protected override ShortcutKey GetAlternativeShortcutKey(AbstractObject target, IPresenter targetPresenter,
                ShortcutKeysMappings mappings)
            {
                // The Enter binding follows the same rules as F9, but the parent check is written
                // as a single condition.
                if (target is AdvancedQueryRecord)
                {
                    return ShortcutKey.None;
                }

                if (EditorRegistry.FindElement(target, null, targetPresenter.MergeContext) != null)
                {
                    return ShortcutKey.None;
                }

                if (!target.IsUserVisible && (target.GetParent().AbstractObjectKind.NavigationProperty != null ||
                                              target.GetParent().DefaultProperty != null))
                {
                    return ShortcutKey.None;
                }

                return ShortcutKey.Enter;
            }
        }

        [Command(
            InteractionType.UIEditorContextMenu
            | InteractionType.WidgetTreeItemContextMenu
            | InteractionType.UIEditorToolBar
            | InteractionType.UIEditorContextMenu
            | InteractionType.UIEditorContextMenu
            | InteractionType.UIEditorContextMenu,
            IsReadOnly = true)]
        public sealed class GoToDefinitionFromWebWidgetInsideLink : AutoRegistryCommand<
            GoToDefinitionFromWebWidgetInsideLink, AbstractWebWidget>
        {
            protected override bool InnerAppliesTo(AbstractWebWidget target, IPresenter targetPresenter)
            {
                // Widgets inside a link borrow GoToDefinition for the link's OnClick, so name,
                // icon and action follow that event's destination.
                if (target.GetParent() is Link link)
                {
                    return AutoRegistryType<GoToDefinition>.Instance.AppliesTo(link.GetOnClickEvent(), targetPresenter);
                }

                return false;
            }

            protected override CommandResult InnerExecute(AbstractWebWidget target, IPresenter targetPresenter)
            {
                // The parent is read again and cast with as; a parent that is no longer a Link
                // makes this call throw, so execution relies on InnerAppliesTo having passed.
                // GoToDefinition runs directly, hence the null result.
                AutoRegistryType<GoToDefinition>.Instance.Execute((target.GetParent() as Link).GetOnClickEvent(),
                    targetPresenter);
                return null;
            }

            protected override string GetDisplayName(AbstractWebWidget target, IPresenter targetPresenter)
            {
                return AutoRegistryType<GoToDefinition>.Instance.GetDisplayName((target.GetParent() as Link).GetOnClickEvent(),
                    targetPresenter);
            }

            protected override Icon GetIcon(AbstractWebWidget target, IPresenter targetPresenter)
            {
                return AutoRegistryType<GoToDefinition>.Instance.GetIcon((target.GetParent() as Link).GetOnClickEvent(),
                    targetPresenter);
            }
        }

        [Command(
            InteractionType.UIEditorContextMenu
            | InteractionType.WidgetTreeItemContextMenu
            | InteractionType.UIEditorToolBar
            | InteractionType.UIEditorContextMenu
            | InteractionType.UIEditorContextMenu
            | InteractionType.UIEditorContextMenu,
            IsReadOnly = true)]
        public sealed class GoToDefinitionFromTextWebWidgetInEditModeInsideLink : AutoRegistryCommand<
            GoToDefinitionFromTextWebWidgetInEditModeInsideLink, IWidgetWithEditableTextInEditModeCommandTarget>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target,
                IPresenter targetPresenter)
            {
                // Only text widgets in edit mode qualify; the other methods assume this check
                // passed, and cast the parent to Link.
                if (target.WidgetWithEditableText is not ITextWidget)
                {
                    return false;
                }

                if (target.WidgetWithEditableText.AsAbstractObject.GetParent() is Link link)
                {
                    return AutoRegistryType<GoToDefinition>.Instance.AppliesTo(link.GetOnClickEvent(), targetPresenter);
                }

                return false;
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target,
                IPresenter targetPresenter)
            {
                AutoRegistryType<GoToDefinition>.Instance.Execute((target.WidgetWithEditableText.AsAbstractObject
                    .GetParent() as Link).GetOnClickEvent(), targetPresenter);
                return null;
            }

            protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target,
                IPresenter targetPresenter)
            {
                return AutoRegistryType<GoToDefinition>.Instance.GetDisplayName((target.WidgetWithEditableText
                    .AsAbstractObject.GetParent() as Link).GetOnClickEvent(), targetPresenter);
            }

            protected override Icon GetIcon(IWidgetWithEditableTextInEditModeCommandTarget target,
                IPresenter targetPresenter)
            {
                return AutoRegistryType<GoToDefinition>.Instance.GetIcon((target.WidgetWithEditableText
                    .AsAbstractObject.GetParent() as Link).GetOnClickEvent(), targetPresenter);
            }
        }

        [Command(
            InteractionType.WindowContextMenu
            | InteractionType.AllDebuggerContextMenus
            | InteractionType.AllEditorContextMenus
            | InteractionType.ESpaceTreeContextMenu,
            IsReadOnly = true
        )]
        public sealed class GoToDefinitionFromExpressionDefaultProperty : AutoRegistryCommand<GoToDefinitionFromExpressionDefaultProperty, AbstractObject>
        {
            protected override bool InnerAppliesTo(AbstractObject target, IPresenter targetPresenter)
            {
                // The scope entry comes from the target's default property; a default property
                // with no scope entry leaves the command unavailable.
                var scopeEntry = Model.ModelExtensions.GetScopeEntry(target, target.DefaultProperty);

                // The loop runs at most once and returns the scope entry's applicability.
                while (scopeEntry != null)
                {
                    return AutoRegistryType<GoToDefinitionFromExpressionEditorScopeEntry>.Instance.AppliesTo(scopeEntry, targetPresenter);
                }

                return false;
            }

            protected override CommandResult InnerExecute(AbstractObject target, IPresenter targetPresenter)
            {
                // AndCheckNotNull asserts what InnerAppliesTo already required, a scope entry for
                // the default property.
                var scopeEntry = Model.ModelExtensions.GetScopeEntry(target, target.DefaultProperty).AndCheckNotNull();

                // For static records, a get-entity call in the expression selects the matching
                // attribute value with its full text. Both loops run at most once and only break
                // out, falling back to the scope entry.
                while (scopeEntry.OwnerObject is AbstractStaticRecord)
                {
                    // The default property value is cast to AbstractExpression; another value type
                    // makes the cast throw.
                    var expression = (AbstractExpression) target.DefaultProperty.GetValue(target);
                    while (expression is var _)
                    {
                        // The compound call is read as a pair: First is the predefined record and
                        // Second is the attribute it reads.
                        var getEntityCall = expression.TryGetGetEntityCompoundCall();
                        if (getEntityCall != null)
                        {
                            // The record is cast to AbstractPredefinedRecord. SingleOrDefault
                            // throws if more than one attribute value refers to the same
                            // attribute, and gives null if none does, in which case the code falls
                            // back to the scope entry.
                            var attributeValue = ((AbstractPredefinedRecord) getEntityCall.First)
                                                 .GetAttributeValues()
                                                 .SingleOrDefault(value => value.GetAttribute() == getEntityCall.Second);

                            if (attributeValue != null)
                            {
                                var valueProperty = attributeValue.GetValuePropertyDescriptor();
                                // A null string representation becomes empty, so the selection is
                                // (0, 0).
                                var textToSelect = valueProperty.GetStringRepresentation(attributeValue,
                                                       valueProperty.GetValue(attributeValue), false) ??
                                                   string.Empty;
                                return CommandResult
                                    .Select(attributeValue, valueProperty, new TextSelection(0, textToSelect.Length)).AllowingToChangeESpaceTreeTab();
                            }
                        }

                        break;
                    }
                    break;
                }

                // Every path that did not return a selection delegates to the scope-entry command
                // and returns null, because that command hands its own result to the aggregator.
                AutoRegistryType<GoToDefinitionFromExpressionEditorScopeEntry>.Instance.Execute(scopeEntry, targetPresenter);
                return null;
            }

            protected override string GetDisplayName(AbstractObject target, IPresenter targetPresenter)
            {
                var scopeEntry = Model.ModelExtensions.GetScopeEntry(target, target.DefaultProperty).AndCheckNotNull();
                return AutoRegistryType<GoToDefinitionFromExpressionEditorScopeEntry>.Instance.GetDisplayName(scopeEntry, targetPresenter);
            }

            protected override Icon GetIcon(AbstractObject target, IPresenter targetPresenter)
            {
                var scopeEntry = Model.ModelExtensions.GetScopeEntry(target, target.DefaultProperty).AndCheckNotNull();
                return AutoRegistryType<GoToDefinitionFromExpressionEditorScopeEntry>.Instance.GetIcon(scopeEntry, targetPresenter);
            }
        }

        [Command(
            InteractionType.WindowContextMenu
            | InteractionType.AllDebuggerContextMenus
            | InteractionType.AllEditorContextMenus
            | InteractionType.ESpaceTreeContextMenu
            ,
            IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class GoToDefinitionFromExpressionEditorScopeEntry : AutoRegistryCommand<GoToDefinitionFromExpressionEditorScopeEntry, ScopeEntry>
        {
            protected override bool InnerAppliesTo(ScopeEntry target, IPresenter targetPresenter)
            {
                // The owner is resolved through GetEntryOwner, so an anonymous attribute typed
                // with a named record is tested as that record.
                var ownerObject = GetEntryOwner(target);

                if (ownerObject is null)
                {
                    return false;
                }

                //Text expressions contain a Widget as owner, we only need to show the element in a dialog.
                if (ownerObject is AbstractNode || ownerObject is AbstractWidget)
                {
                    return true;
                }

                // Owners shown in any eSpace tree qualify, except when the owner's parent is an
                // event handler.
                if (targetPresenter.Aggregator().ESpaceTreePresenters.Any(p =>
                    ((IAbstractObjectTreeEditorPresenter) p).IsShown(ownerObject)) &&
                    ownerObject.GetParent() is not ServiceStudio.Model.NRWebWidgetEvents.EventHandler)
                {
                    return true;
                }

                // Objects of kinds supported by the query tree qualify; kinds are matched by type
                // or descendant.
                return QueryTreeService.SupportedKinds.Any(k2 => ownerObject.AbstractObjectKind.GetType().IsTypeOrDescendantOf(k2));
            }

            protected override CommandResult InnerExecute(ScopeEntry target, IPresenter targetPresenter)
            {
                // As in GoToDefinition, the tree tab is turned off first; the Select result below
                // still allows changing the tab.
                SetSelectedPresenterESpaceVisibility(targetPresenter, false);

                return CommandResult.Select(GetEntryOwner(target)).AllowingToChangeESpaceTreeTab();
            }

            protected override string GetDisplayName(ScopeEntry target, IPresenter targetPresenter)
            {
                var entryOwner = GetEntryOwner(target);
                return CommonStrings.GoToExpressionReferenceCommandDisplayNamePrefix + entryOwner.DisplayNameForCommand();
            }

            protected override Icon GetIcon(ScopeEntry target, IPresenter targetPresenter)
            {
                return GetEntryOwner(target).Icon;
            }
        }

        /// <summary>
        /// Goes to the definition of the token under the caret in an expression editor. Unlike the
        /// other go-to commands it does not set IsReadOnly.
        /// </summary>
        [Command(InteractionType.ExpressionEditorScopeTreeContextMenu | InteractionType.ExpressionEditorScopeTreeContextMenu)]
        public sealed class GoToDefinitionFromExpressionEditorCaretPosition : AutoRegistryCommand<GoToDefinitionFromExpressionEditorCaretPosition, ITextSelectionCommandTarget>
        {
            protected override bool InnerAppliesTo(ITextSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var token = GetTokenAtCaretPosition(targetPresenter);
                while (token is not null)
                {
                    // A token carrying an object always qualifies. A token with only a scope entry
                    // defers to the scope-entry command, so both give the same answer for the same
                    // entry.
                    if (token.AbstractObject is null)
                    {
                        return AutoRegistryType<GoToDefinitionFromExpressionEditorScopeEntry>.Instance.AppliesTo(token.ScopeEntry, targetPresenter);
                    }
                    return true;
                }

                return false;
            }

            protected override ShortcutKey GetShortcutKey(ITextSelectionCommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                // The spreadsheet language uses the select-following-elements shortcut instead of
                // the default go-to-definition key.
                if (IsSpreadSheetEditor(targetPresenter))
                {
                    return mappings.SelectFollowingElementsShortcutKey;
                }

                // Ctrl+Click, which the expression editor turns into go to definition, mapped to the
                // platform.
                return mappings.MapShortcutToPlatform(ShortcutKey.CtrlClick);
            }

            protected override CommandResult InnerExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var token = GetTokenAtCaretPosition(targetPresenter);

                while (token is not null)
                {
                    // The same object-or-owner choice as in InnerAppliesTo, then opened or
                    // selected depending on its editor.
                    return SelectAndOpenIfEditable(token.AbstractObject ?? GetEntryOwner(token.ScopeEntry));
                }

                return null;
            }

            protected override string GetDisplayName(ITextSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var token = GetTokenAtCaretPosition(targetPresenter);

                while (token is not null)
                {
                    var definition = token.AbstractObject ?? GetEntryOwner(token.ScopeEntry);
                    return CommonStrings.GoToDefinitionCommandDisplayNamePrefix + definition.DisplayNameForCommand();
                }

                return null;
            }

            protected override Icon GetIcon(ITextSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var token = GetTokenAtCaretPosition(targetPresenter);

                while (token is not null)
                {
                    return token.AbstractObject is null ? GetEntryOwner(token.ScopeEntry).Icon : token.AbstractObject.Icon;
                }

                return Icon.Empty;
            }

            /// <summary>
            /// Presenters that are not language input presenters yield no token, so every member of
            /// this command treats them as not applicable.
            /// </summary>
            private static Token GetTokenAtCaretPosition(IPresenter target)
            {
                var presenter = target as ILanguageInputPresenter;
                while (presenter is not null)
                {
                    return presenter.TryGetTokenAtCaretPosition();
                }

                return null;
            }

            private static bool IsSpreadSheetEditor(IPresenter target)
            {
                // Unlike GetTokenAtCaretPosition, this cast is direct and throws for any presenter
                // that is not a language input presenter.
                return ((ILanguageInputPresenter) target).Language == LanguageType.Spreadsheet;
            }
        }

        [Command(
            InteractionType.ExpressionEditorScopeTreeContextMenu | InteractionType.ESpaceTreeContextMenu | InteractionType.ESpaceTreeContextMenu,
            IsReadOnly = true
        )]
        public sealed class GoToDefinitionFromExpressionEditorScopeTreeFolder : AutoRegistryCommand<GoToDefinitionFromExpressionEditorScopeTreeFolder, ScopeTreeFolder>
        {
            protected override bool InnerAppliesTo(ScopeTreeFolder target, IPresenter targetPresenter)
            {
                var owner = target.Owner;

                // A folder with no owner, or whose owner's kind is not shown in the eSpace tree,
                // gets no command; the other members read Owner without a null check.
                while (owner is not null)
                {
                    return owner.AbstractObjectKind.IsShownInESpaceTree;
                }

                return false;
            }

            protected override CommandResult InnerExecute(ScopeTreeFolder target)
            {
                return CommandResult.Select(target.Owner).AllowingToChangeESpaceTreeTab();
            }

            protected override string GetDisplayName(ScopeTreeFolder target, IPresenter targetPresenter)
            {
                return CommonStrings.GoToExpressionReferenceCommandDisplayNamePrefix + target.Owner.DisplayNameForCommand();
            }

            protected override Icon GetIcon(ScopeTreeFolder target, IPresenter targetPresenter)
            {
                return target.Owner.Icon;
            }
        }

        [Command(InteractionType.VerifyMessageContextMenu | InteractionType.VerifyMessageContextMenu | InteractionType.VerifyMessageContextMenu,
            ShortcutKey = ShortcutKey.F9,
            IsReadOnly = true)]
        public sealed class GoToDefinitionFromMessage : AutoRegistryCommand<GoToDefinitionFromMessage, VerifyMessage>
        {
            /// <summary>
            /// The mask test is true only when every bit of AllMainMenus is set in interactionType.
            /// An interaction type that carries only some of those bits fails.
            /// </summary>
            public override bool AppliesTo(InteractionType interactionType)
            {
                // Applies only to interaction types that include every bit of MenuBar.
                return ((long) interactionType & (long) InteractionType.AllMainMenus) ==
                       (long) InteractionType.AllMainMenus;
            }

            protected override bool InnerAppliesTo(VerifyMessage target)
            {
                // The hidden-warnings summary message has no object to navigate to.
                if (target.MessageId == VerifyMessageId.HiddenWarnings)
                    return false;
                // The object is only tested for existence here; the tuple below looks it up again
                // with GetAbstractObject, together with its first named property.
                var existingObject = target.ObjectIdentifier.TryGetAbstractObject();
                while (existingObject != null)
                {
                    // When the message names a property, the command applies only if that property
                    // is visible; with no property, any existing object qualifies.
                    var (existingObjectAbstractObject, existingPropertyDescriptor) = GetObjectAndPropertyReferencedBy(target);
                    if (existingObjectAbstractObject != null && existingPropertyDescriptor != null)
                    {
                        return existingPropertyDescriptor.IsUserVisible(existingObjectAbstractObject);
                    }
                    else
                    {
                        return true;
                    }
                }

                return false;
            }

            protected override CommandResult InnerExecute(VerifyMessage target, IPresenter targetPresenter)
            {
                // The object is looked up without the Try variant; a message whose object no
                // longer exists depends on InnerAppliesTo having excluded it.
                var (existingObject, existingPropertyDescriptor) = GetObjectAndPropertyReferencedBy(target);

                while (existingObject != null)
                {
                    // The aggregator is kept under this name and reused below for closing editors,
                    // for the selection helper and for NavigateTo.
                    var forcedWidget = targetPresenter.Aggregator();

                    // Stale standalone editors for the object are closed before navigating.
                    AggregatorPresenterExtensions.CloseStaleStandaloneEditors(forcedWidget, existingObject, existingPropertyDescriptor);

                    // Grid messages select the widget instead of opening it, since the problem is
                    // its position in the grid.
                    if (target.MessageId.IsOneOf(VerifyMessageId.InvalidGridUnitsOutsideGrid,
                            VerifyMessageId.GridSingleDimensionOverflow, VerifyMessageId.GridDimensionsOverflow))
                    {
                        DebugExtensions.MustBe<AbstractWidget>(existingObject);
                        return CommandResult
                            .Select(existingObject, existingPropertyDescriptor)
                            .AllowingToChangeESpaceTreeTab();
                    }

                    // This branch and the next three open the whole object for a fixed set of
                    // message ids. Each asserts the expected object type in debug checks and
                    // requires that the message names no property.
                    if (target.MessageId == VerifyMessageId.InvalidRecursiveContent)
                    {
                        DebugExtensions.MustBe<IWebBlock>(existingObject);
                        DebugExtensions.MustNotBeSet(existingPropertyDescriptor);
                        return CommandResult.Open(existingObject).AllowingToChangeESpaceTreeTab();
                    }

                    if (target.MessageId == VerifyMessageId.ValidationsRequired)
                    {
                        DebugExtensions.MustBe<AbstractTaskValidations>(existingObject);
                        DebugExtensions.MustNotBeSet(existingPropertyDescriptor);
                        return CommandResult.Open(existingObject).AllowingToChangeESpaceTreeTab();
                    }

                    if (target.MessageId == VerifyMessageId.EmptyTask)
                    {
                        DebugExtensions.MustBe<ServiceStudio.Model.ScriptNodes.Task>(existingObject);
                        DebugExtensions.MustNotBeSet(existingPropertyDescriptor);
                        return CommandResult.Open(existingObject).AllowingToChangeESpaceTreeTab();
                    }

                    if (target.MessageId == VerifyMessageId.NoErrorHandlingInFlow)
                    {
                        // The asserted flow type depends on whether the owning eSpace uses the new
                        // runtime.
                        if (existingObject.OwnerESpace.IsNewRuntime)
                        {
                            DebugExtensions.MustBe<ServiceStudio.Model.NRFlows.WebFlow>(existingObject);
                        }
                        else
                        {
                            DebugExtensions.MustBe<ServiceStudio.Model.Flows.WebFlow>(existingObject);
                        }
                        DebugExtensions.MustNotBeSet(existingPropertyDescriptor);
                        return CommandResult.Open(existingObject).AllowingToChangeESpaceTreeTab();
                    }

                    // Data set messages that name no property open the data set editor instead of
                    // selecting the object.
                    if (existingObject is AbstractDataSet && existingPropertyDescriptor == null)
                    {
                        return CommandResult.Open(existingObject).AllowingToChangeESpaceTreeTab();
                    }

                    // For example, a textual message with start position 10 and length 5 selects
                    // that range; the helper may return null when the property is hidden.
                    if (target is TextualVerifyMessage textualVerifyMessage)
                    {
                        return CreateSelectAppropriateCommandResult(forcedWidget, existingObject, existingPropertyDescriptor,
                            new TextSelection(textualVerifyMessage.StartPosition, textualVerifyMessage.Length));
                    }

                    // Client-side events with a destination first navigate to that destination,
                    // and then the event property is selected, so both show.
                    if (existingObject is AbstractClientSideEvent { Destination: not null })
                    {
                        DebugExtensions.MustBeSet(existingPropertyDescriptor);

                        // NavigateTo is used with its default sync flag, so the destination is
                        // opened first and the returned Select then shows the event property.
                        NavigateTo(forcedWidget, ((AbstractClientSideEvent) existingObject).Destination.AsAbstractObject);

                        return CommandResult.Select(existingObject, existingPropertyDescriptor).AllowingToChangeESpaceTreeTab();
                    }

                    // The fallback for all other messages selects the object and its first named
                    // property, which may be null.
                    return CommandResult.Select(existingObject, existingPropertyDescriptor).AllowingToChangeESpaceTreeTab();
                }

                return null;
            }

            protected override string GetDisplayName(VerifyMessage target, IPresenter targetPresenter)
            {
                // Reminder messages use a fixed label and skip the object lookup.
                if (target.MessageId == VerifyMessageId.Reminder)
                {
                    return Resources.GoToReminder;
                }

                var (existingObject, existingPropertyDescriptor) = GetObjectAndPropertyReferencedBy(target);

                // An inherited terminal changes the label to name the terminal and its owner
                // instead of the object.
                var ownerAndTerminal = PresenterExtensions.ResolvePropertyOwner(
                    existingObject, existingPropertyDescriptor, MergeContext.None);
                // The resolved owner replaces the message's object for the label. Second, when
                // set, is a pair of the terminal's owner object (First) and its property (Second).
                existingObject = ownerAndTerminal.First;
                var inheritedTerminal = ownerAndTerminal.Second;

                if (inheritedTerminal == null)
                {
                    return CommonStrings.GoToErrorDefinitionCommandDisplayNamePrefix +
                           existingObject.DisplayNameForCommand();
                }
                else
                {
                    // The label is the terminal prefix, then the property's display name on its
                    // owner, then the fixed text " Inherited.".
                    return CommonStrings.GoToTerminalDefinitionCommandDisplayNamePrefix +
                           inheritedTerminal.Second.GetDisplayName(inheritedTerminal.First) + " Inherited.";
                }
            }

            private (AbstractObject, PropertyDescriptor) GetObjectAndPropertyReferencedBy(VerifyMessage verifyMessage)
            {
                // The property is found by name on the referenced object, so a message naming a
                // property the object lacks depends on what GetPropertyByName returns.
                var objectReferenced = verifyMessage.ObjectIdentifier.GetAbstractObject();
                // Only the first property name is used; with none, the property is null.
                var propertyReferenced = verifyMessage.PropertyNames.IsEmpty()
                    ? null
                    : objectReferenced.GetPropertyByName(verifyMessage.PropertyNames.First());
                return (objectReferenced, propertyReferenced);
            }
        }

        [Command(InteractionType.DebuggerToolBar | InteractionType.BreakpointListContextMenu, ShortcutKey = ShortcutKey.F9, AlternativeShortcutKey = ShortcutKey.Enter,
            IsReadOnly = true)]
        public sealed class GoToDefinitionFromBreakpoint : AutoRegistryCommand<GoToDefinitionFromBreakpoint, ExtendedBreakpointId>
        {
            protected override bool InnerAppliesTo(ExtendedBreakpointId target, IPresenter targetPresenter)
            {
                // The breakpoint's object is looked up through the aggregator on each call; the
                // other members repeat the lookup and assert that it is not null.
                return target.TryGetObject(targetPresenter.Aggregator()) != null;
            }

            protected override CommandResult InnerExecute(ExtendedBreakpointId target, IPresenter targetPresenter)
            {
                return CommandResult.Select(target.TryGetObject(targetPresenter.Aggregator()).AndCheckNotNull()).AllowingToChangeESpaceTreeTab();
            }

            protected override string GetDisplayName(ExtendedBreakpointId target, IPresenter targetPresenter)
            {
                var owner = target.TryGetObject(targetPresenter.Aggregator()).AndCheckNotNull();
                return CommonStrings.GoToBreakpointCommandDisplayNamePrefix + owner.DisplayNameForCommand();
            }

            protected override Icon GetIcon(ExtendedBreakpointId target, IPresenter targetPresenter)
            {
                return target.TryGetObject(targetPresenter.Aggregator()).AndCheckNotNull().Icon;
            }
        }

        [Command(
            InteractionType.AllDebuggerContextMenus
            | InteractionType.VariableContainersTreeContextMenu,
            IsReadOnly = true)]
        public sealed class GoToDefinitionFromVariableValue : AutoRegistryCommand<GoToDefinitionFromVariableValue, VariableContainer>
        {
            protected override bool InnerAppliesTo(VariableContainer target, IPresenter targetPresenter)
            {
                // A debugger variable may carry its model object directly; structure attributes
                // carry none and are resolved through the presenter's scope entry.
                var ownerEntity = target.Object;

                if (ownerEntity == null)
                {
                    // check if it is a structure atribute, (which didnt contain a Object, and thus the ownerEntity is null
                    var containerEntry = TryGetScopeEntry(targetPresenter, target);
                    // TryGetScopeEntry casts the presenter to IPresenterWithScopeEntry and throws
                    // for any other presenter type.
                    if (containerEntry != (ScopeEntry) null)
                    {
                        ownerEntity = GetEntryOwner(containerEntry);
                    }
                }

                if (ownerEntity == null)
                {
                    return false;
                }

                // Text expressions contain a Widget as owner, we only need to show the element in a dialog.
                if (ownerEntity is AbstractNode || ownerEntity is AbstractWidget)
                {
                    return true;
                }

                // Unlike the scope-entry command, this check does not exclude owners whose parent
                // is an event handler.
                if (targetPresenter.Aggregator().ESpaceTreePresenters.Any(p => ((IAbstractObjectTreeEditorPresenter) p).IsShown(ownerEntity)))
                {
                    return true;
                }

                return QueryTreeService.SupportedKinds.Any(k2 => ownerEntity.AbstractObjectKind.GetType().IsTypeOrDescendantOf(k2));
            }

            protected override CommandResult InnerExecute(VariableContainer target, IPresenter targetPresenter)
            {
                // The same object-or-owner choice as InnerAppliesTo. If both the object and the
                // scope entry are missing, GetEntryOwner is given null, so execution depends on
                // InnerAppliesTo having passed.
                return SelectAndOpenIfEditable(target.Object ?? GetEntryOwner(TryGetScopeEntry(targetPresenter, target)));
            }

            protected override string GetDisplayName(VariableContainer target, IPresenter targetPresenter)
            {
                var ownerEntity = target.Object ?? GetEntryOwner(TryGetScopeEntry(targetPresenter, target));
                return CommonStrings.GoToDefinitionCommandDisplayNamePrefix + ownerEntity.DisplayNameForCommand();
            }

            protected override Icon GetIcon(VariableContainer target, IPresenter targetPresenter)
            {
                var ownerEntity = target.Object ?? GetEntryOwner(TryGetScopeEntry(targetPresenter, target));
                return ownerEntity.Icon;
            }

            private ScopeEntry TryGetScopeEntry(IPresenter targetPresenter, VariableContainer container)
            {
                return ((IPresenterWithScopeEntry) targetPresenter).TryGetScopeEntry(container);
            }
        }

        [Command(InteractionType.UIEditorToolBar, ShortcutKey = ShortcutKey.F9, IsReadOnly = true)]
        public sealed class GoToParentContentNode : AutoRegistryCommand<GoToParentContentNode, AbstractNode>
        {
            protected override CommandResult InnerExecute(AbstractNode target)
            {
                // The target's parent must be a model object whose parent is a content node, or
                // the cast throws.
                return CommandResult.Open((AbstractContentNode) ((ServiceStudio.PluginAPI.Model.IModelObject) target.Parent).GetParent());
            }

            protected override string GetDisplayName(AbstractNode target, IPresenter targetPresenter)
            {
                // The label uses the display name of the parent content node's kind, not the
                // node's own name.
                return CommonStrings.GoToParentCommandDisplayNamePrefix +
                       target.Parent.AsAbstractObject.GetParent().AbstractObjectKind.DisplayName;
            }

            protected override Icon GetIcon(AbstractNode target, IPresenter targetPresenter)
            {
                return target.Parent.AsAbstractObject.GetParent().Icon;
            }
        }

        /// <summary>
        /// The same interaction flag appears twice, which is the same as listing it once.
        /// </summary>
        [Command(InteractionType.AllAbstractObjectTreesContextMenus
                 | InteractionType.AllAbstractObjectTreesContextMenus, IsReadOnly = true,
            IsAvailableInMerge = false)]
        public sealed class GoToAdhocNodeDefinition : AutoRegistryCommand<GoToAdhocNodeDefinition, IObjectInAdhocTreeNode>
        {

            /// <summary>
            /// Example: an ad hoc tree item for an anonymous attribute typed with a named structure
            /// resolves to that structure, while an attribute of a system structure resolves to
            /// null and the command is not offered.
            /// </summary>
            private static AbstractObject GetDefinition(IObjectInAdhocTreeNode target)
            {
                AbstractObject value = target.Object;
                while (value is not null)
                {
                    // Anonymous attributes resolve to their named record type, or null if it is
                    // not one; system structures and their attributes resolve to null, so the
                    // command does not apply.
                    if (value is AnonymousStructureAttribute anonymousStructureAttribute)
                    {
                        value = anonymousStructureAttribute.Type as AbstractNamedRecord;
                    }

                    if (value is SystemStructure
                        || value is StructureAttribute structureAttribute && structureAttribute.Parent is SystemStructure) value = null;
                    break;
                }
                return value;
            }

            protected override bool InnerAppliesTo(IObjectInAdhocTreeNode target)
            {
                AbstractObject value = GetDefinition(target);
                while (value is not null)
                {
                    // A hidden definition is not offered; display name and icon below read the
                    // definition without a null check.
                    return value.IsUserVisible;
                }
                return false;
            }

            protected override CommandResult InnerExecute(IObjectInAdhocTreeNode target)
            {
                return CommandResult.Select(GetDefinition(target)).AllowingToChangeESpaceTreeTab();
            }

            protected override string GetDisplayName(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                return CommonStrings.GoToAdhocTreeItemDefinitionCommandDisplayNamePrefix + GetDefinition(target).DisplayNameForCommand();
            }

            protected override Icon GetIcon(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                return GetDefinition(target).Icon;
            }
        }

        [Command(InteractionType.ExpressionEditorScopeTreeContextMenu
                 | InteractionType.ExpressionEditorScopeTreeContextMenu
            , IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class GoToVariableTypeDefinition : AutoRegistryCommand<GoToVariableTypeDefinition, AbstractVariable>
        {
            /// <summary>
            /// Entity reference types resolve to the record they reference. Hidden definitions and
            /// system structures give null, which InnerAppliesTo turns into "not applicable" before
            /// GetDisplayName or GetIcon read the result.
            /// </summary>
            private AbstractNamedRecord GetDefinition(AbstractVariable target)
            {
                AbstractNamedRecord definition = null;
                if (target.VariableType is ICompoundType)
                {
                    // Compound types resolve only when exactly one named record is in use;
                    // otherwise there is no definition.
                    definition = target.VariableType.GetNamedRecordsInUse().FirstIfSingleOrDefault();
                }
                else if (target.VariableType is IEntityReferenceType entityReferenceType)
                {
                    definition = entityReferenceType.Parent;
                }

                if (definition is not null && definition.IsUserVisible && definition is not SystemStructure)
                {
                    return definition;
                }

                return null;
            }

            protected override bool InnerAppliesTo(AbstractVariable target)
            {
                return GetDefinition(target) != null;
            }

            protected override CommandResult InnerExecute(AbstractVariable target)
            {
                return CommandResult.Select(GetDefinition(target)).AllowingToChangeESpaceTreeTab();
            }

            protected override string GetDisplayName(AbstractVariable target, IPresenter targetPresenter)
            {
                return CommonStrings.GoToVariableTypeDefinitionCommandDisplayNamePrefix +
                       GetDefinition(target).DisplayNameForCommand();
            }

            protected override Icon GetIcon(AbstractVariable target, IPresenter targetPresenter)
            {
                return GetDefinition(target).Icon;
            }
        }

        [Command(InteractionType.AttributeItemToolbar
                 | InteractionType.StructureEditorAttributesToolBar,
            IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class GoToAttributeTypeDefinition : AutoRegistryCommand<GoToAttributeTypeDefinition, AbstractAttribute>
        {
            /// <summary>
            /// Applies the same rules as GoToVariableTypeDefinition, but to an attribute's type
            /// instead of a variable's.
            /// </summary>
            private AbstractNamedRecord GetDefinition(AbstractAttribute target)
            {
                AbstractNamedRecord definition = null;
                if (target.AttributeType is ICompoundType)
                {
                    definition = target.AttributeType.GetNamedRecordsInUse().FirstIfSingleOrDefault();
                }
                else if (target.AttributeType is IEntityReferenceType entityReferenceType)
                {
                    definition = entityReferenceType.Parent;
                }

                if (definition is not null && definition.IsUserVisible && definition is not SystemStructure)
                {
                    return definition;
                }

                return null;
            }

            protected override bool InnerAppliesTo(AbstractAttribute target)
            {
                return GetDefinition(target) != null;
            }

            protected override CommandResult InnerExecute(AbstractAttribute target)
            {
                return CommandResult.Select(GetDefinition(target)).AllowingToChangeESpaceTreeTab();
            }

            protected override string GetDisplayName(AbstractAttribute target, IPresenter targetPresenter)
            {
                return CommonStrings.GoToAttributeTypeDefinitionCommandDisplayNamePrefix +
                       GetDefinition(target).DisplayNameForCommand();
            }

            protected override Icon GetIcon(AbstractAttribute target, IPresenter targetPresenter)
            {
                return GetDefinition(target).Icon;
            }
        }

        /// <summary>
        /// A global command with no fixed key; its shortcut comes from the user's shortcut
        /// mappings.
        /// </summary>
        [Command(InteractionType.Global, "Hide/show Development tabs",
            IsVisible = false,
            IsReadOnly = true,
            ShortcutDescription = "Show/hide development tabs",
            ShortcutGroup = ShortcutGroup.Navigation,
            ShortcutPosition = 10)]
        public sealed class ToggleDevelopmentTabs : AutoRegistryCommand<ToggleDevelopmentTabs, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // Exactly one bottom pane presenter must exist, or Single throws.
                target.ChildPresenters.OfType<IBottomPanePresenter>().Single().TogglePaneVisibility();
                return null;
            }
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DevelopmentTabsShortcutKey;
            }
        }

        /// <summary>
        /// A global command bound to the fixed Ctrl+Shift+B combination rather than a mapped
        /// shortcut.
        /// </summary>
        [Command(InteractionType.Global, "Open the last closed window tab",
            IsVisible = false,
            IsReadOnly = true,
            ShortcutKey = ShortcutKey.B | ShortcutKey.Control | ShortcutKey.Shift,
            ShortcutDescription = "Open the last closed window tab",
            ShortcutGroup = ShortcutGroup.Navigation,
            ShortcutPosition = 9)]
        public sealed class OpenLastClosedTab : AutoRegistryCommand<OpenLastClosedTab, ITopLevelPresenter>
        {
            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                // Reopening is delegated to the aggregator window that owns the top-level
                // presenter.
                PresenterExtensions.OpenLastClosedEspace(target.GetOwnerAggregatorWindow());
                return null;
            }
        }

        /// <summary>
        /// This command and SelectPreviousTab are the only commands here that set
        /// BypassCommandExecutionLogic; both switch tabs directly on the owning window.
        /// </summary>
        [Command(InteractionType.Global, "Select next tab",
            IsVisible = false,
            IsReadOnly = true,
            ShortcutDescription = "Move forward through window tabs",
            BypassCommandExecutionLogic = true,
            ShortcutGroup = ShortcutGroup.Navigation,
            ShortcutPosition = 3)]
        public sealed class SelectNextTab : AutoRegistryCommand<SelectNextTab, ITopLevelPresenter>
        {
            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                target.GetOwnerAggregatorWindow().ShowNextTab();
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.SelectNextTab;
            }
        }

        [Command(InteractionType.Global, "Select previous tab",
            IsVisible = false,
            IsReadOnly = true,
            ShortcutDescription = "Move back through window tabs",
            BypassCommandExecutionLogic = true,
            ShortcutGroup = ShortcutGroup.Navigation,
            ShortcutPosition = 4)]
        public sealed class SelectPreviousTab : AutoRegistryCommand<SelectPreviousTab, ITopLevelPresenter>
        {
            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                target.GetOwnerAggregatorWindow().ShowPreviousTab();
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.SelectPreviousTab;
            }
        }

        [Command(InteractionType.AllMainMenus, "_Synchronize tree",
            IsReadOnly = true,
            ShortcutDescription = "Select the active element in the elements tree",
            ShortcutGroup = ShortcutGroup.Navigation,
            ShortcutPosition = 12)]
        public sealed class SynchronizeESpaceTree : AutoRegistryCommand<SynchronizeESpaceTree, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                // Execution needs a selected editor, because the object to select comes from the
                // editor in edition.
                return target.SelectedEditor is not null;
            }

            /// <summary>
            /// Forced visible, while most other navigation commands here are hidden as menu items.
            /// </summary>
            public override bool IsVisible => true;

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                var editor = target.Concrete();
                // The object the editor reports for tree synchronization is also returned as the
                // Select result.
                var objectToSelect = editor.TrySelectObjectInEditionInESpaceTree(true);
                return CommandResult.Select(objectToSelect);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.SynchronizeTree;
            }
        }

        /// <summary>
        /// Builds one go-to-definition command per source element of a flow navigation link,
        /// instead of registering a single fixed command.
        /// </summary>
        public class GoToDefinitionFromNavigationLinkCommandProvider : AutoRegistryCommandProvider<GoToDefinitionFromNavigationLinkCommandProvider>
        {
            public override bool AppliesTo(InteractionType interactionType)
            {
                // The same all-bits mask test as GoToDefinitionFromMessage, here with the flow
                // editor context menu.
                return ((long) interactionType & (long) InteractionType.FlowEditorContextMenu) ==
                       (long) InteractionType.FlowEditorContextMenu;
            }

            protected override IEnumerable<ICommand> GetCommands(ICommandTarget target,
                IPresenter targetPresenter)
            {
                if (target is not Navigation navigation)
                {
                    return Enumerable.Empty<ICommand>();
                }

                if (navigation.SourceNode is not AbstractWebContentNode abstractModelWebContentNode)
                {
                    return Enumerable.Empty<ICommand>();
                }

                // The link's target node is cast to IWebDestination and throws if it is another
                // kind of node.
                IWebDestination destination = (IWebDestination) navigation.TargetNode;
                // Lists one command per destination widget or submit event in the source node that
                // targets this link's node.
                return (from oldNode in abstractModelWebContentNode.GetAllChildrenOfType<WebDestination>()
                    where oldNode.Destination == destination
                    select new GoToDefinitionFromNavigationLink(oldNode,
                        WebDestination.DestinationPropertyDescriptor)).Concat<ICommand>(
                    from oldNode in abstractModelWebContentNode.GetAllChildrenOfType<AbstractSubmitWidgetOnClickEvent>()
                    where oldNode.Destination == destination
                    select new GoToDefinitionFromNavigationLink(oldNode,
                        oldNode.DestinationProperty.AsPropertyDescriptor));
            }

            [Command(InteractionType.FlowEditorContextMenu, IsReadOnly = true)]
            public sealed class GoToDefinitionFromNavigationLink : ParameterizedCommand<Navigation>
            {
                /// <summary>
                /// The element to select and its destination property, fixed when the provider
                /// builds the command, so the navigation target passed to InnerExecute is not used.
                /// </summary>
                private readonly AbstractObject targetObj;
                private readonly PropertyDescriptor targetProp;

                public GoToDefinitionFromNavigationLink(AbstractObject targetObj, PropertyDescriptor targetProp)
                {
                    this.targetObj = targetObj;
                    this.targetProp = targetProp;
                }

                protected override CommandResult InnerExecute(Navigation target)
                {
                    return CommandResult.Select(targetObj, targetProp).AllowingToChangeESpaceTreeTab();
                }

                protected override string GetDisplayName(Navigation target, IPresenter targetPresenter)
                {
                    // The label depends on the type of the selected element's parent: a button, a
                    // link widget, or any other parent.
                    switch (targetObj.GetParent())
                    {
                        case ServiceStudio.Model.WebWidgets.Button button:
                        {
                            // Button names have "?" replaced by "?" followed by a zero-width
                            // space; unnamed buttons fall back to their label preview.
                            var name = button.Name.IsEmpty()
                                ? button.Label.TryGetPreviewText(true)
                                : button.Name.Replace("?", "?​");
                            return CommonStrings.GoToDefinitionCommandDisplayNamePrefix + 
                                   (name.IsEmpty()
                                       ? string.Empty
                                       : CommonStrings.GoToButtonLabelDisplayNamePrefix + name
                                         + CommonStrings.GoToButtonLabelDisplayNamePostfix) + button.AbstractObjectKind.DisplayName;
                        }
                        case ILinkWidget linkWidget:
                            return CommonStrings.GoToDefinitionCommandDisplayNamePrefix +
                                   (linkWidget.AsAbstractObject.Name.IsEmpty() ? string.Empty
                                       : $"{linkWidget.AsAbstractObject.Name.Replace("?", "?​")}({CommonStrings.GoToButtonDisplayNamePostfix})") +
                                   linkWidget.AsAbstractObject.AbstractObjectKind.DisplayName;
                    }

                    // Other parents are assumed to be web destinations; the cast throws otherwise.
                    return CommonStrings.GoToDefinitionCommandDisplayNamePrefix +
                           ((WebDestination) targetObj).Parent.DisplayNameForCommand();
                }

                protected override Icon GetIcon(Navigation target, IPresenter targetPresenter)
                {
                    // The icon is the parent's, matching the element named in the label.
                    return targetObj.GetParent().Icon;
                }
            }
        }

        [Command(
            IsReadOnly = true, DisplayName = "Style Sheet Editor...", Icon = "ServiceStudio.Framework/Images/CSS.ico"
        )]
        public sealed class OpenStyleSheetEditor : ContentEditorToolbarCommand<OpenStyleSheetEditor, AnyRuntimeApplier>
        {
            private Pair<AbstractObject, PropertyDescriptor> GetObjectAndProperty(IEditorWithSelectionPresenter target)
            {
                // A single selected web widget with a style property is edited directly; otherwise
                // the owner's style sheet and its default property are used.
                var abstractWebWidget = target.Selection.FirstIfSingleOrDefault() as AbstractWebWidget;
                PropertyDescriptor styleProperty = null;
                if (abstractWebWidget is not null)
                {
                    styleProperty = abstractWebWidget.GetStyleProperty();
                }

                AbstractObject objectInEdition;
                if (styleProperty is not null)
                {
                    objectInEdition = abstractWebWidget;
                }
                else
                {
                    objectInEdition = ((IWebWidgetOwner) target.ObjectInEdition).StyleSheet;
                    styleProperty = objectInEdition.DefaultProperty;
                }

                return Pair.Create(objectInEdition, styleProperty);
            }

            protected override bool InnerCanExecute(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter)
            {
                // Always executable; applicability is left to the content editor toolbar base
                // class.
                return true;
            }

            protected override CommandResult InnerExecute(IEnumerable<IWidgetCommandTarget> target,
                IPresenter targetPresenter, ICommandTarget originalTarget)
            {
                // The presenter must be an IEditorWithSelectionPresenter, or the cast throws.
                var objectAndPropertyPair = GetObjectAndProperty((IEditorWithSelectionPresenter) targetPresenter);
                IPropertyMergeEditor editor;
                // Widgets always use the style sheet editor command rather than a registry lookup.
                if (objectAndPropertyPair.First is AbstractWebWidget)
                {
                    editor = AutoRegistryType<StyleSheetEditorCommand>.Instance;
                }
                else
                {
                    editor = EditorRegistry.FindElement(objectAndPropertyPair.First, objectAndPropertyPair.Second, MergeContext.None);
                }

                // The editor is opened directly through the properties service, hence the null
                // result.
                PropertiesService.OpenEditor(editor, objectAndPropertyPair.First, objectAndPropertyPair.Second, targetPresenter.AsPresenter());

                return null;
            }
        }

        /// <summary>
        /// Base for ShowTab1 to ShowTab6: Index is the 1-based position in the ordered tab names,
        /// and the Alt-digit shortcut is built from it.
        /// </summary>
        [Command(InteractionType.AllMainMenus, IsReadOnly = true)]
        public abstract class ShowTab<ConcreteCommandType> : AutoRegistryCommand<ConcreteCommandType, IAggregatorPresenter> where ConcreteCommandType : ShowTab<ConcreteCommandType>, new()
        {
            public abstract int Index { get; }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem,
                IAggregatorPresenter target, IPresenter targetPresenter,
                InteractionType interactionType)
            {
                var presenter = target.GetSelectedESpaceTreePresenter();
                // Checks against the unshifted Index - 1, unlike InnerExecute and GetDisplayName,
                // so the check mark follows the raw ordered position.
                interactionItem.IsChecked =
                    presenter.Tab == EspaceTreeTabHelper.GetOrderedTabNames().ElementAt(Index - 1);
            }

            protected override bool InnerAppliesTo(IAggregatorPresenter target)
            {
                // Index - 1 converts the 1-based tab number to a 0-based position; ElementAt
                // throws if Index exceeds the number of ordered tab names.
                var type = EspaceTreeTabHelper.GetOrderedTabNames().ElementAt(Index - 1);
                while (target.ActiveESpace is not null)
                {
                    // With no active eSpace the command never applies, which also keeps the
                    // ActiveESpace reads in InnerExecute and GetDisplayName from seeing null.
                    return EspaceTreeTabHelper.IsTabEnabled(type, target.ActiveESpace);
                }

                return false;
            }

            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                // A fixed aggregator may not switch tabs, although the command can still be shown.
                return !target.IsFixed;
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // Index is 1-based, so Index 5 maps to position 4 of the ordered tab names; when
                // the eSpace does not allow tests, position 4 is skipped and the tab at position 5
                // is shown instead. Example: ShowTab5 with AllowTests false selects ordered tab 5
                // (0-based), not 4.
                var realIndex = Index - 1;
                if (realIndex == 4 && target.ActiveESpace.AllowTests is false)
                {
                    realIndex++;
                }

                target.SelectESpaceTreePresenter(EspaceTreeTabHelper.GetOrderedTabNames().ElementAt(realIndex));
                // The newly selected tree presenter is activated after selection, so focus moves
                // to the shown tab.
                target.GetSelectedESpaceTreePresenter().Activate();
                return null;
            }

            protected override ShortcutKey GetShortcutKey(IAggregatorPresenter target, IPresenter targetPresenter,
                ShortcutKeysMappings mappings)
            {
                // Builds the enum name from the tab number, e.g. Index 3 parses "Alt3"; Enum.Parse
                // throws if no ShortcutKey member has that name.
                return mappings.MapShortcutToPlatform((ShortcutKey) Enum.Parse(typeof(ShortcutKey),
                    "Alt" + Index));
            }

            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                // Must apply the same index shift as InnerExecute so the menu label names the tab
                // that will actually be selected.
                var realIndex = Index - 1;
                if (realIndex == 4 && target.ActiveESpace.AllowTests is false)
                {
                    realIndex++;
                }

                return CommonStrings.ShowTabCommandDisplayNamePrefix + EspaceTreeTabHelper.GetOrderedTabNames().ElementAt(realIndex);
            }
        }

        /// <summary>
        /// ShowTab1 to ShowTab4 keep the base InnerAppliesTo, which asks EspaceTreeTabHelper
        /// whether the tab is enabled; they differ only in Index.
        /// </summary>
        public class ShowTab1 : ShowTab<ShowTab1>
        {
            public override int Index => 1;
        }

        public class ShowTab2 : ShowTab<ShowTab2>
        {
            public override int Index => 2;
        }

        public class ShowTab3 : ShowTab<ShowTab3>
        {
            public override int Index => 3;
        }

        public class ShowTab4 : ShowTab<ShowTab4>
        {
            public override int Index => 4;
        }

        public class ShowTab5 : ShowTab<ShowTab5>
        {
            /// <summary>
            /// Tab 5 and tab 6 are offered only when the active eSpace allows tests, replacing the
            /// base rule that asks EspaceTreeTabHelper whether the tab is enabled.
            /// </summary>
            protected override bool InnerAppliesTo(IAggregatorPresenter target)
            {
                return target.ActiveESpace is not null && target.ActiveESpace.AllowTests;
            }

            public override int Index => 5;
        }

        public class ShowTab6 : ShowTab<ShowTab6>
        {
            /// <summary>
            /// Same rule as ShowTab5. Trace: Index 6 gives real index 5 with no shift, so the sixth
            /// ordered tab is shown.
            /// </summary>
            protected override bool InnerAppliesTo(IAggregatorPresenter target)
            {
                return target.ActiveESpace is not null && target.ActiveESpace.AllowTests;
            }

            public override int Index => 6;
        }


        [Command(InteractionType.Global, ShortcutDescription = "Toggle between Properties and Styles tabs", DisplayName = "Show _Styles Editor",
            ShortcutGroup = ShortcutGroup.Navigation,
            ShortcutPosition = 4, IsReadOnly = true)]
        public class ToggleStylesEditor : AutoRegistryCommand<ToggleStylesEditor, IAggregatorPresenter>
        {
            protected override bool InnerAppliesTo(IAggregatorPresenter target)
            {
                // Applies only to editors that provide styles, and only when the companion editor
                // is available.
                if (target.MultipleEditorsPresenter?.SelectedEditor is IStylesProvider)
                {
                    return target.PropertiesPresenter.IsCompanionEditorAvailable;
                }

                return false;
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // The companion editor's current visibility is flipped, so two runs restore the
                // original state.
                target.PropertiesPresenter.UpdateCompanionEditorVisibility(!target.PropertiesPresenter.IsCompanionEditorVisible);
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.StylesEditorShortcutKey;
            }
        }

        [Command(InteractionType.Global, ShortcutDescription = "Show/Hide Widget Tree", DisplayName = "Show _Widget Tree", Icon = "ServiceStudio.Presenter/Images/ContentTree.png",
            ShortcutGroup = ShortcutGroup.Navigation,
            ShortcutPosition = 11, IsReadOnly = true)]
        public class ToggleShowContentTreeFromViewMenu : AutoRegistryCommand<ToggleShowContentTreeFromViewMenu, IAggregatorPresenter>
        {
            protected override bool InnerAppliesTo(IAggregatorPresenter target)
            {
                // Offered only while the selected editor is a UI editor, the one that has a widget
                // tree.
                return target.MultipleEditorsPresenter.SelectedEditor is IUIEditorPresenter;
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // Toggles the tab and passes true, unlike the visibility helper above, which
                // passes false.
                AggregatorPresenterExtensions.SetESpaceTreeTabActive(target, !AggregatorPresenterExtensions.IsESpaceTreeTabActive(target), true);
                return null;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem,
                IAggregatorPresenter target, IPresenter targetPresenter,
                InteractionType interactionType)
            {
                // The check mark reflects whether the eSpace tree tab is active, the same state
                // that InnerExecute flips.
                interactionItem.IsChecked = AggregatorPresenterExtensions.IsESpaceTreeTabActive(target);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.WidgetTreeShortcutKey;
            }
        }

        [Command(
            CommandInteractionType.Toolbar,
            "Pop-out",
            Icon = "ServiceStudio.Presenter/Images/open-in-new-window16.png",
            IsReadOnly = true)]
        public class PopOutDataSet : AutoRegistryCommand<PopOutDataSet, IDataSetEditorPresenter>
        {
            protected override bool InnerAppliesTo(IDataSetEditorPresenter target)
            {
                // The setting is read once, before the merge check.
                bool showInPopupWindow = Settings.Instance.ShowAggregatesInPopupWindow;
                // Pop-out is offered only outside merge, only while pop-ups are off, and only when
                // the detach/attach feature is enabled.
                while (MergeContextExtensions.IsNone(target.MergeContext))
                {
                    while (showInPopupWindow is false)
                    {
                        return FeaturesProvider.Values.AggregatesEditor_DetachAttach;
                    }

                    break;
                }

                return false;
            }

            protected override CommandResult InnerExecute(IDataSetEditorPresenter target)
            {
                var settings = Settings.Instance;
                // The setting is set before the editor closes and the object reopens, so the
                // returned Open result shows the data set in a pop-up window.
                settings.ShowAggregatesInPopupWindow = true;

                // Close the current editor
                ((IMultipleEditorsPresenter) target.ParentPresenter).CloseEditor(target);
                var aggregator = target.Aggregator.Concrete();
                // Navigation goes to the data set's parent before the Open result is returned for
                // the data set itself, so the parent is shown behind the pop-up.
                NavigationCommands.NavigateTo(aggregator, target.ObjectInEdition.GetParent());

                return CommandResult.Open(target.ObjectInEdition);
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem,
                IDataSetEditorPresenter target, IPresenter targetPresenter, InteractionType interactionType)
            {
                switch (interactionType)
                {
                    case CommandInteractionType.Toolbar:
                        // The tooltip override is applied only on the data set editor toolbar;
                        // other interaction types keep the default.
                        interactionItem.ToolTipOverride = CommonStrings.PopOutDataSetToolTip;
                        break;
                }
            }
        }

        [Command(
            CommandInteractionType.Toolbar,
            "Pop-in",
            Icon = "ServiceStudio.Presenter/Images/dock-to-main-window16.png",
            IsReadOnly = true, IsVisible = false)]
        public class PopInDataSet : AutoRegistryCommand<PopInDataSet, IDataSetEditorPresenter>
        {
            private bool ShowPopInOptionForEditor(IDataSetEditorPresenter target)
            {
                // Pop-in is offered only outside a merge and while the detach/attach feature is
                // enabled, the same conditions pop-out checks.
                return MergeContextExtensions.IsNone(target.MergeContext)
                       && FeaturesProvider.Values.AggregatesEditor_DetachAttach;
            }

            private bool ShowPopInComasForRenaming(IDataSetEditorPresenter target)
            {
                // True only for a data set not docked whose parent dialog is neither closing,
                // closed nor disposed; the parent presenter is cast to IDialogPresenter and throws
                // if it is another type.
                bool isPopedIn = target.IsPopedIn;
                while (isPopedIn == false)
                {
                    IDialogPresenter parentPresenter = (IDialogPresenter) target.ParentPresenter;
                    while (parentPresenter.View.IsClosingOrClosed == false)
                    {
                        return parentPresenter.View.IsDisposed == false;
                    }

                    break;
                }

                return false;
            }

            protected override bool InnerAppliesTo(IDataSetEditorPresenter target)
            {
                bool showPopInOption = ShowPopInOptionForEditor(target);
                if (showPopInOption is false)
                {
                    return false;
                }

                // With pop-ups turned off, the option is still shown for an editor that is
                // currently inside a live dialog.
                if (Settings.Instance.ShowAggregatesInPopupWindow is false)
                {
                    return ShowPopInComasForRenaming(target);
                }

                return true;
            }

            protected override CommandResult InnerExecute(IDataSetEditorPresenter target)
            {
                var settings = Settings.Instance;
                // The setting is cleared before closing the dialog, so the Open result below
                // targets the docked editor rather than a new pop-up.
                settings.ShowAggregatesInPopupWindow = false;

                // The same parent is cast twice, once here for the Closed subscription and again
                // for Close; a presenter that is not a dialog throws on the first cast.
                IDialogPresenter parentPresenter = (IDialogPresenter) target.ParentPresenter;

                // The handler unsubscribes itself on first run so a later Closed event does not
                // navigate again.
                void OnParentPresenterOnClosed()
                {
                    parentPresenter.Closed -= OnParentPresenterOnClosed;
                    NavigationCommands.NavigateTo(target.Aggregator.Concrete(), target.ObjectInEdition);
                }

                // Navigation back to the object waits until the dialog has closed, so it runs
                // after the pop-up is gone rather than while it is still shown.
                parentPresenter.Closed += OnParentPresenterOnClosed;

                ((IDialogPresenter) target.ParentPresenter).Close();

                // The Open result is returned after Close has been requested. The Closed handler
                // then navigates to the same object once.
                return CommandResult.Open(target.ObjectInEdition);
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem,
                IDataSetEditorPresenter target, IPresenter targetPresenter, InteractionType interactionType)
            {
                switch (interactionType)
                {
                    case CommandInteractionType.Toolbar:
                        interactionItem.ToolTipOverride = CommonStrings.PopInDataSetToolTip;
                        break;
                }
            }
        }

        [Command(InteractionType.None, "Navigate", IsReadOnly = true, IsVisible = false)]
        public abstract class Navigate<ConcreteCommandType> :
            AutoRegistryCommand<ConcreteCommandType, AbstractObject> where ConcreteCommandType : Navigate<ConcreteCommandType>, new()
        {
            /// <summary>
            /// This value becomes the openPane argument of CommandResult.Open; it is not a separate
            /// synchronization step.
            /// </summary>
            public abstract bool SyncWithOtherPresenters { get; }

            protected override CommandResult InnerExecute(AbstractObject target)
            {
                // Example: NavigateTo(aggregator, goToNode, false) runs
                // NavigateWithoutSyncOtherPresenters, which opens or selects the node's
                // destination with openPane set to false.
                return SelectAndOpenIfEditable(GetNavigableTarget(target), SyncWithOtherPresenters);
            }
        }

        public class NavigateWithSyncOtherPresenters : Navigate<NavigateWithSyncOtherPresenters>
        {
            public override bool SyncWithOtherPresenters => true;
        }

        public class NavigateWithoutSyncOtherPresenters : Navigate<NavigateWithoutSyncOtherPresenters>
        {
            public override bool SyncWithOtherPresenters => false;
        }

        [Command(InteractionType.UIEditorContextMenu,
            DisplayName = "See in Widget Tree")]
        public class FindInWidgetTreeCommand : AutoRegistryCommand<FindInWidgetTreeCommand, IWidget>
        {
            protected override CommandResult InnerExecute(IWidget target, IPresenter targetPresenter)
            {
                // Only shows the tree tab and returns no result; the selection is left to the
                // tree.
                SetSelectedPresenterESpaceVisibility(targetPresenter, true);
                return null;
            }
        }
    }
}
