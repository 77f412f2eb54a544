/*
 * Describes the TableCell widget's kind metadata, the two kind conversions that link it with the
 * reference table cell kind, and its scope cache and scope entry types. The nested Kind supplies
 * names, property descriptor pairs, runtime properties and child collections, and builds a new
 * TableCell from an ObjectKey whether the object is being loaded or merged. A cell may be placed
 * only under the TableRow row kind, and only after the inherited placement check also passes. The
 * scope cache and scope entry pass all their work to the cell-with-spans base types and add only
 * typed access to their owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgetEvents;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;

using ServiceStudio.Model.Exceptions;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets; 

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {

        public sealed partial class TableCell : global::ServiceStudio.Model.WebWidgets.AbstractCellWithColumnAndRowSpan, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ICellWidget, BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature, ITableCell
        {
            /// <summary>
            /// Native Kind class for TableCell
            /// </summary>
            public sealed partial class Kind : WebWidgets.AbstractCellWithColumnAndRowSpanKind<Kind>
            {
                public override string TagName
                {
                    get { return "WebWidgets.TableCell";  }
                }
                public override string DisplayName
                {
                    get { return "Cell"; }
                }
                /// <summary>
                /// Loading and merging both build the same plain TableCell from the key and set
                /// nothing else, so the two paths produce identical objects.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new TableCell(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new TableCell(key);
                }
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // The base rule is checked first and short-circuits. The parent must then
                    // equal the TableRow kind singleton, so any other row kind fails even though
                    // it shares the AbstractRowKind base.
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractRowKind<WebWidgets.TableRow.Kind>.Instance;
                }

                public override string DocName
                {
                    get
                    {
                        return "Cell";
                    }
                }
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.LegacyTableCell; }
                }
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Properties are yielded lazily in a fixed order: the shared custom style,
                        // then the cell's name, height, vertical alignment and style, then column
                        // span and row span, and last the width declared on TableCell itself. Each
                        // descriptor is paired with the metadata field from the same declaring
                        // class.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCell.NamePropertyDescriptor, WebWidgets.AbstractCell.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCell.HeightPropertyDescriptor, WebWidgets.AbstractCell.HeightPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCell.VerticalAlignmentPropertyDescriptor, WebWidgets.AbstractCell.VerticalAlignmentPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCell.StylePropertyDescriptor, WebWidgets.AbstractCell.StylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCellWithColumnSpan.ColumnSpanPropertyDescriptor, WebWidgets.AbstractCellWithColumnSpan.ColumnSpanPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractCellWithColumnAndRowSpan.RowSpanPropertyDescriptor, WebWidgets.AbstractCellWithColumnAndRowSpan.RowSpanPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableCell.WidthPropertyDescriptor, WebWidgets.TableCell.WidthPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Only one runtime property is listed, so enumerating RuntimeProperties
                        // yields exactly one triplet.
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Three child collections are exposed in this order: widget metadata,
                        // child widgets, and extended properties.
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                        yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    }
                }
            }

            #region Conversions

            /// <summary>
            /// Conversion for FromTableCellToReferenceTableCellConversion
            /// </summary>
            public sealed class FromTableCellToReferenceTableCellConversion : FromReferenceableElementToReferenceElementConversion<FromTableCellToReferenceTableCellConversion>
            {
                /// <summary>
                /// This conversion turns a TableCell into a reference table cell and builds on the
                /// referenceable-to-reference base. The reverse conversion below derives from
                /// AutoRegistryKindConversion instead. Both read their source and target from the
                /// Kind singletons each time the getter runs.
                /// </summary>
                public override AbstractObjectKind SourceKind { get { return WebWidgets.AbstractCellWithColumnAndRowSpanKind<WebWidgets.TableCell.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return WebWidgets.AbstractReferenceCellWithColumnAndRowSpanKind<WebWidgets.ReferenceTableCell.Kind>.Instance; } }
            }

            /// <summary>
            /// Conversion for FromReferenceTableCellToTableCellConversion
            /// </summary>
            public sealed class FromReferenceTableCellToTableCellConversion : AutoRegistryKindConversion<FromReferenceTableCellToTableCellConversion>
            {
                /// <summary>
                /// The source and target are the mirror of the conversion above: the reference
                /// table cell kind is the source and the TableCell kind is the target.
                /// </summary>
                public override AbstractObjectKind SourceKind { get { return WebWidgets.AbstractReferenceCellWithColumnAndRowSpanKind<WebWidgets.ReferenceTableCell.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return WebWidgets.AbstractCellWithColumnAndRowSpanKind<WebWidgets.TableCell.Kind>.Instance; } }
            }
            #endregion Conversions

            private class TableCellScopeCache : WebWidgets.AbstractCellWithColumnAndRowSpan.AbstractCellWithColumnAndRowSpanScopeCache
            {
                /// <summary>
                /// Casts the stored owner back to TableCell. The cast holds because the constructor
                /// only accepts a TableCell.
                /// </summary>
                private TableCell Owner { get { return (TableCell)owner; } }
                public TableCellScopeCache(TableCell owner) : base(owner)
                {
                }
                /// <summary>
                /// Adds only the entries of the cell-with-spans base cache. Anything added after
                /// the base call would come after those inherited entries.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class TableCellScopeEntry : WebWidgets.AbstractCellWithColumnAndRowSpan.AbstractCellWithColumnAndRowSpanScopeEntry
            {
                /// <summary>
                /// Follows the same cast pattern over OwnerObject. The constructor passes the
                /// parent entry, context and owner to the base unchanged.
                /// </summary>
                private TableCell Owner { get { return (TableCell)OwnerObject; } }
                public TableCellScopeEntry(ScopeEntry parent, AbstractObject context, TableCell owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
