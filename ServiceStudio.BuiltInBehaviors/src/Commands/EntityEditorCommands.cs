/*
 * Defines the entity editor's toolbar commands for its attributes, indexes and predefined records
 * panels, each registered through a Command attribute and an AutoRegistryCommand base over
 * IEntityEditorCommandTarget. The New commands build an object on the edited Entity, while the
 * Delete and Move commands act on the panel's current selection. InnerAppliesTo decides whether a
 * button is shown, and InnerCanExecute tests the types and nulls that InnerExecute then casts or
 * calls on. New commands rename the current undo description and return SelectNew for the created
 * object. Delete commands return null, and Move commands reselect the attribute they moved.
 */
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Model;
using ServiceStudio.Presenter;


namespace ServiceStudio.Commands {

    /// <summary>
    /// Toolbar and panel commands of the entity editor, acting on attributes, indexes and static
    /// records.
    /// </summary>
    public static class EntityEditorCommands {

        /// <summary>
        /// Alt+Insert is fixed in the attribute here, whereas Move Up and Move Down take their keys
        /// from the user's mappings through GetShortcutKey.
        /// </summary>
        [Command(InteractionType.EntityEditorAttributesToolBar, "New", "ServiceStudio.Framework/Images/EntityAttribute.ico", ShortcutKey = ShortcutKey.AltInsert)]
        public sealed class NewAttribute : AutoRegistryCommand<NewAttribute, IEntityEditorCommandTarget> {

            /// <summary>
            /// Enabled only for a concrete Entity, since the new attribute constructor takes an
            /// Entity.
            /// </summary>
            protected override bool InnerCanExecute(IEntityEditorCommandTarget target) => target.Entity is Entity;

            /// <summary>
            /// This overload also takes the presenter, because its aggregator is needed to rename
            /// the undo description.
            /// </summary>
            protected override CommandResult InnerExecute(IEntityEditorCommandTarget target, IPresenter targetPresenter) {
                // Renames the undo description to the kind's display name, for example "New
                // Attribute", instead of the plain button text "New".
                Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, $"New {AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance.DisplayName}");
                // The cast to Entity holds only because InnerCanExecute checked the type, and
                // SelectNew hands the created attribute back as the new selection.
                return CommandResult.SelectNew(new EntityAttribute((Entity) target.Entity, null));
            }

