/*
 * Table commands that move the rows of the selected cells one step down or up. The generic base
 * asks the table's TableOperations whether the move is allowed, runs the matching move and selects
 * what it returns. Two sealed subclasses only fix MoveDown and carry the command attributes.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.ContentEditor
{
    public abstract class MoveRow<TConcreteCommand> : TableCommand<TConcreteCommand>
        where TConcreteCommand : MoveRow<TConcreteCommand>, new()
    {
        /// <summary>
        /// True routes both the check and the move to the Down operations, false to the Up ones.
        /// </summary>
        protected abstract bool MoveDown { get; }

        protected override bool InnerCanExecute(TableCommandTarget target)
        {
            return MoveDown
                ? target.Table.TableOperations.CanMoveRowDown(target.SelectedCells)
                : target.Table.TableOperations.CanMoveRowUp(target.SelectedCells);
        }

        protected override CommandResult InnerExecute(TableCommandTarget target)
        {
            return MoveDown
                ? CommandResult.Select(target.Table.TableOperations.MoveRowDown(target.SelectedCells))
                : CommandResult.Select(target.Table.TableOperations.MoveRowUp(target.SelectedCells));
        }

        /// <summary>
        /// Declares NotSingleRecords, the opposite of the OnlySingleRecords that MoveItem gets from
        /// SingleRecordTableCommand, although both command pairs bind Alt+Down and Alt+Up.
        /// </summary>
        protected override SingleRecordSupport SingleRecordSupport => SingleRecordSupport.NotSingleRecords;

        protected override void CustomizeInteractionItem(InteractionItem interactionItem, TableCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
        {
            TableCommandUtils.CustomizeTableCommandInteractionItem(this, false, interactionItem, target, targetPresenter, interactionType);
        }
    }

    /// <summary>
    /// Listed at position 10 among the screen editor shortcuts, right after Move Row Up at 9.
    /// </summary>
    [Command(DisplayName = "Move Row Down", Icon = "ServiceStudio.Common/Images/MoveDown.ico", ShortcutKey = ShortcutKey.Alt | ShortcutKey.DownArrow, ShortcutDescription = "Move Table's row down", ShortcutGroup = ShortcutGroup.ScreenEditor, ShortcutPosition = 10)]
    public sealed class MoveRowDown : MoveRow<MoveRowDown>
    {
        protected override bool MoveDown => true;
    }

    [Command(DisplayName = "Move Row Up", Icon = "ServiceStudio.Common/Images/MoveUp.ico", ShortcutKey = ShortcutKey.Alt | ShortcutKey.UpArrow, ShortcutDescription = "Move Table's row up", ShortcutGroup = ShortcutGroup.ScreenEditor, ShortcutPosition = 9)]
    public sealed class MoveRowUp : MoveRow<MoveRowUp>
    {
        protected override bool MoveDown => false;
    }
}
