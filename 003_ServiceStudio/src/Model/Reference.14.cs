using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class Reference : AbstractObject, ITopLevelReferenceElementParent, IObjectWithChangeTracking, IObjectWithIdentifier, IObjectWithCustomizableIcon, IObjectWithEntities, IObjectWithModelFolder, IReferedByName
    {
        /// <summary>
        /// Rebuilds one borrowed-element collection when the loader reaches it, sized from the
        /// stored count. Until then each field holds a read-only placeholder, which the MustBeTrue
        /// checks confirm before it is replaced.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceProcesses:
                    // Every case below follows the same steps. The field must still be the
                    // read-only placeholder, so a second call for the same index trips this check
                    // in debug builds.
                    DebugExtensions.MustBeTrue(_referenceProcesses.IsReadOnly);
                    // With nothing to keep, a fresh collection sized exactly to the stored count
                    // is enough.
                    if (Collections.IsEmpty(_referenceProcesses))
                    {
                        _referenceProcesses = Collections.CreateSSCollection<ReferenceProcess>(this, ReferenceProcessesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // A non-empty placeholder may only hold elements flagged
                        // FromSystemStructure, put there before loading. They are carried into the
                        // new collection rather than dropped, so loading must never discard them.
                        DebugExtensions.MustBeTrue(_referenceProcesses.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceProcesses;
                        // Capacity is the loaded count plus the elements kept, so the copy below
                        // and the loader's adds fit without growing. For example, 5 to load and 2
                        // kept gives 7.
                        _referenceProcesses = Collections.CreateSSCollection<ReferenceProcess>(this, ReferenceProcessesCollectionMetadata, capacity + currentCollection.Count);
                        // The kept elements are added before any loaded ones, so they come first
                        // in the rebuilt collection.
                        _referenceProcesses.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceWebFlows:
                    DebugExtensions.MustBeTrue(_referenceWebFlows.IsReadOnly);
                    if (Collections.IsEmpty(_referenceWebFlows))
                    {
                        _referenceWebFlows = Collections.CreateSSCollection<ReferenceWebFlow>(this, ReferenceWebFlowsCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceWebFlows.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceWebFlows;
                        _referenceWebFlows = Collections.CreateSSCollection<ReferenceWebFlow>(this, ReferenceWebFlowsCollectionMetadata, capacity + currentCollection.Count);
                        _referenceWebFlows.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.NRReferenceWebFlows:
                    DebugExtensions.MustBeTrue(_referenceNRWebFlows.IsReadOnly);
                    if (Collections.IsEmpty(_referenceNRWebFlows))
                    {
                        _referenceNRWebFlows = Collections.CreateSSCollection<NewRuntime.ReferenceWebFlow>(this, ReferenceNRWebFlowsCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceNRWebFlows.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceNRWebFlows;
                        _referenceNRWebFlows = Collections.CreateSSCollection<NewRuntime.ReferenceWebFlow>(this, ReferenceNRWebFlowsCollectionMetadata, capacity + currentCollection.Count);
                        _referenceNRWebFlows.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceActions:
                    DebugExtensions.MustBeTrue(_referenceActions.IsReadOnly);
                    if (Collections.IsEmpty(_referenceActions))
                    {
                        _referenceActions = Collections.CreateSSCollection<ReferenceAction>(this, ReferenceActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceActions.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceActions;
                        _referenceActions = Collections.CreateSSCollection<ReferenceAction>(this, ReferenceActionsCollectionMetadata, capacity + currentCollection.Count);
                        _referenceActions.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceServiceAPIMethods:
                    DebugExtensions.MustBeTrue(_referenceServiceAPIMethods.IsReadOnly);
                    if (Collections.IsEmpty(_referenceServiceAPIMethods))
                    {
                        _referenceServiceAPIMethods = Collections.CreateSSCollection<ReferenceServiceAPIMethod>(this, ReferenceServiceAPIMethodsCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceServiceAPIMethods.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceServiceAPIMethods;
                        _referenceServiceAPIMethods = Collections.CreateSSCollection<ReferenceServiceAPIMethod>(this, ReferenceServiceAPIMethodsCollectionMetadata, capacity + currentCollection.Count);
                        _referenceServiceAPIMethods.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceClientActions:
                    DebugExtensions.MustBeTrue(_referenceClientActions.IsReadOnly);
                    if (Collections.IsEmpty(_referenceClientActions))
                    {
                        _referenceClientActions = Collections.CreateSSCollection<ReferenceClientAction>(this, ReferenceClientActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceClientActions.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceClientActions;
                        _referenceClientActions = Collections.CreateSSCollection<ReferenceClientAction>(this, ReferenceClientActionsCollectionMetadata, capacity + currentCollection.Count);
                        _referenceClientActions.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceEntities:
                    DebugExtensions.MustBeTrue(_referenceEntities.IsReadOnly);
                    if (Collections.IsEmpty(_referenceEntities))
                    {
                        _referenceEntities = Collections.CreateSSCollection<ReferenceEntity>(this, ReferenceEntitiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceEntities.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceEntities;
                        _referenceEntities = Collections.CreateSSCollection<ReferenceEntity>(this, ReferenceEntitiesCollectionMetadata, capacity + currentCollection.Count);
                        _referenceEntities.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceStructures:
                    DebugExtensions.MustBeTrue(_referenceStructures.IsReadOnly);
                    if (Collections.IsEmpty(_referenceStructures))
                    {
                        _referenceStructures = Collections.CreateSSCollection<ReferenceStructure>(this, ReferenceStructuresCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceStructures.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceStructures;
                        _referenceStructures = Collections.CreateSSCollection<ReferenceStructure>(this, ReferenceStructuresCollectionMetadata, capacity + currentCollection.Count);
                        _referenceStructures.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceRoles:
                    DebugExtensions.MustBeTrue(_referenceRoles.IsReadOnly);
                    if (Collections.IsEmpty(_referenceRoles))
                    {
                        _referenceRoles = Collections.CreateSSCollection<ReferenceRole>(this, ReferenceRolesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceRoles.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceRoles;
                        _referenceRoles = Collections.CreateSSCollection<ReferenceRole>(this, ReferenceRolesCollectionMetadata, capacity + currentCollection.Count);
                        _referenceRoles.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceImages:
                    DebugExtensions.MustBeTrue(_referenceImages.IsReadOnly);
                    if (Collections.IsEmpty(_referenceImages))
                    {
                        _referenceImages = Collections.CreateSSCollection<ReferenceImage>(this, ReferenceImagesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceImages.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceImages;
                        _referenceImages = Collections.CreateSSCollection<ReferenceImage>(this, ReferenceImagesCollectionMetadata, capacity + currentCollection.Count);
                        _referenceImages.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceThemes:
                    DebugExtensions.MustBeTrue(_referenceThemes.IsReadOnly);
                    if (Collections.IsEmpty(_referenceThemes))
                    {
                        _referenceThemes = Collections.CreateSSCollection<ReferenceTheme>(this, ReferenceThemesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceThemes.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceThemes;
                        _referenceThemes = Collections.CreateSSCollection<ReferenceTheme>(this, ReferenceThemesCollectionMetadata, capacity + currentCollection.Count);
                        _referenceThemes.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.NRReferenceThemes:
                    DebugExtensions.MustBeTrue(_nrReferenceThemes.IsReadOnly);
                    if (Collections.IsEmpty(_nrReferenceThemes))
                    {
                        _nrReferenceThemes = Collections.CreateSSCollection<NewRuntime.ReferenceTheme>(this, NRReferenceThemesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_nrReferenceThemes.All(x => x.FromSystemStructure));
                        var currentCollection = _nrReferenceThemes;
                        _nrReferenceThemes = Collections.CreateSSCollection<NewRuntime.ReferenceTheme>(this, NRReferenceThemesCollectionMetadata, capacity + currentCollection.Count);
                        _nrReferenceThemes.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceScripts:
                    DebugExtensions.MustBeTrue(_referenceScripts.IsReadOnly);
                    if (Collections.IsEmpty(_referenceScripts))
                    {
                        _referenceScripts = Collections.CreateSSCollection<ReferenceScript>(this, ReferenceScriptsCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceScripts.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceScripts;
                        _referenceScripts = Collections.CreateSSCollection<ReferenceScript>(this, ReferenceScriptsCollectionMetadata, capacity + currentCollection.Count);
                        _referenceScripts.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceResources:
                    DebugExtensions.MustBeTrue(_referenceResources.IsReadOnly);
                    if (Collections.IsEmpty(_referenceResources))
                    {
                        _referenceResources = Collections.CreateSSCollection<ReferenceResource>(this, ReferenceResourcesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceResources.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceResources;
                        _referenceResources = Collections.CreateSSCollection<ReferenceResource>(this, ReferenceResourcesCollectionMetadata, capacity + currentCollection.Count);
                        _referenceResources.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceFolders:
                    DebugExtensions.MustBeTrue(_referenceFolders.IsReadOnly);
                    if (Collections.IsEmpty(_referenceFolders))
                    {
                        _referenceFolders = Collections.CreateSSCollection<ReferenceModelFolder>(this, ReferenceFoldersCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceFolders.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceFolders;
                        _referenceFolders = Collections.CreateSSCollection<ReferenceModelFolder>(this, ReferenceFoldersCollectionMetadata, capacity + currentCollection.Count);
                        _referenceFolders.AddAll(currentCollection);
                    }

                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceDatabaseViews:
                    DebugExtensions.MustBeTrue(_referenceDatabaseViews.IsReadOnly);
                    if (Collections.IsEmpty(_referenceDatabaseViews))
                    {
                        _referenceDatabaseViews = Collections.CreateSSCollection<ReferenceDatabaseView>(this, ReferenceDatabaseViewsCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_referenceDatabaseViews.All(x => x.FromSystemStructure));
                        var currentCollection = _referenceDatabaseViews;
                        _referenceDatabaseViews = Collections.CreateSSCollection<ReferenceDatabaseView>(this, ReferenceDatabaseViewsCollectionMetadata, capacity + currentCollection.Count);
                        _referenceDatabaseViews.AddAll(currentCollection);
                    }

                    break;
                // Indexes not owned by this type, including ReferenceExtensionContent and
                // Sentinel, fall through to the base class.
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Reports whether the child slot for an index has nothing in it. For list slots that means
        /// an empty collection, and for single-object slots it means a null reference.
        /// </summary>
        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceProcesses:
                    return Collections.IsEmpty(ReferenceProcesses);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceWebFlows:
                    return Collections.IsEmpty(ReferenceWebFlows);
                case BridaNia.Model.Implementation.CollectionIndex.NRReferenceWebFlows:
                    return Collections.IsEmpty(ReferenceNRWebFlows);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceActions:
                    return Collections.IsEmpty(ReferenceActions);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceServiceAPIMethods:
                    return Collections.IsEmpty(ReferenceServiceAPIMethods);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceClientActions:
                    return Collections.IsEmpty(ReferenceClientActions);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceEntities:
                    return Collections.IsEmpty(ReferenceEntities);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceStructures:
                    return Collections.IsEmpty(ReferenceStructures);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceRoles:
                    return Collections.IsEmpty(ReferenceRoles);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceImages:
                    return Collections.IsEmpty(ReferenceImages);
                // ReferenceExtensionContent is a single child, not a list, so empty means null.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceExtensionContent:
                    return ReferenceExtensionContent == null;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceThemes:
                    return Collections.IsEmpty(ReferenceThemes);
                case BridaNia.Model.Implementation.CollectionIndex.NRReferenceThemes:
                    return Collections.IsEmpty(NRReferenceThemes);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceScripts:
                    return Collections.IsEmpty(ReferenceScripts);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceResources:
                    return Collections.IsEmpty(ReferenceResources);
                // Sentinel is also a single child and is tested for null in the same way.
                case BridaNia.Model.Implementation.CollectionIndex.Sentinel:
                    return Sentinel == null;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceFolders:
                    return Collections.IsEmpty(ReferenceFolders);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceDatabaseViews:
                    return Collections.IsEmpty(ReferenceDatabaseViews);
                // Indexes this type does not handle are answered by the base class.
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Adds a process to this reference. The collection is created on first use by
        /// Collections.Initialize, so an empty reference never has to hold one ahead of time.
        /// </summary>
        void IParent<ReferenceProcess>.AddChild(ReferenceProcess child, Boolean isLazyLoading)
        {
            // The mutation runs inside DoModelChangeAffectingScopeCaches so that scope caches of
            // the owning module see the change. isLazyLoading is passed through unchanged.
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () =>
                {
                    ReferenceProcesses = Collections.Initialize(ReferenceProcesses, this, ReferenceProcessesCollectionMetadata, null);
                    // AndCheckResult checks that Add succeeded, so adding a child that is already
                    // present is caught in debug builds.
                    DebugExtensions.AndCheckResult(ReferenceProcesses.Add(child));
                });

            // The added-child hook runs before the collection-update notification, so listeners of
            // the update already see the child fully attached.
            this.OnAfterChildAdded(child);
            // ChildCreated is sent with no original metadata or owner, and change tracking is not
            // ignored.
            this.OnCollectionUpdate(ReferenceProcessesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Removes a process. The order is the reverse of AddChild: the collection update goes out
        /// first and the removed-child hook runs after.
        /// </summary>
        void IParent<ReferenceProcess>.RemoveChild(ReferenceProcess child)
        {
            // The removal position is never computed here, so the hook always receives -1.
            int removedIndex = -1;
            // Removal always passes false for lazy loading, because it never happens as part of a
            // lazy load.
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () =>
                {
                    // The check fails in debug builds if the child was not in the collection.
                    DebugExtensions.AndCheckResult(ReferenceProcesses.Remove(child));
                });

            this.OnCollectionUpdate(ReferenceProcessesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            this.OnAfterChildRemoved(child, removedIndex);
        }

        /// <summary>
        /// Passes a child's change up as a ChildUpdated on the processes collection, keeping the
        /// original metadata, owner and change-tracking flag, so the source of the change is not
        /// lost.
        /// </summary>
        void IParent<ReferenceProcess>.OnChildUpdate(ReferenceProcess child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
        {
            this.OnCollectionUpdate(ReferenceProcessesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every process lives in the same collection, so the child argument is not used.
        /// </summary>
        CollectionMetadata IParent<ReferenceProcess>.GetChildCollectionMetadata(ReferenceProcess child)
        {
            return ReferenceProcessesCollectionMetadata;
        }

        /// <summary>
        /// Returns the live collection, which may be null or the placeholder until a child is added
        /// or the collection is loaded.
        /// </summary>
        ISSCollection<ReferenceProcess> IParent<ReferenceProcess>.GetChildCollection(ReferenceProcess child)
        {
            return ReferenceProcesses;
        }

        /// <summary>
        /// Same add steps as for processes, applied to the web flows collection. Initialization,
        /// the scope-cache wrapper and the added-then-updated order are kept the same.
        /// </summary>
        void IParent<ReferenceWebFlow>.AddChild(ReferenceWebFlow child, Boolean isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () =>
                {
                    ReferenceWebFlows = Collections.Initialize(ReferenceWebFlows, this, ReferenceWebFlowsCollectionMetadata, null);
                    DebugExtensions.AndCheckResult(ReferenceWebFlows.Add(child));
                });

            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceWebFlowsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Same removal steps as for processes. The update notification comes first, then the hook
        /// with index -1.
        /// </summary>
        void IParent<ReferenceWebFlow>.RemoveChild(ReferenceWebFlow child)
        {
            int removedIndex = -1;
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () =>
                {
                    DebugExtensions.AndCheckResult(ReferenceWebFlows.Remove(child));
                });

            this.OnCollectionUpdate(ReferenceWebFlowsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            this.OnAfterChildRemoved(child, removedIndex);
        }

        /// <summary>
        /// Forwards a web flow child's change as ChildUpdated on the web flows collection, with its
        /// original metadata.
        /// </summary>
        void IParent<ReferenceWebFlow>.OnChildUpdate(ReferenceWebFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
        {
            this.OnCollectionUpdate(ReferenceWebFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceWebFlow>.GetChildCollectionMetadata(ReferenceWebFlow child)
        {
            return ReferenceWebFlowsCollectionMetadata;
        }

        /// <summary>
        /// Returns the live web flows collection, which may be uninitialized.
        /// </summary>
        ISSCollection<ReferenceWebFlow> IParent<ReferenceWebFlow>.GetChildCollection(ReferenceWebFlow child)
        {
            return ReferenceWebFlows;
        }

        /// <summary>
        /// Handles NewRuntime.ReferenceWebFlow, a different type from ReferenceWebFlow. It is kept
        /// in the separate ReferenceNRWebFlows collection, and the two must not be mixed.
        /// </summary>
        void IParent<NewRuntime.ReferenceWebFlow>.AddChild(NewRuntime.ReferenceWebFlow child, Boolean isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () =>
                {
                    // This collection is also created lazily on the first add.
                    ReferenceNRWebFlows = Collections.Initialize(ReferenceNRWebFlows, this, ReferenceNRWebFlowsCollectionMetadata, null);
                    DebugExtensions.AndCheckResult(ReferenceNRWebFlows.Add(child));
                });

            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceNRWebFlowsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Removes from ReferenceNRWebFlows with the same ordering as the other RemoveChild
        /// methods.
        /// </summary>
        void IParent<NewRuntime.ReferenceWebFlow>.RemoveChild(NewRuntime.ReferenceWebFlow child)
        {
            int removedIndex = -1;
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () =>
                {
                    DebugExtensions.AndCheckResult(ReferenceNRWebFlows.Remove(child));
                });

            this.OnCollectionUpdate(ReferenceNRWebFlowsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            this.OnAfterChildRemoved(child, removedIndex);
        }

        /// <summary>
        /// Change notifications for these children are reported against the ReferenceNRWebFlows
        /// metadata, not the web flows metadata.
        /// </summary>
        void IParent<NewRuntime.ReferenceWebFlow>.OnChildUpdate(NewRuntime.ReferenceWebFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
        {
            this.OnCollectionUpdate(ReferenceNRWebFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<NewRuntime.ReferenceWebFlow>.GetChildCollectionMetadata(NewRuntime.ReferenceWebFlow child)
        {
            return ReferenceNRWebFlowsCollectionMetadata;
        }

        /// <summary>
        /// Returns the NewRuntime web flows collection, which may be uninitialized.
        /// </summary>
        ISSCollection<NewRuntime.ReferenceWebFlow> IParent<NewRuntime.ReferenceWebFlow>.GetChildCollection(NewRuntime.ReferenceWebFlow child)
        {
            return ReferenceNRWebFlows;
        }
    }
}
