/*
 * Builds the UI editor context-menu entries that insert a widget, one command per widget kind
 * allowed at the current target. GetCommands tests the target against five shapes in order: caret
 * beside a widget, a text widget in edit mode, a top-level widget parent, no selection, and a
 * custom widget with one placeholder. For the first shape that yields a parent, it lists that
 * parent's allowed draggable kinds in the custom-objects order and wraps each kind in the nested
 * command for that shape. Each command names the undo step, creates the widget in the parent, and
 * sets its parent edit record if needed. It places the widget for its shape, then opens or selects
 * it. AbstractInsertWidget holds the kind and supplies the menu name, icon and order.
 */
namespace ServiceStudio.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.BuiltInBehaviors.Providers;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Framework.Commands;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.WebWidgets;
    using static ServiceStudio.Model.WebWidgets.Image;
    using static ServiceStudio.Model.WebWidgets.WebBlockInstance;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.Presenter;

    public sealed class InsertWidgetCommandProvider :
        AutoRegistryCommandProvider<InsertWidgetCommandProvider, AnyRuntimeApplier>
    {
        /// <summary>
        /// HasFlag means an interaction type that combines the context-menu flag with others also
        /// qualifies.
        /// </summary>
        public override bool AppliesTo(InteractionType interactionType)
            => interactionType.HasFlag(InteractionType.UIEditorContextMenu);

        /// <summary>
        /// Kinds are sorted by the key CustomObjectsOrder gives for each kind and its own Order.
        /// GetSpecificOrder uses the same key, so the menu follows this order.
        /// </summary>
        private IEnumerable<IDraggableKind> GetAllAllowedDraggableKinds(
            AbstractObject widgetParent,
            IPresenter targetPresenter)
            => ToolsProvider.GetAllObjectDraggableKinds(widgetParent, targetPresenter)
                .OrderBy(kind => ToolsProvider.CustomObjectsOrder.GetOrder(kind.AsAbstractObjectKind, kind.Order));

        protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
        {
            // At a caret, the new widget goes into the parent of the widget beside the caret. If
            // that widget has no parent, control falls through to the later checks.
            if (target is WidgetCaretPosition widgetCaretPosition)
            {
                AbstractObject widgetParent = widgetCaretPosition.Widget.GetParent();
                if (widgetParent is not null)
                {
                    return GetAllAllowedDraggableKinds(widgetParent, targetPresenter)
                        .Select(kind => new InsertWidgetFromCaretPosition(kind));
                }
            }

            // Comment widgets are excluded from this branch, so their text editing falls through
            // to the later checks.
            if (target is IWidgetWithEditableTextInEditModeCommandTarget widgetEditTextTarget &&
                !(widgetEditTextTarget.WidgetWithEditableText is ICommentWidget))
            {
                AbstractObject widgetParent = widgetEditTextTarget.WidgetWithEditableText.AsAbstractObject.GetParent();
                if (widgetParent is not null)
                {
                    return GetAllAllowedDraggableKinds(widgetParent, targetPresenter)
                        .Select(kind => new InsertWidgetFromWidgetWithEditableTextInEditModeCommandTarget(kind));
                }
            }

            // Here the target is itself the parent, so no null check is made.
            if (target is ITopLevelWidgetParent widgetParentTarget)
            {
                AbstractObject widgetParent = widgetParentTarget.AsAbstractObject;
                return GetAllAllowedDraggableKinds(widgetParent, targetPresenter)
                    .Select(kind => new InsertWidgetFromParent(kind));
            }

            // With nothing selected, the object in edition becomes the parent. A null one falls
            // through to the custom-widget check.
            if (target is NoSelectionCommandTarget noSelectionTarget)
            {
                AbstractObject widgetParent = noSelectionTarget.ObjectInEdition;
                if (widgetParent is not null)
                {
                    return GetAllAllowedDraggableKinds(widgetParent, targetPresenter)
                        .Select(kind => new InsertWidgetFromOwner(kind));
                }
            }

            // Only custom widgets with exactly one placeholder match, because Single() on the
            // placeholders throws for zero or several.
            if (target is IWidgetCommandTarget widget &&
                widget.Widget is ServiceStudio.PluginAPI.Model.UI.ICustomWidget customWidget &&
                customWidget.IsWidgetWithSinglePlaceholder())
            {
                AbstractObject widgetParent = customWidget.Placeholders.Single().AsAbstractObject();
                return GetAllAllowedDraggableKinds(widgetParent, targetPresenter)
                    .Select(kind => new InsertWidgetFromParentCustomWidget(kind));
            }
            // Reached when no shape matched or every matching shape had a null parent, so the menu
            // gets no insert entries.
            return Enumerable.Empty<ICommand>();
        }

        public sealed class InsertWidgetFromParentCustomWidget : AbstractInsertWidget<IWidgetCommandTarget>
        {
            public InsertWidgetFromParentCustomWidget(IDraggableKind widgetKind) : base(widgetKind)
            {
            }

            protected override CommandResult InnerExecute(IWidgetCommandTarget target, IPresenter targetPresenter)
            {
                // Names the current command after the kind, for example "Insert X" for a kind
                // displayed as X.
                Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, $"Insert {this.widgetKind.AsAbstractObjectKind.DisplayName}");

                // Repeating the single-placeholder check makes a mismatch fail here with a
                // descriptive InvalidOperationException, rather than inside Single().
                if (!target.Widget.IsWidgetWithSinglePlaceholder())
                {
                    throw new InvalidOperationException("Cannot insert widgets inside Custom Widgets with multiple placeholders.");
                }

                var customWidgetPlaceholder = (target.Widget as ServiceStudio.PluginAPI.Model.UI.ICustomWidget).Placeholders.Single();

                // The direct cast throws if the kind creates an object that is not an
                // AbstractWidget.
                var newWidget = (AbstractWidget)widgetKind.CreateInstanceInParent(customWidgetPlaceholder.AsAbstractObject());

                LegacyWidgetDropHandler.SetParentEditRecordIfNeeded(newWidget as AbstractWebWidget);

                // Kinds marked AutoOpenOnCreateByDrop open on their default property, just as
                // after a drop. Other kinds are only selected, and the result blocks switching the
                // eSpace tree tab. The other commands below end the same way.
                if (newWidget.AbstractObjectKind.AutoOpenOnCreateByDrop)
                {
                    return CommandResult.Open(newWidget, newWidget.DefaultProperty);
                }

                return CommandResult.SelectNew(newWidget).NotAllowingToChangeESpaceTreeTab();
            }
        }

        public sealed class InsertWidgetFromParent : AbstractInsertWidget<ITopLevelWidgetParent>
        {
            public InsertWidgetFromParent(IDraggableKind widgetKind) : base(widgetKind)
            {
            }

            protected override CommandResult InnerExecute(ITopLevelWidgetParent target, IPresenter targetPresenter)
            {
                Command.ChangeCurrentCommandDescription(
                    targetPresenter.Aggregator,
                    $"Insert {this.widgetKind.AsAbstractObjectKind.DisplayName}");

                // The top-level parent target receives the new widget directly, with no
                // repositioning afterwards.
                var newWidget = (AbstractWidget)widgetKind.CreateInstanceInParent(target.AsAbstractObject);

                LegacyWidgetDropHandler.SetParentEditRecordIfNeeded(newWidget as AbstractWebWidget);

                if (newWidget.AbstractObjectKind.AutoOpenOnCreateByDrop)
                {
                    return CommandResult.Open(newWidget, newWidget.DefaultProperty);
                }

                return CommandResult.SelectNew(newWidget).NotAllowingToChangeESpaceTreeTab();
            }
        }

        public sealed class InsertWidgetFromOwner : AbstractInsertWidget<NoSelectionCommandTarget>
        {
            public InsertWidgetFromOwner(IDraggableKind widgetKind) : base(widgetKind)
            {
            }

            protected override CommandResult InnerExecute(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                Command.ChangeCurrentCommandDescription(
                    targetPresenter.Aggregator,
                    $"Insert {this.widgetKind.AsAbstractObjectKind.DisplayName}");

                // ObjectInEdition is the parent here, and GetCommands only offered this command
                // when it was not null.
                var newWidget = (AbstractWidget)widgetKind.CreateInstanceInParent(target.ObjectInEdition);

                LegacyWidgetDropHandler.SetParentEditRecordIfNeeded(newWidget as AbstractWebWidget);

                if (newWidget.AbstractObjectKind.AutoOpenOnCreateByDrop)
                {
                    return CommandResult.Open(newWidget, newWidget.DefaultProperty);
                }

                return CommandResult.SelectNew(newWidget).NotAllowingToChangeESpaceTreeTab();
            }
        }

        public sealed class InsertWidgetFromCaretPosition : AbstractInsertWidget<WidgetCaretPosition>
        {
            public InsertWidgetFromCaretPosition(IDraggableKind widgetKind) : base(widgetKind)
            {
            }

            protected override CommandResult InnerExecute(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                Command.ChangeCurrentCommandDescription(
                    targetPresenter.Aggregator,
                    $"Insert {widgetKind.AsAbstractObjectKind.DisplayName}");

                // The widget is created in the caret widget's parent and then moved next to that
                // widget. If After is true it lands right after target.Widget, otherwise right
                // before it.
                var newWidget = (AbstractWidget)widgetKind.CreateInstanceInParent(target.Widget.GetParent());

                LegacyWidgetDropHandler.SetParentEditRecordIfNeeded(newWidget as AbstractWebWidget);

                if (target.After)
                {
                    newWidget.MoveAfterSibling(target.Widget);
                }
                else
                {
                    newWidget.MoveBeforeSibling(target.Widget);
                }

                if (newWidget.AbstractObjectKind.AutoOpenOnCreateByDrop)
                {
                    return CommandResult.Open(newWidget, newWidget.DefaultProperty);
                }

                return CommandResult.SelectNew(newWidget).NotAllowingToChangeESpaceTreeTab();
            }
        }

        public sealed class InsertWidgetFromWidgetWithEditableTextInEditModeCommandTarget :
            AbstractInsertWidget<IWidgetWithEditableTextInEditModeCommandTarget>
        {
            public InsertWidgetFromWidgetWithEditableTextInEditModeCommandTarget(IDraggableKind widgetKind) : base(widgetKind)
            {
            }

            protected override CommandResult InnerExecute(
                IWidgetWithEditableTextInEditModeCommandTarget target,
                IPresenter targetPresenter)
            {
                Command.ChangeCurrentCommandDescription(
                    targetPresenter.Aggregator,
                    $"Insert {this.widgetKind.AsAbstractObjectKind.DisplayName}");

                // The new widget becomes a child of the text widget's parent. It is then handed to
                // InsertInTheMiddle at the target's SelectionStart. The target is cast to
                // IManualTextSelectionCommandTarget, and that direct cast throws if the target
                // does not implement it.
                var newWidget = (AbstractWidget)widgetKind.CreateInstanceInParent(target.WidgetWithEditableText.AsAbstractObject.GetParent());

                LegacyWidgetDropHandler.SetParentEditRecordIfNeeded(newWidget as AbstractWebWidget);

                // Remove selection
                if (!((IManualTextSelectionCommandTarget)target).SelectedText.IsEmpty())
                {
                    target.WidgetWithEditableText.Text.Remove(
                        ((IManualTextSelectionCommandTarget)target).SelectionStart,
                        ((IManualTextSelectionCommandTarget)target).SelectedText.Length);
                }
                ((ServiceStudio.Model.Interfaces.ITextWidget)target.WidgetWithEditableText).InsertInTheMiddle(
                    ((IManualTextSelectionCommandTarget)target).SelectionStart,
                    newWidget.ToEnumerable());

                if (newWidget.AbstractObjectKind.AutoOpenOnCreateByDrop)
                {
                    return CommandResult.Open(newWidget, newWidget.DefaultProperty);
                }

                return CommandResult.SelectNew(newWidget).NotAllowingToChangeESpaceTreeTab();
            }
        }

        /// <summary>
        /// Declares these commands for the UI editor context menu, grouped under the "Insert
        /// Widget" parent name.
        /// </summary>
        [Command(InteractionType.UIEditorContextMenu, ParentDisplayName = "Insert Widget")]
        public abstract class AbstractInsertWidget<TargetType> : ParameterizedCommand<TargetType>
            where TargetType : class, ICommandTarget
        {
            /// <summary>
            /// Fixed per command instance; the provider creates one command for each allowed kind.
            /// </summary>
            protected readonly IDraggableKind widgetKind;

            public AbstractInsertWidget(IDraggableKind widgetKind)
                => this.widgetKind = widgetKind;

            public IDraggableKind WidgetKind => widgetKind;

            /// <summary>
            /// Custom object kinds use their own display name. Table, web block instance and image
            /// kinds append an ellipsis, so a display name X is shown as "X...". All other kinds
            /// use the plain display name.
            /// </summary>
            protected override string GetDisplayName(TargetType target, IPresenter targetPresenter)
            {
                if (widgetKind is ICustomObjectDraggableKind customObject)
                {
                    return customObject.DisplayName;
                }

                if (
                    widgetKind.IsOneOf(
                        AbstractTableKind<Table.Kind>.Instance,
                        AbstractWebBlockInstanceKind<WebBlockInstance.Kind>.Instance,
                        AbstractTopLevelWidgetKind<ServiceStudio.Model.WebWidgets.Image.Kind>.Instance))
                {
                    // These widget kinds require user input, such as selecting an image.
                    return widgetKind.AsAbstractObjectKind.DisplayName + "...";
                }

                return widgetKind.AsAbstractObjectKind.DisplayName;
            }

            protected override Icon GetIcon(TargetType target, IPresenter targetPresenter)
            {
                if (widgetKind is ICustomObjectDraggableKind customObject)
                {
                    // The icon is requested with no object (null), because no widget exists while
                    // the menu is being built.
                    return customObject.GetIconForObject(null);
                }

                return widgetKind.AsAbstractObjectKind.Icon;
            }

            /// <summary>
            /// Uses the same ordering key as GetAllAllowedDraggableKinds, so a command's menu
            /// position matches its place in the provider's list.
            /// </summary>
            protected override InteractionItemOrder GetSpecificOrder() =>
                ToolsProvider.CustomObjectsOrder.GetOrder(widgetKind.AsAbstractObjectKind, widgetKind.AsAbstractObjectKind.Order);
        }
    }
}