            /// <summary>
            /// Makes the toolbar button show its text beside the icon, as every New and Delete
            /// button in this editor does.
            /// </summary>
            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IEntityEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType) =>
                interactionItem.AlwaysShowBothTextAndIcon = true;
        }

        [Command(InteractionType.EntityEditorAttributesToolBar, "Delete", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteAttribute : AutoRegistryCommand<DeleteAttribute, IEntityEditorCommandTarget> {

            /// <summary>
            /// The type check also rejects a null selection, so Delete is never called on null.
            /// </summary>
            protected override bool InnerCanExecute(IEntityEditorCommandTarget target) => target.SelectedAttribute is EntityAttribute;

            protected override CommandResult InnerExecute(IEntityEditorCommandTarget target) {
                // SelectedAttribute is read again here, so it must still be the EntityAttribute
                // that InnerCanExecute checked.
                target.SelectedAttribute.Delete();
                // Unlike the Move commands, no object is handed back for selection after the
                // deletion.
                return null;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IEntityEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType) =>
                interactionItem.AlwaysShowBothTextAndIcon = true;
        }

        [Command(InteractionType.EntityEditorAttributesToolBar, "Move _Up", "ServiceStudio.Common/Images/MoveUp.ico")]
        public sealed class MoveUp : AutoRegistryCommand<MoveUp, IEntityEditorCommandTarget> {

            /// <summary>
            /// The null check must come first because CanMoveBefore is called on the selection.
            /// </summary>
            protected override bool InnerCanExecute(IEntityEditorCommandTarget target) => target.SelectedAttribute != null && target.SelectedAttribute.CanMoveBefore();

            protected override CommandResult InnerExecute(IEntityEditorCommandTarget target) {
                // This call relies on the CanMoveBefore check in InnerCanExecute, so an attribute
                // that cannot move up is never asked to.
                target.SelectedAttribute.MoveBefore();
                // Reselects the moved attribute so the selection follows it to its new position.
                return CommandResult.Select(target.SelectedAttribute);
            }

            /// <summary>
            /// The key comes from the mappings, so a user's remapped key applies instead of one
            /// fixed in the Command attribute.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings) => mappings.MoveUpShortcutKey;
        }

        [Command(InteractionType.EntityEditorAttributesToolBar, "Move _Down", "ServiceStudio.Common/Images/MoveDown.ico")]
        public sealed class MoveDown : AutoRegistryCommand<MoveDown, IEntityEditorCommandTarget> {

            /// <summary>
            /// As in MoveUp, the null test must come before CanMoveAfter is called on the
            /// selection.
            /// </summary>
            protected override bool InnerCanExecute(IEntityEditorCommandTarget target) => target.SelectedAttribute != null && target.SelectedAttribute.CanMoveAfter();

            protected override CommandResult InnerExecute(IEntityEditorCommandTarget target) {
                target.SelectedAttribute.MoveAfter();
                // Returning Select of the same attribute keeps it selected after it moves down.
                return CommandResult.Select(target.SelectedAttribute);
            }

            /// <summary>
            /// Reads the move-down key from the mappings in the same way that MoveUp reads its key.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings) => mappings.MoveDownShortcutKey;
        }

        [Command(InteractionType.EntityEditorIndicesToolBar, "New", "ServiceStudio.Framework/Images/EntityIndex.ico")]
        public sealed class NewIndex : AutoRegistryCommand<NewIndex, IEntityEditorCommandTarget> {

            /// <summary>
            /// Although the index constructor takes any AbstractReferenceableEntity, the command is
            /// enabled only for a concrete Entity.
            /// </summary>
            protected override bool InnerCanExecute(IEntityEditorCommandTarget target) => target.Entity is Entity;

            protected override CommandResult InnerExecute(IEntityEditorCommandTarget target, IPresenter targetPresenter) {
                // Sets the undo description from the index kind's display name, matching what
                // NewAttribute does for attributes.
                Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, $"New {AbstractEntityIndexKind<EntityIndex.Kind>.Instance.DisplayName}");
                // The constructor takes an AbstractReferenceableEntity, so the entity is cast to
                // that type, and the new index becomes the selection.
                return CommandResult.SelectNew(new EntityIndex((AbstractReferenceableEntity) target.Entity, null));
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IEntityEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType) =>
                interactionItem.AlwaysShowBothTextAndIcon = true;
        }

        [Command(InteractionType.EntityEditorIndicesToolBar, "Delete", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteIndex : AutoRegistryCommand<DeleteIndex, IEntityEditorCommandTarget> {

            /// <summary>
            /// The type check also rejects a null selected index, which guards the Delete call.
            /// </summary>
            protected override bool InnerCanExecute(IEntityEditorCommandTarget target) => target.SelectedIndex is EntityIndex;

            protected override CommandResult InnerExecute(IEntityEditorCommandTarget target) {
                target.SelectedIndex.Delete();
                return null;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IEntityEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType) =>
                interactionItem.AlwaysShowBothTextAndIcon = true;
        }

        /// <summary>
        /// This New button sits on the predefined records toolbar and, unlike NewAttribute, has no
        /// shortcut key.
        /// </summary>
        [Command(InteractionType.EntityEditorPredefinedRecordsToolBar, "New", "ServiceStudio.Framework/Images/Record.ico")]
        public sealed class NewStaticRecord : AutoRegistryCommand<NewStaticRecord, IEntityEditorCommandTarget> {

            /// <summary>
            /// Shown only for static entities; enabling still requires a concrete Entity.
            /// </summary>
            protected override bool InnerAppliesTo(IEntityEditorCommandTarget target) => target.Entity.IsStaticEntity;

            /// <summary>
            /// Together with the IsStaticEntity test above, this keeps the cast in InnerExecute to
            /// a visible, concrete Entity.
            /// </summary>
            protected override bool InnerCanExecute(IEntityEditorCommandTarget target) => target.Entity is Entity;

            protected override CommandResult InnerExecute(IEntityEditorCommandTarget target, IPresenter targetPresenter) {
                // The undo description uses the static record kind's display name, in the same way
                // as the other New commands.
                Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, $"New {AbstractReferenceableStaticRecordKind<StaticRecord.Kind>.Instance.DisplayName}");
                var record = new StaticRecord((Entity) target.Entity, null);
                // Label, order and is-active are filled before the id is numbered, and both happen
                // before the record is selected.
                record.FillLabelOrderAndIsActive();
                record.FillIdAutoNumber();
                // SelectNew returns the record after both fill calls, so it is selected with its
                // label, order, active flag and id already set.
                return CommandResult.SelectNew(record);
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IEntityEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType) =>
                interactionItem.AlwaysShowBothTextAndIcon = true;
        }

        [Command(InteractionType.EntityEditorPredefinedRecordsToolBar, "Delete", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteStaticRecord : AutoRegistryCommand<DeleteStaticRecord, IEntityEditorCommandTarget> {

            /// <summary>
            /// Uses the same IsStaticEntity test as NewStaticRecord, so both record buttons are
            /// shown together.
            /// </summary>
            protected override bool InnerAppliesTo(IEntityEditorCommandTarget target) => target.Entity.IsStaticEntity;

            /// <summary>
            /// The type check also rejects a null selected record.
            /// </summary>
            protected override bool InnerCanExecute(IEntityEditorCommandTarget target) => target.SelectedPredefinedRecord is StaticRecord;

            protected override CommandResult InnerExecute(IEntityEditorCommandTarget target) {
                // Deletes the record that InnerCanExecute checked, and nothing is selected
                // afterwards.
                target.SelectedPredefinedRecord.Delete();
                return null;
            }

            /// <summary>
            /// Shows the text with the icon, like the other New and Delete buttons of this editor.
            /// </summary>
            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IEntityEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType) =>
                interactionItem.AlwaysShowBothTextAndIcon = true;
        }
    }
}
