/*
 * Describes AttributeReference as a model object kind. It sets the serialized tag name, the
 * display name, and how instances are built from an ObjectKey, both when loading and when merging.
 * It lists which parent kinds may hold one, the three properties it exposes and its single child
 * collection. The nested scope entry and scope cache only cast their owner and defer to the base
 * classes. The comparer orders sibling references by DisplayOrder; the other part of this class
 * returns it as the custom view order.
 */
#region Serializer

using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.ModelFeatures;
using C5;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Do not change this class. This is auto-generated code.
    /// </summary>
    public sealed partial class AttributeReference
    {
        /// <summary>
        /// Singleton metadata for AttributeReference, reached through
        /// AbstractObjectKind&lt;AttributeReference.Kind&gt;.Instance, as the parent kinds are in
        /// IsAllowedInKind.
        /// </summary>
        public sealed class Kind : ServiceStudio.Model.AbstractObjectKind<AttributeReference.Kind>
        {
            /// <summary>
            /// The tag name of the serialized objects
            /// </summary>
            public override string TagName { get { return "AttributeReference"; } }

            /// <summary>
            /// The name of the Kind
            /// </summary>
            public override string DisplayName { get { return "Attribute"; } }

            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Loading and merging both build a bare instance from the key alone, and do so in the
            /// same way.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new AttributeReference(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new AttributeReference(key);
            }

            /// <summary>
            /// When called and returning False: <see cref="AcceptsKindInCollection" /> from the potential parent will also return False.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both tests must pass: the base rules, and one of four parent kinds (AddSource,
                // CalculatedAttribute, GroupByAttribute or AggregateAttribute). Kinds are compared
                // by reference against each kind's singleton Instance.
                return BaseIsAllowedInKind(parentKind) && (
                    (parentKind == AbstractTableOperationKind<DataSetOperations.AddSource.Kind>.Instance)
                        || (parentKind == AbstractObjectKind<CalculatedAttribute.Kind>.Instance)
                        || (parentKind == AbstractObjectKind<GroupByAttribute.Kind>.Instance)
                        || (parentKind == AbstractObjectKind<AggregateAttribute.Kind>.Instance)
                );
            }

            protected override bool DisallowImportFromIfRoot
            {
                get { return true; }
            }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return BridaNia.Model.Implementation.SoftwareUnitClass.AttributeReference; }
            }

            /// <summary>
            /// Yields pairs in a fixed order: Attribute, then DisplayOrder, then IsVisible, each
            /// descriptor paired with its metadata.
            /// </summary>
            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AttributePropertyDescriptor, AttributePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(DisplayOrderPropertyDescriptor, DisplayOrderPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(IsVisiblePropertyDescriptor, IsVisiblePropertyMetadata);
                }
            }

            /// <summary>
            /// The kind declares no runtime properties, so this sequence is always empty.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// Metadata is the only child collection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base entry beyond a typed view of the owner object.
        /// </summary>
        private class AttributeReferenceScopeEntry : AbstractObjectScopeEntry
        {
            private AttributeReference Owner { get { return (AttributeReference)OwnerObject; } }

            public AttributeReferenceScopeEntry(ScopeEntry parent, AbstractObject context, AttributeReference owner)
                : base(parent, context, owner)
            {

            }
        }

        private class AttributeReferenceScopeCache : AbstractObjectScopeCache
        {
            private AttributeReference Owner { get { return (AttributeReference)owner; } }

            public AttributeReferenceScopeCache(AttributeReference owner)
                : base(owner)
            {

            }

            /// <summary>
            /// Contributes no scope entries beyond those that the base cache adds.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private class AttributeReferenceComparer : IComparer<AbstractObject>
        {
            public static readonly AttributeReferenceComparer Instance = new AttributeReferenceComparer();

            private AttributeReferenceComparer()
            {
            }

            /// <summary>
            /// Both arguments must be AttributeReference instances, because the casts below throw
            /// for any other type.
            /// </summary>
            public int Compare(AbstractObject left, AbstractObject right)
            {
                AttributeReference leftAttributeReference = (AttributeReference)left;
                AttributeReference rightAttributeReference = (AttributeReference)right;

                // A negative result puts left first. For example, DisplayOrder 3 against 5 gives
                // -2, so the reference with order 3 is listed before the one with order 5.
                return leftAttributeReference.DisplayOrder - rightAttributeReference.DisplayOrder;
            }
        }
    }
}

#endregion
