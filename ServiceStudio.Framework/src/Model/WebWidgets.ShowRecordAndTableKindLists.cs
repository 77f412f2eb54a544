/*
 * Lists, for three widget kinds (show-record cell, show-record row and table), the properties and
 * child collections each kind exposes. Each kind's list is built from static descriptor and
 * metadata objects declared on the widget base classes. The lists are iterator blocks, so nothing
 * is built until a caller enumerates, and each new enumeration starts again from the first item.
 * The cell and row kinds also yield one essentials triplet each, and the row and table kinds
 * replace the inherited collection list with their own ordered one.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI;
using ServiceStudio.Model;
using ServiceStudio.Telemetry;
using ServiceStudio.Serialization;

using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {

        public sealed partial class ShowRecordCell : AbstractSingleRecordCell, IShowRecordCell
        {
            public sealed partial class Kind : AbstractSingleRecordCellKind<Kind>
            {

                /// <summary>
                /// Yields exactly one triplet for the show-record cell kind, built fresh on each
                /// enumeration.
                /// </summary>
                public IEnumerable<Triplet<string, bool, string>> GetEssentials()
                {
                    yield return Triplet.Create("Id", true, "Text");
                }

                /// <summary>
                /// [GENERATED CODE] - DO NOT MANUALLY CHANGE THIS CODE
                /// </summary>
                public IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // Unlike the lines below, this pair relies on type inference, so the
                    // descriptor and metadata fields here must have static types that yield a Pair
                    // of PropertyDescriptor and PropertyMetadata.
                    yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    // Name, height, vertical alignment and style come from the shared cell base,
                    // so a change to that base class's descriptors is picked up here as well.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.NamePropertyDescriptor, AbstractCell.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.HeightPropertyDescriptor, AbstractCell.HeightPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.VerticalAlignmentPropertyDescriptor, AbstractCell.VerticalAlignmentPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCell.StylePropertyDescriptor, AbstractCell.StylePropertyMetadata);
                    // Column span and row span are taken from two different span base classes, in
                    // that order.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCellWithColumnSpan.ColumnSpanPropertyDescriptor, AbstractCellWithColumnSpan.ColumnSpanPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCellWithColumnAndRowSpan.RowSpanPropertyDescriptor, AbstractCellWithColumnAndRowSpan.RowSpanPropertyMetadata);
                    // The Type property of the single-record cell comes last, after every
                    // inherited cell property.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordCell.TypePropertyDescriptor, AbstractSingleRecordCell.TypePropertyMetadata);
                }

            }
        }


        public sealed partial class ShowRecordRow : AbstractSingleRecordRow, IShowRecordRow
        {
            public sealed partial class Kind : AbstractSingleRecordRowKind<Kind>
            {

                /// <summary>
                /// Same single essentials triplet as the show-record cell kind.
                /// </summary>
                public IEnumerable<Triplet<string, bool, string>> GetEssentials()
                {
                    yield return Triplet.Create("Id", true, "Text");
                }

                /// <summary>
                /// Declared with new, so this list is used only when called through this Kind type;
                /// a call through the base type still runs the base method.
                /// </summary>
                public new IEnumerable<CollectionMetadata> GetCollections()
                {
                    // The shared metadata collection comes first, then the row's extended
                    // properties, then its cells.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;

                    yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }

                /// <summary>
                /// [GENERATED CODE] - DO NOT MANUALLY CHANGE THIS CODE
                /// </summary>
                public IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // Only three properties are listed for the row: custom style, then name and
                    // style from the single-record row base.
                    yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordRow.NamePropertyDescriptor, AbstractSingleRecordRow.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordRow.StylePropertyDescriptor, AbstractSingleRecordRow.StylePropertyMetadata);
                }

            }
        }


        public sealed partial class Table : AbstractTable, ITable
        {
            public sealed partial class Kind : AbstractTableKind<Kind>
            {

                /// <summary>
                /// [GENERATED CODE] - DO NOT MANUALLY CHANGE THIS CODE
                /// </summary>
                public new IEnumerable<CollectionMetadata> GetCollections()
                {
                    // Mirrors the row kind's order, with the table's extended properties in place
                    // of the row's and its rows collection last.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;

                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                }

            }
        }



    }
}
