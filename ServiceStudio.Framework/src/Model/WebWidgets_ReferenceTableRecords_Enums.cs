/*
 * Defines a table data row that owns an ordered collection of cells, plus a header cell type with
 * no members of its own. During merge serialization the row writes its cells through a merge
 * enumerator that is given accessors to read and replace the row's backing cell sequence. Cells
 * added as children go into the row's cell collection, and removal checks that collection first.
 * Any other child falls through to the base class in both cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using System.Collections;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Linq.Expressions;

namespace ServiceStudio.Model {
public static partial class WebWidgets
{
#region ReferenceTableRecordsDataRow
	public sealed partial class ReferenceTableRecordsDataRow : AbstractReferenceTableRecordsRow, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, ITableRecordsDataRow {	

		
		#region SSSerializable
	

		public override void MergeSerialize(JsonWriter writer, global::ServiceStudio.Presenter.MergeContext context) {
			// The single tuple describes the cell collection for merging: the element type, a
			// predicate on each cell's FromSystemStructure, a getter and setter for the backing
			// _cells field, and the collection's merge metadata.
			var enumerator0 = new MergeEnumerator<ReferenceTableRecordsDataRow>(context, new List<Tuple<System.Type, Func<ReferenceTableRecordsDataCell, bool>, Func<ReferenceTableRecordsDataRow, ISSSequence<ReferenceTableRecordsDataCell>>, Action<ReferenceTableRecordsDataRow, ISSSequence<ReferenceTableRecordsDataCell>>, CollectionMergeInformation>>() {  
						new Tuple<System.Type, Func<ReferenceTableRecordsDataCell, bool>, Func<ReferenceTableRecordsDataRow, ISSSequence<ReferenceTableRecordsDataCell>>, Action<ReferenceTableRecordsDataRow, ISSSequence<ReferenceTableRecordsDataCell>>, CollectionMergeInformation>(typeof(ReferenceTableRecordsDataCell), x => x.FromSystemStructure, row => row._cells, (row, cells) => row._cells = cells, CellsCollectionMetadata.CollectionMergeInformation), 
					});
				
			Cells.MergeSerializeCollection<ReferenceTableRecordsDataCell>(writer, enumerator0);
		}
	
		#endregion

	#region OneToManyChildren
		protected override void AddChild(AbstractObject child) {
			if (child is WebWidgets.ReferenceTableRecordsDataCell referenceTableRecordsDataCell) {
				// Before each add, Cells is reassigned from Collections.Initialize, which is given
				// this row and the cell collection metadata.
				Cells = Collections.Initialize(Cells, this, WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata);
				// The boolean result of Add is passed to DebugExtensions.AndCheckResult rather
				// than being ignored.
				DebugExtensions.AndCheckResult(this.Cells.Add(referenceTableRecordsDataCell));
				return;
			}
			
			base.AddChild(child);
		}

		public override void RemoveChild(AbstractObject child) {
			{
				// A negative index means the child is not one of this row's cells, so it is handed
				// to the base class instead.
				int indexInParent = this.Cells.IndexOf(child);
				if (indexInParent >= 0) {
					this.Cells.RemoveAt(indexInParent);
					return;
				}
			}
			
			base.RemoveChild(child);
		}
		#endregion
	}


#endregion ReferenceTableRecordsDataRow
#region ReferenceTableRecordsHeaderCell
	public sealed partial class ReferenceTableRecordsHeaderCell : AbstractReferenceTableRecordsCell, BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature, ITableRecordsHeaderCell {	

	}


#endregion ReferenceTableRecordsHeaderCell
}
}
