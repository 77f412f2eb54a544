/*
 * Models one record of an example entity: a node whose parent is a ReferenceEntity and whose only
 * child collection, AttributeValues, holds ReferenceSampleRecordAttributeValue objects. The one
 * AttributeValuesCollectionMetadata instance links that collection to every other service here:
 * visitor type queries, kind checks, XML load and save, binary serialization and the property
 * list. The field starts as an empty collection from Collections.EmptyCollection and is swapped
 * for a real one on the first add or during loading. Adds and removes run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and are then reported through the
 * parent-notification hooks. The nested Kind class builds instances for the loader and for merges
 * through a private key constructor that skips OnAfterInit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceSampleRecord : AbstractSampleRecord, IReferenceElement, IParent<ReferenceSampleRecordAttributeValue>
    {
        /// <summary>
        /// These three lists are static, so each one is built once and shared by every instance;
        /// the two property getters at the end of the class fill them lazily.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        public override sealed AbstractSampleRecordKind AbstractSampleRecordKind { get; } = AbstractSampleRecordKind<Kind>.Instance;

        /// <summary>
        /// The cast throws InvalidCastException if GetParent returns another non-null type;
        /// Kind.IsAllowedInKind only admits parents of the ReferenceEntity kind.
        /// </summary>
        public ReferenceEntity Parent => (ReferenceEntity)GetParent();

        public override sealed void Execute(ParentDependentAction action) => action.Execute(Parent, this);

        [DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor) => visitor.Visit(this);

        [DebuggerNonUserCode]
        protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

        [DebuggerNonUserCode]
        protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Both IIntermediateObject and IReferenceElement queries yield the single
            // AttributeValues collection and stop. Any other type yields nothing, but is first
            // passed to CheckIfTypeIsInTypesForESpaceElementSelector. Because this is an iterator,
            // that check runs only when the result is enumerated, not when the method is called.
            if(typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AttributeValuesCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(IReferenceElement))
            {
                yield return AttributeValuesCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Gives the same answers as the transitive query above, since AttributeValues is the
            // only child collection.
            if(typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AttributeValuesCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(IReferenceElement))
            {
                yield return AttributeValuesCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public ISSCollection<ReferenceSampleRecordAttributeValue> AttributeValues
        {
            get => _attributeValues;

            // Only a different reference causes a change: it is recorded through
            // Operations.CreateChangeField, which receives delegates that read and write the raw
            // field, and the new value is stored after that. Assigning the same instance records
            // nothing.
            private set
            {
                if(!ReferenceEquals(_attributeValues, value))
                {
                    Operations.CreateChangeField(this, _attributeValuesGetter, _attributeValuesSetter);
                    _attributeValues = value;
                }
            }
        }
        /// <summary>
        /// Never null. The constructors and the undo reader reset it to the empty collection, and
        /// the load logic below relies on that placeholder being read-only.
        /// </summary>
        private ISSCollection<ReferenceSampleRecordAttributeValue> _attributeValues = Collections.EmptyCollection<ReferenceSampleRecordAttributeValue>();
        private static readonly Func<ReferenceSampleRecord, ISSCollection<ReferenceSampleRecordAttributeValue>> _attributeValuesGetter = obj => obj._attributeValues;
        private static readonly Action<ReferenceSampleRecord, ISSCollection<ReferenceSampleRecordAttributeValue>> _attributeValuesSetter = (obj, val) => obj._attributeValues = val;


        /// <summary>
        /// Of these positional arguments, only the collection index, the string "All" and the child
        /// Kind type are non-null or non-false. Every collection lookup in this class returns this
        /// one instance.
        /// </summary>
        public static readonly CollectionMetadata AttributeValuesCollectionMetadata = new CollectionMetadata(
            CollectionIndex.AttributeValues,
            null,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            null,
            "All",
            false,
            typeof(ReferenceSampleRecordAttributeValue.Kind),
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false);

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return AttributeValuesCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if(collectionIndex == CollectionIndex.AttributeValues)
            {
                  // Matches only the exact singleton kind instance by reference and also needs the
                  // child kind's own IsAllowedIn check to pass; other collection indexes go to the
                  // base class.
                  return ReferenceEquals(childKind, AbstractSampleRecordAttributeValueKind<ReferenceSampleRecordAttributeValue.Kind>.Instance)
                      && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if(collectionIndex == CollectionIndex.AttributeValues)
            {
                // Returns the field as it is, which may still be the empty placeholder;
                // skipUnloadedObjects has no effect for this collection.
                return _attributeValues;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if(collectionIndex == CollectionIndex.AttributeValues)
            {
                // Asserts that the collection has not been replaced yet. With the feature flag off
                // it must still be read-only; with it on it may instead be one whose index
                // MayContainSystemObjects.
                if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    (_attributeValues.IsReadOnly).MustBeTrue();
                }
                else
                {
                    (_attributeValues.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }

                // An empty collection is replaced by a new one sized to capacity. Otherwise every
                // existing item must be FromSystemStructure, and those items are carried over into
                // a new collection sized for both. For example, 3 existing values and a capacity
                // of 5 give a new collection of capacity 8 that already holds the 3.
                if(_attributeValues.IsEmpty())
                {
                    _attributeValues = Collections.CreateSSCollection<ReferenceSampleRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity);
                }
                else
                {
                    (_attributeValues.All(x => x.FromSystemStructure)).MustBeTrue();
                    var oldAttributeValues = _attributeValues;
                    _attributeValues = Collections.CreateSSCollection<ReferenceSampleRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity+oldAttributeValues.Count);
                    _attributeValues.AddAll(oldAttributeValues);
                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if(collectionIndex == CollectionIndex.AttributeValues)
            {
                return AttributeValues.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Reassigns AttributeValues to the result of Initialize before calling Add, so the setter,
        /// and its change record, run only when Initialize returns a different instance. Both steps
        /// run inside the scope-cache wrapper. OnAfterChildAdded and then a ChildCreated collection
        /// update follow once the wrapper returns.
        /// </summary>
        void IParent<ReferenceSampleRecordAttributeValue>.AddChild(ReferenceSampleRecordAttributeValue child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                AttributeValues = AttributeValues.Initialize(this, AttributeValuesCollectionMetadata);
                AttributeValues.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceSampleRecord.AttributeValuesCollectionMetadata, UpdateReason.ChildCreated, null);
        }

        void IParent<ReferenceSampleRecordAttributeValue>.RemoveChild(ReferenceSampleRecordAttributeValue child)
        {
            // The notifications here run in the opposite order from AddChild: the ChildDeleted
            // collection update comes first, then OnAfterChildRemoved. The index passed to
            // OnAfterChildRemoved is the -1 set here.
            int removedChildIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: () =>
            {
                AttributeValues.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(ReferenceSampleRecord.AttributeValuesCollectionMetadata, UpdateReason.ChildDeleted, null);
            OnAfterChildRemoved(child, removedChildIndex);
        }

        void IParent<ReferenceSampleRecordAttributeValue>.OnChildUpdate(ReferenceSampleRecordAttributeValue child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Passes the original change metadata and its owner on, so listeners above this record
            // see which object and property actually changed rather than only that the collection
            // was updated.
            OnCollectionUpdate(ReferenceSampleRecord.AttributeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceSampleRecordAttributeValue>.GetChildCollectionMetadata(ReferenceSampleRecordAttributeValue child)
        {
            return AttributeValuesCollectionMetadata;
        }

        ISSCollection<ReferenceSampleRecordAttributeValue> IParent<ReferenceSampleRecordAttributeValue>.GetChildCollection(ReferenceSampleRecordAttributeValue child)
        {
            return AttributeValues;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Uses reference equality with the child kind singleton; any other kind is resolved by
            // the base class.
            if(ReferenceEquals(kind, AbstractSampleRecordAttributeValueKind<ReferenceSampleRecordAttributeValue.Kind>.Instance))
            {
                return AttributeValuesCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// Singleton type descriptor for this record: tag name "ReferenceSampleRecord", display
        /// name "Example Record", excluded from auto-doc, and no stored text resources.
        /// </summary>
        public sealed class Kind : AbstractSampleRecordKind<Kind>
        {
            public override string TagName
            {
                get { return "ReferenceSampleRecord"; }
            }

            public override string DisplayName
            {
                get { return "Example Record"; }
            }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // The loader and merge paths both use the private key constructor, which sets up
                // the empty collection but runs neither OnAfterInit nor the write lock.
                return new ReferenceSampleRecord(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceSampleRecord(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // The base rules must pass, and the parent kind must be exactly the
                // ReferenceEntity kind singleton.
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractEntityKind<ReferenceEntity.Kind>.Instance);
            }

            public override bool StoresTextResources
            {
                get { return false; }
            }

            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.version31;

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                // Declares no properties and no runtime properties of its own; the record's
                // content lives entirely in its AttributeValues children.
                get { return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>(); }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AttributeValuesCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// Forwards to the IParent overload through an explicit cast, which throws if the given
        /// ReferenceEntity does not implement IParent&lt;ReferenceSampleRecord&gt;.
        /// </summary>
        public ReferenceSampleRecord(ReferenceEntity parent) : this((IParent<ReferenceSampleRecord>)parent)
        {
        }

        public ReferenceSampleRecord(IParent<ReferenceSampleRecord> parent) : base(parent.AsAbstractObject)
        {
            _attributeValues = Collections.EmptyCollection<ReferenceSampleRecordAttributeValue>();
            // OnAfterInit runs while the write lock is held, and the finally block releases the
            // lock even if OnAfterInit throws.
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        private ReferenceSampleRecord(ObjectKey key)
            : base(key)
        {
            _attributeValues = Collections.EmptyCollection<ReferenceSampleRecordAttributeValue>();
        }

        public ReferenceSampleRecord(IUndoDeserializer reader)
            : base(reader)
        {
            _attributeValues = Collections.EmptyCollection<ReferenceSampleRecordAttributeValue>();
            // Reads the base state first and then the collection, the same order Serialize writes
            // them. A null read is replaced with the empty collection so that the field is never
            // null.
            reader.Read(out _attributeValues);
            if(_attributeValues == null)
            {
                _attributeValues = Collections.EmptyCollection<ReferenceSampleRecordAttributeValue>();
            }
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The collection is written after the base state, and only when the writer's
            // ShouldSerialize accepts its metadata.
            if(writer.ShouldSerialize(AttributeValuesCollectionMetadata))
            {
                writer.Write(AttributeValues);
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            // Base children load first; attribute values then load into
            // CollectionIndex.AttributeValues, which goes through InitializeCollectionDuringLoad
            // above.
            base.InnerLoadChildren(loader);
            if(loader.ShouldLoad(AttributeValuesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.AttributeValues);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if(saver.ShouldSave(this, AttributeValuesCollectionMetadata))
            {
                // Children are saved sorted by AttributeIndex, not in collection order. For
                // example, values with indexes 2, 0, 1 are written as 0, 1, 2. The count is passed
                // along with them.
                saver.SaveChildren(this, AttributeValuesCollectionMetadata, AttributeValues.OrderBy(o=>o.AttributeIndex), AttributeValues.Count);
            }
        }

        /// <summary>
        /// Creates a new scope entry on each call; nothing is cached here.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceSampleRecordScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceSampleRecordScopeCache(this);
        }

        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built on first access, with one descriptor that wraps the AttributeValues
                // children.
                if(specificProperties == null)
                {
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                    {
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.AttributeValues, nameof(AttributeValues)),
                    };
                }
                return specificProperties;
            }
        }

        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type object so concurrent callers build the shared list only once.
                // inheritedProperties is always empty here, so the combined list holds just the
                // specific descriptors, reordered by CustomizePropertiesOrder. Later calls return
                // that same list instance.
                lock(typeof(ReferenceSampleRecord))
                {
                    if(inheritedProperties == null)
                    {
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                    }
                    if(propertyCollection == null)
                    {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        public override IEnumerable<AbstractAttributeValue> GetAttributeValues()
        {
            // Returns a lazy Cast over the live collection, so enumerating it later shows the
            // collection's contents at that point.
            return AttributeValues.Cast<AbstractAttributeValue>();
        }

        /// <summary>
        /// Adds no scope entries beyond those from the base sample-record cache; the Owner property
        /// only narrows the type of the owner field.
        /// </summary>
        private class ReferenceSampleRecordScopeCache : AbstractSampleRecordScopeCache
        {
            private new ReferenceSampleRecord Owner => (ReferenceSampleRecord)owner;

            public ReferenceSampleRecordScopeCache(ReferenceSampleRecord owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private class ReferenceSampleRecordScopeEntry : AbstractSampleRecordScopeEntry
        {
            /// <summary>
            /// Narrows the base owner object to this record type; the cast throws if the owner is
            /// of another type, though the constructor only accepts a ReferenceSampleRecord.
            /// </summary>
            private new ReferenceSampleRecord Owner => (ReferenceSampleRecord)base.OwnerObject;

            public ReferenceSampleRecordScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceSampleRecord owner)
                : base(parent, context, owner)
            {
            }
        }
    }
}
