using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        [TypeScopeInterface(typeof(ScopeInterfaces.WidgetInterface))]
        [TypeScopeInterface(typeof(ScopeInterfaces.DataSourceWidgetInterface))]
        public sealed partial class ListRecords : AbstractTopLevelWidget, Interfaces.ITopLevelWebWidgetParent, Interfaces.IRecordListCompositeWidget, Interfaces.IWidgetWithDataSource, Interfaces.IWidgetWithDesignMode, Interfaces.WebWidgetInterfaces.IListRecords, Interfaces.IServerWidget, Interfaces.IObjectWithTypeDependentOnRecordDefinition
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>, IWidgetKind, IDraggableType
            {
                /// <summary>
                /// Editable properties of the record list, yielded in the order they are listed;
                /// each descriptor is paired with the metadata that goes with it.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> AttributesInternal
                {
                    get
                    {
                        yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create(SourceRecordListPropertyDescriptor, SourceRecordListPropertyMetadata);
                        yield return Pair.Create(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create(MasterEntityPropertyDescriptor, MasterEntityPropertyMetadata);
                        yield return Pair.Create(EmptyMessagePropertyDescriptor, EmptyMessagePropertyMetadata);
                        yield return Pair.Create(LineSeparatorPropertyDescriptor, LineSeparatorPropertyMetadata);
                        yield return Pair.Create(LineCountPropertyDescriptor, LineCountPropertyMetadata);
                        yield return Pair.Create(StartIndexPropertyDescriptor, StartIndexPropertyMetadata);
                        yield return Pair.Create(StylePropertyDescriptor, StylePropertyMetadata);
                        yield return Pair.Create(EmptyMessageStylePropertyDescriptor, EmptyMessageStylePropertyMetadata);
                        yield return Pair.Create(DesignModePropertyDescriptor, DesignModePropertyMetadata);
                    }
                }

                /// <summary>
                /// Each entry is (runtime property name, allowed in indices, type name) and mirrors
                /// one RuntimeProperty yielded by ListRecordsScopeEntry.ChildEntries, with the same
                /// names, flags and types.
                /// </summary>
                private static IEnumerable<Triplet<string, bool, string>> ImplementedLocalizableProperties
                {
                    get
                    {
                        yield return Triplet.Create("Id", true, "Text");
                        yield return Triplet.Create("List", false, "RecordList");
                        yield return Triplet.Create("LineCount", true, "Integer");
                        yield return Triplet.Create("StartIndex", true, "Integer");
                    }
                }
            }

            private partial class ListRecordsScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Runtime properties that expressions can read from a record list: Id as text,
                /// List as a record list, LineCount and StartIndex as integers.
                /// </summary>
                protected override IEnumerable<ScopeEntry> ChildEntries
                {
                    get
                    {
                        yield return new RuntimeProperty(this, context, "Id", allowedInIndices: true,
                            typeKind: TypeKind.Text);
                        // List is the only runtime property not allowed in indices, matching its
                        // false flag in ImplementedLocalizableProperties; keep the two lists in
                        // step when a property is added or changed.
                        yield return new RuntimeProperty(this, context, "List", allowedInIndices: false,
                            typeCalc: () =>
                            {
                                // The record-list type of List comes from the widget's Type when
                                // one is set; otherwise an unknown record-list type for the owning
                                // module is used, so the List runtime property always resolves to
                                // some type for expressions.
                                ListType listType;
                                if (Owner.Type != null)
                                {
                                    listType = Owner.Type;
                                }
                                else
                                {
                                    listType = BasicTypes.GetUnknownRecordListType(OwnerESpace);
                                }

                                return listType;
                            });
                        yield return new RuntimeProperty(this, context, "LineCount",
                            allowedInIndices: true, typeKind: TypeKind.Integer);
                        yield return new RuntimeProperty(this, context, "StartIndex",
                            allowedInIndices: true, typeKind: TypeKind.Integer);
                    }
                }
            }
        }
    
        [TypeScopeInterface(typeof(ScopeInterfaces.WidgetInterface))]
        [TypeScopeInterface(typeof(ScopeInterfaces.WidgetWithDataSourceInterface))]
        public sealed partial class Placeholder : AbstractTopLevelWidget,
            Interfaces.IServerPlaceholderWidget, Interfaces.IArgumentParameter, Interfaces.IWidgetWithAlignment
        {
            /// <summary>
            /// Kind of the Placeholder.
            /// </summary>
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>, IWidgetKind, IDraggableType
            {
                /// <summary>
                /// Editable properties of the placeholder, paired with their metadata. The
                /// effective width and effective left margin are listed next to the plain width and
                /// left margin they go with.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> AttributesInternal
                {
                    get
                    {
                        yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create(AlignPropertyDescriptor, AlignPropertyMetadata);
                        yield return Pair.Create(StylePropertyDescriptor, StylePropertyMetadata);
                        yield return Pair.Create(ThisOrAncestorIsAjaxRefreshedPropertyDescriptor,
                            ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
                        yield return Pair.Create(WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                        yield return Pair.Create(HeightPropertyDescriptor, HeightPropertyMetadata);
                    }
                }

                /// <summary>
                /// Child collections a placeholder holds: the metadata collection shared by
                /// non-reference widgets, its child widgets and its extended properties.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> ChildCollectionsProperties
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return WebWidgets.Placeholder.ChildWidgetsCollectionMetadata;
                        yield return WebWidgets.Placeholder.ExtendedPropertiesCollectionMetadata;
                    }
                }
            }
        }
    }
}
