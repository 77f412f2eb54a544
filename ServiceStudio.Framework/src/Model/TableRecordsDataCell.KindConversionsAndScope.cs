/*
 * Describes a data cell of a table-records widget to the model framework. Its nested Kind lists
 * the cell's editable properties with their metadata, a single runtime property and its child
 * collections in a fixed order. Two nested conversions map this cell kind to its reference-cell
 * kind and back, each naming its kinds through the singleton Instance of the matching generic kind
 * class. The private scope cache and scope entry bind a given cell to the shared
 * table-records-cell scope machinery, passing that cell to their bases.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using System.Collections.Generic;
using System.Reflection;
namespace ServiceStudio.Model;

public static partial class WebWidgets
{
    public sealed partial class TableRecordsDataCell : AbstractTableRecordsCell
    {
        public sealed partial class Kind : AbstractTableRecordsCellKind<Kind>
        {
            /// <summary>
            /// Each descriptor is paired with its own metadata, and the pairs are yielded in a
            /// fixed order, from custom style first to width last. Enumerating again reruns the
            /// iterator and creates new pairs.
            /// </summary>
            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties 
            {
                get 
                {
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata); 
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(VerticalAlignmentPropertyDescriptor, VerticalAlignmentPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ColumnSpanPropertyDescriptor, ColumnSpanPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata); 
                }
            }
            
            /// <summary>
            /// Yields exactly one triplet, for "Id", with true and "Text" as its other two values.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get 
                {
                    yield return Triplet.Create("Id", true, "Text");
                }
            }

            //We need to override property "Children" to place it in specific position using ordered set "SortedDictionary"
            // If this position is not respected it will affect the index where the child is added to the AbstractOrderedList ChildrenList,
            // which will be out of the right order and will affect the macros
            public override IEnumerable<CollectionMetadata> Children 
            { 
                // Metadata comes from the non-reference widget base and is yielded first. The
                // widget and extended-property collections come from the cell base and follow it.
                get
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                }
            }
        }

        #region Conversion

        [Obfuscation(Exclude = true)] // Need to be excluded since this class is loaded in runtime
        public sealed class FromTableRecordsDataCellToReferenceTableRecordsDataCellConversion : FromReferenceableElementToReferenceElementConversion<FromTableRecordsDataCellToReferenceTableRecordsDataCellConversion>
        {
            /// <summary>
            /// Forward conversion, from this cell kind to the reference data cell kind. Its base is
            /// the referenceable-to-reference conversion rather than the plain auto-registry base
            /// used by the reverse direction.
            /// </summary>
            public override AbstractObjectKind SourceKind 
            { 
                get { return AbstractTableRecordsCellKind<TableRecordsDataCell.Kind>.Instance; }
            }
            public override AbstractObjectKind TargetKind 
            { 
                get { return AbstractReferenceTableRecordsCellKind<ReferenceTableRecordsDataCell.Kind>.Instance; }
            }
        }

        [Obfuscation(Exclude = true)] // Need to be excluded since this class is loaded in runtime
        public sealed class FromReferenceTableRecordsDataCellToTableRecordsDataCellConversion : AutoRegistryKindConversion<FromReferenceTableRecordsDataCellToTableRecordsDataCellConversion>
        {
            /// <summary>
            /// Reverse of the conversion above, with source and target kinds swapped. Both sides
            /// use the singleton Instance properties, so each direction names the same kind
            /// objects.
            /// </summary>
            public override AbstractObjectKind SourceKind 
            { 
                get { return AbstractReferenceTableRecordsCellKind<ReferenceTableRecordsDataCell.Kind>.Instance; }
            }
            public override AbstractObjectKind TargetKind
            { 
                get { return AbstractTableRecordsCellKind<TableRecordsDataCell.Kind>.Instance; }
            }
        }

        #endregion

        #region Cache

        /// <summary>
        /// Scope cache for one data cell, built from the cell passed to its constructor.
        /// </summary>
        private class TableRecordsDataCellScopeCache : AbstractTableRecordsCellScopeCache
        {
            private TableRecordsDataCell Owner 
            { 
                // The constructor only accepts a TableRecordsDataCell and hands it to the base.
                get { return (TableRecordsDataCell)owner; }
            }
            
            public TableRecordsDataCellScopeCache(TableRecordsDataCell owner) : base(owner) 
            {
            }

            /// <summary>
            /// Adds no entries of its own; the whole set comes from the table-records-cell base.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #region Entry

        /// <summary>
        /// Scope entry for a data cell, built from its parent entry, a context object and the
        /// owning cell.
        /// </summary>
        private class TableRecordsDataCellScopeEntry : AbstractTableRecordsCellScopeEntry
        {
            private TableRecordsDataCell Owner 
            { 
                // Casts OwnerObject back to the data cell. The constructor only accepts a
                // TableRecordsDataCell as its owner, and passes it to the base.
                get { return (TableRecordsDataCell)OwnerObject; }
            }

            public TableRecordsDataCellScopeEntry(ScopeEntry parent, AbstractObject context, TableRecordsDataCell owner) :
                base(parent, context, owner)
            {
            }
        }

        #endregion
    }
}
