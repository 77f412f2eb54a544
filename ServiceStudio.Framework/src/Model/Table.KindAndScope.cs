using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using C5;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Import;
using System.ComponentModel;
using ServiceStudio.CopyPaste;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.CrashAPI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Use this widget to display a table. This widget determines more rendering 
        /// constraints in webs, but provides full control over the contents. No automatic column width is calculated. Toggle "Content" (property) to "Widgets" mode to access the widget's column area.
        /// </summary>
        public sealed partial class Table : AbstractTable, ITable, IGridChildWidget, IWebWidget
        {
        }

        partial class Table
        {
            /// <summary>
            /// This class represents the Table entry in the Toolbox categories in the Widgets section.
            /// </summary>
            public sealed partial class Kind : AbstractTableKind<Table.Kind>
            {
                private static readonly Icon _icon;
                /// <summary>
                /// Tag under which this kind is identified; renaming it changes how existing tables
                /// are matched to this kind, so keep it stable.
                /// </summary>
                public override string TagName { get { return "WebWidgets.Table"; } }

                public override string DisplayName { get { return "Table"; } }

                public override Icon Icon { get { return _icon; } }

                /// <summary>
                /// Marks the table as an advanced widget rather than a basic one.
                /// </summary>
                public override bool IsAdvanced { get { return true; } }

                /// <summary>
                /// The loader and merge paths both rebuild an existing element from its key, so
                /// each creates a Table with the given key rather than a fresh one.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Table(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Table(key);
                }

                /// <summary>
                /// A table created inside a parent starts with no second argument; it is passed as
                /// null here.
                /// </summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    return new Table(parent, null);
                }

                /// <summary>
                /// The table is wrapped in an Ajax span, so it can be targeted as a unit at
                /// runtime.
                /// </summary>
                public override bool EnclosedInAjaxSpan { get { return true; } }

                /// <summary>
                /// Dropping a new table onto the canvas opens it straight away for editing.
                /// </summary>
                public override bool AutoOpenOnCreateByDrop { get { return true; } }

                public override string DocName { get { return "Table"; } }

                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WebWidgets; } }

                /// <summary>
                /// Editable layout properties shown for a table, each a descriptor paired with its
                /// metadata. The yield order is the order they are listed in; the effective width
                /// and margin entries come before the plain width and margin entries they relate
                /// to.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Mixes members of AbstractTable with unqualified members, such as name,
                        // height, align and style, that come from outside AbstractTable.
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.EffectiveWidthPropertyDescriptor, AbstractTable.EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.EffectiveMarginLeftPropertyDescriptor, AbstractTable.EffectiveMarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.WidthPropertyDescriptor, AbstractTable.WidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.MarginLeftPropertyDescriptor, AbstractTable.MarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.MarginTopPropertyDescriptor, AbstractTable.MarginTopPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AlignPropertyDescriptor, AlignPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.CellHeightPropertyDescriptor, AbstractTable.CellHeightPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.CellSpacingPropertyDescriptor, AbstractTable.CellSpacingPropertyMetadata);
                    }
                }

                /// <summary>
                /// Only one runtime property is exposed: "Id", flagged true, of type "Text".
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }

                /// <summary>
                /// Child collections a table owns: metadata, extended properties and then rows. The
                /// rows collection is the one specific to Table; the other two come from its bases.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                        yield return Table.RowsCollectionMetadata;
                    }
                }

                /// <summary>
                /// The icon is loaded once, when the Kind type is first used, and shared by every
                /// Table.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Table.ico");
                }
            }
        }

        partial class Table
        {
            /// <summary>
            ///   Converts a <see cref="ServiceStudio.Model.WebWidgets.Table.Table"/> instance into a <see cref="ServiceStudio.Model.WebWidgets.ReferenceTable.ReferenceTable"/>.
            /// </summary>
            public sealed class FromTableToReferenceTableConversion : FromReferenceableElementToReferenceElementConversion<FromTableToReferenceTableConversion>
            {
                /// <summary>
                /// Direction: from an inline Table to a ReferenceTable. The paired conversion below
                /// covers the reverse, so the two kinds convert both ways.
                /// </summary>
                public override AbstractObjectKind SourceKind { get { return WebWidgets.AbstractTableKind<WebWidgets.Table.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return WebWidgets.AbstractReferenceTableKind<WebWidgets.ReferenceTable.Kind>.Instance; } }
            }
        }

        partial class Table
        {
            /// <summary>
            ///   Converts a <see cref="ServiceStudio.Model.WebWidgets.ReferenceTable.ReferenceTable"/> instance into a <see cref="ServiceStudio.Model.WebWidgets.Table.Table"/>.
            /// </summary>
            public sealed class FromReferenceTableToTableConversion : AutoRegistryKindConversion<FromReferenceTableToTableConversion>
            {
                /// <summary>
                /// Reverse direction, from ReferenceTable back to Table. Unlike the forward
                /// conversion, this one derives from AutoRegistryKindConversion rather than the
                /// referenceable-element base.
                /// </summary>
                public override AbstractObjectKind SourceKind { get { return WebWidgets.AbstractReferenceTableKind<ReferenceTable.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return WebWidgets.AbstractTableKind<Table.Kind>.Instance; } }
            }
        }

        partial class Table
        {
            /// <summary>
            /// Scope cache that supplies the names visible inside a table's scope; it adds nothing
            /// beyond what AbstractTableScopeCache provides.
            /// </summary>
            private class TableScopeCache : AbstractTableScopeCache
            {
                #region Properties

                /// <summary>
                /// The object from which to extract the ScopeEntries.
                /// </summary>
                private Table Owner { get { return (Table) owner; } }

                #endregion

                /// <summary>
                /// Simple constructor that initializes the specific StructureCache of a Table.
                /// </summary>
                /// <param name="owner">The Table instance.</param>
                public TableScopeCache(Table owner) :
                    base(owner)
                { }

                /// <summary>
                /// Fills this cache instance with the ScopeEntries from the Table instance.
                /// </summary>
                protected override void AddEntries()
                {
                    // A table contributes only the entries its base adds; extra Table-specific
                    // entries would go after this call so the base entries stay first.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// This class represents a scope item in a tree of scope items.
            /// </summary>
            private class TableScopeEntry : AbstractTableScopeEntry
            {
                #region Properties

                /// <summary>
                /// The object from which to extract the ScopeEntries.
                /// </summary>
                private Table Owner { get { return (Table) OwnerObject; } }

                #endregion

                /// <summary>
                /// Creates a simple ScopeItem pointing to a Table object.
                /// </summary>
                /// <param name="parent">The parent ScopeItem. This path of ancestor ScopeItem form the Scope path.</param>
                /// <param name="context">The object from which the ScopeItems are retrieved.</param>
                /// <param name="owner">The Table object that contains this ScopeItem list.</param>
                public TableScopeEntry(ScopeEntry parent, AbstractObject context, Table owner) :
                    base(parent, context, owner)
                { }
            }
        }
    }
}
