/*
 * Table commands that move the columns of the selected cells one step left or right. A shared
 * generic base checks whether the move is possible through the table's TableOperations, runs the
 * matching move and selects what it returns. Two sealed subclasses only fix the direction and
 * carry the command attributes with the Ctrl+Shift+arrow shortcuts at positions 7 and 8.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.ContentEditor
{
    public abstract class MoveColumn<TConcreteCommand> : TableCommand<TConcreteCommand>
        where TConcreteCommand : MoveColumn<TConcreteCommand>, new()
    {
        /// <summary>
        /// Direction switch read by both the check and the execute step; true picks the left-hand
        /// operations, false the right-hand ones.
        /// </summary>
        protected abstract bool MoveLeft { get; }

        /// <summary>
        /// Sealed so that no subclass can make the enable check and the executed move disagree on
        /// direction.
        /// </summary>
        protected sealed override bool InnerCanExecute(TableCommandTarget target)
        {
            return MoveLeft
                ? target.Table.TableOperations.CanMoveColumnLeft(target.SelectedCells)
                : target.Table.TableOperations.CanMoveColumnRight(target.SelectedCells);
        }

        protected sealed override CommandResult InnerExecute(TableCommandTarget target)
        {
            return MoveLeft
                ? CommandResult.Select(target.Table.TableOperations.MoveColumnLeft(target.SelectedCells))
                : CommandResult.Select(target.Table.TableOperations.MoveColumnRight(target.SelectedCells));
        }

        /// <summary>
        /// Passes false as the second argument, the same value MoveRow passes, while MoveItem
        /// passes true.
        /// </summary>
        protected override void CustomizeInteractionItem(InteractionItem interactionItem, TableCommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
        {
            TableCommandUtils.CustomizeTableCommandInteractionItem(this, false, interactionItem, target, targetPresenter, interactionType);
        }
    }

    [Command(DisplayName = "Move Column Left", Icon = "ServiceStudio.Common/Images/MoveLeft.ico", ShortcutKey = ShortcutKey.Control | ShortcutKey.Shift | ShortcutKey.LeftArrow, ShortcutDescription = "Move Table's column left", ShortcutGroup = ShortcutGroup.ScreenEditor, ShortcutPosition = 7)]
    public sealed class MoveColumnLeft : MoveColumn<MoveColumnLeft>
    {
        protected override bool MoveLeft => true;
    }

    [Command(DisplayName = "Move Column Right", Icon = "ServiceStudio.Common/Images/MoveRight.ico", ShortcutKey = ShortcutKey.Control | ShortcutKey.Shift | ShortcutKey.RightArrow, ShortcutDescription = "Move Table's column right", ShortcutGroup = ShortcutGroup.ScreenEditor, ShortcutPosition = 8)]
    public sealed class MoveColumnRight : MoveColumn<MoveColumnRight>
    {
        protected override bool MoveLeft => false;
    }
}
