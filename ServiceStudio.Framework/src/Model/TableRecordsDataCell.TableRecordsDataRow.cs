/*
 * Describes the data row of a table-records widget: its tag, display name, construction for
 * loading and merging, where it may be placed, its one editable property and its child
 * collections. The row can also report whether any of its cells is user-visible. Paired
 * conversions map this row kind to the reference-row kind and back. The scope cache and scope
 * entry types add nothing to their row base classes beyond a typed owner.
 */
using System.Linq;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		[ServiceStudio.Serialization.SSSerializable]
		public sealed partial class TableRecordsDataCell : AbstractTableRecordsCell, BridaNia.Model.UI.Web.Widgets.ICellWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataCell
		{
			#region AbstractObject... methods

			#endregion
		}


		[ServiceStudio.Serialization.SSSerializable]
		public sealed partial class TableRecordsDataRow : AbstractTableRecordsRow, BridaNia.Model.UI.Web.Widgets.IRowWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow
		{
			#region AbstractObject... methods

			public sealed partial class Kind : AbstractTableRecordsRowKind<TableRecordsDataRow.Kind>
			{
				#region Public Data Members

				public override string TagName => "WebWidgets.TableRecordsDataRow";
				public override string DisplayName => "Row";

				#endregion

				#region Public Methods

				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					// Loading and merging both build the row from the key alone, so a row created
					// either way starts in the same state.
					return new TableRecordsDataRow(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new TableRecordsDataRow(key);
				}

				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// Placement needs both the base check and a parent that is exactly the
					// TableRecords table kind singleton; any other parent kind, even another table
					// kind, is refused.
					return BaseIsAllowedInKind(parentKind) &&
						(parentKind == AbstractTableKind<TableRecords.Kind>.Instance);
				}

				public override string DocName
				{
					get
					{
						// Reuses DisplayName, so documentation shows "Row" as well.
						return DisplayName;
					}
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.WebScreen; }
				}

				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						// Custom style is the only property listed for this row.
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					}
				}

				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// Returns an empty sequence, not null, so callers can enumerate it without
						// a check.
						return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}

				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Child collections are yielded in a fixed order: metadata, then extended
						// properties, then cells.
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
						yield return TableRecordsDataRow.CellsCollectionMetadata;
					}
				}

				#endregion
			}

			#endregion
		}


		public sealed partial class TableRecordsDataRow
		{

			public bool HasAnyVisibleCell
			{
				// Any returns false for an empty Cells collection and true at the first cell not
				// from system structure; a row holding only two system cells gives false.
				get { return Cells.Any(x => !x.FromSystemStructure); }
			}

			#region Reference Management

			/// <summary>
			/// Maps this row kind to the reference data-row kind when an element is turned into a
			/// reference.
			/// </summary>
			public sealed class FromTableRecordsDataRowToReferenceTableRecordsDataRowConversion : ServiceStudio.Import.FromReferenceableElementToReferenceElementConversion<FromTableRecordsDataRowToReferenceTableRecordsDataRowConversion>
			{
				public override AbstractObjectKind SourceKind
				{
					get { return AbstractTableRecordsRowKind<Kind>.Instance; }
				}

				public override AbstractObjectKind TargetKind
				{
					get { return AbstractReferenceTableRecordsRowKind<ReferenceTableRecordsDataRow.Kind>.Instance; }
				}
			}

			/// <summary>
			/// Maps the reference data-row kind back to this row kind, the reverse of the
			/// conversion above.
			/// </summary>
			public sealed class FromReferenceTableRecordsDataRowToTableRecordsDataRowConversion : ServiceStudio.Import.AutoRegistryKindConversion<FromReferenceTableRecordsDataRowToTableRecordsDataRowConversion>
			{
				public override AbstractObjectKind SourceKind
				{
					get { return AbstractReferenceTableRecordsRowKind<ReferenceTableRecordsDataRow.Kind>.Instance; }
				}

				public override AbstractObjectKind TargetKind
				{
					get { return AbstractTableRecordsRowKind<Kind>.Instance; }
				}
			}
			#endregion

			private class TableRecordsDataRowScopeCache : AbstractTableRecordsRowScopeCache
			{
				/// <summary>
				/// The cast cannot fail through this constructor, since it only accepts a
				/// TableRecordsDataRow.
				/// </summary>
				private new TableRecordsDataRow Owner => (TableRecordsDataRow)owner;

				public TableRecordsDataRowScopeCache(TableRecordsDataRow owner)
					: base(owner)
				{
				}

				protected override void AddEntries()
				{
					// Adds no entries of its own; every entry comes from the base row cache.
					base.AddEntries();
				}
			}

			private class TableRecordsDataRowScopeEntry : AbstractTableRecordsRowScopeEntry
			{
				private new TableRecordsDataRow Owner => (TableRecordsDataRow)OwnerObject;

				public TableRecordsDataRowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, TableRecordsDataRow owner)
					: base(parent, context, owner)
				{
				}
			}
		}

	}
}
