/*
 * A diagram node that stands for one entity on an entity diagram. Setting the entity goes through
 * SetEntity, which records undo, keeps the entity's referer list current, raises a property
 * update, and deletes the node whenever the new value is null; import, merge, reference
 * replacement and refresh all rely on that deletion. The node also owns a Metadata child sequence,
 * wired through IParent, undo serialization, XML load/save and merge reordering. It also supplies
 * display name, icon, merge id and scope entries from the entity, and decides which other diagram
 * entities it can be linked to.
 */
#pragma warning disable 109 // The member hides an inherited member
namespace ServiceStudio.Model
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections;
    using System.Diagnostics;
    using BridaNia.Model;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Common.FeatureManagement;
    using BridaNia.Model.Implementation;
    using MetaModel = BridaNia.MetaModel;
    using ServiceStudio.Merge;

    public static partial class Nodes
    {
    /// <summary>
    /// Represents a node that points to an Entity, used in ERDs.
    /// </summary>
    public sealed partial class DiagramEntity : AbstractNode, IFlowNode, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
    {
        /// <summary>
        /// Static accessors for the _entity and _metadata fields, assigned in the static
        /// constructor and passed to the undo system when those fields change.
        /// </summary>
        private static readonly Func<DiagramEntity, AbstractEntity> _entityGetter;
        private static readonly Func<DiagramEntity, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<DiagramEntity, AbstractEntity> _entitySetter;
        private static readonly Action<DiagramEntity, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// Per-instance cache for Properties, filled on first read.
        /// </summary>
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every DiagramEntity instance; PropertyCollection fills the last
        /// two under a lock on the type.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
    #region DiagramEntity.Kind

        /// <summary>
        /// Represents a <see cref="DiagramEntity"/> concept.
        /// </summary>
        public sealed partial class Kind : AbstractNodeKind<Kind>
        {
        }
    #endregion

        /// <summary>
        /// Passes a delegate that reads this.Metadata, rather than the current sequence, so a
        /// sequence swapped in later by AddChild or loading is still the one the wrapper is given.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); } }

        T IFlowNode.CreateMetadata<T>(string name, string managedBy) { return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy); }

        IEnumerable<ITextResource> IFlowNode.TextResources
        {
            get
            {
                // A node without a text resource container reports an empty sequence instead of
                // null.
                var textResources = this.TextResources?.Resources;
                return textResources ?? Enumerable.Empty<ITextResource>();
            }
        }

        void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the API culture enumeration to a CultureInfo before calling the model's own
            // translation method.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// The identifier/signature for objects of this class, which represent a specific kind of concept.
        /// </summary>
        public sealed override ServiceStudio.Model.AbstractNodeKind AbstractNodeKind
        {
            get { return ServiceStudio.Model.AbstractNodeKind<Nodes.DiagramEntity.Kind>.Instance; }
        }

        /// <summary>
        /// Does the work only when the reference really changes: under the write lock it records
        /// the undo change, stores the new value, registers this node as a referer of the new
        /// entity and unregisters it from the old one, then raises the Entity update. The reason
        /// argument is not read here.
        /// </summary>
        private void SetEntity(AbstractEntity value, SetReason reason)
        {
            if (!object.ReferenceEquals(_entity, value))
            {
                base.EnterWriteLock();
                try
                {
                    AbstractEntity previousValue = _entity;

                    // Created before _entity is overwritten, with the static getter and setter, so
                    // undo can restore the old reference.
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _entityGetter, _entitySetter, EntityPropertyDescriptor.PropertyCSharpType);

                    _entity = value;

                    if (_entity != null) _entity.AddReferer((ServiceStudio.Model.Interfaces.IReferer)this);
                    if (previousValue != null) previousValue.RemoveReferer((ServiceStudio.Model.Interfaces.IReferer)this);

                    OnPropertyUpdate(EntityPropertyMetadata);
                }
                finally
                {
                    base.ExitWriteLock();
                }
            }

            // Runs even when the reference did not change, so assigning null always deletes the
            // node, including a node whose entity is already null.
            if (value == null) base.Delete();
        }

        /// <summary>
        /// The 'Entity' property of the diagram entity.
        /// </summary>
        public AbstractEntity Entity
        {
            get { return _entity; }
            set { SetEntity(value, SetReason.PropertyChanged); }
        }

        public override bool SkipValidation
        {
            get { return true; }
        }

        public override bool SupportsFind
        {
            get { return true; }
        }

        /// <summary>
        /// The display name of this object.
        /// </summary>
        public sealed override string DisplayName
        {
            get
            {
                // The name comes from the entity as it is shown where referenced from this node;
                // base.DisplayName is used only when no entity is set.
                if (this.Entity != null)
                    return this.Entity.GetDisplayNameUsedInReference(this);

                return base.DisplayName;
            }
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Only Entity is listed, matching DisplayName, which reads nothing else from this node.
        /// </summary>
        public sealed override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return DiagramEntity.EntityPropertyDescriptor;
                yield break; 
            }
        }

        /// <summary>
        /// All properties of this kind.
        /// </summary>
        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance as the base descriptors followed by the Entity
                // descriptor, copied to an array so later reads return the same cached list.
                return properties ?? (properties = ((IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor>)base.Properties).Concat(DiagramEntity.EntityPropertyDescriptor).ToArray());
            }
        }

        /// <summary>
        /// Gets a property descriptor given its name.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // Entity is matched by name here; every other name is resolved by the base class.
            if (name == DiagramEntity.EntityPropertyDescriptor.Name) return DiagramEntity.EntityPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Gets the collection metadata for all collections that may have children of the give type.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // For IIntermediateObject both Metadata and Links are listed; for IObjectWithMetadata
            // and Relationship only Links. Any other type yields nothing from this node after the
            // selector check below.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return DiagramEntity.MetadataCollectionMetadata;

                yield return AbstractNode.LinksCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return AbstractNode.LinksCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Links.Relationship))
            {
                yield return AbstractNode.LinksCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Gets the collection metadata for all collections that may have children of the give type, only ones where this is their type.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Unlike the method above, IIntermediateObject yields only Metadata here, since Links
            // is not listed as a direct match for that type.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return DiagramEntity.MetadataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return AbstractNode.LinksCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Links.Relationship))
            {
                yield return AbstractNode.LinksCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    #region DiagramEntity.Metadata

        /// <summary>
        /// The setter is private and only acts on a new reference, recording undo before swapping
        /// the sequence.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (!object.ReferenceEquals(_metadata, value))
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);

                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Reorders the local Metadata sequence to follow the matched foreign node, unless the
        /// merge skips that collection.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The matched foreign object must be a DiagramEntity; the cast runs before the skip
            // check.
            DiagramEntity diagramEntityMatch = (DiagramEntity)Match.ForeignObject;

            if (MergeExtensions.SkipProperty(Match, CollectionIndex.Metadata))
            {
                return;
            }

            if (Metadata != null)
            {
                // ChildMoved is raised only when MergeOrderWith reports that the order actually
                // changed.
                if (Metadata.MergeOrderWith(diagramEntityMatch.Metadata))
                {
                    base.OnCollectionUpdate(Model.Nodes.DiagramEntity.MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }

        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Child collections are reported in this fixed order: text resources, Metadata,
                // then Links.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return DiagramEntity.MetadataCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
                yield break;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                // The Metadata collection accepts only metadata kinds that also report themselves
                // allowed in this node.
                case CollectionIndex.Metadata: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default: return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        protected override ServiceStudio.Model.ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                // Returns the field itself; skipUnloadedObjects is not consulted for Metadata.
                case CollectionIndex.Metadata: return _metadata;
                default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// During load, replaces the Metadata placeholder with a real sequence sized for the
        /// incoming children.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    // The existing sequence must be read-only; when the feature flag is on, a
                    // writable one is also accepted if the collection may hold system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    else
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());

                    // An empty sequence is replaced by a new one of exactly the given capacity.
                    if (_metadata.IsEmpty())
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, Model.Nodes.DiagramEntity.MetadataCollectionMetadata, capacity);
                    else
                    {
                        // Items already present must all come from the system structure. They are
                        // kept at the front of a larger sequence: with capacity 3 and 2 existing
                        // items the new sequence has capacity 5 and those items at indexes 0 and
                        // 1.
                        DebugExtensions.MustBeTrue(((IEnumerable<AbstractMetadata>) _metadata).All(x => x.FromSystemStructure));
                        ISSSequence<AbstractMetadata> previousItems = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, Model.Nodes.DiagramEntity.MetadataCollectionMetadata, capacity + previousItems.Count);
                        _metadata.AddAll(previousItems);
                    }
                    break;
                default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata: return this.Metadata.IsEmpty();
                default: return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

