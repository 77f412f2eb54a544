/*
 * Describes the ShowRecord widget to the model and gives it a scope for expressions. The nested
 * Kind tells the model how to create instances, which property descriptors and child collections
 * it has, which runtime properties it publishes, and which parents may hold it. Two conversion
 * classes link ShowRecord's kind and ReferenceShowRecord's kind, one for each direction. The scope
 * cache and scope entry build on the single-record-table scope and add a "Record" runtime
 * property. Its type is read from the widget's current Type, with an unknown record type used when
 * Type is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

using System.ComponentModel;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using PluginInterfaces = ServiceStudio.PluginAPI;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Child Class

        public sealed partial class ShowRecord : AbstractSingleRecordTable, global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecord
        {

            #region Kind

            public sealed partial class Kind : AbstractSingleRecordTableKind<Kind>
            {
                /// <summary>
                /// Runs once per closed type before Kind is first used, so every instance shares
                /// the same icon.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ShowRecord.ico");
                }

                /// <summary>
                /// Used when merging, so the new widget takes the given existing key instead of
                /// being placed under a parent.
                /// </summary>
                protected override Model.AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ShowRecord(key);
                }

                /// <summary>
                /// Used when a widget is created directly under parent; the second constructor
                /// argument is passed as null.
                /// </summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent)
                {
                    return new ShowRecord(parent, null);
                }

                public override int PropertyHelpId { get { return 4022; } }
                public override int HelpId { get { return 17082; } }
                public override bool IsSoftwareUnit { get { return true; } }
                public override string DocName { get { return "ShowRecord"; } }
                /// <summary>
                /// SourceRecord is the property this kind treats as its default.
                /// </summary>
                public override sealed ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind
                {
                    get { return ShowRecord.SourceRecordPropertyDescriptor; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ShowRecord;

                /// <summary>
                /// Lazy iterator that yields the pairs again on each enumeration, in the order
                /// written here, so consumers see this order. It mixes descriptors inherited from
                /// AbstractWidget, AbstractTable and AbstractSingleRecordTable with ShowRecord's
                /// own. To add or remove a property, its descriptor and its metadata must be
                /// yielded together as one pair.
                /// </summary>
                public override IEnumerable<Pair<Model.PropertyDescriptors.PropertyDescriptor,PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.EffectiveWidthPropertyDescriptor, AbstractTable.EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.EffectiveMarginLeftPropertyDescriptor, AbstractTable.EffectiveMarginLeftPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordTable.NamePropertyDescriptor, AbstractSingleRecordTable.NamePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordTable.EffectiveCaptionWidthPropertyDescriptor, AbstractSingleRecordTable.EffectiveCaptionWidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordTable.ValueWidthPropertyDescriptor, AbstractSingleRecordTable.ValueWidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordTable.EffectiveValueWidthPropertyDescriptor, AbstractSingleRecordTable.EffectiveValueWidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ShowRecord.SourceRecordPropertyDescriptor, ShowRecord.SourceRecordPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.WidthPropertyDescriptor, AbstractTable.WidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.MarginLeftPropertyDescriptor, AbstractTable.MarginLeftPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.MarginTopPropertyDescriptor, AbstractTable.MarginTopPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordTable.DisplayColumnsPropertyDescriptor, AbstractSingleRecordTable.DisplayColumnsPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordTable.CaptionWidthPropertyDescriptor, AbstractSingleRecordTable.CaptionWidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.CellHeightPropertyDescriptor, AbstractTable.CellHeightPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTable.CellSpacingPropertyDescriptor, AbstractTable.CellSpacingPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ShowRecord.StylePropertyDescriptor, ShowRecord.StylePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ShowRecord.DefaultCaptionStylePropertyDescriptor, ShowRecord.DefaultCaptionStylePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ShowRecord.DefaultValueStylePropertyDescriptor, ShowRecord.DefaultValueStylePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ShowRecord.TypePropertyDescriptor, ShowRecord.TypePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ShowRecord.MasterEntityPropertyDescriptor, ShowRecord.MasterEntityPropertyMetadata);
                    }
                }

                /// <summary>
                /// Yields two triplets, each a name, a flag set to true and a type name: "Record"
                /// with type "Record", and "Id" with type "Text".
                /// </summary>
                public override IEnumerable<Triplet<string,bool,string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create("Record", true, "Record");
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }

                /// <summary>
                /// Lists three child collections: metadata, extended properties and rows.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                        yield return ShowRecord.RowsCollectionMetadata;
                    }
                }

                /// <summary>
                /// Both conditions must hold. The base check runs first, and because of
                /// short-circuiting the composite check is skipped when the base already rejects
                /// the parent. For example, a parent that is an ICompositeWidget, or sits anywhere
                /// inside one, gives false even when the base allows it.
                /// </summary>
                public override bool IsAllowedIn(AbstractObject parent)
                {
                    return base.IsAllowedIn(parent) &&
                           (ModelExtensions.IsOrIsInsideObjThatBehavesAs<ServiceStudio.Model.Interfaces.ICompositeWidget>(parent) == false);
                }
            
            }

            #endregion

            #region Conversions
            /// <summary>
            /// Maps ShowRecord's kind (source) to ReferenceShowRecord's kind (target), getting each
            /// as the singleton Instance of its generic kind type.
            /// </summary>
            public sealed class FromShowRecordToReferenceShowRecordConversion : FromReferenceableElementToReferenceElementConversion<FromShowRecordToReferenceShowRecordConversion>
            {
                public override AbstractObjectKind SourceKind { get { return AbstractSingleRecordTableKind<Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return AbstractReferenceSingleRecordTableKind<ReferenceShowRecord.Kind>.Instance; } }
            }
            /// <summary>
            /// Maps the reverse way, from the ReferenceShowRecord kind back to the ShowRecord kind,
            /// and derives from the auto-registry conversion base.
            /// </summary>
            public sealed class FromReferenceShowRecordToShowRecordConversion : AutoRegistryKindConversion<FromReferenceShowRecordToShowRecordConversion>
            {
                public override AbstractObjectKind SourceKind { get { return AbstractReferenceSingleRecordTableKind<ReferenceShowRecord.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return AbstractSingleRecordTableKind<Kind>.Instance; } }
            }
            #endregion

            /// <summary>
            /// Adds no entries of its own. AddEntries only defers to the base, and Owner hides the
            /// base member so that it returns the owner field cast to ShowRecord.
            /// </summary>
            private class ShowRecordScopeCache : AbstractSingleRecordTable.AbstractSingleRecordTableScopeCache
            {
                private new ShowRecord Owner { get { return (ShowRecord)owner; } }
                public ShowRecordScopeCache(ShowRecord owner) : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private partial class ShowRecordScopeEntry : AbstractSingleRecordTable.AbstractSingleRecordTableScopeEntry
            {
                /// <summary>
                /// The cast holds because the constructor only accepts a ShowRecord owner.
                /// </summary>
                private new ShowRecord Owner { get { return (ShowRecord)OwnerObject; } }
                public ShowRecordScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ShowRecord owner) : base(parent, context, owner) { }

                /// <summary>
                /// Base children come first and runtime properties are appended after them. Concat
                /// is lazy, so neither sequence is built until enumeration.
                /// </summary>
                protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren()
                {
                    return Enumerable.Concat(base.GetChildren(), GetRuntimeProperties());
                }

                private IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties()
                {
                    // The type lambda runs each time the type is asked for, so it reflects later
                    // changes to Type. When Type is null, it falls back to the unknown record type
                    // of OwnerESpace.
                    yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "Record", true, () => Owner.Type ?? BasicTypes.GetUnknownRecordType(OwnerESpace));
                }
            }
        }
        #endregion

    }
}
