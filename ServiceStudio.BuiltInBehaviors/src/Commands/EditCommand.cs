using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    public static class EditCommand
    {
        /// <summary>
        /// Determines whether a given <see cref="AbstractObject"/> supports the Edit command.
        /// </summary>
        public static bool AppliesToObject(this AbstractObject obj)
        {
            // If it is visible, or we should show it, or it's a widget
            return obj.IsUserVisible || obj.AbstractObjectKind.IsShownInESpaceTree || obj is AbstractWidget || obj is AnonymousStructure || obj is AnonymousStructureAttribute;
        }

        /// <summary>
        /// Determines whether the Edit command can run for this object.
        /// </summary>
        public static bool CanExecute(this AbstractObject target)
        {
            // It is editable if it is visible, or it is a widget (which is not visible)
            return target.IsUserVisible || target is AbstractWidget;
        }
    }

    public abstract class EditCommand<ConcreteCommand> : MultipleTargetCommand<ConcreteCommand, IEnumerable<AbstractObject>>
        where ConcreteCommand : EditCommand<ConcreteCommand>, new()
    {
        /// <summary>
        /// Determines whether the given objects show the Edit command in the context menu.
        /// </summary>
        protected virtual bool AppliesToContextMenu(IEnumerable<AbstractObject> objs)
        {
            // Most widgets are already showing Edit
            return true;
        }

        /// <summary>
        /// This returns its argument unchanged. Every handler resolves targets through it.
        /// </summary>
        private static AbstractObject InnerGetRealTarget(AbstractObject target)
        {
            return target;
        }

        /// <summary>
        /// Non-widgets always count as real targets, and widgets count only if they accept being
        /// the edit target.
        /// </summary>
        private static bool IsRealTarget(AbstractObject obj)
        {
            var widget = obj as IWidget;

            // If it is a widget, check if it supports being the edit target for edit command
            return widget == null || widget.CanBeEditCommandTarget();
        }

        protected override bool InnerAppliesTo(IEnumerable<AbstractObject> target)
        {
            // An empty selection counts as applicable, so the no-selection and folder handlers,
            // which pass no objects, still offer Edit.
            if (!target.IsEmpty())
            {
                return target.Any(obj => EditCommand.AppliesToObject(obj));
            }
            return true;
        }

        protected override bool InnerCanExecute(IEnumerable<AbstractObject> target)
        {
            return base.InnerCanExecute(target)
                && target.All(obj => (IsRealTarget(obj) || target.Contains(obj.GetParent())) && EditCommand.CanExecute(obj));
        }

        protected sealed override CommandResult InnerExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter, ICommandTarget originalTarget)
        {
            // Objects that are not real targets are dropped before the concrete command runs. The
            // result may be empty if no selected object qualifies.
            return InnerExecute(target.Where(obj => IsRealTarget(obj)), targetPresenter);
        }

        [Command(InteractionType.AllEditorContextMenus)]
        public sealed class FromObject : InnerCommand<FromObject, AbstractObject>
        {
            /// <summary>
            /// A single object becomes a one-element sequence, so it follows the same multi-target
            /// path as a selection.
            /// </summary>
            protected override IEnumerable<AbstractObject> GetRealTarget(AbstractObject target, IPresenter targetPresenter)
            {
                return InnerGetRealTarget(target).ToEnumerable();
            }

            protected override bool InnerAppliesTo(AbstractObject target, IPresenter targetPresenter)
            {
                // The MultipleTargetCommand never applies to the tree's root so we are managing that on this handler
                return base.InnerAppliesTo(target, targetPresenter)
                       && !targetPresenter.IsRoot(target)
                       && ((EditCommand<ConcreteCommand>)MultipleTargetCommand).AppliesToContextMenu(GetRealTarget(target, targetPresenter));
            }
        }

        [Command(InteractionType.All)]
        public sealed class FromObjectAlwaysShow : InnerCommand<FromObjectAlwaysShow, AbstractObject>
        {
            protected override IEnumerable<AbstractObject> GetRealTarget(AbstractObject target, IPresenter targetPresenter)
            {
                return InnerGetRealTarget(target).ToEnumerable();
            }
        }

        [Command(InteractionType.All)]
        public sealed class FromFolderAlwaysShow : InnerCommand<FromFolderAlwaysShow, IFolder>
        {
            protected override IEnumerable<AbstractObject> GetRealTarget(IFolder target, IPresenter targetPresenter)
            {
                // A folder maps to no objects, and the empty sequence is accepted by
                // InnerAppliesTo.
                return Enumerable.Empty<AbstractObject>();
            }
        }

        [Command(InteractionType.AllEditorContextMenus)]
        public sealed class FromMultipleSelection : InnerCommand<FromMultipleSelection, MultipleSelectionCommandTarget>
        {
            protected override IEnumerable<AbstractObject> GetRealTarget(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return target.Objects.Select(obj => InnerGetRealTarget(obj));
            }

            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // The MultipleTargetCommand never applies to the tree's root so we are managing that on this handler
                return base.InnerAppliesTo(target, targetPresenter)
                    && !target.Objects.Any(obj => targetPresenter.IsRoot(obj))
                    && ((EditCommand<ConcreteCommand>)MultipleTargetCommand).AppliesToContextMenu(GetRealTarget(target, targetPresenter));
            }
        }

        [Command(InteractionType.All)]
        public sealed class FromMultipleSelectionAlwaysShow : InnerCommand<FromMultipleSelectionAlwaysShow, MultipleSelectionCommandTarget>
        {
            protected override IEnumerable<AbstractObject> GetRealTarget(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return target.Objects.Select(obj => InnerGetRealTarget(obj));
            }
        }

        [Command(InteractionType.All)]
        public sealed class FromNoSelectionAlwaysShow : InnerCommand<FromNoSelectionAlwaysShow, NoSelectionCommandTarget>
        {
            /// <summary>
            /// This is the only handler marked as applying to read-only presenters, so Edit with
            /// nothing selected still works there.
            /// </summary>
            public override bool MayApplyToReadOnlyPresenters => true;

            protected override IEnumerable<AbstractObject> GetRealTarget(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return Enumerable.Empty<AbstractObject>();
            }
        }

        [Command(InteractionType.All)]
        public sealed class FromCaretPositionAlwaysShow : InnerCommand<FromCaretPositionAlwaysShow, WidgetCaretPosition>
        {
            protected override IEnumerable<AbstractObject> GetRealTarget(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                // The widget at the caret is cast to AbstractObject, so the widget must derive
                // from it or this throws.
                var targetContainer = ((AbstractObject)target.Widget).GetParent();
                if (targetContainer is IIfBranchWidget) // for the case of target being in the If true branch
                {
                    // This skips one level so the If widget itself becomes the target, not its
                    // true branch.
                    targetContainer = targetContainer.GetParent();
                }

                // Case where target is in root
                if (targetContainer is IWidgetOwner)
                {
                    // A container that owns widgets, such as the root, gives no target, so editing
                    // at the top level works like having no selection.
                    targetContainer = null;
                }

                // When the container is null, this relies on ToEnumerable producing an empty or
                // one-element sequence, so that case passes as an empty selection.
                return targetContainer.ToEnumerable();
            }
        }
    }
}