#region DiagramEntity : IParent<AbstractMetadata>

        /// <summary>
        /// Adds a metadata child inside the scope-cache change block, then runs OnAfterChildAdded
        /// and raises ChildCreated after the block finishes.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                // Passes the current sequence through Collections.Initialize and assigns the
                // result through the private setter, so any replacement is recorded for undo.
                this.Metadata = Collections.Initialize<AbstractMetadata>(this.Metadata, this, Model.Nodes.DiagramEntity.MetadataCollectionMetadata);
                // The result of Add is checked.
                DebugExtensions.AndCheckResult(this.Metadata.Add(child));
            });
            this.OnAfterChildAdded(child);
            base.OnCollectionUpdate(Model.Nodes.DiagramEntity.MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken and checked before removal because it is passed to
            // OnAfterChildRemoved afterwards; here the collection update is raised before the
            // after-hook, the reverse of AddChild.
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>) this.Metadata).IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                this.Metadata.RemoveAt(indexInParent);
            });

            base.OnCollectionUpdate(Model.Nodes.DiagramEntity.MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside a metadata child is reported as ChildUpdated on the Metadata collection,
        /// carrying the original change metadata and owner through.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            base.OnCollectionUpdate(Model.Nodes.DiagramEntity.MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child belongs to the single Metadata collection, so the argument is not
        /// inspected.
        /// </summary>
        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return Model.Nodes.DiagramEntity.MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }

