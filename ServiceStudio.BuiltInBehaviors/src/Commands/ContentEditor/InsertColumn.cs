using System.Collections.Generic;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.ContentEditor {

	/// <summary>
	/// Inserts a new column in the Table, either to the right or to the left of the selected cells.
	/// </summary>
	/// <typeparam name="TConcreteCommand">Type of the specific command.</typeparam>
	public abstract class InsertColumn<TConcreteCommand> : TableInsertCommand<TConcreteCommand> where TConcreteCommand : InsertColumn<TConcreteCommand>, new() {
		/// <summary>
		/// Whether insertion is possible is decided by the table's own operations for the side
		/// chosen by InsertBefore.
		/// </summary>
		protected override bool InnerCanExecute(TableCommandTarget target) {
			if (InsertBefore) {
				return target.Table.TableOperations.CanInsertColumnBefore(target.SelectedCells);
			}
			return target.Table.TableOperations.CanInsertColumnAfter(target.SelectedCells);
		}

		/// <summary>
		/// The new cells are handed back through the out parameter; returning null leaves the
		/// resulting selection to the base command.
		/// </summary>
		protected override CommandResult InnerExecute(TableCommandTarget target, out IEnumerable<AbstractCell> newCells) {
			if (InsertBefore) {
				newCells = target.Table.TableOperations.InsertColumnBefore(target.SelectedCells);
			}
			else {
				newCells = target.Table.TableOperations.InsertColumnAfter(target.SelectedCells);
			}
			return null;
		}

		protected override void CustomizeInteractionItem(
			InteractionItem interactionItem,
			TableCommandTarget target,
			IPresenter targetPresenter,
			InteractionType interactionType)
		
		{
			// A column belongs to a multi-record table, so the shared customisation is called with
			// forSingleRecordTable false.
			TableCommandUtils.CustomizeTableCommandInteractionItem(
				command: this,
				forSingleRecordTable: false,
				interactionItem: interactionItem,
				target: target,
				targetPresenter: targetPresenter,
				interactionType: interactionType);
		}
	}

	/// <summary>
	/// Inserts a new column to the left of the selected cells in the Table.
	/// </summary>
	[Command(
		DisplayName = "Insert Column to the _Left",
		Icon = "ServiceStudio.BuiltInBehaviors/Images/InsertColumnBefore.ico")]
	public sealed class InsertColumnToTheLeft : InsertColumn<InsertColumnToTheLeft> {
		/// <summary>
		/// True makes the shared logic insert the column before the selection, which shows as left.
		/// </summary>
		protected override bool InsertBefore {
			get {
				return true;
			}
		}
	}

	/// <summary>
	/// Inserts a new column to the right of the selected cells in the Table.
	/// </summary>
	[Command(
		DisplayName = "Insert Column to the _Right",
		Icon = "ServiceStudio.BuiltInBehaviors/Images/InsertColumnAfter.ico")]
	public class InsertColumnToTheRight : InsertColumn<InsertColumnToTheRight> {
		/// <summary>
		/// False makes the shared logic insert the column after the selection, which shows as
		/// right.
		/// </summary>
		protected override bool InsertBefore {
			get {
				return false;
			}
		}
	}
}
