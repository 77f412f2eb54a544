using System.Collections.Generic;

using RuntimeCommon = BridaNia.RuntimeCommon;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    partial class WebWidgets
    {
        public sealed partial class TableRecordsHeaderRow : AbstractTableRecordsRow, ITableRecordsHeaderRow
        {
            /// <summary>
            /// Scope cache for a header row. It adds no entries beyond those of the base row cache,
            /// so a header row exposes the same scope entries as any records-table row.
            /// </summary>
            private sealed partial class TableRecordsHeaderRowScopeCache
                :
                    AbstractRowScopeCache
            {
                private TableRecordsHeaderRow Owner => (TableRecordsHeaderRow)owner;

                public TableRecordsHeaderRowScopeCache(TableRecordsHeaderRow owner) : base(owner) { }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            // Note: the entries for extended properties are not supported for compatibility reasons.
            // This way we don't need to change the compilation of previous models (because we would need to add normal variables to the entries).
            // This only means that view mockups cannot reference the extended properties of a row.
            private partial class TableRecordsHeaderRowScopeEntry
                :
                    AbstractRowScopeEntry
            {
                /// <summary>
                /// Casts the entry's owner object; this entry is only ever constructed with a
                /// TableRecordsHeaderRow, so the cast holds.
                /// </summary>
                private TableRecordsHeaderRow Owner => (TableRecordsHeaderRow)OwnerObject;

                public TableRecordsHeaderRowScopeEntry(ScopeEntry parent, AbstractObject context, TableRecordsHeaderRow owner) : base(parent, context, owner) { }

                /// <summary>
                /// Unlike TableRow's entry, this adds no runtime properties, so "Id" is not offered
                /// as a scope child here even though Kind.RuntimeProperties lists it.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                    => base.GetChildren();
            }

            #region AbstractObjectKind

            /// <summary>
            /// Kind descriptor for the header row: its tag, names, allowed parents, properties,
            /// runtime properties and child collections.
            /// </summary>
            public sealed partial class Kind
                :
                    AbstractRowKind<TableRecordsHeaderRow.Kind>
            {
                /// <summary>
                /// TagName identifies this kind in stored models, so changing it would stop
                /// existing models from loading as header rows.
                /// </summary>
                public override string TagName => "WebWidgets.TableRecordsHeaderRow";
                public override string DocName => "Header Row";
                public override string DisplayName => "Header row";

                /// <summary>
                /// Loading and merging both build a plain instance from the key; any state comes
                /// afterwards from the stored data.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new TableRecordsHeaderRow(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new TableRecordsHeaderRow(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // A header row is accepted only under a Table, and only when the base rules
                    // also allow that parent.
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractTableKind<Table.Kind>.Instance;
                }

                #region RowKind

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.WebScreen;

                /// <summary>
                /// Order of this list is the order properties are described; NameDisplay and
                /// RichText are extra compared with a plain TableRow.
                /// </summary>
                public override IEnumerable<RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)TableRecordsHeaderRow.NamePropertyDescriptor, TableRecordsHeaderRow.NamePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)TableRecordsHeaderRow.StylePropertyDescriptor, TableRecordsHeaderRow.StylePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)TableRecordsHeaderRow.NameDisplayPropertyDescriptor, TableRecordsHeaderRow.NameDisplayPropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)TableRecordsHeaderRow.RichTextPropertyDescriptor, TableRecordsHeaderRow.RichTextPropertyMetadata);
                    }
                }

                public override IEnumerable<RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // Exposes "Id" as a runtime property of type Text; the second value is
                        // true for it.
                        yield return RuntimeCommon.Triplet.Create("Id", true, "Text");
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // Child collections include text resources and cells as well as extended
                        // properties and metadata.
                        yield return AbstractObject.TextResourcesCollectionMetadata;
                        yield return TableRecordsHeaderRow.CellsCollectionMetadata;
                        yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata;
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    }
                }

                #endregion
            }
            #endregion

            #region Import/Export
            /// <summary>
            /// Import conversion that turns a header row into a reference header row; the base
            /// class handles the copying.
            /// </summary>
            public sealed class FromTableRecordsHeaderRowToReferenceTableRecordsRowConversion
                :
                    Import.FromReferenceableElementToReferenceElementConversion<FromTableRecordsHeaderRowToReferenceTableRecordsRowConversion>
            {
                public override AbstractObjectKind SourceKind => AbstractRowKind<TableRecordsHeaderRow.Kind>.Instance;
                /// <summary>
                /// The target is the reference header-row kind, not the plain reference row kind.
                /// </summary>
                public override AbstractObjectKind TargetKind => AbstractReferenceRowKind<ReferenceTableRecordsHeaderRow.Kind>.Instance;
            }
            #endregion
        }
    }
}
