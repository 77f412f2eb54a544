/*
 * Supplies the child-collection plumbing of CustomClient: seven child collections (properties,
 * actions, callback flows, structures, entities, extended properties, metadata), each reached
 * through an integer CollectionIndex, plus lookups that map a requested child type or kind to the
 * collections that can hold it. Property setters record a field change through Operations before
 * swapping a collection reference. The structures and entities collections are loaded on demand,
 * each guarded by its own loaded flag. During load, InitializeCollectionDuringLoad replaces each
 * collection with a sized one and keeps any system-structure children already present. The
 * IParent<CustomProperty> implementation routes adds and removals of custom properties through the
 * owning eSpace's scope-cache wrapper, then raises collection-update notifications.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic.Integrations;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using C5;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a Client in a Integration object in Service Studio.
    /// </summary>
    public partial class CustomClient : AbstractObject, BridaNia.Model.Logic.Integrations.IIntegration, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.Logic.Integrations.IClient, ServiceStudio.PluginAPI.Model.Integration.ICustomClient, ServiceStudio.PluginAPI.Model.ICustomObjectWithExtendedProperties, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer, IParent<CustomProperty>
    {
        /// <summary>
        /// Passed by reference to EnsureCacheableCollectionIsLoaded from the CustomStructures
        /// getter and from TryGetChildCollection, so that helper can track loading of collection
        /// index 183; this flag is the only per-instance state for that lazy load.
        /// </summary>
        private bool _customStructuresIsLoaded;
        /// <summary>
        /// Counterpart of _customStructuresIsLoaded for the CustomEntities collection at index 184,
        /// passed by reference from the same two places.
        /// </summary>
        private bool _customEntitiesIsLoaded;
        /// <summary>
        /// Maps a requested child type to the collections of this client that may hold children of
        /// that type directly, in a fixed order. Matching uses exact typeof equality, so a type
        /// matches only if it is listed itself. A subclass or unlisted type fails every test,
        /// yields nothing, and reaches CheckIfTypeIsInTypesForESpaceElementSelector. For example,
        /// asking for AbstractRecord yields the structures metadata, then the entities metadata,
        /// and stops at yield break; asking for CustomProperty yields only the properties metadata.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // AbstractActionSignature maps to actions only, while the IAction and
            // IInputParametersProvider cases below also yield the callback flows collection.
            if (typeof(Type) == typeof(AbstractActionSignature)) { yield return CustomActionsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractEntity)) { yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractNamedRecord)) { yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractRecord)) { yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractReferenceableEntity)) { yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractSerializableType)) { yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractStructure)) { yield return CustomStructuresCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractType)) { yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractURLSerializableType)) { yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(CustomProperty)) { yield return CustomPropertiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ExtendedProperty)) { yield return ExtendedPropertiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractCustomActionFlow)) { yield return CustomCallbackFlowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) { yield return CustomActionsCollectionMetadata; yield return CustomCallbackFlowsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) { yield return CustomActionsCollectionMetadata; yield return CustomCallbackFlowsCollectionMetadata; yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) { yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) { yield return CustomActionsCollectionMetadata; yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget)) { yield return CustomActionsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget)) { yield return CustomActionsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) { yield return CustomActionsCollectionMetadata; yield return CustomCallbackFlowsCollectionMetadata; yield break; }
            // IIntermediateObject yields only the properties, extended properties and metadata
            // collections; actions, flows, structures and entities are not offered for it.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return CustomPropertiesCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield return MetadataCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) { yield return ExtendedPropertiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) { yield return CustomActionsCollectionMetadata; yield return CustomCallbackFlowsCollectionMetadata; yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithInheritedIsMultitenant)) { yield return CustomEntitiesCollectionMetadata; yield break; }
            // IObjectWithMetadata yields six collections, but not the Metadata collection itself.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return CustomPropertiesCollectionMetadata; yield return CustomActionsCollectionMetadata; yield return CustomCallbackFlowsCollectionMetadata; yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return CustomPropertiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return CustomActionsCollectionMetadata; yield return CustomCallbackFlowsCollectionMetadata; yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) { yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return CustomActionsCollectionMetadata; yield return CustomCallbackFlowsCollectionMetadata; yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return CustomPropertiesCollectionMetadata; yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement)) { yield return CustomStructuresCollectionMetadata; yield return CustomEntitiesCollectionMetadata; yield break; }
            // Because this method is an iterator, the call runs only when a caller enumerates past
            // the point where no branch matched; in that case the sequence yields no collections.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Ordered list of custom properties at collection index 185. Its private setter is reached
        /// from IParent&lt;CustomProperty&gt;.AddChild. CreateChangeField is called with the getter
        /// and setter delegates before the field is overwritten, so the record is made while the
        /// old value is still in place; assigning the same instance records nothing.
        /// </summary>
        public ISSSequence<CustomProperty> CustomProperties
        {
            get
            {
                return _customProperties;
            }
            private set
            {
                if (_customProperties != value)
                {
                    Operations.CreateChangeField<CustomClient, ISSSequence<CustomProperty>>(this, _customPropertiesGetter, _customPropertiesSetter);
                    _customProperties = value;
                }
            }
        }

        /// <summary>
        /// Custom actions at index 180. This is an ISSCollection rather than a sequence, so
        /// MergeSequencesOrder does not reorder it. The setter follows the same record-then-assign
        /// rule as CustomProperties.
        /// </summary>
        public ISSCollection<CustomAction> CustomActions
        {
            get
            {
                return _customActions;
            }
            private set
            {
                if (_customActions != value)
                {
                    Operations.CreateChangeField<CustomClient, ISSCollection<CustomAction>>(this, _customActionsGetter, _customActionsSetter);
                    _customActions = value;
                }
            }
        }

        /// <summary>
        /// Callback flows at index 182, with the same record-then-assign setter as the other
        /// non-cacheable collections.
        /// </summary>
        public ISSCollection<ServiceStudio.Model.Flows.CustomCallbackFlow> CustomCallbackFlows
        {
            get
            {
                return _customCallbackFlows;
            }
            private set
            {
                if (_customCallbackFlows != value)
                {
                    Operations.CreateChangeField<CustomClient, ISSCollection<ServiceStudio.Model.Flows.CustomCallbackFlow>>(this, _customCallbackFlowsGetter, _customCallbackFlowsSetter);
                    _customCallbackFlows = value;
                }
            }
        }

        /// <summary>
        /// Custom structures at index 183, loaded on demand. Every get first passes the index and
        /// _customStructuresIsLoaded to EnsureCacheableCollectionIsLoaded, so merely reading this
        /// property can trigger loading. Code that only needs an emptiness test should use
        /// ChildCollectionIsEmpty, which bypasses this getter.
        /// </summary>
        public ISSCollection<CustomStructure> CustomStructures
        {
            get
            {
                this.EnsureCacheableCollectionIsLoaded(() => _customStructures, (CollectionIndex)(183), ref _customStructuresIsLoaded);
                return _customStructures;
            }
            private set
            {
                if (_customStructures != value)
                {
                    // Uses the cacheable form of the change record, which also receives index 183,
                    // instead of the plain CreateChangeField used by the non-cacheable
                    // collections.
                    Operations.CreateChangeCacheableCollectionField<CustomClient, ISSCollection<CustomStructure>>(this, _customStructuresGetter, _customStructuresSetter, (CollectionIndex)(183));
                    _customStructures = value;
                }
            }
        }

        /// <summary>
        /// Custom entities at index 184, with the same on-demand loading in the getter and the same
        /// cacheable change record in the setter as CustomStructures.
        /// </summary>
        public ISSCollection<CustomEntity> CustomEntities
        {
            get
            {
                this.EnsureCacheableCollectionIsLoaded(() => _customEntities, (CollectionIndex)(184), ref _customEntitiesIsLoaded);
                return _customEntities;
            }
            private set
            {
                if (_customEntities != value)
                {
                    Operations.CreateChangeCacheableCollectionField<CustomClient, ISSCollection<CustomEntity>>(this, _customEntitiesGetter, _customEntitiesSetter, (CollectionIndex)(184));
                    _customEntities = value;
                }
            }
        }

        /// <summary>
        /// Ordered extended properties at index 108; this is one of the three sequences reordered
        /// by MergeSequencesOrder.
        /// </summary>
        public ISSSequence<ExtendedProperty> ExtendedProperties
        {
            get
            {
                return _extendedProperties;
            }
            private set
            {
                if (_extendedProperties != value)
                {
                    Operations.CreateChangeField<CustomClient, ISSSequence<ExtendedProperty>>(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                    _extendedProperties = value;
                }
            }
        }

        /// <summary>
        /// Ordered metadata entries at index 398, typed as AbstractMetadata, matching the
        /// AbstractMetadataKind check in AcceptsKindInCollection.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField<CustomClient, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Applies the foreign object's child ordering to the three ordered sequences during a
        /// merge. Match.ForeignObject is cast to CustomClient, so the matched object must be of
        /// this type. Each sequence is reordered only when the match does not skip its index and
        /// the local sequence is not null. A ChildMoved update is raised only when MergeOrderWith
        /// reports that the order changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            // The base class merges its own sequences before this class handles its three.
            base.MergeSequencesOrder();
            CustomClient foreignObj = (CustomClient)Match.ForeignObject;
            if (!Match.SkipProperty((CollectionIndex)(185)) && this.CustomProperties != null && this.CustomProperties.MergeOrderWith(foreignObj.CustomProperties))
            {
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved);
            }
            if (!Match.SkipProperty((CollectionIndex)(108)) && this.ExtendedProperties != null && this.ExtendedProperties.MergeOrderWith(foreignObj.ExtendedProperties))
            {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
            }
            if (!Match.SkipProperty((CollectionIndex)(398)) && this.Metadata != null && this.Metadata.MergeOrderWith(foreignObj.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        /// <summary>
        /// Lists the child collections in a fixed order: text resources first, which none of this
        /// file's switches handle and which therefore fall to the base class, then the seven
        /// collections declared here.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Decides whether a child kind may go into a given collection. The properties and extended
        /// properties cases require the exact singleton kind instance. The other cases use an is
        /// test, so derived kinds are also accepted. Every case here also requires
        /// childKind.IsAllowedIn(this), and unhandled indexes defer to the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case (CollectionIndex)(185): return childKind == CustomProperty.Kind.Instance && childKind.IsAllowedIn(this);
                case (CollectionIndex)(180): return childKind is CustomAction.Kind && childKind.IsAllowedIn(this);
                case (CollectionIndex)(182): return childKind is ServiceStudio.Model.Flows.CustomCallbackFlow.Kind && childKind.IsAllowedIn(this);
                case (CollectionIndex)(183): return childKind is CustomStructure.Kind && childKind.IsAllowedIn(this);
                case (CollectionIndex)(184): return childKind is CustomEntity.Kind && childKind.IsAllowedIn(this);
                case (CollectionIndex)(108): return childKind == ExtendedProperty.Kind.Instance && childKind.IsAllowedIn(this);
                // Any AbstractMetadataKind is accepted, matching the AbstractMetadata element type
                // of the Metadata sequence.
                case (CollectionIndex)(398): return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default: return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the backing field for a collection index without going through the property
        /// getters. For the two cacheable indexes, skipUnloadedObjects controls loading: false runs
        /// EnsureCacheableCollectionIsLoaded first, while true returns the field as it stands
        /// without starting a load.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case (CollectionIndex)(185): return _customProperties;
                case (CollectionIndex)(180): return _customActions;
                case (CollectionIndex)(182): return _customCallbackFlows;
                case (CollectionIndex)(183):
                    if (!skipUnloadedObjects)
                    {
                        this.EnsureCacheableCollectionIsLoaded(() => _customStructures, (CollectionIndex)(183), ref _customStructuresIsLoaded);
                    }
                    return _customStructures;
                case (CollectionIndex)(184):
                    if (!skipUnloadedObjects)
                    {
                        this.EnsureCacheableCollectionIsLoaded(() => _customEntities, (CollectionIndex)(184), ref _customEntitiesIsLoaded);
                    }
                    return _customEntities;
                case (CollectionIndex)(108): return _extendedProperties;
                case (CollectionIndex)(398): return _metadata;
                default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Prepares a child collection to receive loaded children, with capacity as the expected
        /// number of incoming items. Each case first asserts the collection's pre-load state: it
        /// must be read-only, or, when CollectionsContainingSystemObjectAreNotReadOnly is on,
        /// either read-only or at an index that may contain system objects. An empty collection is
        /// simply replaced. A non-empty one may hold only system-structure children, and these are
        /// copied into the new collection.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case (CollectionIndex)(185):
                    // MustBeTrue states a precondition only; the branch that follows does not
                    // depend on its outcome.
                    DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _customProperties.IsReadOnly || collectionIndex.MayContainSystemObjects() : _customProperties.IsReadOnly);
                    if (_customProperties.IsEmpty())
                    {
                        _customProperties = this.CreateSSSequence<CustomProperty>(CustomPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Existing children are expected to come from the system structure; any
                        // other child here breaks the load precondition.
                        DebugExtensions.MustBeTrue(_customProperties.All(x => x.FromSystemStructure));
                        // The previous sequence is kept so its items can be copied after the field
                        // is reassigned.
                        var oldNodes = _customProperties;
                        // Example: with capacity 4 and two system properties already present, the
                        // new sequence is created with capacity 6 and holds those two before
                        // loading adds the rest.
                        _customProperties = this.CreateSSSequence<CustomProperty>(CustomPropertiesCollectionMetadata, capacity + oldNodes.Count);
                        _customProperties.AddAll(oldNodes);
                    }
                    break;
                // Same pattern as the properties case, but it creates an ISSCollection instead of
                // a sequence.
                case (CollectionIndex)(180):
                    DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _customActions.IsReadOnly || collectionIndex.MayContainSystemObjects() : _customActions.IsReadOnly);
                    if (_customActions.IsEmpty())
                    {
                        _customActions = this.CreateSSCollection<CustomAction>(CustomActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_customActions.All(x => x.FromSystemStructure));
                        var oldNodes = _customActions;
                        _customActions = this.CreateSSCollection<CustomAction>(CustomActionsCollectionMetadata, capacity + oldNodes.Count);
                        _customActions.AddAll(oldNodes);
                    }
                    break;
                case (CollectionIndex)(182):
                    DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _customCallbackFlows.IsReadOnly || collectionIndex.MayContainSystemObjects() : _customCallbackFlows.IsReadOnly);
                    if (_customCallbackFlows.IsEmpty())
                    {
                        _customCallbackFlows = this.CreateSSCollection<ServiceStudio.Model.Flows.CustomCallbackFlow>(CustomCallbackFlowsCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_customCallbackFlows.All(x => x.FromSystemStructure));
                        var oldNodes = _customCallbackFlows;
                        _customCallbackFlows = this.CreateSSCollection<ServiceStudio.Model.Flows.CustomCallbackFlow>(CustomCallbackFlowsCollectionMetadata, capacity + oldNodes.Count);
                        _customCallbackFlows.AddAll(oldNodes);
                    }
                    break;
                // The field is assigned directly, so the private setter's change record and the
                // _customStructuresIsLoaded flag are left untouched during load.
                case (CollectionIndex)(183):
                    DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _customStructures.IsReadOnly || collectionIndex.MayContainSystemObjects() : _customStructures.IsReadOnly);
                    if (_customStructures.IsEmpty())
                    {
                        _customStructures = this.CreateSSCollection<CustomStructure>(CustomStructuresCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_customStructures.All(x => x.FromSystemStructure));
                        var oldNodes = _customStructures;
                        _customStructures = this.CreateSSCollection<CustomStructure>(CustomStructuresCollectionMetadata, capacity + oldNodes.Count);
                        _customStructures.AddAll(oldNodes);
                    }
                    break;
                case (CollectionIndex)(184):
                    DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _customEntities.IsReadOnly || collectionIndex.MayContainSystemObjects() : _customEntities.IsReadOnly);
                    if (_customEntities.IsEmpty())
                    {
                        _customEntities = this.CreateSSCollection<CustomEntity>(CustomEntitiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_customEntities.All(x => x.FromSystemStructure));
                        var oldNodes = _customEntities;
                        _customEntities = this.CreateSSCollection<CustomEntity>(CustomEntitiesCollectionMetadata, capacity + oldNodes.Count);
                        _customEntities.AddAll(oldNodes);
                    }
                    break;
                // Extended properties are rebuilt as an ordered sequence, like custom properties.
                case (CollectionIndex)(108):
                    DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects() : _extendedProperties.IsReadOnly);
                    if (_extendedProperties.IsEmpty())
                    {
                        _extendedProperties = this.CreateSSSequence<ExtendedProperty>(ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));
                        var oldNodes = _extendedProperties;
                        _extendedProperties = this.CreateSSSequence<ExtendedProperty>(ExtendedPropertiesCollectionMetadata, capacity + oldNodes.Count);
                        _extendedProperties.AddAll(oldNodes);
                    }
                    break;
                // Metadata is also rebuilt as a sequence, typed as AbstractMetadata.
                case (CollectionIndex)(398):
                    DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _metadata.IsReadOnly || collectionIndex.MayContainSystemObjects() : _metadata.IsReadOnly);
                    if (_metadata.IsEmpty())
                    {
                        _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        var oldNodes = _metadata;
                        _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity + oldNodes.Count);
                        _metadata.AddAll(oldNodes);
                    }
                    break;
                // Any index not declared in this class is initialized by the base class.
                default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
            }
        }

        /// <summary>
        /// Tests emptiness for each collection index. Indexes 183 and 184 are answered by negating
        /// CacheableCollectionHasChildren on the raw field. The getters are not used for them
        /// because they would call EnsureCacheableCollectionIsLoaded.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case (CollectionIndex)(185): return CustomProperties.IsEmpty();
                case (CollectionIndex)(180): return CustomActions.IsEmpty();
                case (CollectionIndex)(182): return CustomCallbackFlows.IsEmpty();
                case (CollectionIndex)(183): return !this.CacheableCollectionHasChildren(() => _customStructures, (CollectionIndex)(183));
                case (CollectionIndex)(184): return !this.CacheableCollectionHasChildren(() => _customEntities, (CollectionIndex)(184));
                case (CollectionIndex)(108): return this.ExtendedProperties.IsEmpty();
                case (CollectionIndex)(398): return this.Metadata.IsEmpty();
                default: return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Adds a custom property as a child. The collection is initialized for this owner and
        /// metadata, then assigned through the private setter, so a field change is recorded only
        /// if Initialize returns a different instance. The add result is checked with
        /// AndCheckResult. Both steps run inside DoModelChangeAffectingScopeCaches, which receives
        /// isLazyLoading. Notifications follow in order: OnAfterChildAdded, then a ChildCreated
        /// collection update.
        /// </summary>
        void IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                this.CustomProperties = this.CustomProperties.Initialize(this, CustomPropertiesCollectionMetadata);
                this.CustomProperties.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a custom property. The index is looked up and checked before the change, because
        /// IndexOf would no longer find the child after RemoveAt, and OnAfterChildRemoved needs its
        /// former position. The removal passes false for lazy loading. Unlike AddChild, the
        /// collection update (ChildDeleted) is raised before the after-removed hook.
        /// </summary>
        void IParent<CustomProperty>.RemoveChild(CustomProperty child)
        {
            int indexInParent = CustomProperties.IndexOf(child).AndCheckResult();
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                this.CustomProperties.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Passes a child's change up as a ChildUpdated collection update, forwarding the original
        /// change metadata, its owner and the ignoreChangeTracking flag unchanged, then runs
        /// OnAfterChildUpdated.
        /// </summary>
        void IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Custom properties have a single home collection, so the child argument is not inspected.
        /// </summary>
        CollectionMetadata IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child)
        {
            return CustomPropertiesCollectionMetadata;
        }

        /// <summary>
        /// Returns the CustomProperties getter for any child; that getter does not trigger lazy
        /// loading.
        /// </summary>
        ISSCollection<CustomProperty> IParent<CustomProperty>.GetChildCollection(CustomProperty child)
        {
            return CustomProperties;
        }
    } // CustomClient
} // ServiceStudio.Model