#endregion

        /// <summary>
        /// Any metadata kind maps to the Metadata collection; other kinds are resolved by the base
        /// class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            switch (kind)
            {
                case AbstractMetadataKind _:
                    return Model.Nodes.DiagramEntity.MetadataCollectionMetadata;
                default:
                    return base.GetChildCollectionMetadataForKind(kind);
            }
        }
    #endregion

        /// <summary>
        /// Builds the field accessors, the Entity property metadata, the Metadata collection
        /// metadata and the Entity property descriptor once per type.
        /// </summary>
        static DiagramEntity()
        {
            _entityGetter = obj => obj._entity;
            _entitySetter = (obj, val) => obj._entity = val;

            EntityPropertyMetadata = new PropertyMetadata("Entity", "Entity", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

            _metadataGetter = obj => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            // The descriptor reads and writes through the Entity property, so edits made through
            // it go through SetEntity with its undo, referer bookkeeping and delete-on-null.
            DiagramEntity.EntityPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<Nodes.DiagramEntity, AbstractEntity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(MetaModel.Enumerations.PropertyType.EntityIdentifier, "Entity", "Entity", null, null, false, false, false, true, true, false, true, obj => null, null), o => DiagramEntity.EntityPropertyMetadata, obj => obj.Entity, (obj, val) => obj.Entity = val);
        }

        /// <summary>
        /// The typed constructors for entity, flow and web content parents all forward to the
        /// IParent&lt;AbstractNode&gt; constructor.
        /// </summary>
        public DiagramEntity(AbstractEntity parent, AbstractEntity entity)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, entity)
        {
        }

        public DiagramEntity(AbstractFlow parent, AbstractEntity entity)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, entity)
        {
        }

        public DiagramEntity(NRNodes.AbstractWebInteractiveContentNode parent, AbstractEntity entity)
            : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, entity)
        {
        }

        /// <summary>
        /// Starts Metadata as the shared empty placeholder, then sets Entity through its setter
        /// inside the write lock so the referer is registered and undo recorded, and runs
        /// OnAfterInit before the lock is released.
        /// </summary>
        [ModelAPIConstructor]
        public DiagramEntity(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, AbstractEntity entity)
            : base(parent)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                this.Entity = entity.AndCheckNotNull();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used when loading by key: only the placeholder is set, and _entity is filled later by
        /// LoadPropertyAttributes.
        /// </summary>
        private DiagramEntity(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Reads the entity and then the metadata, in the order Serialize writes them, storing both
        /// straight into the fields without SetEntity.
        /// </summary>
        public DiagramEntity(ServiceStudio.Undo.IUndoDeserializer reader)
            : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read(out _entity);
            reader.Read(out _metadata);

            // A null sequence read back is replaced by the placeholder so Metadata is never null
            // after undo deserialization.
            if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);

            // Each part is written only when the writer's ShouldSerialize accepts its metadata.
            if (writer.ShouldSerialize(ServiceStudio.Model.Nodes.DiagramEntity.EntityPropertyMetadata)) writer.Write(_entity);
            if (writer.ShouldSerialize(ServiceStudio.Model.Nodes.DiagramEntity.MetadataCollectionMetadata)) writer.Write(this.Metadata);
        }

        public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            // Stores the loaded reference directly, without undo, referer registration or deletion
            // on null.
            _entity = loader.LoadReference<AbstractEntity>(this, ServiceStudio.Model.Nodes.DiagramEntity.EntityPropertyMetadata);
        }

        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, ServiceStudio.Model.Nodes.DiagramEntity.EntityPropertyMetadata)) saver.SaveReference(this, ServiceStudio.Model.Nodes.DiagramEntity.EntityPropertyMetadata, null, _entity);
        }

        protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // Metadata children are loaded only when the loader accepts that collection.
            if (loader.ShouldLoad(DiagramEntity.MetadataCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            // Metadata children are saved only when the saver accepts that collection, with their
            // count passed in.
            if (saver.ShouldSave(this, DiagramEntity.MetadataCollectionMetadata)) saver.SaveChildren(this, DiagramEntity.MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }

        /// <summary>
        /// When the entity this node points to is replaced, the replacement is assigned through
        /// SetEntity. A replacement that is not an AbstractEntity becomes null, and the node is
        /// then deleted.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_entity != null && previousObject == _entity)
            {
                AbstractEntity castedNewValue = newObject as AbstractEntity;
                SetEntity(castedNewValue, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Change tracking must be off here; the field is cleared directly, so no undo step,
        /// referer removal or deletion happens.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_entity != null && previousObject == _entity)
            {
                _entity = null;
            }
        }

        /// <summary>
        /// Yields the base class's referenced objects first, then the entity when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }

                if (_entity != null) yield return _entity;
            }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // Raises the Entity update only when the merge actually set that property.
            if (wasSet(EntityPropertyMetadata)) OnPropertyUpdate(EntityPropertyMetadata);
        }

        /// <summary>
        /// Takes the Entity of the matched foreign node and maps it to the local model, or records
        /// Entity as skipped when the merge excludes it.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            var match = (DiagramEntity)Match.ForeignObject;

            if (MergeExtensions.SkipProperty(Match, EntityPropertyMetadata))
            {
                skippedProperties.Add(EntityPropertyMetadata);
                return;
            }

            // A missing foreign entity, or one whose local counterpart is a zombie, becomes null;
            // SetEntity then deletes this node.
            var newValue = match.Entity == null ? null : (AbstractEntity)MatchTree.ForeignToLocal(match.Entity);
            if (newValue != null && newValue.IsZombie)
                newValue = null;

            SetEntity(newValue, SetReason.Merge);
        }

        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
        {
            return new Nodes.DiagramEntity.DiagramEntityScopeEntry(parent, context, this);
        }

        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new Nodes.DiagramEntity.DiagramEntityScopeCache(this);
        }
        /// <summary>
        /// After an import or merge, a node left without an entity is deleted and refresh stops;
        /// otherwise the Entity value is coerced while keeping the previous one.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (Entity == null)
                {
                    Delete();
                    return;
                }
            }

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                EntityPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Shared by every instance: the Entity descriptor plus a wrapper exposing the
                // Metadata children as a property.
                return specificProperties ??
                  (specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                  {
                        EntityPropertyDescriptor,
                        new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                  });
            }
        }

        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type so concurrent first reads build the shared list only once.
                lock (typeof(Nodes.DiagramEntity))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        // inheritedProperties is always empty here, so the list holds the specific
                        // descriptors, reordered by CustomizePropertiesOrder.
                        propertyCollection.AddRange(inheritedProperties);   
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void InnerAddModelFeaturesUsages(System.Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // Reports ElementsMetadata use when any metadata child's kind has no model feature or
            // a different one; with no children, or only children whose feature is
            // ElementsMetadata, nothing is added.
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }

        /// <summary>
        /// Builds a node with only the empty Metadata placeholder; no entity is assigned here.
        /// </summary>
        private DiagramEntity(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
            : base(parent)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            OnAfterInit();
        }

        protected override ServiceStudio.Hashes.MergeId InnerGetMergeId()
        {
            // The merge id is the entity's, so a node matches the node for the same entity on the
            // other side; Entity must be set, or this throws.
            return this.Entity.GetMergeId();
        }

        /// <summary>
        /// The icon for this object
        /// </summary>
        public override Icon Icon
        {
            get
            {
                // Requires Entity to be set; a null entity throws here.
                return Entity.Icon;
            }
        }

        /// <summary>
        /// When Entity was set during refresh, the parent must be an EntityDiagram. If another
        /// direct child of that diagram already points to the same entity, this node's entity is
        /// cleared, which deletes it through SetEntity; otherwise the diagram is told about the new
        /// node.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(EntityPropertyMetadata) && Entity != null)
            {
                var parentDiagram = (Flows.EntityDiagram)Parent;
                var repeatedNodouts = parentDiagram.GetDirectChildrenOfType<DiagramEntity>().Where(diagramEntity => diagramEntity.Entity == Entity && diagramEntity != this);
                if (repeatedNodouts.Any())
                {
                    Entity = null;
                }
                else
                {
                    parentDiagram.OnNewDiagramEntity(this);
                }
            }
        }

        public override Pair<AbstractLinkKind, string> GetNextLinkKindAndDisplayName()
        {
            // New links from this node are relationships with no preset display name.
            return Pair.Create((AbstractLinkKind)AbstractLinkKind<Links.Relationship.Kind>.Instance, (string)null);
        }

        public AbstractObject ConcreteObject
        {
            // The concrete object behind this node is its entity, which may be null.
            get { return this.Entity; }
        }

        public override bool AllowsLinks
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only another DiagramEntity can be a target. The source entity needs an identifier, the
        /// target must not be a reference element, and a static target needs a static source. For
        /// example, static to static is allowed, non-static to static is refused, and any source
        /// may link to a non-static target.
        /// </summary>
        public override bool CanBeLinkedTo(AbstractNode destination)
        {
            if (destination is DiagramEntity destinationDiagramEntity)
            {
                AbstractEntity thisEntity = this.Entity;
                AbstractEntity destinationEntity = destinationDiagramEntity.Entity;

                return thisEntity.GetIdentifier() != null                   // The source must have a valid identifier
                    && !(destinationEntity is Model.Interfaces.IReferenceElement)
                    && (!destinationEntity.IsStaticEntity || destinationEntity.IsStaticEntity == thisEntity.IsStaticEntity);
            }

            return false;
        }
    }
    }
}
