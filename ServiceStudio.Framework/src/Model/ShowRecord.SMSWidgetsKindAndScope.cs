/*
 * Describes the Show Record widget to the model and exposes its "Record" value to expressions in
 * scope. The nested Kind holds the metadata used to create, place and edit the widget: its tag,
 * icon, factories, allowed parents, editable properties and child collections. The scope cache and
 * scope entry add a "Record" runtime property to the names reachable from inside the widget, typed
 * from the widget's Type.
 */
namespace ServiceStudio.Model;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

public static partial class SMSWidgets
{
    public sealed partial class ShowRecord : AbstractTopLevelWidget, IRecordCompositeWidget
    {
        public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
        {
            /// <summary>
            /// Loaded once per process in the static initializer and shared by every ShowRecord,
            /// since the Icon property returns this same object.
            /// </summary>
            private static readonly Icon _icon = "ServiceStudio.Framework/Images/ShowRecord.ico"
                .ToIcon();
                        
            public override string TagName => "SMSWidgets.ShowRecord";

            public override string DisplayName => "Show Record";

            public override Icon Icon => _icon;

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ShowRecord(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ShowRecord(key);
            }

            public override AbstractTopLevelWidget CreateInstanceInParent(
                IParent<AbstractTopLevelWidget> parent)
            {
                // Used when a widget is added under an existing parent, unlike the two key-based
                // factories above, which rebuild an object that already has an identity.
                return new ShowRecord(parent, null);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Besides the base rule, a ShowRecord cannot sit directly inside another
                // ShowRecord or inside a ListRecords, so a parent of either kind is refused.
                return base.IsAllowedInKind(parentKind)
                       && parentKind != Instance
                       && parentKind != ListRecords.Kind.Instance;
            }

            public override int HelpId => 5022;

            public override string DocName => "ShowRecord";
            
            /// <summary>
            /// Makes Source Record the property selected first when this kind's default property is
            /// asked for.
            /// </summary>
            public override PropertyDescriptor DefaultPropertyForKind => SourceRecordPropertyDescriptor;
            
            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.ScsWidgets;
            
            /// <summary>
            /// Yielded lazily in this order, which is the order the pairs reach callers that
            /// enumerate them.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SourceRecordPropertyDescriptor, SourceRecordPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MasterEntityPropertyDescriptor, MasterEntityPropertyMetadata);

                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // Declares the same name and flag that the scope entry yields for its "Record"
                    // runtime property, so the two should change together.
                    yield return Triplet.Create("Record", false, "Record");

                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
            }
        }

        #region ScopeCache / ScopeEntry

        private class ShowRecordScopeCache : AbstractTopLevelWidgetScopeCache
        {
            /// <summary>
            /// Hides the base Owner with a typed view; the cast holds because the constructor only
            /// accepts a ShowRecord.
            /// </summary>
            private new ShowRecord Owner => (ShowRecord) owner;

            public ShowRecordScopeCache(ShowRecord owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private partial class ShowRecordScopeEntry : AbstractTopLevelWidgetScopeEntry
        {
            private new ShowRecord Owner => (ShowRecord)OwnerObject;
            
            public ShowRecordScopeEntry(ScopeEntry parent, AbstractObject context, ShowRecord owner)
                : base(parent, context, owner)
            {
            }
            
            /// <summary>
            /// Children are the base entries followed by the runtime properties, concatenated
            /// lazily so nothing is built until the scope is enumerated.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                return base.GetChildren()
                           .Concat(GetRuntimeProperties());
            }

            private IEnumerable<ScopeEntry> GetRuntimeProperties()
            {
                // The type is given as a lambda, so Owner.Type is read each time it is invoked;
                // while Type is null, "Record" resolves to the unknown record type of the owner's
                // eSpace.
                yield return new RuntimeProperty(
                    this,
                    context,
                    "Record",
                    false,
                    () => Owner.Type ?? BasicTypes.GetUnknownRecordType(OwnerESpace)
                );
            }
        }

        #endregion

    }
}
