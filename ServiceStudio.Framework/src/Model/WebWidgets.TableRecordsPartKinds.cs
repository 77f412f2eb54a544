using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Table Records header cell
        /// </summary>
        public sealed partial class TableRecordsHeaderCell
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Obtains the properties which are custom to this widget
                /// </summary>
                /// <returns>An enumeration containing a pair with the (custom) property and its metadata</returns>
                public IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // The property list is identical to the data cell's, in the same order, so
                    // header and data cells show the same editor. Keep both lists in step when
                    // adding or removing a property.
                    yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.NamePropertyDescriptor, AbstractCell.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.HeightPropertyDescriptor, AbstractCell.HeightPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.VerticalAlignmentPropertyDescriptor, AbstractCell.VerticalAlignmentPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.StylePropertyDescriptor, AbstractCell.StylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCellWithColumnSpan.ColumnSpanPropertyDescriptor, AbstractCellWithColumnSpan.ColumnSpanPropertyMetadata);
                    // Width comes from the table-records cell base, while column span comes from
                    // the column-span cell base. These two sit on top of the general cell
                    // properties.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTableRecordsCell.WidthPropertyDescriptor, AbstractTableRecordsCell.WidthPropertyMetadata);
                }

                /// <summary>
                /// Obtains the enumeration of collections that widgets of this kind can contain
                /// </summary>
                /// <returns>A collection with the collections metadata.</returns>
                public IEnumerator<CollectionMetadata> GetChildCollectionEnumerator()
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    // Unlike the row, a header cell takes child widgets directly, alongside its
                    // metadata and extended properties.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                }

                /// <summary>
                /// Enumeration of the available properties to get/convert on import.
                /// </summary>
                public IEnumerable<Triplet<string /*property name*/, bool /*self closing tag*/, string /*backend property name*/>> AvailableBackendProperties
                {
                    // Only the "Id" attribute is mapped on import; every other markup attribute on
                    // a header cell is not converted. The flag marks it as written inside a
                    // self-closing tag, and its value goes to the backend property "Text".
                    get
                    {
                        //ID
                        yield return Triplet.Create("Id", true, "Text");

                    }
                }
            }
        }

        //==================================================================== Table Records Data Row ====================================================================

        /// <summary>
        /// Table Records data row
        /// </summary>
        public sealed partial class TableRecordsDataRow
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Obtains the properties which are custom to this widget
                /// </summary>
                /// <returns>An enumeration containing a pair with the (custom) property and its metadata</returns>
                public IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // A data row exposes only the custom style property. Name, height, alignment,
                    // width and column span belong to its cells, so a row has nothing of its own
                    // to edit beyond styling.
                    yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                }

                /// <summary>
                /// Obtains the enumeration of collections that widgets of this kind can contain
                /// </summary>
                /// <returns>A collection with the collections metadata.</returns>
                public IEnumerator<CollectionMetadata> GetChildCollectionEnumerator()
                {
                    // Extended properties are taken from the row base here, while the cells take
                    // them from the cell base.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                    // Cells are the only child collection that holds widgets. The row has no
                    // ChildWidgets collection, so other widgets can only be placed inside one of
                    // its cells.
                    yield return TableRecordsDataRow.CellsCollectionMetadata ;
                }
            }
        }

        //==================================================================== Table Records Data Cell ====================================================================

        /// <summary>
        /// Table Records data cell
        /// </summary>
        public sealed partial class TableRecordsDataCell
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Obtains the properties which are custom to this widget
                /// </summary>
                /// <returns>An enumeration containing a pair with the (custom) property and its metadata</returns>
                public IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // Same list as the header cell, in the same order; change the two together.
                    yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.NamePropertyDescriptor, AbstractCell.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.HeightPropertyDescriptor, AbstractCell.HeightPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.VerticalAlignmentPropertyDescriptor, AbstractCell.VerticalAlignmentPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.StylePropertyDescriptor, AbstractCell.StylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCellWithColumnSpan.ColumnSpanPropertyDescriptor, AbstractCellWithColumnSpan.ColumnSpanPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTableRecordsCell.WidthPropertyDescriptor, AbstractTableRecordsCell.WidthPropertyMetadata);
                }

                /// <summary>
                /// Enumeration of the available properties to get/convert on import.
                /// </summary>
                public IEnumerable<Triplet<string /*property name*/, bool /*self closing tag*/, string /*backend property name*/>> AvailableBackendProperties
                {
                    // Same single mapping as the header cell: "Id" from a self-closing tag becomes
                    // "Text". A data cell and a header cell therefore import the same way.
                    get
                    {
                        //ID
                        yield return Triplet.Create("Id", true, "Text");

                    }
                }
            }
        }
    }
}
