/*
 * Inserts a new item before or after the selected cells of a single-record table. The generic base
 * casts the target table and its selected cells to their single-record types. It then sends both
 * the availability check and the insertion to the table's operations object, picking the Before or
 * After call from InsertBefore. The cells the operation creates come back through the out
 * parameter, widened to plain cells. The two concrete commands set only the direction flag and
 * their menu text and icon.
 */
namespace ServiceStudio.Commands.ContentEditor
{
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Framework.Commands;
    using static ServiceStudio.Model.WebWidgets;
    using ServiceStudio.Presenter;

    /// <summary>
    /// The constraint requires TConcreteCommand to be the concrete subclass itself and to have a
    /// parameterless constructor.
    /// </summary>
    public abstract class InsertItem<TConcreteCommand> : TableInsertCommand<TConcreteCommand>
        where TConcreteCommand : InsertItem<TConcreteCommand>, new()
    {
        /// <summary>
        /// Declares the command for single-record tables only. The casts below assume the target
        /// table and cells have the single-record types; a direct cast on any other table throws
        /// InvalidCastException.
        /// </summary>
        protected override SingleRecordSupport SingleRecordSupport => SingleRecordSupport.OnlySingleRecords;

        protected override bool InnerCanExecute(TableCommandTarget target)
        {
            // Availability comes from the table's own operations for the chosen side. For example,
            // InsertItemBefore sets InsertBefore to true, so its selected cells go to
            // CanInsertItemBefore.
            if (InsertBefore)
            {
                return ((AbstractSingleRecordTable)target.Table).TableOperations
                    .CanInsertItemBefore(target.SelectedCells.Cast<AbstractSingleRecordCell>());
            }
            else
            {
                return ((AbstractSingleRecordTable)target.Table).TableOperations
                    .CanInsertItemAfter(target.SelectedCells.Cast<AbstractSingleRecordCell>());
            }
        }

        /// <summary>
        /// Both branches assign newCells before returning, as the out parameter requires. The
        /// created cells are whatever the table operation returns, widened to AbstractCell.
        /// </summary>
        protected override CommandResult InnerExecute(TableCommandTarget target, out IEnumerable<AbstractCell> newCells)
        {
            if (InsertBefore)
            {
                // The Cast calls are deferred, so a selected cell of the wrong type only fails
                // when the operation enumerates the sequence. The same holds for a returned cell
                // when newCells is read.
                newCells = ((AbstractSingleRecordTable)target.Table).TableOperations
                    .InsertItemBefore(target.SelectedCells.Cast<AbstractSingleRecordCell>())
                    .Cast<AbstractCell>();
            }
            else
            {
                newCells = ((AbstractSingleRecordTable)target.Table).TableOperations
                        .InsertItemAfter(target.SelectedCells.Cast<AbstractSingleRecordCell>())
                        .Cast<AbstractCell>();
            }

            return null;
        }

        protected override void CustomizeInteractionItem(
            InteractionItem interactionItem,
            TableCommandTarget target,
            IPresenter targetPresenter,
            InteractionType interactionType)
        {
            // forSingleRecordTable is true here, where row insertion passes false, so the shared
            // customization treats this as an item of a single-record table.
            TableCommandUtils.CustomizeTableCommandInteractionItem(
                this,
                forSingleRecordTable: true,
                interactionItem,
                target,
                targetPresenter,
                interactionType);
        }
    }

    [Command(DisplayName = "Insert Item _Before", Icon = "ServiceStudio.BuiltInBehaviors/Images/InsertRowBefore.ico")]
    public sealed class InsertItemBefore : InsertItem<InsertItemBefore>
    {
        /// <summary>
        /// The Before variant: availability and insertion both use the ItemBefore operations.
        /// </summary>
        protected override bool InsertBefore => true;
    }

    [Command(DisplayName = "Insert Item _After", Icon = "ServiceStudio.BuiltInBehaviors/Images/InsertRowAfter.ico")]
    public class InsertItemAfter : InsertItem<InsertItemAfter>
    {
        /// <summary>
        /// The After variant: it shares the item logic above and differs only in this flag and its
        /// attribute.
        /// </summary>
        protected override bool InsertBefore => false;
    }
}
