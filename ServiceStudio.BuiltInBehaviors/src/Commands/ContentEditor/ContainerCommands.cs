/*
 * Context-menu commands for the UI editor that either unwrap widgets from their enclosing
 * container or wrap widgets in a new container. The removal commands share CanRemoveContainer,
 * which allows unwrapping only when the container has children and every child kind may sit where
 * the container sits. The enclose commands take the container kind from the owning content node's
 * kind, using either the primary or the alternative container kind. Variants exist for a single
 * widget, text in edit mode, a multiple selection, a caret position and the container itself, and
 * most of them treat a link that wraps only the target as the target. InnerAppliesTo gates each
 * command; the execute, display-name and icon methods then re-read the same values, often with
 * unchecked casts and null-forgiving operators, so they depend on applicability having been
 * confirmed first.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Commands.ContentEditor
{
    /// <summary>
    /// Groups the container commands as nested classes. Each command is generic over the kind of
    /// object it acts on: widget, edit-mode text, selection, caret or container.
    /// </summary>
    public static class ContainerCommands
    {
        /// <summary>
        /// Decides whether a container can be dissolved with its children moved up into its parent.
        /// Null and childless containers are rejected. A container whose parent is not an
        /// AbstractWidget is accepted without checking child kinds. Otherwise every child kind must
        /// be allowed in the parent's kind. For example, a container holding a text and a button
        /// inside a parent whose kind allows both returns true; one disallowed child makes it
        /// false.
        /// </summary>
        private static bool CanRemoveContainer(IContainerWidget? target) {
            if (target is null)
                return false;

            // An empty container has nothing to leave behind, so removing it through these
            // commands is refused.
            var targetChildren = target.AsAbstractWidget.GetChildWidgets();
            if (targetChildren.IsEmpty())
                return false;
            
            // The parent may be something other than a widget, such as the owning content node. In
            // that case the child-kind check below is skipped and removal is allowed.
            var parent = target.AsAbstractWidget.GetParent() as AbstractWidget;
            if (parent is null)
                return true;

            return targetChildren.All(c => c.AbstractWidgetKind.IsAllowedInKind(parent.AbstractWidgetKind));
        }
        
        /// <summary>
        /// Removes the container around a selected non-container widget, so the widget and its
        /// siblings move up one level.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu, Icon = "ServiceStudio.BuiltInBehaviors/Images/RemoveContainer.ico")]
        public sealed class RemoveEnclosingContainerFromChildWidget : AutoRegistryCommand<RemoveEnclosingContainerFromChildWidget, AbstractWidget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(AbstractWidget target) {
                // Comments and containers are excluded. Containers are handled by
                // RemoveContainerFromContainer, which acts on the container itself.
                if (target is ICommentWidget || target is IContainerWidget)
                    return false;

                // When the widget is the only child of a link, the link is used instead. The
                // enclosing container is then the link's parent, and the link moves out together
                // with the widget.
                if (target.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == target)
                    target = linkWidget.AsAbstractWidget;
                
                // A parent that is not a container widget becomes null after the 'as' cast, and
                // CanRemoveContainer rejects null.
                return CanRemoveContainer(target.GetParent() as IContainerWidget);
            }

            protected override CommandResult InnerExecute(AbstractWidget target) {
                // Repeats the same link substitution as InnerAppliesTo, so execute acts on the
                // same container that was checked.
                if (target.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == target)
                    target = linkWidget.AsAbstractWidget;

                // Selects the widget that RemoveEnclosingWidget returns, which is the widget's
                // place after unwrapping.
                return CommandResult.Select(target.RemoveEnclosingWidget());
            }

            protected override string GetDisplayName(AbstractWidget target, IPresenter targetPresenter)
            {
                // The menu label names the kind of the container about to be removed. It uses the
                // same link substitution so that the label matches what execute removes.
                if (target.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == target)
                    target = linkWidget.AsAbstractWidget;
                return $"_Remove Enclosing {target.GetParent().AbstractObjectKind.DisplayName}";
            }
        }                
        
        /// <summary>
        /// Same removal as the single-widget command, but for a text widget whose text is being
        /// edited, so the text selection is kept afterwards.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu, Icon = "ServiceStudio.BuiltInBehaviors/Images/RemoveContainer.ico")]
        public sealed class RemoveEnclosingContainerFromTextWidgetInEditMode : AutoRegistryCommand<RemoveEnclosingContainerFromTextWidgetInEditMode, IWidgetWithEditableTextInEditModeCommandTarget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target) {
                // Only comment widgets are excluded here. Any other widget with editable text
                // qualifies if its container can be removed.
                if (target.WidgetWithEditableText is ICommentWidget)
                    return false;

                var widget = target.WidgetWithEditableText.AsAbstractWidget;

                if (widget.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == widget)
                    widget = linkWidget.AsAbstractWidget;

                return CanRemoveContainer(widget.GetParent() as IContainerWidget);
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target) {
                // The edited widget is captured before any link substitution. After removal it is
                // used to look up the widget that is now in the tree.
                var afterRemoval = target.WidgetWithEditableText.AsAbstractWidget;
                var widget = afterRemoval;

                if (widget.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == widget)
                    widget = linkWidget.AsAbstractWidget;

                // The return value is ignored here. The selection is rebuilt below from the
                // replacement of the originally edited widget.
                widget.RemoveEnclosingWidget();
                // The selection is built from what TryGetReplacement reports for the original text
                // widget, not from the link that was actually moved. AndCheckNotNull makes a
                // missing replacement fail instead of selecting null.
                widget = (AbstractWidget) afterRemoval.TryGetReplacement().AndCheckNotNull();
    
                // Restores the in-text selection at the same offset and length. For example,
                // SelectionStart 4 with "abc" selected gives TextSelection(4, 3) on the widget
                // that replaced the original.
                return CommandResult.Select(widget, null,  new TextSelection(target.SelectionStart, target.SelectedText.Length));
            }

            protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                var widget = target.WidgetWithEditableText.AsAbstractWidget;
                
                if (widget.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == widget)
                    widget = linkWidget.AsAbstractWidget;

                return $"_Remove Enclosing {widget.GetParent().AbstractObjectKind.DisplayName}";
            }
        }
        
        /// <summary>
        /// Removes the container around a run of selected sibling widgets and keeps that run
        /// selected afterwards.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu, Icon = "ServiceStudio.BuiltInBehaviors/Images/RemoveContainer.ico")]
        public sealed class RemoveEnclosingContainerFromMultipleSelection : AutoRegistryCommand<RemoveEnclosingContainerFromMultipleSelection, MultipleSelectionCommandTarget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target) {
                // An empty contiguous run disables the command. Only the first widget of the run
                // is used to find the container that would be removed.
                var contiguousWidgets = target.Objects.TryGetContiguousWidgets();
                return !contiguousWidgets.IsEmpty() && CanRemoveContainer(contiguousWidgets.First().GetParent() as IContainerWidget);
            }
            
            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target) {
                // The run is recomputed here rather than passed in from InnerAppliesTo. Both calls
                // see the same selection.
                var contiguousWidgets = target.Objects.TryGetContiguousWidgets();
                // Removing the container through the first widget of the run returns that widget's
                // new position. The whole run is located from it below.
                var widget = contiguousWidgets.First().RemoveEnclosingWidget();
                // Reselects the run by position: the new parent's direct widget children are
                // skipped up to the first widget's index, and as many are taken as the run had.
                // For example, a run of 3 whose first widget lands at index 2 selects children 2,
                // 3 and 4. This relies on the run staying in order next to each other after
                // removal.
                return CommandResult.Select(
                    widget.GetParent().GetDirectChildrenOfType<AbstractWidget>()
                        .Skip(widget.GetIndexInParentSequence())
                        .Take(contiguousWidgets.Count()));
            }

            protected override string GetDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter) {
                // The label uses the parent of the first selected object, which is the container
                // named in the menu.
                return $"_Remove Enclosing {target.Objects.First().GetParent().AbstractObjectKind.DisplayName}";
            }
        }
        
        /// <summary>
        /// Removes the container around the widget next to the caret. The caret is kept on the same
        /// side of the widget afterwards.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu, Icon = "ServiceStudio.BuiltInBehaviors/Images/RemoveContainer.ico")]
        public sealed class RemoveContainerFromCaretPosition : AutoRegistryCommand<RemoveContainerFromCaretPosition, WidgetCaretPosition, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(WidgetCaretPosition target) {
                var widget = target.Widget;
                if (widget.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == widget)
                    widget = linkWidget.AsAbstractWidget;

                return CanRemoveContainer(widget.GetParent() as IContainerWidget);
            }
            
            protected override CommandResult InnerExecute(WidgetCaretPosition target) {
                var afterRemoval = target.Widget;
                var widget = afterRemoval;

                // Uses the same link substitution as InnerAppliesTo, so the container removed is
                // the one that was checked.
                if (widget.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == widget)
                    widget = linkWidget.AsAbstractWidget;

                widget.RemoveEnclosingWidget();
                // The caret is placed relative to whatever TryGetReplacement reports for the
                // caret's widget, not relative to the link. AndCheckNotNull makes a missing
                // replacement fail.
                widget = (AbstractWidget) target.Widget.TryGetReplacement().AndCheckNotNull();
                // target.After records which side of the widget the caret was on, and that side is
                // kept in the result.
                return target.After ? CommandResult.PutCaretAfterWidget(widget) : CommandResult.PutCaretBeforeWidget(widget);
            }

            protected override string GetDisplayName(WidgetCaretPosition target, IPresenter targetPresenter) {
                var widget = target.Widget;
                if (widget.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == widget)
                    widget = linkWidget.AsAbstractWidget;

                // This label reads "Remove" and not "Remove Enclosing", because from the caret the
                // container is addressed directly.
                return $"_Remove {widget.GetParent().AbstractObjectKind.DisplayName}";
            }
        }
        
        /// <summary>
        /// Dissolves a selected container, leaving its children in its place and selecting them.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu, Icon = "ServiceStudio.BuiltInBehaviors/Images/RemoveContainer.ico")]
        public sealed class RemoveContainerFromContainer : AutoRegistryCommand<RemoveContainerFromContainer, IContainerWidget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(IContainerWidget target) {
                return CanRemoveContainer(target);
            }
            
            protected override CommandResult InnerExecute(IContainerWidget target) {
                return CommandResult.Select(
                    target.AsAbstractWidget.RemoveAndLeaveChildren()
                        .Cast<AbstractObject>());
            }

            protected override string GetDisplayName(IContainerWidget target, IPresenter targetPresenter) {
                return $"_Remove {target.AsAbstractWidget.AbstractObjectKind.DisplayName}";
            }
        }

        /// <summary>
        /// Wraps a widget in the primary container kind defined by the widget's owning content node
        /// kind. The label and icon come from that kind.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class EncloseWidgetInContainer : AutoRegistryCommand<EncloseWidgetInContainer, AbstractWidget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(AbstractWidget target, IPresenter targetPresenter)
            {
                // Comments are never enclosed. Widgets not owned by a content node, or whose node
                // kind defines no container kind, also disable the command.
                if (target is ICommentWidget) return false;
                var contentParent = target.Owner as AbstractContentNode;
                if (contentParent is null) return false;
                var containerKind = contentParent.AbstractContentNodeKind.ContainerWidgetKind;
                if (containerKind is null) return false;
                
                // A link that wraps only this widget is enclosed together with it. The placement
                // check therefore uses the link's parent.
                if (target.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == target)
                    target = linkWidget.AsAbstractWidget;

                // The new container must be allowed where the widget, or its wrapping link,
                // currently sits.
                return containerKind.AsAbstractObjectKind.IsAllowedIn(target.GetParent());
            }

            protected override CommandResult InnerExecute(AbstractWidget target) {
                // The cast to AbstractContentNode and the '!' below assume InnerAppliesTo has
                // already confirmed that the owner and container kind exist.
                var containerKind = ((AbstractContentNode) target.Owner).AbstractContentNodeKind.ContainerWidgetKind;
            
                if (target.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == target)
                    target = linkWidget.AsAbstractWidget;
                
                // Selects what EncloseIn returns after wrapping the widget, or the link around it.
                return CommandResult.Select(target.EncloseIn(containerKind!));
            }

            protected override string GetDisplayName(AbstractWidget target, IPresenter targetPresenter)
            {
                var containerKind = ((AbstractContentNode) target.Owner).AbstractContentNodeKind.ContainerWidgetKind;
                return $"_Enclose in {containerKind!.AsAbstractObjectKind.DisplayName}";
            }
            
            protected override Icon GetIcon(AbstractWidget target, IPresenter targetPresenter)
            {
                // The menu icon is the icon of the container kind, so it changes with the owning
                // node kind.
                return ((AbstractContentNode) target.Owner).AbstractContentNodeKind.ContainerWidgetKind!.AsAbstractObjectKind.Icon;
            }
        }

        /// <summary>
        /// Encloses the widget whose text is being edited. A non-empty text selection is first
        /// split out of the widget before it is wrapped.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class EncloseTextWidgetInEditModeInContainer : AutoRegistryCommand<EncloseTextWidgetInEditModeInContainer, IWidgetWithEditableTextInEditModeCommandTarget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                // The owner and comment checks come before the container-kind lookup, so a missing
                // kind is only checked for eligible widgets.
                var contentParent = target.WidgetWithEditableText.Owner as AbstractContentNode;
                if (contentParent is null) return false;
                if (target.WidgetWithEditableText is ICommentWidget) return false;
                var containerKind = contentParent.AbstractContentNodeKind.ContainerWidgetKind;
                if (containerKind is null) return false;

                var widget = target.WidgetWithEditableText.AsAbstractWidget;
                if (widget.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == widget)
                {
                    // Inside a link that wraps only this widget, a non-empty text selection
                    // disables the command. When the command does apply with selected text, the
                    // widget is therefore never redirected to a link.
                    if (!StringUtils.IsEmpty(target.SelectedText))
                        return false;
                    widget = linkWidget.AsAbstractWidget;
                }
                // The placement rule is the same as for the single-widget command: the container
                // kind must be allowed in the parent of the widget or its wrapping link.
                return containerKind.AsAbstractObjectKind.IsAllowedIn(widget.GetParent());
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                // Split runs before the widget is read. The widget that gets enclosed is the one
                // the target reports after splitting.
                if (!StringUtils.IsEmpty(target.SelectedText))
                    target.Split();
            
                var widget = target.WidgetWithEditableText.AsAbstractWidget;
            
                if (widget.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == widget)
                    widget = linkWidget.AsAbstractWidget;
                
                // The container kind is read from the widget's owner after the split, so it comes
                // from the same content node that InnerAppliesTo checked.
                var containerKind = ((AbstractContentNode) target.WidgetWithEditableText.Owner).AbstractContentNodeKind.ContainerWidgetKind;
                return CommandResult.Select(widget.EncloseIn(containerKind!));
            }

            protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                var containerKind = ((AbstractContentNode) target.WidgetWithEditableText.Owner).AbstractContentNodeKind.ContainerWidgetKind;
                return $"_Enclose in {containerKind!.AsAbstractObjectKind.DisplayName}";
            }
            
            protected override Icon GetIcon(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                return ((AbstractContentNode) target.WidgetWithEditableText.Owner).AbstractContentNodeKind.ContainerWidgetKind!.AsAbstractObjectKind.Icon;
            }
        }
        
        /// <summary>
        /// Wraps a run of selected sibling widgets in one primary container and selects the result.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class EncloseMultipleSelectionInContainer : AutoRegistryCommand<EncloseMultipleSelectionInContainer, MultipleSelectionCommandTarget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // Only the first selected object is checked for being a widget, its owner, the
                // container kind and placement. The contiguous-run check below decides whether the
                // selection as a whole qualifies.
                if (!(target.Objects.First() is AbstractWidget sampleWidget)) return false;
                if (!(sampleWidget.Owner is AbstractContentNode contentParent)) return false;
                var containerKind = contentParent.AbstractContentNodeKind.ContainerWidgetKind;
                if (containerKind is null) return false;
                if (!containerKind.AsAbstractObjectKind.IsAllowedIn(sampleWidget.GetParent())) return false;

                // An empty result from TryGetContiguousWidgets disables the command, so execute
                // never encloses an empty run.
                if(target.Objects.TryGetContiguousWidgets().IsEmpty())
                    return false;

                return true;
            }

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target) {
                // Like the label and icon methods, this derives the container kind from the first
                // selected object's owner and casts without checks, relying on InnerAppliesTo.
                var containerKind = ((AbstractContentNode) ((AbstractWidget) target.Objects.First()).Owner).AbstractContentNodeKind.ContainerWidgetKind;
                // All widgets of the run are enclosed in one call, so they end up in a single new
                // container.
                return CommandResult.Select(target.Objects.TryGetContiguousWidgets().EncloseIn(containerKind!));
            }

            protected override string GetDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var containerKind = ((AbstractContentNode) ((AbstractWidget) target.Objects.First()).Owner).AbstractContentNodeKind.ContainerWidgetKind;
                return $"_Enclose in {containerKind!.AsAbstractObjectKind.DisplayName}";
            }
            
            protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return ((AbstractContentNode) ((AbstractWidget) target.Objects.First()).Owner).AbstractContentNodeKind.ContainerWidgetKind!.AsAbstractObjectKind.Icon;
            }
        }

        /// <summary>
        /// Wraps a widget in the alternative container kind of the owning content node kind. It is
        /// offered alongside the primary enclose command.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class EncloseWidgetInAlternativeContainer : AutoRegistryCommand<EncloseWidgetInAlternativeContainer, AbstractWidget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(AbstractWidget target, IPresenter targetPresenter)
            {
                var contentParent = target.Owner as AbstractContentNode;
                // ReSharper disable once UseIsOperator.2
                if (contentParent is null) return false;
                var containerKind = contentParent.AbstractContentNodeKind.AlternativeContainerWidgetKind;
                // A widget that already is of the alternative kind is refused, as are comments.
                // Unlike the primary command, the parent checked is the widget's own, with no link
                // substitution.
                return  containerKind is not null && target.AbstractObjectKind != containerKind && !(target is ICommentWidget) && containerKind.AsAbstractObjectKind.IsAllowedIn(target.GetParent());
            }

            protected override CommandResult InnerExecute(AbstractWidget target) {
                var containerKind = ((AbstractContentNode) target.Owner).AbstractContentNodeKind.AlternativeContainerWidgetKind;
                // The widget itself is enclosed, even when it is a link's only child.
                return CommandResult.Select(target.EncloseIn(containerKind!));
            }

            protected override string GetDisplayName(AbstractWidget target, IPresenter targetPresenter)
            {
                var containerKind = ((AbstractContentNode) target.Owner).AbstractContentNodeKind.AlternativeContainerWidgetKind;
                return $"_Enclose in {containerKind!.AsAbstractObjectKind.DisplayName}";
            }
            
            protected override Icon GetIcon(AbstractWidget target, IPresenter targetPresenter)
            {
                return ((AbstractContentNode) target.Owner).AbstractContentNodeKind.AlternativeContainerWidgetKind!.AsAbstractObjectKind.Icon;
            }
        }

        /// <summary>
        /// Encloses edited text in the alternative container kind. Only plain text widgets qualify.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class EncloseTextWidgetInEditModeInAlternativeContainer : AutoRegistryCommand<EncloseTextWidgetInEditModeInAlternativeContainer, IWidgetWithEditableTextInEditModeCommandTarget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                var contentParent = target.WidgetWithEditableText.Owner as AbstractContentNode;
                // ReSharper disable once UseIsOperator.2
                if (contentParent is null) return false;
                var containerKind = contentParent.AbstractContentNodeKind.AlternativeContainerWidgetKind;
                // Requires an ITextWidget. Placement is checked against the text widget's own
                // parent, with no link handling.
                return  containerKind is not null && target.WidgetWithEditableText is ITextWidget && containerKind.AsAbstractObjectKind.IsAllowedIn(target.WidgetWithEditableText.AsAbstractObject.GetParent());
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                // A non-empty selection is split out first, the same way as in the primary
                // edit-mode enclose command.
                if (!StringUtils.IsEmpty(target.SelectedText))
                    target.Split();
            
                var containerKind = ((AbstractContentNode) target.WidgetWithEditableText.Owner).AbstractContentNodeKind.AlternativeContainerWidgetKind;
                // Encloses the widget that the target reports after the split and selects the
                // result.
                return CommandResult.Select(target.WidgetWithEditableText.AsAbstractWidget.EncloseIn(containerKind!));
            }

            protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                var containerKind = ((AbstractContentNode) target.WidgetWithEditableText.Owner).AbstractContentNodeKind.AlternativeContainerWidgetKind;
                return $"_Enclose in {containerKind!.AsAbstractObjectKind.DisplayName}";
            }
            
            protected override Icon GetIcon(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                return ((AbstractContentNode) target.WidgetWithEditableText.Owner).AbstractContentNodeKind.AlternativeContainerWidgetKind!.AsAbstractObjectKind.Icon;
            }
        }
        
        /// <summary>
        /// Wraps a run of selected sibling widgets in one alternative container.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class EncloseMultipleSelectionInAlternativeContainer : AutoRegistryCommand<EncloseMultipleSelectionInAlternativeContainer, MultipleSelectionCommandTarget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                if (!(target.Objects.First() is AbstractWidget sampleWidget)) return false;
                if (!(sampleWidget.Owner is AbstractContentNode contentParent)) return false;
                var containerKind = contentParent.AbstractContentNodeKind.AlternativeContainerWidgetKind;
                // The same checks as the primary multiple-selection enclose command: the first
                // object must be a widget owned by a content node with an alternative kind, the
                // kind must be allowed in that widget's parent, and there must be a non-empty
                // contiguous run.
                return  containerKind is not null && containerKind.AsAbstractObjectKind.IsAllowedIn(sampleWidget.GetParent()) && !target.Objects.TryGetContiguousWidgets().IsEmpty();
            }

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target) {
                var containerKind = ((AbstractContentNode) ((AbstractWidget) target.Objects.First()).Owner).AbstractContentNodeKind.AlternativeContainerWidgetKind;
                // The contiguous run is recomputed here and wrapped in a single alternative
                // container, which becomes the selection.
                return CommandResult.Select(target.Objects.TryGetContiguousWidgets().EncloseIn(containerKind!));
            }

            protected override string GetDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var containerKind = ((AbstractContentNode) ((AbstractWidget) target.Objects.First()).Owner).AbstractContentNodeKind.AlternativeContainerWidgetKind;
                return $"_Enclose in {containerKind!.AsAbstractObjectKind.DisplayName}";
            }
            
            protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // The icon follows the alternative container kind of the first selected object's
                // owner.
                return ((AbstractContentNode) ((AbstractWidget) target.Objects.First()).Owner).AbstractContentNodeKind.AlternativeContainerWidgetKind!.AsAbstractObjectKind.Icon;
            }
        }
    }
}
