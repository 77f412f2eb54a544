/*
 * Holds a service's child objects in seven typed collections: properties, actions, action flows,
 * callback flows, structures, extended properties and metadata. It answers indexed and per-type
 * queries about them for the generic model code. Each collection starts as an empty placeholder.
 * Loading swaps it for a writable collection, and model edits go through undo-recording private
 * setters and the explicit parent-interface add and remove methods. The structures collection
 * alone loads lazily, guarded by a loaded flag that every path reading it must pass to the loading
 * helper. Merging realigns only the three ordered sequences with the matched object's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Subjects;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Integrations;
using BridaNia.RuntimeCommon;

using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{

    /*<seodoc>Service</seodoc>*/
    public partial class CustomService : AbstractObject,
        BridaNia.Model.Logic.Integrations.IIntegration,
        BridaNia.Model.IObject,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.Logic.Integrations.IService,
        global::ServiceStudio.PluginAPI.Model.Integration.ICustomService,
        global::ServiceStudio.PluginAPI.Model.ICustomObject,
        global::ServiceStudio.PluginAPI.Model.IModelObjectWithName,
        global::ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        global::ServiceStudio.PluginAPI.Model.IModelObjectWithDescription,
        global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
        global::ServiceStudio.Model.Interfaces.IObject,
        global::ServiceStudio.Undo.ITrackableObject,
        global::ServiceStudio.Serialization.ISSSerializable,
        global::ServiceStudio.WeakReferences.IObjectWithIdentifier,
        global::ServiceStudio.Serialization.IXmlSerializable,
        global::ServiceStudio.Commands.ICommandTarget,
        global::ServiceStudio.Import.IImportTarget,
        global::ServiceStudio.CopyPaste.IPasteTarget,
        global::ServiceStudio.DragDrop.IDropTarget,
        global::ServiceStudio.DragDrop.IDraggableObject,
        global::ServiceStudio.Model.Interfaces.ICustomObject,
        global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
        global::ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        global::ServiceStudio.Model.Interfaces.IObjectWithDescription,
        global::ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        global::ServiceStudio.Model.Interfaces.IObjectWithModelFolder,
        global::ServiceStudio.Model.Interfaces.IReferer, Interfaces.IParent<CustomProperty>
    {
        // Every field starts as an empty placeholder rather than null, so getters and emptiness
        // checks work before loading. InitializeCollectionDuringLoad replaces these placeholders,
        // and the AddChild methods pass the current value through Collections.Initialize before
        // adding to it.
        private ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();
        private ISSCollection<CustomAction> _customActions = Collections.EmptyCollection<CustomAction>();
        private ISSCollection<Flows.CustomActionFlow> _customActionFlows = Collections.EmptyCollection<Flows.CustomActionFlow>();
        private ISSCollection<Flows.CustomCallbackFlow> _customCallbackFlows = Collections.EmptyCollection<Flows.CustomCallbackFlow>();
        private ISSCollection<CustomStructure> _customStructures = Collections.EmptyCollection<CustomStructure>();
        // Properties, extended properties and metadata are ordered sequences, so only they take
        // part in MergeSequencesOrder. The other four fields are unordered collections.
        private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        // Stays false until the structures have been loaded. It is passed by reference to the
        // loading helper from both the CustomStructures getter and TryGetChildCollection, so the
        // helper can record the load once and both paths can see it.
        private bool _customStructuresIsLoaded;
        // Lists which child collections may directly hold children of the given type, letting
        // searches skip collections that cannot contain it. Types not listed fall through to a
        // check against the element-selector types, and nothing is yielded for them.
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Each branch compares the generic argument for exact equality, not assignability. For
            // example, asking with AbstractRecord matches this chain's third test and yields only
            // the structures metadata. A subtype of a listed type that is not itself listed
            // matches no branch.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return CustomActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractNamedRecord))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractRecord))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractStructure))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            // CustomProperty children can only be in the properties collection, which matches the
            // exact-kind test in AcceptsKindInCollection for that index.
            if (typeof(Type) == typeof(CustomProperty))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ExtendedProperty))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }

            // Action-flow children may sit in either the action flow or the callback flow
            // collection, so both are yielded.
            if (typeof(Type) == typeof(Flows.AbstractCustomActionFlow))
            {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }

            // Actions and both flow kinds can all answer to IAction, so a search for IAction
            // visits three collections. It never visits properties, structures, extended
            // properties or metadata.
            if (typeof(Type) == typeof(IAction))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }

            // Each yield break stops at the first matching type, so a type listed twice would only
            // use its first branch.
            if (typeof(Type) == typeof(ICustomObject))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IDataSource))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return CustomActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return CustomActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield break;
            }

            // Only the three ordered child collections are yielded for this type, the same three
            // that MergeSequencesOrder handles.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            // Six collections are yielded here: every collection this class owns except metadata.
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IRecordType))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            // Properties, structures and extended properties are the collections listed for
            // referenceable elements. Actions and flows are not among them.
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ITopLevelReferenceableElement))
            {
                yield return CustomStructuresCollectionMetadata;
                yield break;
            }

            // Because the method is an iterator, this check runs only when a caller actually
            // enumerates the result, and only after no branch above has matched. Its return value
            // is not used, so the enumeration ends empty either way.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }



        /// <see cref="ICustomObject.CustomProperties"/>
        public ISSSequence<CustomProperty> CustomProperties
        {
            // Unlike CustomStructures, this getter does no loading and returns the field as
            // stored.
            get { return _customProperties; }
            // Setters record an undo change before assigning, and only when the value really
            // differs, so repeated assignments add no undo entries.
            private set
            {
                // The comparison is by reference because the field is an interface type. Assigning
                // a different collection with the same contents still counts as a change and
                // records undo.
                if (_customProperties != value)
                {
                    // The undo record is created while the field still holds the old value, so the
                    // ordering here must stay before the assignment. The getter and setter
                    // delegates let the undo system read and restore the field without going back
                    // through this property.
                    Undo.Operations.CreateChangeField<CustomService, ISSSequence<CustomProperty>>(this, _customPropertiesGetter, _customPropertiesSetter);
                    _customProperties = value;
                }
            }
        }
        /// <see cref="ICustomObject.CustomActions"/>
        public ISSCollection<CustomAction> CustomActions
        {
            get { return _customActions; }
            private set
            {
                if (_customActions != value)
                {
                    // Same pattern as CustomProperties: record the undo change, then assign, and
                    // only when the reference differs.
                    Undo.Operations.CreateChangeField<CustomService, ISSCollection<CustomAction>>(this, _customActionsGetter, _customActionsSetter);
                    _customActions = value;
                }
            }
        }
        /// <see cref="ICustomObject.CustomActionFlows"/>
        public ISSCollection<Flows.CustomActionFlow> CustomActionFlows
        {
            get { return _customActionFlows; }
            private set
            {
                if (_customActionFlows != value)
                {
                    Undo.Operations.CreateChangeField<CustomService, ISSCollection<Flows.CustomActionFlow>>(this, _customActionFlowsGetter, _customActionFlowsSetter);
                    _customActionFlows = value;
                }
            }
        }
        /// <see cref="ICustomObject.CustomCallbackFlows"/>
        public ISSCollection<Flows.CustomCallbackFlow> CustomCallbackFlows
        {
            get { return _customCallbackFlows; }
            private set
            {
                if (_customCallbackFlows != value)
                {
                    Undo.Operations.CreateChangeField<CustomService, ISSCollection<Flows.CustomCallbackFlow>>(this, _customCallbackFlowsGetter, _customCallbackFlowsSetter);
                    _customCallbackFlows = value;
                }
            }
        }
        /// <see cref="ICustomObject.CustomStructures"/>
        public ISSCollection<CustomStructure> CustomStructures
        {
            // Reading CustomStructures can trigger a load, so code that must not load should use
            // TryGetChildCollection with skipUnloadedObjects set instead.
            get
            {
                // Structures load lazily; the first read fills the collection and sets the loaded
                // flag, so later reads skip the load.
                EnsureCacheableCollectionIsLoaded(() => { return _customStructures; }, CustomStructuresCollectionMetadata.Index, ref _customStructuresIsLoaded);
                return _customStructures;
            }
            private set
            {
                if (_customStructures != value)
                {
                    // The undo record carries the collection index so undoing can restore the
                    // cacheable collection's loaded state along with the field.
                    Undo.Operations.CreateChangeCacheableCollectionField<CustomService, ISSCollection<CustomStructure>>(this, _customStructuresGetter, _customStructuresSetter, CustomStructuresCollectionMetadata.Index);
                    // Assigned after the undo record, which also captured the collection index.
                    _customStructures = value;
                }
            }
        }
        /// <see cref="IObjectWithExtendedProperties.ExtendedProperties"/>
        public ISSSequence<ExtendedProperty> ExtendedProperties
        {
            get { return _extendedProperties; }
            private set
            {
                if (_extendedProperties != value)
                {
                    Undo.Operations.CreateChangeField<CustomService, ISSSequence<ExtendedProperty>>(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                    _extendedProperties = value;
                }
            }
        }
        /// <see cref="IIntermediateObject.Metadata"/>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (_metadata != value)
                {
                    Undo.Operations.CreateChangeField<CustomService, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        // Aligns the order of the ordered sequences with the matched object from the other side of
        // a merge. Only sequences take part; the unordered action, flow and structure collections
        // have no order to merge.
        internal override void MergeSequencesOrder()
        {
            // The base class orders its own sequences first, and this override then handles the
            // three sequences declared here.
            base.MergeSequencesOrder();
            // The match must be a CustomService; the cast throws otherwise.
            var myMatch = (CustomService)this.Match.ForeignObject;
            // Properties the match marks as skipped keep their current order.
            if (!Match.SkipProperty(/*<seodoc>Object#CustomProperties</seodoc>*/CollectionIndex.CustomProperties))
            {
                var customPropertiesToOrderWith = this.CustomProperties;
                // A null sequence is skipped, and a ChildMoved update is raised only when the
                // merge actually changed the order.
                if (customPropertiesToOrderWith != null && customPropertiesToOrderWith.MergeOrderWith(myMatch.CustomProperties))
                {
                    OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null);
                }
            }
            if (!Match.SkipProperty(/*<seodoc>Object#ExtendedProperties</seodoc>*/CollectionIndex.ExtendedProperties))
            {
                var extendedPropertiesToOrderWith = this.ExtendedProperties;
                // MergeOrderWith returns whether the order changed, and a notification is raised
                // only when it returns true. For example, if the match's extended properties are
                // already in the same order, nothing is raised.
                if (extendedPropertiesToOrderWith != null && extendedPropertiesToOrderWith.MergeOrderWith(myMatch.ExtendedProperties))
                {
                    OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null);
                }
            }
            if (!Match.SkipProperty(/*<seodoc>Object#Metadata</seodoc>*/CollectionIndex.Metadata))
            {
                var metadataToOrderWith = this.Metadata;
                // Metadata follows the same skip, null check and notify-on-change steps as the two
                // sequences above.
                if (metadataToOrderWith != null && metadataToOrderWith.MergeOrderWith(myMatch.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null);
                }
            }
        }

        /*<seodoc>Service#ChildCollections</seodoc>*/
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // The first entry, text resources, is not handled by any switch statement in this
                // class, so per-index queries for it go to the base implementations. The other
                // seven entries follow the field order.
                yield return TextResourcesCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        // Properties and extended properties accept only their exact kind instance, while the
        // other collections accept any kind deriving from the expected kind; all cases also
        // require the kind to be allowed in this service.
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.CustomProperties:
                {
                    // An exact-instance comparison, so a kind that merely derives from
                    // CustomProperty.Kind is rejected here. The other collections would accept
                    // such a derived kind through an is test.
                    return childKind == CustomProperty.Kind.Instance && childKind.IsAllowedIn(this);
                }
                case CollectionIndex.CustomActions:
                {
                    return childKind is CustomAction.Kind && childKind.IsAllowedIn(this);
                }
                case CollectionIndex.CustomActionFlows:
                {
                    return childKind is Flows.CustomActionFlow.Kind && childKind.IsAllowedIn(this);
                }
                case CollectionIndex.CustomCallbackFlows:
                {
                    return childKind is Flows.CustomCallbackFlow.Kind && childKind.IsAllowedIn(this);
                }
                case CollectionIndex.CustomStructures:
                {
                    // Structures accept any CustomStructure.Kind subtype, provided the kind is
                    // also allowed in this service.
                    return childKind is CustomStructure.Kind && childKind.IsAllowedIn(this);
                }
                case CollectionIndex.ExtendedProperties:
                {
                    return childKind == ExtendedProperty.Kind.Instance && childKind.IsAllowedIn(this);
                }
                case CollectionIndex.Metadata:
                {
                    // Metadata accepts any AbstractMetadataKind, so every metadata kind that
                    // IsAllowedIn permits fits here.
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                }
                default:
                {
                    // Indexes not owned here, such as text resources, are resolved by the base
                    // class.
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Returns the raw fields rather than the properties. Only the structures branch may
            // load anything, and it does so only when skipUnloadedObjects is false.
            switch (collectionIndex)
            {
                case CollectionIndex.CustomProperties:
                {
                    // The stored collection is returned as is, which may still be the empty
                    // placeholder if loading has not reached it.
                    return _customProperties;
                }
                case CollectionIndex.CustomActions:
                {
                    return _customActions;
                }
                case CollectionIndex.CustomActionFlows:
                {
                    return _customActionFlows;
                }
                case CollectionIndex.CustomCallbackFlows:
                {
                    return _customCallbackFlows;
                }
                // Callers that pass skipUnloadedObjects get the collection as it stands, possibly
                // not yet loaded, and avoid triggering a load.
                case CollectionIndex.CustomStructures:
                {
                    if (!skipUnloadedObjects)
                    {
                        EnsureCacheableCollectionIsLoaded(() => { return _customStructures; }, CustomStructuresCollectionMetadata.Index, ref _customStructuresIsLoaded);
                    }
                    // Depending on skipUnloadedObjects, this may be the collection before its lazy
                    // load.
                    return _customStructures;
                }
                case CollectionIndex.ExtendedProperties:
                {
                    return _extendedProperties;
                }
                case CollectionIndex.Metadata:
                {
                    return _metadata;
                }
                default:
                {
                    // Indexes not owned by this class, such as text resources, fall back to the
                    // base lookup.
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
        }

        // Called while loading to swap each placeholder collection for a writable one of the given
        // capacity. Every branch follows the same rule: assert the read-only state, then either
        // replace an empty placeholder or rebuild while keeping the existing system children
        // first.
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Only the owned indexes are rebuilt here, and each one rebuilds its own collection
            // with the given capacity. Any other index goes to the base class.
            switch (collectionIndex)
            {
                case CollectionIndex.CustomProperties:
                {
                    // When collections holding system objects are not feature-flagged as writable,
                    // a collection reached here must still be the read-only placeholder; otherwise
                    // it must be read-only or an index that may contain system objects. The check
                    // fails loudly if loading reaches a collection that was already populated by
                    // ordinary children.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        // MustBeTrue is the enforcement point; a collection that is already
                        // writable at this stage makes loading fail here.
                        _customProperties.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_customProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    // An empty placeholder is simply replaced with a writable collection sized for
                    // the expected number of children.
                    if (_customProperties.IsEmpty())
                    {
                        // The this argument and the collection metadata tie the new sequence to
                        // this service and to the properties slot.
                        _customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Only system-structure children may exist before load; they are carried
                        // into the new collection so loading appends after them instead of
                        // dropping them.
                        _customProperties.All(x => x.FromSystemStructure).MustBeTrue();
                        // The old collection is kept in a local because the field is overwritten
                        // on the next line, and its children are still needed for AddAll.
                        var _customPropertiesCopy = _customProperties;
                        // Capacity covers the loaded children plus the carried ones, e.g. 5 loaded
                        // and 2 system children give room for 7 without regrowth.
                        _customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity + _customPropertiesCopy.Count);
                        // The carried children are added first, so anything the loader adds
                        // afterward lands after them.
                        _customProperties.AddAll(_customPropertiesCopy);
                    }
                    break;
                }
                // Same steps as the properties branch, but built with CreateSSCollection because
                // actions are unordered.
                case CollectionIndex.CustomActions:
                {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _customActions.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_customActions.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_customActions.IsEmpty())
                    {
                        _customActions = Collections.CreateSSCollection<CustomAction>(this, CustomActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // As with properties, existing actions must all come from the system
                        // structure before the collection is rebuilt around them.
                        _customActions.All(x => x.FromSystemStructure).MustBeTrue();
                        var _customActionsCopy = _customActions;
                        // With a capacity of 3 and 1 carried system action, the new collection is
                        // created with room for 4.
                        _customActions = Collections.CreateSSCollection<CustomAction>(this, CustomActionsCollectionMetadata, capacity + _customActionsCopy.Count);
                        _customActions.AddAll(_customActionsCopy);
                    }
                    break;
                }
                case CollectionIndex.CustomActionFlows:
                {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _customActionFlows.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_customActionFlows.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_customActionFlows.IsEmpty())
                    {
                        // Action flows follow the same assert, replace or rebuild steps as
                        // actions.
                        _customActionFlows = Collections.CreateSSCollection<Flows.CustomActionFlow>(this, CustomActionFlowsCollectionMetadata, capacity);
                    }
                    else
                    {
                        _customActionFlows.All(x => x.FromSystemStructure).MustBeTrue();
                        var _customActionFlowsCopy = _customActionFlows;
                        _customActionFlows = Collections.CreateSSCollection<Flows.CustomActionFlow>(this, CustomActionFlowsCollectionMetadata, capacity + _customActionFlowsCopy.Count);
                        _customActionFlows.AddAll(_customActionFlowsCopy);
                    }
                    break;
                }
                case CollectionIndex.CustomCallbackFlows:
                {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _customCallbackFlows.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_customCallbackFlows.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_customCallbackFlows.IsEmpty())
                    {
                        // Callback flows follow the same steps as the other unordered collections.
                        _customCallbackFlows = Collections.CreateSSCollection<Flows.CustomCallbackFlow>(this, CustomCallbackFlowsCollectionMetadata, capacity);
                    }
                    else
                    {
                        _customCallbackFlows.All(x => x.FromSystemStructure).MustBeTrue();
                        var _customCallbackFlowsCopy = _customCallbackFlows;
                        _customCallbackFlows = Collections.CreateSSCollection<Flows.CustomCallbackFlow>(this, CustomCallbackFlowsCollectionMetadata, capacity + _customCallbackFlowsCopy.Count);
                        _customCallbackFlows.AddAll(_customCallbackFlowsCopy);
                    }
                    break;
                }
                case CollectionIndex.CustomStructures:
                {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _customStructures.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_customStructures.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_customStructures.IsEmpty())
                    {
                        // This branch replaces the field directly and does not touch
                        // _customStructuresIsLoaded, so the loaded flag is left to the
                        // lazy-loading helper.
                        _customStructures = Collections.CreateSSCollection<CustomStructure>(this, CustomStructuresCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Structures follow the same rule even though they are lazily loaded
                        // elsewhere; this path runs when their contents are actually read in.
                        _customStructures.All(x => x.FromSystemStructure).MustBeTrue();
                        var _customStructuresCopy = _customStructures;
                        _customStructures = Collections.CreateSSCollection<CustomStructure>(this, CustomStructuresCollectionMetadata, capacity + _customStructuresCopy.Count);
                        _customStructures.AddAll(_customStructuresCopy);
                    }
                    break;
                }
                case CollectionIndex.ExtendedProperties:
                {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _extendedProperties.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_extendedProperties.IsEmpty())
                    {
                        // Extended properties are ordered, so the sequence factory is used, as for
                        // custom properties.
                        _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        _extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
                        var _extendedPropertiesCopy = _extendedProperties;
                        _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + _extendedPropertiesCopy.Count);
                        _extendedProperties.AddAll(_extendedPropertiesCopy);
                    }
                    break;
                }
                case CollectionIndex.Metadata:
                {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _metadata.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_metadata.IsEmpty())
                    {
                        // Metadata is the last owned index, and it also gets an ordered sequence.
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        var _metadataCopy = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + _metadataCopy.Count);
                        _metadata.AddAll(_metadataCopy);
                    }
                    break;
                }
                default:
                {
                    // Indexes not owned here, such as text resources, are initialised by the base
                    // class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
                }
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.CustomProperties:
                {
                    // Read through the property, which for properties does no loading, so the
                    // answer reflects the collection as it currently stands.
                    return CustomProperties.IsEmpty();
                }
                case CollectionIndex.CustomActions:
                {
                    return CustomActions.IsEmpty();
                }
                case CollectionIndex.CustomActionFlows:
                {
                    return CustomActionFlows.IsEmpty();
                }
                case CollectionIndex.CustomCallbackFlows:
                {
                    return CustomCallbackFlows.IsEmpty();
                }
                // Structures are answered through the cache so asking whether they are empty does
                // not force the lazy collection to load.
                case CollectionIndex.CustomStructures:
                {
                    // The result is negated because the helper reports whether children exist.
                    return !CacheableCollectionHasChildren(() => { return _customStructures; }, CustomStructuresCollectionMetadata.Index);
                }
                case CollectionIndex.ExtendedProperties:
                {
                    return ExtendedProperties.IsEmpty();
                }
                case CollectionIndex.Metadata:
                {
                    return Metadata.IsEmpty();
                }
                default:
                {
                    // Anything outside the owned indexes is answered by the base class.
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
        }

        // Adds a property inside a scope-cache-aware model change, creating the collection first
        // if it is still uninitialised. The add result is checked, so adding a duplicate or
        // failing add raises rather than passing silently.
        void Interfaces.IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading)
        {
            // The isLazyLoading flag is passed straight to the model-change wrapper, so adds made
            // while lazily loading go through the same wrapper as ordinary edits.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Assigning through the property runs the undo-recording setter, but an undo entry
                // is created only if Initialize returns a different collection from the current
                // one.
                CustomProperties = Collections.Initialize<CustomProperty>(CustomProperties, this, CustomPropertiesCollectionMetadata, null);
                // AndCheckResult turns a failed add into an error instead of an ignored false.
                CustomProperties.Add(child).AndCheckResult();
            });
            // The child-added hook runs before the collection update so listeners see a fully
            // attached child.
            OnAfterChildAdded(child);
            // Both metadata arguments are null because this update comes from a direct add, not
            // from a forwarded change.
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null);
        }

        // The index is taken before removal because the removed-child hook needs the child's
        // former position, and the lookup is checked so removing a child not in the list fails.
        void Interfaces.IParent<CustomProperty>.RemoveChild(CustomProperty child)
        {
            int indexInParent = CustomProperties.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // Removes by the index captured before the change wrapper, so the position passed
                // to the hook afterwards matches the removed slot.
                CustomProperties.RemoveAt(indexInParent);
            });
            // Here the collection update is raised before the child-removed hook, the reverse of
            // adding.
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null);
            // The captured index, for example 2 for the third property, is the child's former
            // position and is passed to OnAfterChildRemoved.
            OnAfterChildRemoved(child, indexInParent);
        }

        // Child updates are forwarded as collection updates carrying the original change metadata
        // and the change-tracking flag, then the child-updated hook runs.
        void Interfaces.IParent<CustomProperty>.OnChildUpdate(CustomProperty child, global::ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Unlike add and remove, this path does not go through the scope-cache change wrapper
            // and changes no collection contents. It only forwards the notification.
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata Interfaces.IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child)
        {
            // The child argument is not used, because CustomProperty children only ever live in
            // the properties collection.
            return CustomPropertiesCollectionMetadata;
        }

        ISSCollection<CustomProperty> Interfaces.IParent<CustomProperty>.GetChildCollection(CustomProperty child)
        {
            // Returns the property value, which may still be the empty placeholder if no property
            // has been added or loaded yet.
            return CustomProperties;
        }

        void Interfaces.IParent<CustomAction>.AddChild(CustomAction child, bool isLazyLoading)
        {
            // Mirrors the property AddChild: the collection is initialised if needed, the add is
            // checked, and the child-added hook runs before the collection update.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Goes through the CustomActions setter, so replacing the collection records undo
                // just as for properties.
                CustomActions = Collections.Initialize<CustomAction>(CustomActions, this, CustomActionsCollectionMetadata, null);
                CustomActions.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            // Actions report a ChildCreated update on the actions metadata, not on either flow
            // collection.
            OnCollectionUpdate(CustomActionsCollectionMetadata, UpdateReason.ChildCreated, null, null);
        }

        // Actions live in an unordered collection, so no position exists and -1 is passed to the
        // removed-child hook.
        void Interfaces.IParent<CustomAction>.RemoveChild(CustomAction child)
        {
            // Set before the change wrapper and never updated, so the hook always receives -1 for
            // actions.
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // Removal is checked, so removing an action not present fails.
                CustomActions.Remove(child).AndCheckResult();
            });
            // As for properties, the collection update is raised before the child-removed hook.
            OnCollectionUpdate(CustomActionsCollectionMetadata, UpdateReason.ChildDeleted, null, null);
            // Receives the action together with the -1 position set above.
            OnAfterChildRemoved(child, indexInParent);
        }
    }
}
