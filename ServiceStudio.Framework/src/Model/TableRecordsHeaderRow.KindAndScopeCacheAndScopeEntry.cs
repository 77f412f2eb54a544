using System.Collections.Generic;

using RuntimeCommon = BridaNia.RuntimeCommon;

using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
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
                    AbstractTableRecordsRowScopeCache
            {
            }

            // Note: the entries for extended properties are not supported for compatibility reasons.
            // This way we don't need to change the compilation of previous models (because we would need to add normal variables to the entries).
            // This only means that view mockups cannot reference the extended properties of a row.
            private partial class TableRecordsHeaderRowScopeEntry
                :
                    AbstractTableRecordsRowScopeEntry
            {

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
                    AbstractTableRecordsRowKind<TableRecordsHeaderRow.Kind>
            {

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
                    // A header row is accepted only under a TableRecords, and only when the base
                    // rules also allow that parent.
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractTableKind<TableRecords.Kind>.Instance;
                }

                #region RowKind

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
            #endregion
        }
    }
}
