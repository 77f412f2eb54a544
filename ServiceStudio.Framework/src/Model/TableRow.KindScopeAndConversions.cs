/*
 * Describes the table row element to the model: how it appears in scope, how its kind is created
 * and placed, and how it converts on import. The scope cache adds nothing to its base, while the
 * scope entry lists the inherited children followed by one runtime "Id" property. The Kind builds
 * bare TableRow instances both when loading and when merging, accepts only a Table parent, and
 * lists the row's properties, runtime properties and child collections. Two conversions pair
 * TableRow with ReferenceTableRow, one in each direction.
 */
using System.Collections.Generic;
using System.Linq;

using RuntimeCommon = BridaNia.RuntimeCommon;

using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    partial class WebWidgets
    {
        public sealed partial class TableRow : AbstractRow, ITableRow
        {
            private class TableRowScopeCache
                :
                    AbstractRowScopeCache
            {
                /// <summary>
                /// The constructor takes a TableRow, so this cast holds for caches built through
                /// it.
                /// </summary>
                private TableRow Owner => (TableRow)owner;

                public TableRowScopeCache(TableRow owner) : base(owner) { }

                /// <summary>
                /// Adds no entries of its own; every entry comes from the base cache.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            // Note: the entries for extended properties are not supported for compatibility reasons.
            // This way we don't need to change the compilation of previous models (because we would need to add normal variables to the entries).
            // This only means that view mockups cannot reference the extended properties of a row.
            private partial class TableRowScopeEntry
                :
                    AbstractRowScopeEntry
            {
                private TableRow Owner => (TableRow)OwnerObject;

                public TableRowScopeEntry(ScopeEntry parent, AbstractObject context, TableRow owner) : base(parent, context, owner) { }

                /// <summary>
                /// Concat is lazy, so the runtime properties are built only when enumeration
                /// reaches them, after every inherited child.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren() {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                /// <summary>
                /// Yields the same single property that Kind.RuntimeProperties lists: name "Id",
                /// flag true, Text type; the two lists describe one property and should match.
                /// </summary>
                private IEnumerable<ScopeEntry> GetRuntimeProperties() {
                    yield return new RuntimeProperty(this, context, "Id", true, RuntimeCommon.TypeKind.Text);
                }
            }

            #region AbstractObjectKind

            public sealed partial class Kind
                :
                    AbstractRowKind<TableRow.Kind>
            {
                public override string TagName => "WebWidgets.TableRow";
                public override string DocName => "Row";
                public override string DisplayName => "Row";

                /// <summary>
                /// Loading and merging both produce a new row holding only the key; no other state
                /// is set here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new TableRow(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new TableRow(key);
                }

                /// <summary>
                /// The parent kind must pass the base rules and be the Table kind's singleton
                /// instance, compared by reference; for example, a TableRecords parent is rejected
                /// here, although the header row accepts it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractTableKind<Table.Kind>.Instance;
                }

                #region RowKind

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.WebScreen;

                public override IEnumerable<RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // Each descriptor is cast to the base PropertyDescriptor so that
                        // Pair.Create infers one element type for every yielded pair.
                        yield return RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)TableRow.NamePropertyDescriptor, TableRow.NamePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)TableRow.StylePropertyDescriptor, TableRow.StylePropertyMetadata);
                    }
                }

                public override IEnumerable<RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        yield return RuntimeCommon.Triplet.Create("Id", true, "Text");
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata;
                        yield return CellsCollectionMetadata;
                    }
                }

                #endregion
            }
            #endregion

            #region Import/Export
            /// <summary>
            /// Maps a TableRow kind to the ReferenceTableRow kind; the generic argument is the
            /// conversion's own type.
            /// </summary>
            public sealed class FromTableRowToReferenceTableRowConversion
                :
                    Import.FromReferenceableElementToReferenceElementConversion<FromTableRowToReferenceTableRowConversion>
            {
                public override AbstractObjectKind SourceKind => AbstractRowKind<TableRow.Kind>.Instance;
                public override AbstractObjectKind TargetKind => AbstractReferenceRowKind<ReferenceTableRow.Kind>.Instance;
            }
            /// <summary>
            /// The reverse mapping, from the ReferenceTableRow kind back to the TableRow kind.
            /// </summary>
            public sealed class FromReferenceTableRowToTableRowConversion
                :
                    Import.AutoRegistryKindConversion<FromReferenceTableRowToTableRowConversion>
            {
                public override AbstractObjectKind SourceKind => AbstractReferenceRowKind<ReferenceTableRow.Kind>.Instance;
                public override AbstractObjectKind TargetKind => AbstractRowKind<TableRow.Kind>.Instance;
            }
            #endregion
        }
    }
}
