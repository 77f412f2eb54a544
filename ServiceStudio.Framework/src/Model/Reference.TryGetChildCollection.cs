/*
 * Maps each child-collection index of a Reference to the private field that holds that collection,
 * and rebuilds those fields when a load is about to fill them. TryGetChildCollection is a plain
 * lookup: it returns the stored field for eighteen indexes and hands every other index to the base
 * class. InitializeCollectionDuringLoad handles sixteen of those indexes, all except
 * ReferenceExtensionContent and Sentinel. For each one it checks the state of the current
 * collection, then swaps in a fresh collection sized for the load while keeping any items already
 * present. Both methods use the same fields, so a lookup made after InitializeCollectionDuringLoad
 * returns the new collection, not the one held before it.
 */
using System.Linq;
using BridaNia.Model.Implementation;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class Reference : AbstractObject, BridaNia.Model.IReference, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithExtendedActions, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer
    {
        // Returns the field for the requested index directly; nothing is created, loaded or copied
        // here. The skipUnloadedObjects flag is not read by any case in this switch and is only
        // forwarded to the base on the default path.
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Each case returns the current value of its field, so after
            // InitializeCollectionDuringLoad has replaced a field, this switch returns the
            // replacement.
            switch (collectionIndex)
            {
                case CollectionIndex.ReferenceProcesses: return _referenceProcesses;
                case CollectionIndex.ReferenceWebFlows: return _referenceWebFlows;
                case CollectionIndex.ReferenceNRWebFlows: return _referenceNRWebFlows;
                case CollectionIndex.ReferenceActions: return _referenceActions;
                case CollectionIndex.ReferenceServiceAPIMethods: return _referenceServiceAPIMethods;
                case CollectionIndex.ReferenceClientActions: return _referenceClientActions;
                case CollectionIndex.ReferenceEntities: return _referenceEntities;
                case CollectionIndex.ReferenceStructures: return _referenceStructures;
                case CollectionIndex.ReferenceRoles: return _referenceRoles;
                case CollectionIndex.ReferenceImages: return _referenceImages;
                // ReferenceExtensionContent and Sentinel are the only two cases passed through
                // ToSSSequence instead of being returned as stored. Neither has a case in
                // InitializeCollectionDuringLoad.
                case CollectionIndex.ReferenceExtensionContent: return _referenceExtensionContent.ToSSSequence();
                case CollectionIndex.ReferenceThemes: return _referenceThemes;
                case CollectionIndex.NRReferenceThemes: return _nrReferenceThemes;
                case CollectionIndex.ReferenceScripts: return _referenceScripts;
                case CollectionIndex.ReferenceResources: return _referenceResources;
                // As with ReferenceExtensionContent above, the sentinel field is adapted by
                // ToSSSequence on each call rather than returned as it is stored.
                case CollectionIndex.Sentinel: return _sentinel.ToSSSequence();
                case CollectionIndex.ReferenceFolders: return _referenceFolders;
                case CollectionIndex.ReferenceDatabaseViews: return _referenceDatabaseViews;
                // Any index not listed above, including those that belong to other model types, is
                // resolved by the base class with the same two arguments.
                default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        // Receives the index of a collection that is about to be read during load, plus the item
        // count to reserve. It replaces that collection field with a new one made by
        // Collections.CreateSSCollection, owned by this Reference and tied to that collection's
        // metadata. Every handled case runs the same four steps in order: a state check on the
        // current collection, an empty test, a check that any existing items are system items, and
        // the rebuild. The handled indexes match TryGetChildCollection except for
        // ReferenceExtensionContent and Sentinel.
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                // The first check depends on a feature flag. With
                // CollectionsContainingSystemObjectAreNotReadOnly off, the current collection must
                // be read-only. With it on, the collection may be writable, but only if this index
                // may contain system objects. For example, with the flag on, a writable collection
                // passes when MayContainSystemObjects is true and fails the check when it is
                // false.
                case CollectionIndex.ReferenceProcesses:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceProcesses.IsReadOnly.MustBeTrue();
                    else
                        (_referenceProcesses.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    // When nothing is present yet, the field is replaced by a new collection sized
                    // exactly to the incoming count. With capacity 0, a new empty collection still
                    // replaces the old one.
                    if (_referenceProcesses.IsEmpty())
                        _referenceProcesses = Collections.CreateSSCollection<ReferenceProcess>(this, ReferenceProcessesCollectionMetadata, capacity);
                    else
                    {
                        // Items present before loading must all have FromSystemStructure set. Any
                        // other item here would not be expected before the collection is read.
                        _referenceProcesses.All(x => x.FromSystemStructure).MustBeTrue();
                        // The old collection is held in a local because the next statement
                        // overwrites the field that refers to it.
                        ISSCollection<ReferenceProcess> oldCollection = _referenceProcesses;
                        // Capacity is the incoming count plus the items kept. For example, a load
                        // of 10 with 3 existing system items reserves 13.
                        _referenceProcesses = Collections.CreateSSCollection<ReferenceProcess>(this, ReferenceProcessesCollectionMetadata, capacity + oldCollection.Count);
                        // The kept system items are copied in before the load adds anything, so
                        // the new collection starts out holding exactly them.
                        _referenceProcesses.AddAll(oldCollection);
                    }
                    // Each case ends with break, so only one field is rebuilt per call.
                    break;
                // Uses the same steps as ReferenceProcesses, applied to _referenceWebFlows with
                // ReferenceWebFlow items and ReferenceWebFlowsCollectionMetadata.
                case CollectionIndex.ReferenceWebFlows:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceWebFlows.IsReadOnly.MustBeTrue();
                    else
                        (_referenceWebFlows.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    // On the non-empty path below, the count of the old collection is read only
                    // after the field has been saved in a local, so the new size reflects the
                    // items about to be copied.
                    if (_referenceWebFlows.IsEmpty())
                        _referenceWebFlows = Collections.CreateSSCollection<ReferenceWebFlow>(this, ReferenceWebFlowsCollectionMetadata, capacity);
                    else
                    {
                        _referenceWebFlows.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceWebFlow> oldCollection = _referenceWebFlows;
                        _referenceWebFlows = Collections.CreateSSCollection<ReferenceWebFlow>(this, ReferenceWebFlowsCollectionMetadata, capacity + oldCollection.Count);
                        _referenceWebFlows.AddAll(oldCollection);
                    }
                    break;
                // Uses NewRuntime.ReferenceWebFlow, a separate type from the ReferenceWebFlow of
                // the case above, with its own field and metadata. The two web-flow collections
                // are checked and rebuilt independently.
                case CollectionIndex.ReferenceNRWebFlows:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceNRWebFlows.IsReadOnly.MustBeTrue();
                    else
                        (_referenceNRWebFlows.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    // The element type passed to CreateSSCollection here is
                    // NewRuntime.ReferenceWebFlow, and it must match the declared type of
                    // _referenceNRWebFlows for the assignment to compile.
                    if (_referenceNRWebFlows.IsEmpty())
                        _referenceNRWebFlows = Collections.CreateSSCollection<NewRuntime.ReferenceWebFlow>(this, ReferenceNRWebFlowsCollectionMetadata, capacity);
                    else
                    {
                        _referenceNRWebFlows.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<NewRuntime.ReferenceWebFlow> oldCollection = _referenceNRWebFlows;
                        _referenceNRWebFlows = Collections.CreateSSCollection<NewRuntime.ReferenceWebFlow>(this, ReferenceNRWebFlowsCollectionMetadata, capacity + oldCollection.Count);
                        _referenceNRWebFlows.AddAll(oldCollection);
                    }
                    break;
                // The actions collection follows the shared pattern. The flag check is made
                // against the collection held before this call, not against the one created below.
                case CollectionIndex.ReferenceActions:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceActions.IsReadOnly.MustBeTrue();
                    else
                        (_referenceActions.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    // A non-empty actions collection at this point reaches the system-item check;
                    // an empty one skips it entirely.
                    if (_referenceActions.IsEmpty())
                        _referenceActions = Collections.CreateSSCollection<ReferenceAction>(this, ReferenceActionsCollectionMetadata, capacity);
                    else
                    {
                        _referenceActions.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceAction> oldCollection = _referenceActions;
                        _referenceActions = Collections.CreateSSCollection<ReferenceAction>(this, ReferenceActionsCollectionMetadata, capacity + oldCollection.Count);
                        _referenceActions.AddAll(oldCollection);
                    }
                    break;
                // The service API methods collection follows the shared pattern with
                // ReferenceServiceAPIMethodsCollectionMetadata.
                case CollectionIndex.ReferenceServiceAPIMethods:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceServiceAPIMethods.IsReadOnly.MustBeTrue();
                    else
                        (_referenceServiceAPIMethods.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceServiceAPIMethods.IsEmpty())
                        _referenceServiceAPIMethods = Collections.CreateSSCollection<ReferenceServiceAPIMethod>(this, ReferenceServiceAPIMethodsCollectionMetadata, capacity);
                    else
                    {
                        // If even one existing method lacks FromSystemStructure, the All check is
                        // false and MustBeTrue receives false.
                        _referenceServiceAPIMethods.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceServiceAPIMethod> oldCollection = _referenceServiceAPIMethods;
                        _referenceServiceAPIMethods = Collections.CreateSSCollection<ReferenceServiceAPIMethod>(this, ReferenceServiceAPIMethodsCollectionMetadata, capacity + oldCollection.Count);
                        _referenceServiceAPIMethods.AddAll(oldCollection);
                    }
                    break;
                // The client actions collection follows the shared pattern. Its field is a
                // different one from _referenceActions, so server and client action collections
                // are rebuilt separately.
                case CollectionIndex.ReferenceClientActions:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceClientActions.IsReadOnly.MustBeTrue();
                    else
                        (_referenceClientActions.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceClientActions.IsEmpty())
                        _referenceClientActions = Collections.CreateSSCollection<ReferenceClientAction>(this, ReferenceClientActionsCollectionMetadata, capacity);
                    else
                    {
                        _referenceClientActions.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceClientAction> oldCollection = _referenceClientActions;
                        _referenceClientActions = Collections.CreateSSCollection<ReferenceClientAction>(this, ReferenceClientActionsCollectionMetadata, capacity + oldCollection.Count);
                        _referenceClientActions.AddAll(oldCollection);
                    }
                    break;
                // The entities collection follows the shared pattern with ReferenceEntity items.
                case CollectionIndex.ReferenceEntities:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceEntities.IsReadOnly.MustBeTrue();
                    else
                        (_referenceEntities.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceEntities.IsEmpty())
                        _referenceEntities = Collections.CreateSSCollection<ReferenceEntity>(this, ReferenceEntitiesCollectionMetadata, capacity);
                    else
                    {
                        _referenceEntities.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceEntity> oldCollection = _referenceEntities;
                        // For example, 0 incoming entities and 2 existing system entities give a
                        // new collection with capacity 2 that holds those two items.
                        _referenceEntities = Collections.CreateSSCollection<ReferenceEntity>(this, ReferenceEntitiesCollectionMetadata, capacity + oldCollection.Count);
                        _referenceEntities.AddAll(oldCollection);
                    }
                    break;
                // The structures collection follows the shared pattern with ReferenceStructure
                // items and its own metadata.
                case CollectionIndex.ReferenceStructures:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceStructures.IsReadOnly.MustBeTrue();
                    else
                        (_referenceStructures.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceStructures.IsEmpty())
                        _referenceStructures = Collections.CreateSSCollection<ReferenceStructure>(this, ReferenceStructuresCollectionMetadata, capacity);
                    else
                    {
                        _referenceStructures.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceStructure> oldCollection = _referenceStructures;
                        _referenceStructures = Collections.CreateSSCollection<ReferenceStructure>(this, ReferenceStructuresCollectionMetadata, capacity + oldCollection.Count);
                        _referenceStructures.AddAll(oldCollection);
                    }
                    break;
                // The roles collection follows the shared pattern. The read-only versus
                // MayContainSystemObjects test uses collectionIndex, which here is ReferenceRoles.
                case CollectionIndex.ReferenceRoles:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceRoles.IsReadOnly.MustBeTrue();
                    else
                        (_referenceRoles.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceRoles.IsEmpty())
                        _referenceRoles = Collections.CreateSSCollection<ReferenceRole>(this, ReferenceRolesCollectionMetadata, capacity);
                    else
                    {
                        _referenceRoles.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceRole> oldCollection = _referenceRoles;
                        _referenceRoles = Collections.CreateSSCollection<ReferenceRole>(this, ReferenceRolesCollectionMetadata, capacity + oldCollection.Count);
                        _referenceRoles.AddAll(oldCollection);
                    }
                    break;
                // The images collection follows the shared pattern with ReferenceImage items.
                case CollectionIndex.ReferenceImages:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceImages.IsReadOnly.MustBeTrue();
                    else
                        (_referenceImages.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceImages.IsEmpty())
                        _referenceImages = Collections.CreateSSCollection<ReferenceImage>(this, ReferenceImagesCollectionMetadata, capacity);
                    else
                    {
                        _referenceImages.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceImage> oldCollection = _referenceImages;
                        _referenceImages = Collections.CreateSSCollection<ReferenceImage>(this, ReferenceImagesCollectionMetadata, capacity + oldCollection.Count);
                        _referenceImages.AddAll(oldCollection);
                    }
                    break;
                // The themes collection follows the shared pattern for the ReferenceTheme type.
                // The NewRuntime themes are handled by the next case.
                case CollectionIndex.ReferenceThemes:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceThemes.IsReadOnly.MustBeTrue();
                    else
                        (_referenceThemes.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceThemes.IsEmpty())
                        _referenceThemes = Collections.CreateSSCollection<ReferenceTheme>(this, ReferenceThemesCollectionMetadata, capacity);
                    else
                    {
                        _referenceThemes.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceTheme> oldCollection = _referenceThemes;
                        _referenceThemes = Collections.CreateSSCollection<ReferenceTheme>(this, ReferenceThemesCollectionMetadata, capacity + oldCollection.Count);
                        _referenceThemes.AddAll(oldCollection);
                    }
                    break;
                // NRReferenceThemes maps to _nrReferenceThemes, which holds
                // NewRuntime.ReferenceTheme items with NRReferenceThemesCollectionMetadata,
                // separate from _referenceThemes.
                case CollectionIndex.NRReferenceThemes:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _nrReferenceThemes.IsReadOnly.MustBeTrue();
                    else
                        (_nrReferenceThemes.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_nrReferenceThemes.IsEmpty())
                        _nrReferenceThemes = Collections.CreateSSCollection<NewRuntime.ReferenceTheme>(this, NRReferenceThemesCollectionMetadata, capacity);
                    else
                    {
                        _nrReferenceThemes.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<NewRuntime.ReferenceTheme> oldCollection = _nrReferenceThemes;
                        _nrReferenceThemes = Collections.CreateSSCollection<NewRuntime.ReferenceTheme>(this, NRReferenceThemesCollectionMetadata, capacity + oldCollection.Count);
                        _nrReferenceThemes.AddAll(oldCollection);
                    }
                    break;
                // The scripts collection follows the shared pattern with ReferenceScript items.
                case CollectionIndex.ReferenceScripts:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceScripts.IsReadOnly.MustBeTrue();
                    else
                        (_referenceScripts.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceScripts.IsEmpty())
                        _referenceScripts = Collections.CreateSSCollection<ReferenceScript>(this, ReferenceScriptsCollectionMetadata, capacity);
                    else
                    {
                        _referenceScripts.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceScript> oldCollection = _referenceScripts;
                        _referenceScripts = Collections.CreateSSCollection<ReferenceScript>(this, ReferenceScriptsCollectionMetadata, capacity + oldCollection.Count);
                        _referenceScripts.AddAll(oldCollection);
                    }
                    break;
                // The resources collection follows the shared pattern with ReferenceResource
                // items.
                case CollectionIndex.ReferenceResources:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceResources.IsReadOnly.MustBeTrue();
                    else
                        (_referenceResources.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceResources.IsEmpty())
                        _referenceResources = Collections.CreateSSCollection<ReferenceResource>(this, ReferenceResourcesCollectionMetadata, capacity);
                    else
                    {
                        _referenceResources.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceResource> oldCollection = _referenceResources;
                        _referenceResources = Collections.CreateSSCollection<ReferenceResource>(this, ReferenceResourcesCollectionMetadata, capacity + oldCollection.Count);
                        _referenceResources.AddAll(oldCollection);
                    }
                    break;
                // ReferenceFolders holds ReferenceModelFolder items; the element type name differs
                // from the index name, but the steps are the same.
                case CollectionIndex.ReferenceFolders:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceFolders.IsReadOnly.MustBeTrue();
                    else
                        (_referenceFolders.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceFolders.IsEmpty())
                        _referenceFolders = Collections.CreateSSCollection<ReferenceModelFolder>(this, ReferenceFoldersCollectionMetadata, capacity);
                    else
                    {
                        _referenceFolders.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceModelFolder> oldCollection = _referenceFolders;
                        _referenceFolders = Collections.CreateSSCollection<ReferenceModelFolder>(this, ReferenceFoldersCollectionMetadata, capacity + oldCollection.Count);
                        _referenceFolders.AddAll(oldCollection);
                    }
                    break;
                // The database views collection is the last case handled here and follows the
                // shared pattern with ReferenceDatabaseView items.
                case CollectionIndex.ReferenceDatabaseViews:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _referenceDatabaseViews.IsReadOnly.MustBeTrue();
                    else
                        (_referenceDatabaseViews.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_referenceDatabaseViews.IsEmpty())
                        _referenceDatabaseViews = Collections.CreateSSCollection<ReferenceDatabaseView>(this, ReferenceDatabaseViewsCollectionMetadata, capacity);
                    else
                    {
                        _referenceDatabaseViews.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<ReferenceDatabaseView> oldCollection = _referenceDatabaseViews;
                        _referenceDatabaseViews = Collections.CreateSSCollection<ReferenceDatabaseView>(this, ReferenceDatabaseViewsCollectionMetadata, capacity + oldCollection.Count);
                        _referenceDatabaseViews.AddAll(oldCollection);
                    }
                    break;
                // Indexes with no case above, including ReferenceExtensionContent and Sentinel,
                // are handled by the base class.
                default:
                    // The capacity is forwarded unchanged. None of the checks or carry-over steps
                    // in this method apply to collections the base initializes.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }
    }
}
