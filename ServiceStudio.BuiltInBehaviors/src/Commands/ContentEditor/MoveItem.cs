/*
 * Commands that move the items of the selected cells of a single-record table down or up. The base
 * casts the table to AbstractSingleRecordTable and each selected cell to AbstractSingleRecordCell.
 * It asks the table's operations whether the move is possible and, on execution, selects the
 * result. The two sealed subclasses only choose the direction and bind Alt+Down and Alt+Up.
 */
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.ContentEditor
{
    public abstract class MoveItem<TConcreteCommand> : SingleRecordTableCommand<TConcreteCommand>
        where TConcreteCommand : MoveItem<TConcreteCommand>, new()
    {
        protected abstract bool MoveDown { get; }

        /// <summary>
        /// The casts depend on the OnlySingleRecords restriction inherited from
        /// SingleRecordTableCommand; Cast is lazy, so a cell of another type throws only when the
        /// operations enumerate it.
        /// </summary>
        protected override bool InnerCanExecute(TableCommandTarget target)
        {
            return MoveDown
                ? ((AbstractSingleRecordTable)target.Table).TableOperations.CanMoveItemDown(target.SelectedCells.Cast<AbstractSingleRecordCell>())
                : ((AbstractSingleRecordTable)target.Table).TableOperations.CanMoveItemUp(target.SelectedCells.Cast<AbstractSingleRecordCell>());
        }

        protected override CommandResult InnerExecute(TableCommandTarget target)
        {
            return MoveDown
                ? CommandResult.Select(((AbstractSingleRecordTable)target.Table).TableOperations.MoveItemDown(target.SelectedCells.Cast<AbstractSingleRecordCell>()))
                : CommandResult.Select(((AbstractSingleRecordTable)target.Table).TableOperations.MoveItemUp(target.SelectedCells.Cast<AbstractSingleRecordCell>()));
        }

        /// <summary>
        /// Passes true here, unlike the column and row moves, which pass false.
        /// </summary>
        protected override void CustomizeInteractionItem(InteractionItem interactionItem, TableCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
        {
            TableCommandUtils.CustomizeTableCommandInteractionItem(this, true, interactionItem, target, targetPresenter, interactionType);
        }
    }

    [Command(DisplayName = "Move Item Down", Icon = "ServiceStudio.Common/Images/MoveDown.ico", ShortcutKey = ShortcutKey.Alt | ShortcutKey.DownArrow)]
    public sealed class MoveItemDown : MoveItem<MoveItemDown>
    {
        protected override bool MoveDown => true;
    }

    [Command(DisplayName = "Move Item Up", Icon = "ServiceStudio.Common/Images/MoveUp.ico", ShortcutKey = ShortcutKey.Alt | ShortcutKey.UpArrow)]
    public sealed class MoveItemUp : MoveItem<MoveItemUp>
    {
        protected override bool MoveDown => false;
    }
}
