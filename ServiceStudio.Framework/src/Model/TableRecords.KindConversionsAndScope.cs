/*
 * Describes the TableRecords widget kind to the model: its property descriptors with metadata, the
 * runtime properties it advertises, its child collections, and where it may be placed. Two
 * conversion classes link the TableRecords kind and the ReferenceTableRecords kind, one for each
 * direction. A scope cache and a scope entry put the widget into scope, and the entry adds the
 * runtime properties List, LineCount and StartIndex after the base children. The List type is read
 * through a delegate, so it follows the owner's current Type and not the value it had when the
 * entry was built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    #region IMPLEMENTATION

    public static partial class WebWidgets
    {

        public sealed partial class TableRecords : AbstractTable, ITableRecordsWidget, ITableRecordsWidgetSignature, Interfaces.WebWidgetInterfaces.ITableRecords
        {
            public sealed partial class Kind : WebWidgets.AbstractTableKind<TableRecords.Kind>               
            {
                /// <summary>
                /// Each pair ties a descriptor to its metadata. Shared AbstractWidget and
                /// AbstractTable properties are mixed with ones declared on TableRecords. The
                /// iterator yields the same 21 pairs in the same order each time it is enumerated.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTable.EffectiveWidthPropertyDescriptor, WebWidgets.AbstractTable.EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTable.EffectiveMarginLeftPropertyDescriptor, WebWidgets.AbstractTable.EffectiveMarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.NamePropertyDescriptor, WebWidgets.TableRecords.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.SourceRecordListPropertyDescriptor, WebWidgets.TableRecords.SourceRecordListPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.TypePropertyDescriptor, WebWidgets.TableRecords.TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.MasterEntityPropertyDescriptor, WebWidgets.TableRecords.MasterEntityPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.EmptyMessagePropertyDescriptor, WebWidgets.TableRecords.EmptyMessagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.LineCountPropertyDescriptor, WebWidgets.TableRecords.LineCountPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.StartIndexPropertyDescriptor, WebWidgets.TableRecords.StartIndexPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTable.WidthPropertyDescriptor, WebWidgets.AbstractTable.WidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTable.MarginLeftPropertyDescriptor, WebWidgets.AbstractTable.MarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTable.MarginTopPropertyDescriptor, WebWidgets.AbstractTable.MarginTopPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTable.CellHeightPropertyDescriptor, WebWidgets.AbstractTable.CellHeightPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTable.CellSpacingPropertyDescriptor, WebWidgets.AbstractTable.CellSpacingPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.ShowHeaderPropertyDescriptor, WebWidgets.TableRecords.ShowHeaderPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.StylePropertyDescriptor, WebWidgets.TableRecords.StylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.HeaderStylePropertyDescriptor, WebWidgets.TableRecords.HeaderStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.OddLineStylePropertyDescriptor, WebWidgets.TableRecords.OddLineStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.EvenLineStylePropertyDescriptor, WebWidgets.TableRecords.EvenLineStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRecords.DesignModePropertyDescriptor, WebWidgets.TableRecords.DesignModePropertyMetadata);
                    }
                }               

                /// <summary>
                /// Each triplet holds a runtime property name, a flag and a type name. List has the
                /// flag false and the other three have it true. The scope entry below passes the
                /// same flag to RuntimeProperty for List, LineCount and StartIndex.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create<string, bool, string>("List", false, "RecordList");
                        yield return Triplet.Create<string, bool, string>("LineCount", true, "Integer");
                        yield return Triplet.Create<string, bool, string>("StartIndex", true, "Integer");
                        yield return Triplet.Create<string, bool, string>("Id", true, "Text");
                    }
                }
                /// <summary>
                /// Four child collections: the widget metadata collection, table extended
                /// properties, header rows and data rows.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.TableRecords.HeaderRowCollectionMetadata;
                        yield return WebWidgets.TableRecords.DataRowCollectionMetadata;
                    }
                }

                /// <summary>
                /// The base rule must pass first. The &amp;&amp; short-circuits, so the composite
                /// check runs only when the base allows the parent. Placement is then refused if
                /// the parent behaves as ICompositeWidget or sits anywhere inside such an object.
                /// </summary>
                public override bool IsAllowedIn(AbstractObject parent)
                {
                    return base.IsAllowedIn(parent) && !parent.IsOrIsInsideObjThatBehavesAs<ICompositeWidget>();
                }
                
                /// <summary>
                /// The static constructor runs once, before Kind is first used, and loads the icon
                /// from the image path through ToIcon into _icon.
                /// </summary>
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/TableRecords.ico".ToIcon();
                }
            }

            // Conversion

            public sealed class FromTableRecordsToReferenceTableRecordsConversion : FromReferenceableElementToReferenceElementConversion<TableRecords.FromTableRecordsToReferenceTableRecordsConversion>
            {
                /// <summary>
                /// Conversion from a TableRecords widget to a ReferenceTableRecords widget. Both
                /// ends are the singleton Instance of their kind, so matching can compare kind
                /// objects directly.
                /// </summary>
                public override AbstractObjectKind SourceKind
                {
                    get { return WebWidgets.AbstractTableKind<WebWidgets.TableRecords.Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return WebWidgets.AbstractReferenceTableKind<WebWidgets.ReferenceTableRecords.Kind>.Instance; }
                }
            }

            /// <summary>
            /// Reverse of the conversion above: source and target are swapped, and it derives from
            /// AutoRegistryKindConversion and not from the referenceable-element conversion base.
            /// </summary>
            public sealed class FromReferenceTableRecordsToTableRecordsConversion : AutoRegistryKindConversion<TableRecords.FromReferenceTableRecordsToTableRecordsConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return WebWidgets.AbstractReferenceTableKind<WebWidgets.ReferenceTableRecords.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return WebWidgets.AbstractTableKind<WebWidgets.TableRecords.Kind>.Instance;
                    }
                }
            }
           
            /// <summary>
            /// Adds nothing to the abstract table scope cache: AddEntries only calls the base. It
            /// exists so a TableRecords owner has its own cache type.
            /// </summary>
            private class TableRecordsScopeCache : WebWidgets.AbstractTable.AbstractTableScopeCache
            {
                /// <summary>
                /// Casts the base's owner field back to TableRecords. The constructor only accepts
                /// a TableRecords, so the cast matches what was passed in.
                /// </summary>
                private WebWidgets.TableRecords Owner
                {
                    get { return (WebWidgets.TableRecords)this.owner; }
                }

                public TableRecordsScopeCache(WebWidgets.TableRecords owner) : base(owner) { }
                
                /// <summary>
                /// Overridden only to call base.AddEntries, which keeps the base entries unchanged.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private partial class TableRecordsScopeEntry : WebWidgets.AbstractTable.AbstractTableScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject to TableRecords. This matches the constructor's owner
                /// parameter, which is handed to the base.
                /// </summary>
                private WebWidgets.TableRecords Owner
                {
                    get { return (WebWidgets.TableRecords)this.OwnerObject; }
                }

                public TableRecordsScopeEntry(ScopeEntry parent, AbstractObject context, WebWidgets.TableRecords owner) : base(parent, context, owner) { }

                /// <summary>
                /// Base children come first and the runtime properties follow them. Concat is lazy,
                /// so GetRuntimeProperties runs only when the children are enumerated, and again on
                /// each enumeration.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }
                /// <summary>
                /// Builds a new RuntimeProperty for each item on every enumeration. Each one has
                /// this entry as its parent and the same context.
                /// </summary>
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // The type is given as a delegate and not as a value. If Owner.Type is null,
                    // for example before a source list is bound, List still gets the unknown
                    // record list type for the owner's eSpace and never a null type.
                    yield return new RuntimeProperty(this, context, "List", false, () => Owner.Type ?? BasicTypes.GetUnknownRecordListType(OwnerESpace));
                    // LineCount and StartIndex use a fixed Integer type kind, with the same true
                    // flag that Kind.RuntimeProperties gives them.
                    yield return new RuntimeProperty(this, context, "LineCount", true, TypeKind.Integer);
                    yield return new RuntimeProperty(this, context, "StartIndex", true, TypeKind.Integer);
                }
            }
        }

        #endregion
    }
}
