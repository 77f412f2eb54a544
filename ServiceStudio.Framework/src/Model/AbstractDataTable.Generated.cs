/*
 * Keeps one ordered child collection of AbstractMetadata objects for a data-table model object and
 * routes every change to it through undo recording, scope-cache handling and update notifications.
 * The `_metadata` field starts as an empty placeholder sequence. It is replaced by a real sequence
 * either at load time in InitializeCollectionDuringLoad or on the first AddChild through
 * `Metadata.Initialize`. Structural edits run inside
 * `OwnerESpace.DoModelChangeAffectingScopeCaches`, then raise OnCollectionUpdate and the
 * derived-class callbacks. Binary save, XML load and save, and merge ordering all use the same
 * collection, gated by MetadataCollectionMetadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;

using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractDataTable : AbstractObject, ISSChildrenProvider<AbstractMetadata>, global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
    {
        /// <summary>
        /// Placeholder until a real sequence is created. When the feature flag is off,
        /// InitializeCollectionDuringLoad requires it to be read-only, so no code should add to it
        /// directly.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Static delegates that read and write the raw field, bypassing the Metadata setter. They
        /// are handed to `Operations.CreateChangeField` before the field is overwritten.
        /// </summary>
        private static readonly Func<AbstractDataTable, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<AbstractDataTable, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// Built once in the static constructor. It serves as the key for serialization checks,
        /// update notifications and the kind-to-collection lookup.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// These static caches are filled lazily on first access and then shared by every instance.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        #region Public Properties

        public abstract AbstractDataTableKind AbstractDataTableKind { get; }

        /// <summary>
        /// Sealed, so the object kind always comes from AbstractDataTableKind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return AbstractDataTableKind;
            }
        }

        #endregion Public Properties

        #region Public Interface
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            // A change is recorded only when a different sequence instance is assigned.
            // Reassigning the current sequence records nothing.
            private set
            {
                if (!ReferenceEquals(_metadata, value))
                {
                    Operations.CreateChangeField<AbstractDataTable, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Reorders the local children to follow the foreign match's order. The cast assumes the
        /// match is also an AbstractDataTable. ChildMoved is raised only when MergeOrderWith
        /// reports that the order actually changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            AbstractDataTable match = (AbstractDataTable)Match.ForeignObject;

            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {
                if (Metadata != null && Metadata.MergeOrderWith(match.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }
        #endregion Public Interface

        #region Public Methods

        /// <summary>
        /// For the Metadata collection, a kind is accepted only when it is an AbstractMetadataKind
        /// and its own IsAllowedIn check passes for this object. Other collection indexes are
        /// decided by the base class.
        /// </summary>
        public  override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return childKind is AbstractMetadataKind &&
                            childKind.IsAllowedIn(this);
            }

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the raw field, which may still be the empty placeholder. `skipUnloadedObjects`
        /// plays no part for this collection.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return _metadata;
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // With the flag off, the collection must still be the read-only placeholder. With
                // it on, it may also be a collection whose index allows system objects.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                // The common case: nothing loaded yet, so a new sequence is sized to the expected
                // child count.
                if (_metadata.IsEmpty())
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // Any items already present must come from system structure. They are carried
                    // over into a larger sequence. For example, a capacity of 3 with 2 existing
                    // items creates a sequence of capacity 5 that starts with those 2 items.
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    // Some system objects might already be present because they are serialized with IO_PublicAndSystemOwned (e.g. Events)
                    ISSSequence<AbstractMetadata> tempSSCollection = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + tempSSCollection.Count);
                    ((C5.IExtensible<AbstractMetadata>)_metadata).AddAll(tempSSCollection);
                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return Metadata.IsEmpty();
            }
            else
            {
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        #region IParent<AbstractMetadata> Methods
        /// <summary>
        /// Adds one child. On the first add, `Metadata.Initialize` replaces the placeholder, and
        /// the setter records that swap. OnAfterChildAdded runs before the ChildCreated
        /// notification.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });

            // Callback for derived classes
            OnAfterChildAdded(child);

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal because OnAfterChildRemoved receives the child's
            // former position. The order here is the reverse of AddChild: the ChildDeleted
            // notification first, then the callback.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards the original change metadata, its owner and the ignoreChangeTracking flag
        /// unchanged to the collection-level update.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

            // Callback for derived classes
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every AbstractMetadata child maps to the single Metadata collection, whatever the child
        /// is.
        /// </summary>
        CollectionMetadata global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }
        #endregion

        /// <summary>
        /// Any AbstractMetadataKind maps to the Metadata collection. Other kinds are resolved by
        /// the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            else
            {
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
        #endregion Public Methods

        #region Constructors

        protected AbstractDataTable(AbstractObject parent)
            : base(parent)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractDataTable(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        protected internal AbstractDataTable(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
            : base(parent, key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The undo reader may yield null. Null is replaced with the empty sequence, so members
        /// such as ChildCollectionIsEmpty and SaveChildren can dereference Metadata without a
        /// check.
        /// </summary>
        protected AbstractDataTable(IUndoDeserializer reader)
            : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read(out _metadata);
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        #endregion Constructors

        #region Serialization

        #region Binary Save
        /// <summary>
        /// Base data is written first, then the Metadata sequence, but only when the writer accepts
        /// this collection.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }
        }
        #endregion

        #region XML Load
        /// <summary>
        /// After the base children load, the Metadata children load only when the loader accepts
        /// MetadataCollectionMetadata.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }
        #endregion

        #region XML Save
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                // Passes the current count along with the sequence.
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        #endregion
        #endregion Serialization

        #region Properties

        #region Specific Properties
        /// <summary>
        /// Exposes the whole child collection as one wrapper descriptor. The null check is not
        /// locked, unlike PropertyCollection.
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                    {
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, nameof(Metadata))
                    };
                }

                return specificProperties;
            }
        }
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locked on the type object. `inheritedProperties` is only ever created empty
                // here, so the combined list is the specific descriptors after
                // CustomizePropertiesOrder.
                lock (typeof(AbstractDataTable))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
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
        #endregion Specific Properties

        #region Children Collections
        #endregion Children Collections

        #endregion Properties

        #region Documentation & Model Features

        /// <summary>
        /// The ElementsMetadata usage is added, with a null descriptor, when at least one child's
        /// kind has no model feature or has a feature other than ElementsMetadata. An empty
        /// collection, or one whose children all carry ElementsMetadata, adds nothing at this
        /// level.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // Since SystemDataTables can't be visible in Service Studio but might have children AbstractMetadata with a visible ModelFeature, lets first check if there are relevant children.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        #endregion Documentation & Model Features

        #region Scope
        /// <summary>
        /// Adds no entries beyond the base cache. The Owner accessor casts the stored owner back to
        /// AbstractDataTable.
        /// </summary>
        protected class AbstractDataTableScopeCache : AbstractObjectScopeCache
        {
            private AbstractDataTable Owner { get { return (AbstractDataTable)this.owner; } }

            public AbstractDataTableScopeCache(AbstractDataTable owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected class AbstractDataTableScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractDataTable Owner { get { return (AbstractDataTable)this.OwnerObject; } }

            public AbstractDataTableScopeEntry(ScopeEntry parent, AbstractObject context, AbstractDataTable owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion Scope

        #region Properties and global variables
        #region Children
        #endregion Children


        /// <summary>
        /// Sets up the raw-field delegates used for change recording and the collection metadata,
        /// which is typed by AbstractMetadataKind. The remaining arguments are passed as they
        /// stand.
        /// </summary>
        static AbstractDataTable()
        {
            _metadataGetter = (obj) => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;
            
            MetadataCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Metadata,
                null,
                false, false, true, false, false, false, false,
                null,
                "All",
                false,
                typeof(AbstractMetadataKind),
                false, true, false, false, true, false, false, false, false, false
            );
        }
        #endregion Properties and global variables

    }
}
