/*
 * Toolbar commands for the expected-records grid of the DataAssert editor: move, add and delete
 * expected records, clear one column across all records, and update the expected records. Each
 * command reads the editor's selection from the target. Row actions use SelectedExpectedRecord,
 * and the column action uses SelectedExpectedRecordAttributeValue. The move commands return the
 * moved record as the selection, and creating a record selects the new one. The other commands
 * return null.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
 
namespace ServiceStudio.Commands
{
    /// <summary>
    /// Holds all Command Definitions for the DataAssert Editor.
    /// </summary>
    public static class DataAssertEditorCommands
    {

        [Command(InteractionType.DataAssertExpectedRecordsToolBar, "Move _Up", @"ServiceStudio.Common/Images/MoveUp.ico")]
        public sealed class MoveUp : AutoRegistryCommand<MoveUp, IDataAssertEditorCommandTarget>
        {
            protected override bool InnerCanExecute(IDataAssertEditorCommandTarget target)
            {
                // Disabled when nothing is selected. Otherwise the record's own CanMoveBefore
                // decides.
                return target.SelectedExpectedRecord != null && target.SelectedExpectedRecord.CanMoveBefore();
            }

            protected override CommandResult InnerExecute(IDataAssertEditorCommandTarget target)
            {
                target.SelectedExpectedRecord.MoveBefore();
                // Returning the same record as the selection lets repeated presses keep acting on
                // it.
                return CommandResult.Select(target.SelectedExpectedRecord);
            }

            public override ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                // The shortcut key comes from the shared mappings rather than being fixed here.
                return mappings.MoveUpShortcutKey;
            }
        }

        [Command(InteractionType.DataAssertExpectedRecordsToolBar, "Move _Down", @"ServiceStudio.Common/Images/MoveDown.ico")]
        public sealed class MoveDown : AutoRegistryCommand<MoveDown, IDataAssertEditorCommandTarget>
        {
            protected override bool InnerCanExecute(IDataAssertEditorCommandTarget target)
            {
                // Mirrors Move Up, asking CanMoveAfter instead.
                return target.SelectedExpectedRecord != null && target.SelectedExpectedRecord.CanMoveAfter();
            }

            protected override CommandResult InnerExecute(IDataAssertEditorCommandTarget target)
            {
                target.SelectedExpectedRecord.MoveAfter();
                return CommandResult.Select(target.SelectedExpectedRecord);
            }

            public override ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.MoveDownShortcutKey;
            }
        }

        [Command(InteractionType.DataAssertExpectedRecordsToolBar, "New", @"ServiceStudio.Framework/Images/Record.ico")]
        public sealed class NewExpectedRecord : AutoRegistryCommand<NewExpectedRecord, IDataAssertEditorCommandTarget>
        {
            protected override bool InnerCanExecute(IDataAssertEditorCommandTarget target)
            {
                // A record can be created only when GetRelevantAttributes returns at least one
                // attribute.
                return !target.DataAssert.GetRelevantAttributes().IsEmpty();
            }

            protected override CommandResult InnerExecute(IDataAssertEditorCommandTarget target, IPresenter targetPresenter)
            {
                // Renames the running command to "New " followed by the display name of the
                // expected record kind.
                Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, "New " + AbstractPredefinedRecordKind<ExpectedRecord.Kind>.Instance.DisplayName);
                // The record is built with the DataAssert as its parent and returned as the new
                // selection.
                return CommandResult.SelectNew(new ExpectedRecord(target.DataAssert));
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IDataAssertEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
            {
                // Forces the toolbar button to show both its text and its icon.
                interactionItem.AlwaysShowBothTextAndIcon = true;
            }
        }

        [Command(InteractionType.DataAssertExpectedRecordsToolBar, "Delete", @"ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteExpectedRecord : AutoRegistryCommand<DeleteExpectedRecord, IDataAssertEditorCommandTarget>
        {
            protected override bool InnerCanExecute(IDataAssertEditorCommandTarget target)
            {
                // The command is enabled whenever a record is selected. No further check is made
                // before deleting.
                return target.SelectedExpectedRecord != null;
            }

            protected override CommandResult InnerExecute(IDataAssertEditorCommandTarget target)
            {
                target.SelectedExpectedRecord.Delete();
                // Returns null rather than a selection after the delete.
                return null;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IDataAssertEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
            {
                interactionItem.AlwaysShowBothTextAndIcon = true;
            }
        }

        [Command(InteractionType.DataAssertExpectedRecordsToolBar, "Ignore Column")]
        public sealed class IgnoreColumn : AutoRegistryCommand<IgnoreColumn, IDataAssertEditorCommandTarget>
        {
            protected override bool InnerCanExecute(IDataAssertEditorCommandTarget target)
            {
                return target.SelectedExpectedRecordAttributeValue != null;
            }

            protected override CommandResult InnerExecute(IDataAssertEditorCommandTarget target)
            {
                // A column is identified by attribute and index together, so two columns with the
                // same attribute but different indexes stay distinct.
                var attribute = target.SelectedExpectedRecordAttributeValue.Attribute;
                var index = target.SelectedExpectedRecordAttributeValue.Index;
                foreach (var expectedRecord in target.DataAssert.ExpectedRecords)
                {
                    // Single throws if a record has no matching value or more than one. Every
                    // expected record must therefore hold exactly one value per attribute and
                    // index. Setting null clears that column in every record, not only in the
                    // selected one.
                    expectedRecord.AttributeValues.Single(av => av.Attribute == attribute && av.Index == index)
                        .SetValue(null);
                }

                return null;
            }
        }

        [Command(InteractionType.DataAssertExpectedRecordsToolBar, "Update Expected Records", @"ServiceStudio.Common/Images/Refresh.ico")]
        public sealed class UpdateExpectedRecords : AutoRegistryCommand<UpdateExpectedRecords, IDataAssertEditorCommandTarget>
        {
            protected override bool InnerAppliesTo(IDataAssertEditorCommandTarget target)
            {
                // Availability comes entirely from the target's CanUpdateExpectedRecords flag. It
                // is checked in InnerAppliesTo, whereas the other commands here use
                // InnerCanExecute.
                return target.CanUpdateExpectedRecords;
            }

            protected override CommandResult InnerExecute(IDataAssertEditorCommandTarget target)
            {
                // The update work is delegated to the editor target.
                target.UpdateExpectedRecords();
                return null;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IDataAssertEditorCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
            {
                interactionItem.AlwaysShowBothTextAndIcon = true;
            }
        }
    }
}
