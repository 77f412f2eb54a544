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

			// moved from ReferenceShowRecord.AllCollections.cs: row maintenance overriding AdjustRows/RemoveRow/RemoveRowAt, which no base declares
			/// <summary>
			/// Re-creates Rows through the collection helper before touching it, so the call also
			/// works when no rows collection exists yet. Each call appends exactly one
			/// ReferenceShowRecordRow at the end of Rows.
			/// </summary>
			public override void AdjustRows(int limitIndex) 
			{
				// Initialize binds the collection to this widget and its RowsCollectionMetadata,
				// so later edits go through the tracked collection.
				Rows = global::ServiceStudio.Model.Collections.Initialize(Rows, this, RowsCollectionMetadata);
#pragma warning disable 534 // C5.ICollection<T>.Add(T item) has a return value that is not used. Consider using the 'Func.AndCheckResult(bool)' extension method to check the return value.
				Rows.Add(new ReferenceShowRecordRow(this));
#pragma warning restore 534
			}
			
			public override void RemoveRow(Interfaces.IWidget child, int indexInParent) 
			{
				// Rows is initialized first here too, so the cast child can be added even if the
				// collection was never created.
				Rows = global::ServiceStudio.Model.Collections.Initialize(Rows, this, RowsCollectionMetadata);
				Rows.Add((ReferenceShowRecordRow)child).AndCheckResult();
			}
			
			public override void RemoveRowAt(int childIndex, int indexInParent) 
			{
				// Rows is initialized before the removal. The row is picked by indexInParent, and
				// an index outside Rows fails in RemoveAt.
				Rows = global::ServiceStudio.Model.Collections.Initialize(Rows, this, RowsCollectionMetadata);
				Rows.RemoveAt(indexInParent);
			}
		}
	}
}
