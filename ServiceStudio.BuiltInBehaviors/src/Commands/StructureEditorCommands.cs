/*
 * Supplies the four buttons of a structure editor's attributes toolbar: new, delete, move up and
 * move down. Each button acts on an IStructureEditorCommandTarget, which provides the edited
 * Structure and the currently selected attribute. Delete and the two move commands require a
 * writable structure and a selected attribute. The move commands also ask the attribute whether it
 * can move in that direction. New and move return a result that selects the affected attribute,
 * and delete returns null. New and Delete always show both their text and their icon.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    public static class StructureEditorCommands
    {
        [Command(InteractionType.StructureEditorAttributesToolBar, "New", "ServiceStudio.Framework/Images/StructureAttribute.ico")]
        public sealed class NewAttribute : AutoRegistryCommand<NewAttribute, IStructureEditorCommandTarget>
        {
            protected override bool InnerCanExecute(IStructureEditorCommandTarget target)
            {
                // A CustomStructure decides through its descriptor whether adding is allowed, even
                // if it is read-only. Any other structure may add attributes only when it is not
                // read-only.
                var customStructure = target.Structure as CustomStructure;
                return customStructure != null ? customStructure.GetCustomObjectDescriptor().GetHasAddCommand() : !target.Structure.IsReadOnly;
            }

            protected override CommandResult InnerExecute(IStructureEditorCommandTarget target, IPresenter targetPresenter)
            {
                // The undo description is renamed to "New" followed by the structure attribute
                // kind's display name, so history shows what was added instead of the generic
                // command text.
                Command.ChangeCurrentCommandDescription((IBaseTopLevelPresenter)targetPresenter.Aggregator,
                    "New " + AbstractReferenceableStructureAttributeKind<StructureAttribute.Kind>.Instance.DisplayName);
                // The structure is cast to the model's IStructure to create the attribute. The new
                // attribute is then cast to AbstractObject so it can be selected.
                return CommandResult.SelectNew((AbstractObject)((BridaNia.Model.Data.IStructure)target.Structure).CreateAttribute());
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IStructureEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
            {
                // Toolbar items normally may drop their text. This forces the label to show next
                // to the icon.
                interactionItem.AlwaysShowBothTextAndIcon = true;
            }
        }

        [Command(InteractionType.StructureEditorAttributesToolBar, "Delete", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteAttribute : AutoRegistryCommand<DeleteAttribute, IStructureEditorCommandTarget>
        {
            protected override bool InnerCanExecute(IStructureEditorCommandTarget target)
            {
                // Both conditions are needed, because InnerExecute calls Delete on
                // SelectedAttribute without a null check.
                return !target.Structure.IsReadOnly && target.SelectedAttribute != null;
            }

            protected override CommandResult InnerExecute(IStructureEditorCommandTarget target)
            {
                target.SelectedAttribute.Delete();
                // No result is returned, so no new selection is requested after the attribute is
                // deleted.
                return null;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IStructureEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
            {
                interactionItem.AlwaysShowBothTextAndIcon = true;
            }
        }

        [Command(InteractionType.StructureEditorAttributesToolBar, "Move _Up", "ServiceStudio.Common/Images/MoveUp.ico")]
        public sealed class MoveUp : AutoRegistryCommand<MoveUp, IStructureEditorCommandTarget>
        {
            protected override bool InnerCanExecute(IStructureEditorCommandTarget target)
            {
                // The checks run left to right, so the null test guards the CanMoveBefore call.
                // For example, the first attribute reports that it cannot move before and stays
                // disabled.
                return !target.Structure.IsReadOnly && target.SelectedAttribute != null && target.SelectedAttribute.CanMoveBefore();
            }

            protected override CommandResult InnerExecute(IStructureEditorCommandTarget target)
            {
                target.SelectedAttribute.MoveBefore();
                // Reselecting the attribute keeps the same row highlighted at its new position.
                return CommandResult.Select(target.SelectedAttribute);
            }

            /// <summary>
            /// This overload takes only the mappings, unlike the target-aware overload used
            /// elsewhere, so the shortcut is fixed for the command.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.MoveUpShortcutKey;
            }
        }

        [Command(InteractionType.StructureEditorAttributesToolBar, "Move _Down", "ServiceStudio.Common/Images/MoveDown.ico")]
        public sealed class MoveDown : AutoRegistryCommand<MoveDown, IStructureEditorCommandTarget>
        {
            protected override bool InnerCanExecute(IStructureEditorCommandTarget target)
            {
                // Mirrors MoveUp, with CanMoveAfter blocking the last attribute.
                return !target.Structure.IsReadOnly && target.SelectedAttribute != null && target.SelectedAttribute.CanMoveAfter();
            }

            protected override CommandResult InnerExecute(IStructureEditorCommandTarget target)
            {
                target.SelectedAttribute.MoveAfter();
                return CommandResult.Select(target.SelectedAttribute);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.MoveDownShortcutKey;
            }
        }
    }
}
