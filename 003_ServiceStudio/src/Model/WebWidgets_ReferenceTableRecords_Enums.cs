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

		#region Kind class
		public sealed partial class Kind : AbstractReferenceTableRecordsRowKind<Kind> {
			public override String TagName { get { return "WebWidgets.ReferenceTableRecordsDataRow"; } }
			public override String DisplayName { get { return "Row"; } }
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new ReferenceTableRecordsDataRow(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new ReferenceTableRecordsDataRow(key);
			}

			#region Filters
			/// <summary>
			/// A data row may be placed only directly under a ReferenceTableRecords table, and the
			/// base rules must also allow it.
			/// </summary>
			public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
				return base.BaseIsAllowedInKind(parentKind) &&
					(parentKind == WebWidgets.AbstractReferenceTableKind<WebWidgets.ReferenceTableRecords.Kind>.Instance);
			}
			#endregion
			
			public override String DocName { get { return "Row"; } }
			/// <summary>
			/// The software unit class value is fixed per kind; the header cell uses a different
			/// value.
			/// </summary>
			public override SoftwareUnitClass SoftwareUnitClass { get { return (((SoftwareUnitClass)700)); } }
			public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
				get {
					yield return  Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
				}
			}
			/// <summary>
			/// No runtime properties are exposed, so the sequence is empty and never null.
			/// </summary>
			public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties {
				get {
					return Enumerable.Empty<Triplet<String, Boolean, String>>();
				}
			}
			#pragma warning restore 162
			/// <summary>
			/// This order decides the order of the row's child collections in the kind metadata:
			/// extended properties, then cells.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children {
				get {
					yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
				}
			}
	}

	#endregion

		
		/// <summary>
		/// Adds no scope entries of its own; it exists so the owner is typed as a data row.
		/// </summary>
		private class ReferenceTableRecordsDataRowScopeCache : WebWidgets.AbstractReferenceTableRecordsRow.AbstractReferenceTableRecordsRowScopeCache {
			private new ReferenceTableRecordsDataRow Owner {
				get { return ((ReferenceTableRecordsDataRow)this.owner); }
			}
			public ReferenceTableRecordsDataRowScopeCache(ReferenceTableRecordsDataRow owner) : base(owner) {}
			protected override void AddEntries() {
				base.AddEntries();
			}
		}
		private class ReferenceTableRecordsDataRowScopeEntry : WebWidgets.AbstractReferenceTableRecordsRow.AbstractReferenceTableRecordsRowScopeEntry {
			private new ReferenceTableRecordsDataRow Owner {
				get { return ((ReferenceTableRecordsDataRow)this.OwnerObject); }
			}
			public ReferenceTableRecordsDataRowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceTableRecordsDataRow owner) : base(parent, context, owner) { }
		}

		
		#region SSSerializable
	
		private ISSSequence<WebWidgets.ReferenceTableRecordsDataCell> _cells;

		/// <summary>
		/// Writes the row's cells in merge form. The enumerator is told how to read and replace the
		/// private cell sequence of any row, so merge can work on other row instances and not just
		/// this one.
		/// </summary>
		public override void MergeSerialize(JsonWriter writer, global::ServiceStudio.Presenter.MergeContext context) {
			var enumerator0 = new MergeEnumerator<ReferenceTableRecordsDataRow>(context, new List<Tuple<System.Type, Func<ReferenceTableRecordsDataCell, bool>, Func<ReferenceTableRecordsDataRow, ISSSequence<ReferenceTableRecordsDataCell>>, Action<ReferenceTableRecordsDataRow, ISSSequence<ReferenceTableRecordsDataCell>>, CollectionMergeInformation>>() {  
						new Tuple<System.Type, Func<ReferenceTableRecordsDataCell, bool>, Func<ReferenceTableRecordsDataRow, ISSSequence<ReferenceTableRecordsDataCell>>, Action<ReferenceTableRecordsDataRow, ISSSequence<ReferenceTableRecordsDataCell>>, CollectionMergeInformation>(typeof(ReferenceTableRecordsDataCell), x => x.FromSystemStructure, row => row._cells, (row, cells) => row._cells = cells, CellsCollectionMetadata.CollectionMergeInformation), 
					});
				
			// Serializes through the Cells property, so the cell sequence is expected to exist
			// before this runs; this method never initializes it.
			Cells.MergeSerializeCollection<ReferenceTableRecordsDataCell>(writer, enumerator0);
		}
	
		#endregion

		#region ExpressionReferenceableProperties
		/// <summary>
		/// Lists the child collections of this row that can hold elements of type TElement, for
		/// expression references. The type must match exactly; a subtype or an interface not listed
		/// here falls through to the final check.
		/// </summary>
		public override IEnumerable<CollectionMetadata> ExpressionReferenceableProperties<TElement>() {
				if (typeof(TElement) == typeof(AbstractWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(ICustomObject))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IHtmlElementWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IIfWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IInlineExpressionWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				// Intermediate objects can sit in both extended properties and cells, so both
				// collections are yielded, extended properties first.
				if (typeof(TElement) == typeof(IIntermediateObject))
				{
					yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IObjectWithDefaultValue))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IObjectWithWritableName))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IPlaceholderWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IReferedByName))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				// Reference elements, like intermediate objects, can occur in either collection.
				if (typeof(TElement) == typeof(IReferenceElement))
				{
					yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IServerPlaceholderWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IServerWebBlockInstanceWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(ISignatureVisibleReferenceElement))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IUserVisibleReferenceElement))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IWatchable))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IWebBlockInstanceWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IAbstractTable))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(AbstractReferenceWebBlockInstance))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(ReferenceImage))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(ReferencePlaceholder))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				// Every unlisted type ends here and yields nothing; the call checks the type
				// against the element-selector type list.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(TElement));
				yield break;
		}

		/// <summary>
		/// A narrower form of ExpressionReferenceableProperties that covers only the types found
		/// directly in this row's collections. For IIntermediateObject it yields only extended
		/// properties, not cells.
		/// </summary>
		public IEnumerable<CollectionMetadata> DirectChildCollectionsOfType<TElement>() {
				if (typeof(TElement) == typeof(AbstractWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IHtmlElementWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IIntermediateObject))
				{
					yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IReferenceElement))
				{
					yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IWatchable))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IWidget))
				{
					yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(TElement));
				yield break;
		}

		/// <summary>
		/// Every child collection of a row, text resources included, in a fixed order: text
		/// resources, cells, extended properties.
		/// </summary>
		public IEnumerable<CollectionMetadata> AllChildCollections {
			get {
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
				yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
			}
		}
	#endregion
	#region OneToManyChildren
		/// <summary>
		/// Data cells go into Cells; any other child type goes to the base class, which keeps the
		/// row's other collections.
		/// </summary>
		protected override void AddChild(AbstractObject child) {
			if (child is WebWidgets.ReferenceTableRecordsDataCell referenceTableRecordsDataCell) {
				// Cells may not exist yet on a fresh or loaded row, so it is created on demand
				// before the first add.
				Cells = Collections.Initialize(Cells, this, WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata);
				// Add reports whether the cell was inserted; a false result is only checked, not
				// handled, so adding a duplicate is treated as unexpected.
				DebugExtensions.AndCheckResult(this.Cells.Add(referenceTableRecordsDataCell));
				return;
			}
			
			base.AddChild(child);
		}

		/// <summary>
		/// Removes the child from Cells when it is found there, and otherwise falls back to the
		/// base class.
		/// </summary>
		public override void RemoveChild(AbstractObject child) {
			{
				// Cells is read without initializing it first, unlike AddChild, so this path
				// assumes the sequence already exists.
				int indexInParent = this.Cells.IndexOf(child);
				// A negative index means the child is not a cell of this row, for example an
				// extended property, so the base class handles it.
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

		#region Kind class
		public sealed partial class Kind : AbstractReferenceTableRecordsCellKind<Kind> {
			public override String TagName { get { return "WebWidgets.ReferenceTableRecordsHeaderCell"; } }
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new ReferenceTableRecordsHeaderCell(key);
			}

			#region Filters
			/// <summary>
			/// A header cell is allowed only under the header-row kind, so it cannot go into a data
			/// row.
			/// </summary>
			public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
				return base.BaseIsAllowedInKind(parentKind) &&
					(parentKind == WebWidgets.AbstractReferenceTableRecordsRowKind<WebWidgets.ReferenceTableRecordsHeaderRow.Kind>.Instance);
			}
			#endregion
			public override SoftwareUnitClass SoftwareUnitClass { get { return (((SoftwareUnitClass)701)); } }
			public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
				get {
					yield return  Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
				}
			}
			public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties {
				get {
					return Enumerable.Empty<Triplet<String, Boolean, String>>();
				}
			}
			#pragma warning restore 162
			/// <summary>
			/// The header cell reuses the collections of the shared reference cell, child widgets
			/// first.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children {
				get {
					yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
					yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
				}
			}
	}

	#endregion

		
		/// <summary>
		/// Adds no scope entries of its own; it exists so the owner is typed as a header cell.
		/// </summary>
		private class ReferenceTableRecordsHeaderCellScopeCache : WebWidgets.AbstractReferenceTableRecordsCell.AbstractReferenceTableRecordsCellScopeCache {
			private new ReferenceTableRecordsHeaderCell Owner {
				get { return ((ReferenceTableRecordsHeaderCell)this.owner); }
			}
			public ReferenceTableRecordsHeaderCellScopeCache(ReferenceTableRecordsHeaderCell owner) : base(owner) {}
			protected override void AddEntries() {
				base.AddEntries();
			}
		}
		private class ReferenceTableRecordsHeaderCellScopeEntry : WebWidgets.AbstractReferenceTableRecordsCell.AbstractReferenceTableRecordsCellScopeEntry {
			private new ReferenceTableRecordsHeaderCell Owner {
				get { return ((ReferenceTableRecordsHeaderCell)this.OwnerObject); }
			}
			public ReferenceTableRecordsHeaderCellScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceTableRecordsHeaderCell owner) : base(parent, context, owner) { }
		}

	#region ExpressionReferenceableProperties
		/// <summary>
		/// Works like the row version, but a header cell's widgets live in ChildWidgets and its
		/// intermediate objects and reference elements live only in extended properties.
		/// </summary>
		public override IEnumerable<CollectionMetadata> ExpressionReferenceableProperties<TElement>() {
				if (typeof(TElement) == typeof(AbstractWidget))
				{
					yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
					yield break;
				}
				// Data cells can be nested as widgets inside a header cell's child widgets, so
				// they are looked up there.
				if (typeof(TElement) == typeof(ReferenceTableRecordsDataCell))
				{
					yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IHtmlElementWidget))
				{
					yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IIntermediateObject))
				{
					yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IReferenceElement))
				{
					yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IWatchable))
				{
					yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(TElement) == typeof(IWidget))
				{
					yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(TElement));
				yield break;
		}
	#endregion
	}


#endregion ReferenceTableRecordsHeaderCell
}
}
