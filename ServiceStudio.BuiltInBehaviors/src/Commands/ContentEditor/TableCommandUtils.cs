/*
 * Chooses which command a table toolbar group shows as its default, and remembers the command the
 * user last ran. Table commands fall into three families (move, insert, delete), and each family
 * keeps its last operation in Settings.Instance. CustomizeTableCommandInteractionItem asks
 * GetDefaultTableCommand for the family default, then marks and labels the toolbar item from it.
 * It also wraps the item's action so that running the command first stores it through
 * SetDefaultTableCommand. The next customization then starts from that stored operation and cycles
 * through the family until a command can execute.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;


namespace ServiceStudio.Commands.ContentEditor;

public static class TableCommandUtils
{

    public static void CustomizeTableCommandInteractionItem(ITableCommand command, bool forSingleRecordTable, InteractionItem interactionItem, TableCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
    {

        // Items for any other interaction type are left unchanged.
        if (interactionType == InteractionType.UIEditorToolBar)
        {

            ITableCommand defaultCommand = GetDefaultTableCommand(command, forSingleRecordTable, target, targetPresenter);

            // The comparison is by reference, so the item counts as the default only when command
            // is the exact instance that was returned.
            interactionItem.IsDefaultInsideParent = ReferenceEquals(defaultCommand, command);
            interactionItem.ParentItemIcon = defaultCommand.GetIcon(target, targetPresenter);
            interactionItem.ParentItemText = defaultCommand.GetDisplayName(target, targetPresenter);

            // Items without an action are not wrapped, so invoking them does not change the stored
            // default.
            if (interactionItem.Action != null)
            {
                Action previousAction = interactionItem.Action;
                interactionItem.Action = () =>
                                         {
                                             // The choice is stored before the original action
                                             // runs, so it is recorded even if that action then
                                             // throws.
                                             SetDefaultTableCommand(command);
                                             previousAction();
                                         };
            }
        }
    }


    private static ITableCommand GetDefaultTableCommand(ITableCommand command, bool forSingleRecordTable, TableCommandTarget target, IPresenter targetPresenter)
    {

        // The counter is shared by every case in the goto cycle below. Once it reaches the limit,
        // the current case returns its command without checking CanExecute, which ends the cycle.
        // Example: the stored operation is Up and nothing can execute. The checks run as Up (0),
        // Down (1), Left (2), Right (3), and then Up again with 4 returns the up command
        // unchecked.
        int attempts = 0;

        if (command.IsOneOfReferentially(
            AutoRegistryType<MoveItemUp>.Instance,
            AutoRegistryType<MoveItemDown>.Instance,
            AutoRegistryType<MoveRowUp>.Instance,
            AutoRegistryType<MoveRowDown>.Instance,
            AutoRegistryType<MoveColumnLeft>.Instance,
            AutoRegistryType<MoveColumnRight>.Instance))
        {

            TableMoveOperation lastMovOp = Settings.Instance.LastTableMoveOperation;

            switch (lastMovOp)
            {

                case TableMoveOperation.Up:

                    // On a multi-record table where MoveRowUp applies, the row variant is used;
                    // otherwise the item variant is used. Both variants map to the same stored Up
                    // value.
                    ITableCommand moveUpCommand = !forSingleRecordTable && AutoRegistryType<MoveRowUp>.Instance.AppliesTo(target, targetPresenter)
                                                     ? AutoRegistryType<MoveRowUp>.Instance
                                                     : AutoRegistryType<MoveItemUp>.Instance;

                    if (attempts++ >= 4 || moveUpCommand.CanExecute(target, targetPresenter))
                    {
                        return moveUpCommand;
                    }

                    // If the command cannot execute, control moves on to the next direction in the
                    // fixed order Up, Down, Left, Right and then back to Up.
                    goto case TableMoveOperation.Down;

                case TableMoveOperation.Down:

                    ITableCommand moveDownCommand = !forSingleRecordTable && AutoRegistryType<MoveRowDown>.Instance.AppliesTo(target, targetPresenter)
                                                       ? AutoRegistryType<MoveRowDown>.Instance
                                                       : AutoRegistryType<MoveItemDown>.Instance;

                    if (attempts++ >= 4 || moveDownCommand.CanExecute(target, targetPresenter))
                    {
                        return moveDownCommand;
                    }

                    goto case TableMoveOperation.Left;

                // Column moves have no item variant, so the column command is checked directly.
                case TableMoveOperation.Left:
                    if (attempts++ >= 4 || AutoRegistryType<MoveColumnLeft>.Instance.CanExecute(target, targetPresenter))
                    {
                        return AutoRegistryType<MoveColumnLeft>.Instance;
                    }

                    goto case TableMoveOperation.Right;

                case TableMoveOperation.Right:
                    if (attempts++ >= 4 || AutoRegistryType<MoveColumnRight>.Instance.CanExecute(target, targetPresenter))
                    {
                        return AutoRegistryType<MoveColumnRight>.Instance;
                    }

                    goto case TableMoveOperation.Up;

                default:
                    // Reached only for a stored value outside the four handled operations.
                    throw new InvalidOperationException("Unknown table move operation: " + Settings.Instance.LastTableMoveOperation);

            }

        }

        if (command.IsOneOfReferentially(
            AutoRegistryType<InsertItemBefore>.Instance,
            AutoRegistryType<InsertItemAfter>.Instance,
            AutoRegistryType<InsertRowAbove>.Instance,
            AutoRegistryType<InsertRowBelow>.Instance,
            AutoRegistryType<InsertColumnToTheLeft>.Instance,
            AutoRegistryType<InsertColumnToTheRight>.Instance))
        {

            TableInsertOperation lastInsOp = Settings.Instance.LastTableInsertOperation;

            switch (lastInsOp)
            {

                case TableInsertOperation.RowAbove:

                    // This follows the same row-or-item choice as the move family. The insert
                    // operations cycle in the order RowAbove, RowBellow, ColumnToTheLeft,
                    // ColumnToTheRight, with the same limit of 4.
                    ITableCommand insertBeforeCommand = !forSingleRecordTable && AutoRegistryType<InsertRowAbove>.Instance.AppliesTo(target, targetPresenter)
                                                           ? AutoRegistryType<InsertRowAbove>.Instance
                                                           : AutoRegistryType<InsertItemBefore>.Instance;

                    if (attempts++ >= 4 || insertBeforeCommand.CanExecute(target, targetPresenter))
                    {
                        return insertBeforeCommand;
                    }

                    goto case TableInsertOperation.RowBellow;

                case TableInsertOperation.RowBellow:

                    ITableCommand insertAfterCommand = !forSingleRecordTable && AutoRegistryType<InsertRowBelow>.Instance.AppliesTo(target, targetPresenter)
                                                          ? AutoRegistryType<InsertRowBelow>.Instance
                                                          : AutoRegistryType<InsertItemAfter>.Instance;

                    if (attempts++ >= 4 || insertAfterCommand.CanExecute(target, targetPresenter))
                    {
                        return insertAfterCommand;
                    }

                    goto case TableInsertOperation.ColumnToTheLeft;

                case TableInsertOperation.ColumnToTheLeft:
                    if (attempts++ >= 4 || AutoRegistryType<InsertColumnToTheLeft>.Instance.CanExecute(target, targetPresenter))
                    {
                        return AutoRegistryType<InsertColumnToTheLeft>.Instance;
                    }

                    goto case TableInsertOperation.ColumnToTheRight;

                case TableInsertOperation.ColumnToTheRight:
                    if (attempts++ >= 4 || AutoRegistryType<InsertColumnToTheRight>.Instance.CanExecute(target, targetPresenter))
                    {
                        return AutoRegistryType<InsertColumnToTheRight>.Instance;
                    }

                    goto case TableInsertOperation.RowAbove;

                default:
                    // Reached only for a stored value outside the four handled insert operations.
                    throw new InvalidOperationException("Unknown table insert operation: " + Settings.Instance.LastTableInsertOperation);

            }

        }

        if (command.IsOneOfReferentially(
            AutoRegistryType<DeleteItem>.Instance,
            AutoRegistryType<DeleteRow>.Instance,
            AutoRegistryType<DeleteColumn>.Instance))
        {

            TableDeleteOperation lastDelOp = Settings.Instance.LastTableDeleteOperation;

            switch (lastDelOp)
            {

                case TableDeleteOperation.Column:
                    // The delete family has two operations, so its limit is 2. Example: stored
                    // Column with nothing executable checks Column (0) and Row (1), then returns
                    // DeleteColumn at 2 without checking it.
                    if (attempts++ >= 2 || AutoRegistryType<DeleteColumn>.Instance.CanExecute(target, targetPresenter))
                    {
                        return AutoRegistryType<DeleteColumn>.Instance;
                    }

                    goto case TableDeleteOperation.Row;

                case TableDeleteOperation.Row:

                    // The same row-or-item choice applies here. DeleteItem is used for
                    // single-record tables or where DeleteRow does not apply.
                    ITableCommand deleteCommand = !forSingleRecordTable && AutoRegistryType<DeleteRow>.Instance.AppliesTo(target, targetPresenter)
                                                     ? AutoRegistryType<DeleteRow>.Instance
                                                     : AutoRegistryType<DeleteItem>.Instance;

                    if (attempts++ >= 2 || deleteCommand.CanExecute(target, targetPresenter))
                    {
                        return deleteCommand;
                    }

                    goto case TableDeleteOperation.Column;

                default:
                    throw new InvalidOperationException("Unknown table delete operation: " + Settings.Instance.LastTableDeleteOperation);

            }

        }

        // A command outside the three families has no default and is rejected.
        throw new InvalidOperationException("Unknown table command: " + command);

    }

    /// <summary>
    /// Maps a command to its family's stored operation. Row and item variants share one value,
    /// because GetDefaultTableCommand decides again from the current table which variant to offer.
    /// </summary>
    private static void SetDefaultTableCommand(ITableCommand command)
    {

        if (command.IsOneOfReferentially(
            AutoRegistryType<MoveItemUp>.Instance,
            AutoRegistryType<MoveRowUp>.Instance))
        {
            Settings.Instance.LastTableMoveOperation = TableMoveOperation.Up;

        }
        else if (command.IsOneOfReferentially(
            AutoRegistryType<MoveItemDown>.Instance,
            AutoRegistryType<MoveRowDown>.Instance))
        {
            Settings.Instance.LastTableMoveOperation = TableMoveOperation.Down;

        }
        else if (ReferenceEquals(command, AutoRegistryType<MoveColumnLeft>.Instance))
        {
            Settings.Instance.LastTableMoveOperation = TableMoveOperation.Left;
        }
        else if (ReferenceEquals(command, AutoRegistryType<MoveColumnRight>.Instance))
        {
            Settings.Instance.LastTableMoveOperation = TableMoveOperation.Right;

        }
        else if (command.IsOneOfReferentially(
            AutoRegistryType<InsertItemBefore>.Instance,
            AutoRegistryType<InsertRowAbove>.Instance))
        {
            Settings.Instance.LastTableInsertOperation = TableInsertOperation.RowAbove;

        }
        else if (command.IsOneOfReferentially(
            AutoRegistryType<InsertItemAfter>.Instance,
            AutoRegistryType<InsertRowBelow>.Instance))
        {
            Settings.Instance.LastTableInsertOperation = TableInsertOperation.RowBellow;

        }
        else if (ReferenceEquals(command, AutoRegistryType<InsertColumnToTheLeft>.Instance))
        {
            Settings.Instance.LastTableInsertOperation = TableInsertOperation.ColumnToTheLeft;

        }
        else if (ReferenceEquals(command, AutoRegistryType<InsertColumnToTheRight>.Instance))
        {
            Settings.Instance.LastTableInsertOperation = TableInsertOperation.ColumnToTheRight;

        }
        else if (command.IsOneOfReferentially(
            AutoRegistryType<DeleteItem>.Instance,
            AutoRegistryType<DeleteRow>.Instance))
        {
            Settings.Instance.LastTableDeleteOperation = TableDeleteOperation.Row;

        }
        else if (ReferenceEquals(command, AutoRegistryType<DeleteColumn>.Instance))
        {
            Settings.Instance.LastTableDeleteOperation = TableDeleteOperation.Column;

        }
        else
        {
            // Runs inside the wrapped toolbar action, so an unrecognised command throws when its
            // item is invoked.
            throw new InvalidOperationException("Unknown table command: " + command);
        }

    }

}
