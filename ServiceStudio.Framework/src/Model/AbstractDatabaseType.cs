/*
 * Gives database-type model objects an ordered child collection of metadata objects and connects
 * it to the model's add, remove and update notifications, undo serialization, XML load and save,
 * merge ordering and property listing. Children arrive through the IParent AddChild path. It
 * replaces the empty placeholder sequence inside a scope-cache-affecting change, then raises
 * child-added and collection-update notifications. Removal raises the same two kinds of
 * notification in the opposite order. The Metadata setter records a field change through the
 * static getter and setter delegates before assigning. During load, InitializeCollectionDuringLoad
 * swaps the placeholder for a sized sequence and keeps any system-structure entries already
 * present.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.CopyPaste;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.API;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Scope;
using BridaNia.Model.Types;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public abstract partial class AbstractDatabaseType : AbstractURLSerializableType,
        IParent<AbstractMetadata>,
        BridaNia.Model.Types.IType {
        /// <summary>
        /// Starts as the empty placeholder and is replaced only when a child is added or loading
        /// initializes the collection, so readers must accept the placeholder.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Static, so one lazily built list is shared by every instance.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined list built once under the type lock in PropertyCollection and then returned as
        /// the same shared instance.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;

        #region Interface (IParent)
        /// <summary>
        /// Collections.Initialize gets the current sequence, this owner and the collection
        /// metadata, and its result goes back through the Metadata setter. The setter records a
        /// change only if a different instance comes back. AndCheckResult asserts that the add
        /// succeeded. The notifications run after the delegate, outside the change block.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata);

                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            // The index is taken before removal because OnAfterChildRemoved is given the child's
            // former position. AndCheckResult asserts that the child was found. Removal passes
            // false for isLazyLoading.
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change as ChildUpdated on the metadata collection, passing the
        /// original change metadata, its owner and the change-tracking flag through unchanged.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every child maps to the same collection, since this type adds only the metadata
        /// collection.
        /// </summary>
        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        /// <summary>
        /// Kinds derived from AbstractMetadataKind map to the metadata collection; all other kinds
        /// fall back to the base lookup.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region IType Methods
        /// <summary>
        /// Passes a lambda instead of the current sequence, so the wrapper reads whichever sequence
        /// Metadata holds when it evaluates it. The identity mapping exposes each AbstractMetadata
        /// as IMetadata.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata {
            get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        }

        /// <summary>
        /// Creates a metadata child of type T under this object through ModelFactory, with null as
        /// the second argument and managedBy as the only extra constructor argument.
        /// </summary>
        T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }
        #endregion


        public abstract AbstractDatabaseTypeKind AbstractDatabaseTypeKind { get; }

        /// <summary>
        /// Sealed so that subclasses supply their kind only through AbstractDatabaseTypeKind.
        /// </summary>
        public sealed override AbstractURLSerializableTypeKind AbstractURLSerializableTypeKind { get { return AbstractDatabaseTypeKind; } }


        #region Child / Parents Acessors
        #region Metadata
        #region Property

        public ISSSequence<AbstractMetadata>
            Metadata {
            get { return _metadata; }
            // The comparison is by reference, so assigning the same instance records nothing.
            // CreateChangeField runs while the field still holds the old value; swapping the two
            // lines would change what it sees.
            private set {
                if (_metadata != value) {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Static description of the only child collection, used by every notification, load, save,
        /// merge and acceptance check here. Its element kind is AbstractMetadataKind.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
            CollectionIndex.Metadata,
            null,
            false,
            false,
            true,
            false,
            false,
            false,
            false,
            null,
            "All",
            false,
            typeof(AbstractMetadataKind),
            false,
            true,
            false,
            false,
            true,
            false,
            false,
            false,
            false,
            false
            );

        /// <summary>
        /// These delegates read and write the private field directly, without going through the
        /// Metadata setter.
        /// </summary>
        static readonly Func<AbstractDatabaseType,
            ISSSequence<AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
        static readonly Action<AbstractDatabaseType,
            ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => { obj._metadata = val; };

        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// The empty try body with ExitWriteLock in finally takes and releases the write lock once
        /// after base construction. The key-only constructor does not do this.
        /// </summary>
        protected AbstractDatabaseType(AbstractObject parent)
            : base(parent) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try { } finally { ExitWriteLock(); }
        }
        protected AbstractDatabaseType(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        protected internal AbstractDatabaseType(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
            : base(parent, key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try { } finally { ExitWriteLock(); }
        }

        /// <summary>
        /// Reads the sequence that Serialize writes. A null result is replaced by the empty
        /// placeholder, so the field is non-null once construction ends.
        /// </summary>
        protected AbstractDatabaseType(IUndoDeserializer reader) : base(reader) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _metadata);

            if (_metadata == null)
                _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        #endregion

        /// <summary>
        /// Writes the metadata sequence only when the writer accepts this collection.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);

            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(Metadata);
        }

        /// <summary>
        /// Loads the metadata children by collection index, only when the loader accepts this
        /// collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(MetadataCollectionMetadata))
                 loader.LoadChildren(this, CollectionIndex.Metadata);

        }


        /// <summary>
        /// Saves the children together with an explicit count, only when the saver accepts this
        /// collection for this object.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);

        }


        /// <summary>
        /// Built on first access and then returned as the same list; it holds a single descriptor
        /// exposing the metadata children under the name Metadata.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                new ChildrenWrapperPropertyDescriptor(
                    CollectionIndex.Metadata,
                    "Metadata")
                    };
                }
                return specificProperties;
            }
        }
        /// <summary>
        /// Locking on the Type object makes the one-time build happen on one thread at a time.
        /// inheritedProperties is created empty and is not filled here. The combined list therefore
        /// holds the specific descriptors in the order that CustomizePropertiesOrder leaves them.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(AbstractDatabaseType)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        #region AbstractClasses.

        /// <summary>
        /// After the base merge, reorders the local sequence to match the foreign object's order
        /// unless the match skips this collection. ChildMoved is raised only when MergeOrderWith
        /// reports a change.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            AbstractDatabaseType foreignType = (AbstractDatabaseType)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata)) {
                if (Metadata != null){
                    if (Metadata.MergeOrderWith(foreignType.Metadata)){
                        OnCollectionUpdate(AbstractDatabaseType.MetadataCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }
        }

         /// <summary>
         /// A kind is accepted in the metadata collection only if it is a metadata kind and
         /// IsAllowedIn accepts this object. A non-metadata kind is rejected before IsAllowedIn
         /// runs.
         /// </summary>
         public override bool AcceptsKindInCollection (BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind){
                if (collectionIndex == CollectionIndex.Metadata){
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }


        /// <summary>
        /// Returns the raw field, including the empty placeholder; skipUnloadedObjects has no
        /// effect for this collection.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            if (collectionIndex == CollectionIndex.Metadata) {
                return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }


        /// <summary>
        /// The assertions require a read-only current field. With the feature flag on, a collection
        /// that may contain system objects is also allowed. Example: if the field holds two
        /// system-structure entries and capacity is 5, a new sequence sized 7 is created and the
        /// two entries are copied in first, ahead of later additions. If the field is empty, a
        /// fresh sequence with capacity 5 replaces it.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
            if (collectionIndex == CollectionIndex.Metadata) {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }

                if (_metadata.IsEmpty()) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    return;
                }
                _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                var tmp = _metadata;
                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + tmp.Count);
                _metadata.AddAll(tmp);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Checks the sequence itself, so the empty placeholder counts as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
            if (collectionIndex == CollectionIndex.Metadata) {
                return Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// When this object's compilation-interface hash is invalidated, it also invalidates that
        /// hash on referring entity attributes whose Type is exactly this object. Other referrers
        /// are left unchanged.
        /// </summary>
        protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated() {
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
            this.ReferersOfType<AbstractEntityAttribute>().Where(e => e.Type == this).Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface)); 
        }

        /// <summary>
        /// Casts the base owner to this type; AddEntries adds nothing beyond the base entries.
        /// </summary>
        protected class AbstractDatabaseTypeScopeCache : AbstractURLSerializableTypeScopeCache {
		    private new AbstractDatabaseType Owner { get { return (AbstractDatabaseType)owner; } }
		    
		    public AbstractDatabaseTypeScopeCache(AbstractDatabaseType owner) : base(owner) {
		
            }
		
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        protected class AbstractDatabaseTypeScopeEntry : AbstractURLSerializableTypeScopeEntry {
            /// <summary>
            /// Casts OwnerObject to this type for subclasses of this entry.
            /// </summary>
            private new AbstractDatabaseType Owner { get { return (AbstractDatabaseType)OwnerObject; } }
            public AbstractDatabaseTypeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractDatabaseType owner)
			    : base(parent, context, owner) {
			
            }
        }

        /// <summary>
        /// Records an ElementsMetadata usage when any metadata child's kind has a null or different
        /// model feature. For example, one child with ElementsMetadata and one with no feature
        /// records it; an empty sequence does not.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            if ((Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
        #endregion
    }
}
