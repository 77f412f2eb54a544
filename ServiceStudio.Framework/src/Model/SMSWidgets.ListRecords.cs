/*
 * Describes the List Records widget and gives it scope entries. The nested Kind supplies the
 * widget's tag and display names, icon, help and documentation data, and its editable property
 * list. It also builds instances for loading, merging and creation inside a parent, and limits
 * where the widget may be nested. The scope entry adds three runtime properties after the base
 * entries: List, LineCount and StartIndex. These use the same names and flags as the Kind's
 * RuntimeProperties list, so the two sets must be kept matching. The scope cache adds no entries
 * of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using C5;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;

using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;


namespace ServiceStudio.Model {

    public static partial class SMSWidgets {
        public sealed partial class ListRecords : AbstractTopLevelWidget, ITopLevelWidgetParent, IRecordListCompositeWidget, Interfaces.IWidgetWithDataSource {

            public new sealed partial class Kind : AbstractTopLevelWidgetKind<Kind> {
                /// <summary>
                /// Set once when Kind is first initialized and then shared by every read of Icon.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ListRecords.ico");

                public override string TagName { get { return "SMSWidgets.ListRecords"; } }
                public override string DisplayName { get { return "List Records"; } }
                public override Icon Icon { get { return _icon; } }
                public override bool IsAdvanced { get { return true; } }
 

                /// <summary>
                /// Loading and merging both build the widget from an existing key, so they use the
                /// same constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ListRecords(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ListRecords(key);
                }

                /// <summary>
                /// The cast on null picks the constructor overload whose second parameter is a
                /// string.
                /// </summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent) {
                    return new ListRecords(parent, (string)null);
                }

                /// <summary>
                /// The widget must pass the base rules and must also not sit directly under
                /// ShowRecord or under another List Records. For example, if the parent kind is
                /// ListRecords.Kind.Instance, this returns false even when the base check allows
                /// it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return base.IsAllowedInKind(parentKind) && parentKind != ShowRecord.Kind.Instance && parentKind != Instance;
                }

                public override int HelpId { get { return 5023; } }
                public override bool IsSoftwareUnit { get { return true; } }
                public override string DocName { get { return "ListRecords"; } }
                /// <summary>
                /// Sealed, so derived kinds cannot change the default away from the source record
                /// list.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind { get { return SourceRecordListPropertyDescriptor; } }
                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ClientApi; } }

                /// <summary>
                /// Pairs each property descriptor with its metadata in a fixed order. CustomStyle
                /// comes from AbstractWidget, and the other eight come from ListRecords itself.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ListRecords.NamePropertyDescriptor, ListRecords.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SourceRecordListPropertyDescriptor, SourceRecordListPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EmptyMessagePropertyDescriptor, EmptyMessagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LineSeparatorPropertyDescriptor, LineSeparatorPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LineCountPropertyDescriptor, LineCountPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StartIndexPropertyDescriptor, StartIndexPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MasterEntityPropertyDescriptor, MasterEntityPropertyMetadata);
                    }
                }

                /// <summary>
                /// Each triplet holds the property name, a flag and a type name. List is the only
                /// entry with the flag false, and the same true/false values are passed to the
                /// RuntimeProperty objects below.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        yield return Triplet.Create("List", false, "RecordList");
                        yield return Triplet.Create("LineCount", true, "Integer");
                        yield return Triplet.Create("StartIndex", true, "Integer");
                    }
                }

                /// <summary>
                /// The widget holds its non-reference metadata and a collection of child widgets.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }
            }

            private class ListRecordsScopeCache : AbstractTopLevelWidgetScopeCache {
                private ListRecords Owner { get { return (ListRecords)owner; } }

                public ListRecordsScopeCache(ListRecords owner) : base(owner) {}

                /// <summary>
                /// Nothing is added beyond the base entries; the override only calls base.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private partial class ListRecordsScopeEntry : AbstractTopLevelWidgetScopeEntry {
                private ListRecords Owner { get { return (ListRecords)OwnerObject; } }

                public ListRecordsScopeEntry(ScopeEntry parent, AbstractObject context, ListRecords owner) : base(parent, context, owner) {}

                /// <summary>
                /// The runtime properties are appended after the base children, so the base entries
                /// always come first.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren() {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties() {
                    // The List type is passed as a delegate. When Owner.Type is null, the delegate
                    // returns the unknown record list type of OwnerESpace instead of null.
                    yield return new RuntimeProperty(this, context, "List", false, () => Owner.Type ?? BasicTypes.GetUnknownRecordListType(OwnerESpace));
                    // LineCount and StartIndex take the fixed kind TypeKind.Integer directly
                    // instead of a delegate.
                    yield return new RuntimeProperty(this, context, "LineCount", true, TypeKind.Integer);
                    yield return new RuntimeProperty(this, context, "StartIndex", true, TypeKind.Integer);
                }
            }
        }
    }
}
