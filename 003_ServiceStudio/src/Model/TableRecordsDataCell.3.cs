using System.Linq;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		[ServiceStudio.Serialization.SSSerializable]
		public sealed partial class TableRecordsDataCell : AbstractTableRecordsCell, BridaNia.Model.UI.Web.Widgets.ICellWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataCell
		{
			#region AbstractObject... methods

			/// <summary>
			/// Any requested type not listed above yields nothing. It is only passed to a type
			/// check, which runs lazily, when the sequence is first enumerated.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<CollectionMetadata> GetChildrenCollectionsMetadata<Type>()
			{
				// Each branch returns the child collections of this cell that can hold objects of
				// the requested type. Most widget types map only to the child widgets collection,
				// because a cell contains objects of those types through its widgets.
				if (typeof(Type) == typeof(AbstractWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ExtendedProperty))
					yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Intermediate objects are reached through the metadata collection and the
					// extended properties, not through the child widgets. So this branch lists no
					// widget collection.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
				{
					// JavaScript can sit in child widgets and in extended properties, so a search
					// for it must walk both collections.
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
					yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					// Metadata-bearing objects can appear as child widgets or as extended
					// properties, so both collections are yielded.
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
					yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					// Referenceable elements can be child widgets or extended properties, so both
					// are yielded, in the same order as the other two-collection branches.
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
					yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(AbstractSingleRecordTable))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(AbstractSubmitWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(AbstractWebBlockInstance))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Button))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ComboBox))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Container))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(CustomWidget))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(EditRecord))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Image))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(InlineExpression))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Input))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(InputFilename))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Link))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ListBox))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ListRecords))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Placeholder))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ShowRecord))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(TableRecords))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(WebBlockInstance))
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
				else
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Lists every child collection of a cell, in a fixed order. Text resources come first.
			/// The metadata collection comes last, after widgets and extended properties.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return AbstractCell.ChildWidgetsCollectionMetadata;
					yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
				}
			}

			#endregion
		}


		[ServiceStudio.Serialization.SSSerializable]
		public sealed partial class TableRecordsDataRow : AbstractTableRecordsRow, BridaNia.Model.UI.Web.Widgets.IRowWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow
		{
			#region AbstractObject... methods

			/// <summary>
			/// Kind descriptor for a data row. It holds the serialization tag, the display and doc
			/// names, the allowed parents, the properties and the child collections.
			/// </summary>
			public sealed partial class Kind : AbstractTableRecordsRowKind<TableRecordsDataRow.Kind>
			{
				#region Public Data Members

				/// <summary>
				/// This tag is the type key for persisted rows, so changing it would stop existing
				/// models from loading these rows.
				/// </summary>
				public override string TagName => "WebWidgets.TableRecordsDataRow";
				public override string DisplayName => "Row";

				#endregion

				#region Public Methods

				/// <summary>
				/// Loading and merging both build a bare row from its key. Any contents are filled
				/// in later from the source.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new TableRecordsDataRow(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new TableRecordsDataRow(key);
				}

				/// <summary>
				/// A data row may only sit directly under a TableRecords, and only if the base
				/// placement rules also allow it. Any other parent kind is rejected, even if it is
				/// another table kind.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					return BaseIsAllowedInKind(parentKind) &&
						(parentKind == AbstractTableKind<TableRecords.Kind>.Instance);
				}

				/// <summary>
				/// The doc name is the same as the display name, "Row".
				/// </summary>
				public override string DocName
				{
					get
					{
						return DisplayName;
					}
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.WebScreen; }
				}

				/// <summary>
				/// The only editable property a data row exposes is the custom style.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					}
				}

				/// <summary>
				/// A data row has no runtime properties. It yields an empty sequence rather than
				/// null.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}

				/// <summary>
				/// A row's collections are metadata, extended properties and cells. Only the cells
				/// hold TableRecordsDataCell children.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
				{
					get
					{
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

			/// <summary>
			/// This is true when at least one cell does not come from the system structure. A row
			/// with no cells, or with only system cells, gives false.
			/// </summary>
			public bool HasAnyVisibleCell
			{
				get { return Cells.Any(x => !x.FromSystemStructure); }
			}

			#region Reference Management

			/// <summary>
			/// Converts a data row into a reference data row. Its counterpart below converts the
			/// other way. Both must name the same pair of kinds so the two conversions stay
			/// symmetric.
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
			/// Reverse conversion, from a reference data row back to a data row. It is registered
			/// automatically through its base class.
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

			/// <summary>
			/// Scope cache for a data row. It adds no entries beyond those of the base row cache.
			/// </summary>
			private class TableRecordsDataRowScopeCache : AbstractTableRecordsRowScopeCache
			{
				/// <summary>
				/// Casts the base owner to the concrete row type. This cast holds because the
				/// constructor only accepts a TableRecordsDataRow.
				/// </summary>
				private new TableRecordsDataRow Owner => (TableRecordsDataRow)owner;

				public TableRecordsDataRowScopeCache(TableRecordsDataRow owner)
					: base(owner)
				{
				}

				/// <summary>
				/// No entries are added beyond the base set, so this override only forwards to the
				/// base.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			/// <summary>
			/// Scope entry tied to a data row. The owner is exposed with its concrete row type.
			/// </summary>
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
