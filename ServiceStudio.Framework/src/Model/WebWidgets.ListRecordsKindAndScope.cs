/*
 * Supplies the design-time definition of the List Records web widget: its kind metadata, its
 * conversions to and from the reference variant, and the scope objects that expose its runtime
 * properties. The Kind creates instances in three ways: from XML loading, from XML merging, or
 * directly inside a parent. It also declares the editable properties, runtime properties and child
 * collections, and forbids placing the widget inside composite widgets. The scope entry appends
 * four runtime properties to the children inherited from its base. The "List" property's type is
 * resolved only when it is queried. The Kind's RuntimeProperties and the scope entry's
 * GetRuntimeProperties list the same four names, flags and types.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using RuntimeCommon = BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Kinds

        /// <summary>
        /// List Records.
        /// </summary>
        public sealed partial class ListRecords : AbstractTopLevelWidget, IWebWidget, IListRecordsWidget, ITopLevelWebWidgetParent, IRecordListCompositeWidget, IBuiltinWidget, IWidgetWithReplaceableDataDescriptor
        {
            #region Kind

            /// <summary>
            /// List Records Kind.
            /// </summary>
            public sealed partial class Kind : AbstractTopLevelWidgetKind<ListRecords.Kind>, IBuiltinWidgetKind, IDraggableType
            {
                /// <summary>
                /// Created once when the Kind class is initialized, then returned by every read of
                /// Icon, so the image path is converted only one time.
                /// </summary>
                private static readonly Icon _icon = "ServiceStudio.Framework/Images/ListRecords.ico".ToIcon();

                /// <summary>
                /// Tag Name.
                /// </summary>
                public override string TagName => "WebWidgets.ListRecords";

                /// <summary>
                /// Display Name.
                /// </summary>
                public override string DisplayName => "List Records";

                /// <summary>
                /// Icon.
                /// </summary>
                public override Icon Icon => _icon;

                /// <summary>
                /// Is this an advanced widget?
                /// </summary>
                public override bool IsAdvanced => true;

                /// <summary>
                /// Create an instance of this type when loading from XML.
                /// </summary>
                /// <param name="key"></param>
                /// <returns>The new object instance.</returns>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Loading only has the object key, so the widget is built from the key alone
                    // and its content is filled in by the loader afterwards.
                    return new WebWidgets.ListRecords(key);
                }

                /// <summary>
                /// Create an instance of this type when merging from XML.
                /// </summary>
                /// <param name="key"></param>
                /// <returns>The new object instance.</returns>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Merging uses the same key-only construction as loading, so both XML paths
                    // yield identical bare instances.
                    return new WebWidgets.ListRecords(key);
                }

                /// <summary>
                /// Create an instance of this type in the given parent.
                /// </summary>
                public override WebWidgets.AbstractTopLevelWidget CreateInstanceInParent(IParent<WebWidgets.AbstractTopLevelWidget> parent)
                {
                    // Unlike the loader paths, this path attaches the new widget to the parent it
                    // is given at construction.
                    return new WebWidgets.ListRecords(parent, null);
                }

                /// <summary>
                /// Returns the help ID used for properties.
                /// </summary>
                public override int PropertyHelpId => 4023;

                /// <summary>
                /// Returns the help ID used for kinds.
                /// </summary>
                public override int HelpId => 17084;
                
                /// <summary>
                /// Specify if this widget is a software unit.
                /// </summary>
                public override bool IsSoftwareUnit => true;

                /// <summary>
                /// Specifies the name prefix to be used when a new instance is created.
                /// </summary>
                public override string DocName => "ListRecords";

                /// <summary>
                /// Default property.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind => ListRecords.SourceRecordListPropertyDescriptor;

                /// <summary>
                /// The software unit class.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.List;

                /// <summary>
                /// Available properties.
                /// </summary>
                public override IEnumerable<RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    // Each entry pairs a static descriptor of ListRecords with its metadata. The
                    // cast to PropertyDescriptor is needed because Pair.Create infers its first
                    // type argument from the value. Without the cast, the pair would carry the
                    // specific descriptor type and would not match the element type of this
                    // sequence.
                    get
                    {
                        // The sequence is lazy: it is rebuilt on each enumeration, so callers that
                        // iterate twice get fresh pairs in the same fixed order.
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)SourceRecordListPropertyDescriptor, SourceRecordListPropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)TypePropertyDescriptor, TypePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)MasterEntityPropertyDescriptor, MasterEntityPropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)EmptyMessagePropertyDescriptor, EmptyMessagePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)LineSeparatorPropertyDescriptor, LineSeparatorPropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)LineCountPropertyDescriptor, LineCountPropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)StartIndexPropertyDescriptor, StartIndexPropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)StylePropertyDescriptor, StylePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)EmptyMessageStylePropertyDescriptor, EmptyMessageStylePropertyMetadata);
                        // Design mode is the last of the twelve properties exposed for this kind.
                        yield return RuntimeCommon.Pair.Create((PropertyDescriptor)DesignModePropertyDescriptor, DesignModePropertyMetadata);
                    }
                }

                /// <summary>
                /// Available runtime properties.
                /// </summary>
                public override IEnumerable<RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    // Each triplet gives a runtime property name, a flag and a type name. "List"
                    // is the only one whose flag is false, matching the RuntimeProperty objects
                    // built by ListRecordsScopeEntry.
                    get
                    {
                        yield return RuntimeCommon.Triplet.Create("Id", true, "Text");
                        // The type here is only the name "RecordList"; the scope entry computes
                        // the concrete record list type at query time.
                        yield return RuntimeCommon.Triplet.Create("List", false, "RecordList");
                        yield return RuntimeCommon.Triplet.Create("LineCount", true, "Integer");
                        yield return RuntimeCommon.Triplet.Create("StartIndex", true, "Integer");
                    }
                }

                /// <summary>
                /// Allowed children.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    // Three child collections are allowed: the metadata collection shared through
                    // AbstractNonReferenceWidget, child widgets, and extended properties.
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }

                /// <summary>
                /// Only allow in this if parent is not in a composite widget.
                /// </summary>
                public override bool IsAllowedIn(AbstractObject parent)
                {
                    // Both conditions must hold. For example, a parent that the base rule accepts
                    // is still rejected if it is, or sits inside, an object behaving as
                    // ICompositeWidget.
                    return base.IsAllowedIn(parent) && !parent.IsOrIsInsideObjThatBehavesAs<ICompositeWidget>();
                }
            }

            #endregion Kind

            #region Conversions
            /// <summary>
            /// Conversion between List Records and Reference List Records.
            /// </summary>
            public sealed class FromListRecordsToReferenceListRecordsConversion : FromReferenceableElementToReferenceElementConversion<ListRecords.FromListRecordsToReferenceListRecordsConversion>
            {
                /// <summary>
                /// Converts a List Records into a Reference List Records through the generic
                /// referenceable-to-reference conversion base.
                /// </summary>
                public override AbstractObjectKind SourceKind => ListRecords.Kind.Instance;
                public override AbstractObjectKind TargetKind => ReferenceListRecords.Kind.Instance;
            }
            /// <summary>
            /// Conversion between Reference List Records and List Records.
            /// </summary>
            public sealed class FromReferenceListRecordsToListRecordsConversion : AutoRegistryKindConversion<ListRecords.FromReferenceListRecordsToListRecordsConversion>
            {
                /// <summary>
                /// The reverse conversion relies on the auto-registry base and only declares the
                /// source and target kinds.
                /// </summary>
                public override AbstractObjectKind SourceKind => ReferenceListRecords.Kind.Instance;
                public override AbstractObjectKind TargetKind => ListRecords.Kind.Instance;
            }

            #endregion
            #region Private Classes

            /// <summary>
            /// The scope cache for a List Records widget. AddEntries defers entirely to the
            /// top-level widget base, so this cache contributes no entries of its own.
            /// </summary>
            private class ListRecordsScopeCache : AbstractTopLevelWidgetScopeCache
            {
                /// <summary>
                /// The cast assumes the cache was constructed with a ListRecords, which the
                /// constructor enforces through its parameter type.
                /// </summary>
                private ListRecords Owner => (ListRecords)owner;
                public ListRecordsScopeCache(ListRecords owner) : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private partial class ListRecordsScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// The cast holds because the constructor only accepts a ListRecords as owner.
                /// </summary>
                private ListRecords Owner => (ListRecords)OwnerObject;
                public ListRecordsScopeEntry(ScopeEntry parent, AbstractObject context, ListRecords owner) : base(parent, context, owner) { }

                protected override IEnumerable<ScopeEntry> GetChildren()
                {                    
                    // The base children come first, followed by the runtime properties. Concat is
                    // lazy, so GetRuntimeProperties creates new entries on each enumeration.
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Id, LineCount and StartIndex have fixed types and take a TypeKind directly.
                    yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Text);
                    // The type is passed as a lambda, so it is evaluated when queried rather than
                    // when the entry is built, and it follows later changes to Owner.Type. While
                    // Owner.Type is null, the unknown record list type of the owner's OwnerESpace
                    // is used instead.
                    yield return new RuntimeProperty(this, context, "List", false, () => Owner.Type ?? BasicTypes.GetUnknownRecordListType(OwnerESpace));
                    yield return new RuntimeProperty(this, context, "LineCount", true, TypeKind.Integer);
                    // The four entries match the Kind's RuntimeProperties in name, flag and order.
                    yield return new RuntimeProperty(this, context, "StartIndex", true, TypeKind.Integer);
                }
            }

            #endregion
        }

        #endregion Kinds
    }
}
