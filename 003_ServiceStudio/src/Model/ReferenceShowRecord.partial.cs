using System.Collections.Generic;

using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ReferenceShowRecord
		{
			/// <summary>
			/// Obtains the kind of the widget.
			/// </summary>
			public override ServiceStudio.PluginAPI.Model.UI.WidgetKind Kind
			{
				// Fixed kind, so every instance reports as a reference show record whatever its
				// contents.
				get
				{
					return ServiceStudio.PluginAPI.Model.UI.WidgetKind.ReferenceShowRecord;
				}
			}

			/// <summary>
			/// Adds new row to the ShowRecord
			/// </summary>
			/// <param name="newIndex">The place where the new row will be placed</param>
			public override AbstractWidget AddNewRow(int newIndex, IEnumerable<AbstractWidget> includeWidgets)
			{
				// The ordinal is bumped before the label is built, so the first added row uses 1
				// when the counter starts at 0.
				RowsOrdinal++;
				Interfaces.IWidgetWithLabel label = ShowRecordCellLabel.CreateLabel(this);

				ShowRecordRow row = new ShowRecordRow(this);

				// The included widgets are pasted into the new row before the label goes into cell
				// 0.
				includeWidgets.ForEach(widget => widget.PasteHandler(OnPasteHandler.Prepare(true), row));
				// The label goes into cell 0, tagged with the new RowsOrdinal.
				row.AddWidgetToCell(0, RowsOrdinal, false, label, ShowRecordCellLabel.CreateLabelCommand);

				return row;
			}

			public override void FixInternalIds() { }
		}
	}
}
