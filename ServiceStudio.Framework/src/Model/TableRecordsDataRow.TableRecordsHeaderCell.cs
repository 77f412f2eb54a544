/*
 * Defines the model metadata for a header cell in a records table, and lists the local collections
 * of the records data row. The nested Kind gives the cell's tag and names and builds instances for
 * both loading and merging. It also declares the cell's properties, one runtime property and its
 * child collections, and accepts only the header row kind as a parent. Two conversion classes map
 * this kind to the reference header cell kind and back. The scope cache and scope entry subclasses
 * add typed owner access over their bases and add no entries of their own.
 */
#nullable disable
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;

namespace ServiceStudio.Model {
public static partial class WebWidgets
{
	public sealed partial class TableRecordsDataRow: AbstractTableRecordsRow, BridaNia.Model.UI.Web.Widgets.IRowWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow{
		// Local collections.
		private static IEnumerable<CollectionMetadata> LocalCollections() {
			// This is an iterator, so the four collection metadata objects are yielded lazily, in
			// this fixed order, each time the sequence is enumerated.
			yield return AbstractObject.TextResourcesCollectionMetadata;
			yield return WebWidgets.TableRecordsDataRow.CellsCollectionMetadata;
			yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata;
			yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
		}
	}

	public sealed partial class TableRecordsHeaderCell: AbstractTableRecordsCell, BridaNia.Model.UI.Web.Widgets.ICellWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsHeaderCell, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets{
		// Kind.
		public sealed partial class Kind: WebWidgets.AbstractTableRecordsCellKind< WebWidgets.TableRecordsHeaderCell.Kind>{
			// TagName.
			public override string TagName{
				get {
					// The tag is the qualified widget name, while DisplayName and DocName both
					// return the shorter "Cell".
					return "WebWidgets.TableRecordsHeaderCell";
				}
			}
			// DisplayName.
			public override string DisplayName{
				get {
					return "Cell";
				}
			}
			// Instance creation.
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				// The loader path and the merge path both build the same type from the key, so a
				// header cell comes out alike whichever path creates it.
				return new WebWidgets.TableRecordsHeaderCell(key);
			}
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new WebWidgets.TableRecordsHeaderCell(key);
			}
			// Allowed only inside a header row.
			public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
				// Both tests must pass, and the second is a reference comparison against the
				// header row kind's singleton. Any other parent kind therefore gives false, even
				// when the base check accepts it.
				return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, WebWidgets.AbstractTableRecordsRowKind< WebWidgets.TableRecordsHeaderRow.Kind>.Instance);
			}
			// DocName.
			public override string DocName{
				get {
					return "Cell";
				}
			}
			// SoftwareUnitClass.
			public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass{
				get {
					// This kind is filed under the same software unit class as the list records
					// widgets.
					return BridaNia.Model.Implementation.SoftwareUnitClass.WebWidgets_ListRecords;
				}
			}
			// Properties.
			public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties{
				get {
					// Each of the seven pairs joins a descriptor with the metadata from the class
					// that declares it, and the pairs are re-yielded on every read of this
					// property.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCell.NamePropertyDescriptor, WebWidgets.AbstractCell.NamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCell.HeightPropertyDescriptor, WebWidgets.AbstractCell.HeightPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCell.VerticalAlignmentPropertyDescriptor, WebWidgets.AbstractCell.VerticalAlignmentPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCell.StylePropertyDescriptor, WebWidgets.AbstractCell.StylePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCellWithColumnSpan.ColumnSpanPropertyDescriptor, WebWidgets.AbstractCellWithColumnSpan.ColumnSpanPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTableRecordsCell.WidthPropertyDescriptor, WebWidgets.AbstractTableRecordsCell.WidthPropertyMetadata);
				}
			}
			// RuntimeProperties.
			public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties{
				get {
					// Exactly one runtime property triplet is declared, named "Id".
					yield return Triplet.Create<string, bool, string>("Id", true, "Text");
				}
			}
			// Children.
			public override IEnumerable<CollectionMetadata> Children{
				get {
					// These three collections are the ones whose items this cell holds as
					// children.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
					yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
				}
			}
		}
		// Conversions to and from the referenced element.
		public sealed class FromTableRecordsHeaderCellToReferenceTableRecordsHeaderCellConversion: FromReferenceableElementToReferenceElementConversion< WebWidgets.TableRecordsHeaderCell.FromTableRecordsHeaderCellToReferenceTableRecordsHeaderCellConversion>{
			/// <summary>
			/// This conversion goes from the header cell kind to the reference header cell kind,
			/// and the next class maps the same two kinds the other way.
			/// </summary>
			public override AbstractObjectKind SourceKind{
				get {
					return WebWidgets.AbstractTableRecordsCellKind< WebWidgets.TableRecordsHeaderCell.Kind>.Instance;
				}
			}
			public override AbstractObjectKind TargetKind{
				get {
					return WebWidgets.AbstractReferenceTableRecordsCellKind< WebWidgets.ReferenceTableRecordsHeaderCell.Kind>.Instance;
				}
			}
		}
		/// <summary>
		/// This reverse conversion derives from AutoRegistryKindConversion, not from the
		/// referenceable-element conversion base used above.
		/// </summary>
		public sealed class FromReferenceTableRecordsHeaderCellToTableRecordsHeaderCellConversion: AutoRegistryKindConversion< WebWidgets.TableRecordsHeaderCell.FromReferenceTableRecordsHeaderCellToTableRecordsHeaderCellConversion>{
			public override AbstractObjectKind SourceKind{
				get {
					return WebWidgets.AbstractReferenceTableRecordsCellKind< WebWidgets.ReferenceTableRecordsHeaderCell.Kind>.Instance;
				}
			}
			public override AbstractObjectKind TargetKind{
				get {
					return WebWidgets.AbstractTableRecordsCellKind< WebWidgets.TableRecordsHeaderCell.Kind>.Instance;
				}
			}
		}
		// Cache
		private class TableRecordsHeaderCellScopeCache: WebWidgets.AbstractTableRecordsCell.AbstractTableRecordsCellScopeCache{
			// Typed owner.
			private WebWidgets.TableRecordsHeaderCell Owner{
				get {
					// The constructor only accepts a TableRecordsHeaderCell and passes it to the
					// base, so this cast holds for caches built here.
					return (WebWidgets.TableRecordsHeaderCell)this.owner;
				}
			}
			public TableRecordsHeaderCellScopeCache(WebWidgets.TableRecordsHeaderCell owner) : base(owner) {
			}
			protected override void AddEntries() {
				// Only the base entries are added; a header cell brings no scope entries of its
				// own.
				base.AddEntries();
			}
		}
		// Entry
		private class TableRecordsHeaderCellScopeEntry: WebWidgets.AbstractTableRecordsCell.AbstractTableRecordsCellScopeEntry{
			// Typed owner.
			private WebWidgets.TableRecordsHeaderCell Owner{
				get {
					// The same typed-owner cast is applied, but it reads the base's OwnerObject,
					// which the constructor sets from a TableRecordsHeaderCell.
					return (WebWidgets.TableRecordsHeaderCell)this.OwnerObject;
				}
			}
			public TableRecordsHeaderCellScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebWidgets.TableRecordsHeaderCell owner) : base(parent, context, owner) {
			}
		}
	}
}
}
