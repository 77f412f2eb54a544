/*
 * Inserts a whole table row above or below the selected cells, for tables that are not
 * single-record. Both the availability check and the insertion go to the table's operations object
 * with the selected cells unchanged. Unlike the item commands, this needs no casts. The created
 * cells come back through the out parameter. The concrete commands differ only in InsertBefore and
 * in the menu text and icon set by their attributes.
 */
namespace ServiceStudio.Commands.ContentEditor
{
    using System.Collections.Generic;
    using static ServiceStudio.Model.WebWidgets;
    using ServiceStudio.Presenter;

    public abstract class InsertRow<TConcreteCommand> : TableInsertCommand<TConcreteCommand>
        where TConcreteCommand : InsertRow<TConcreteCommand>, new()
    {
        /// <summary>
        /// Excludes single-record tables, which the item insertion commands serve instead.
        /// </summary>
        protected override SingleRecordSupport SingleRecordSupport => SingleRecordSupport.NotSingleRecords;

        /// <summary>
        /// "Above" maps to the Before operations and "Below" to the After ones. InsertRowAbove
        /// therefore checks CanInsertRowBefore.
        /// </summary>
        protected override bool InnerCanExecute(TableCommandTarget target)
        {
            if (InsertBefore)
            {
                return target.Table.TableOperations.CanInsertRowBefore(target.SelectedCells);
            }
            else
            {
                return target.Table.TableOperations.CanInsertRowAfter(target.SelectedCells);
            }
        }

        /// <summary>
        /// Both branches assign newCells before returning. The cells returned by the row operation
        /// are passed out as they are, with no cast.
        /// </summary>
        protected override CommandResult InnerExecute(TableCommandTarget target, out IEnumerable<AbstractCell> newCells)
        {
            if (InsertBefore)
            {
                newCells = target.Table.TableOperations.InsertRowBefore(target.SelectedCells);
            }
            else
            {
                newCells = target.Table.TableOperations.InsertRowAfter(target.SelectedCells);
            }

            return null;
        }

        protected override void CustomizeInteractionItem(
            InteractionItem interactionItem,
            TableCommandTarget target,
            IPresenter targetPresenter,
            InteractionType interactionType)
        {
            // forSingleRecordTable is false, so the shared customization treats this as adding a whole row.
            TableCommandUtils.CustomizeTableCommandInteractionItem(
                this,
                forSingleRecordTable: false,
                interactionItem,
                target,
                targetPresenter,
                interactionType);
        }
    }

    [Command(DisplayName = "Insert Row _Above", Icon = "ServiceStudio.BuiltInBehaviors/Images/InsertRowBefore.ico")]
    public sealed class InsertRowAbove : InsertRow<InsertRowAbove>
    {
        /// <summary>
        /// Above is the Before direction for both the check and the insertion.
        /// </summary>
        protected override bool InsertBefore => true;
    }

    [Command(DisplayName = "Insert Row _Below", Icon = "ServiceStudio.BuiltInBehaviors/Images/InsertRowAfter.ico")]
    public class InsertRowBelow : InsertRow<InsertRowBelow>
    {
        /// <summary>
        /// Below is the After direction; it shares the icon used by the Insert Item After command.
        /// </summary>
        protected override bool InsertBefore => false;
    }
}
