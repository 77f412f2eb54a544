/*
 * Keeps the Reference object's typed child lists and its single extension-content slot in step
 * with the model's change notifications. Each IParent<T> implementation routes one child type to
 * one backing member: adds create the collection through Collections.Initialize and then add the
 * child, removals take it out, and both make the change inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches before anything is reported. After the change,
 * OnCollectionUpdate is raised with that member's collection metadata and one of the OnAfterChild
 * hooks runs; adding and removing run these two in opposite order. ChildCollectionIsEmpty answers
 * the same per-slot question keyed by CollectionIndex, and GetChildCollection and
 * GetChildCollectionMetadata let generic callers find the slot that belongs to a child type.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using C5;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Metadata;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI;
using ServiceStudio.Model.NewRuntime;


using ServiceStudio.Serialization;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public sealed partial class Reference : AbstractObject, BridaNia.Model.IReference, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ITopLevelReferenceElementParent, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithDescription, IObjectWithExtendedActions, IObjectWithChangeTracking, IObjectWithCustomizableIcon, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithJsModule, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithServerSideController, IObjectWithClientEntities, IObjectWithClientVariables, IReferedInScope, IReferedByName, IObjectWithWritableName, IObjectWithEntities, IObjectWithModelFolder, IReferer, IParent<ReferenceAction>, IParent<ReferenceClientAction>, IParent<ReferenceEntity>, IParent<ReferenceExtensionContent>, IParent<ReferenceImage>, IParent<ReferenceProcess>, IParent<ReferenceRole>, IParent<ReferenceServiceAPIMethod>, IParent<ReferenceStructure>, IParent<ReferenceTheme>, IParent<global::ServiceStudio.Model.NewRuntime.ReferenceWebFlow> {

        /// <summary>
        /// Answers per collection slot whether this reference holds nothing there. List slots count
        /// as empty when the collection is empty or was never created; ReferenceExtensionContent
        /// and Sentinel are single-object slots, so for them empty means null. Any index not
        /// handled here falls through to the base class, so a new child collection added to
        /// Reference needs its own case or it will be judged by the base rule.
        /// </summary>
        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
            // Each CollectionIndex value maps to exactly one backing member. For example,
            // CollectionIndex.ReferenceNRWebFlows reads ReferenceNRWebFlows and never
            // ReferenceWebFlows, so the two web-flow slots are answered independently even though
            // their child types share a simple name.
            switch (collectionIndex) {
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceProcesses: return Collections.IsEmpty(ReferenceProcesses);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceWebFlows: return Collections.IsEmpty(ReferenceWebFlows);
                // ReferenceNRWebFlows is the list that IParent of the NewRuntime ReferenceWebFlow
                // writes to below, so this case reflects only children added through that
                // interface.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceNRWebFlows: return Collections.IsEmpty(ReferenceNRWebFlows);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceActions: return Collections.IsEmpty(ReferenceActions);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceServiceAPIMethods: return Collections.IsEmpty(ReferenceServiceAPIMethods);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceClientActions: return Collections.IsEmpty(ReferenceClientActions);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceEntities: return Collections.IsEmpty(ReferenceEntities);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceStructures: return Collections.IsEmpty(ReferenceStructures);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceRoles: return Collections.IsEmpty(ReferenceRoles);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceImages: return Collections.IsEmpty(ReferenceImages);
                // ReferenceExtensionContent is one object rather than a list, so null is its only
                // empty state.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceExtensionContent: return ReferenceExtensionContent == null;
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceThemes: return Collections.IsEmpty(ReferenceThemes);
                // NRReferenceThemes gets its own answer. A reference whose themes all sit in that
                // list therefore reports ReferenceThemes as empty, and the reverse also holds.
                case BridaNia.Model.Implementation.CollectionIndex.NRReferenceThemes: return Collections.IsEmpty(NRReferenceThemes);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceScripts: return Collections.IsEmpty(ReferenceScripts);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceResources: return Collections.IsEmpty(ReferenceResources);
                // Sentinel is also a single object, so emptiness is a null test.
                case BridaNia.Model.Implementation.CollectionIndex.Sentinel: return Sentinel == null;
                // Folders and database views are queried through the same switch, so callers use
                // one entry point for every slot regardless of the child type.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceFolders: return Collections.IsEmpty(ReferenceFolders);
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceDatabaseViews: return Collections.IsEmpty(ReferenceDatabaseViews);
                default: return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Removal reverses the add order: the update is raised first and OnAfterChildRemoved runs
        /// last. The collection is not initialized here, so RemoveChild assumes it already exists,
        /// which holds whenever the child was added through AddChild. The same shape is used by
        /// every RemoveChild below.
        /// </summary>
        void IParent<ReferenceProcess>.RemoveChild(ReferenceProcess child) {
            // originalIndex is never reassigned. OnAfterChildRemoved therefore receives -1 rather
            // than the position the child held, and nothing here searches the collection to find
            // that position.
            int originalIndex = -1;
            // Removal always passes false for lazy loading, since only adds happen while loading.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // Removing a child this collection does not hold fails the result check instead of
                // being ignored.
                ReferenceProcesses.Remove(child).AndCheckResult();
            });
            // The last three arguments are null, null and false, the same values AddChild passes.
            // Only OnChildUpdate forwards caller-supplied metadata, owner and
            // ignoreChangeTracking, so a removal never asks for change tracking to be skipped.
            this.OnCollectionUpdate(ReferenceProcessesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            // The hook runs only after OnCollectionUpdate has returned, so the deletion has
            // already been reported when it executes. Swapping these two lines would change what
            // the hook can rely on.
            OnAfterChildRemoved(child, originalIndex);
        }

        /// <summary>
        /// The child argument is not used: every ReferenceProcess lives in the same collection, so
        /// the answer depends only on the type.
        /// </summary>
        CollectionMetadata IParent<ReferenceProcess>.GetChildCollectionMetadata(ReferenceProcess child) {
            return ReferenceProcessesCollectionMetadata;
        }

        /// <summary>
        /// Returns the live collection, which is null until the first child has been added.
        /// </summary>
        ISSCollection<ReferenceProcess> IParent<ReferenceProcess>.GetChildCollection(ReferenceProcess child) {
            // The field itself is returned, not a copy, so changes made through the returned
            // collection go straight to this reference's children without the notifications that
            // RemoveChild raises.
            return ReferenceProcesses;
        }
        /// <summary>
        /// The global:: qualified name selects the NewRuntime ReferenceWebFlow, which shares its
        /// simple name with the ReferenceWebFlow implementation further down. This one is paired
        /// with ReferenceNRWebFlows; confusing the two would remove from the wrong list, and the
        /// result check would fail.
        /// </summary>
        void IParent<global::ServiceStudio.Model.NewRuntime.ReferenceWebFlow>.RemoveChild(global::ServiceStudio.Model.NewRuntime.ReferenceWebFlow child) {
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ReferenceNRWebFlows.Remove(child).AndCheckResult();
            });
            // ReferenceNRWebFlowsCollectionMetadata must match the list edited just above, so the
            // update names the new-runtime web-flow collection rather than the other web-flow
            // list.
            this.OnCollectionUpdate(ReferenceNRWebFlowsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, originalIndex);
        }

        CollectionMetadata IParent<global::ServiceStudio.Model.NewRuntime.ReferenceWebFlow>.GetChildCollectionMetadata(global::ServiceStudio.Model.NewRuntime.ReferenceWebFlow child) {
            return ReferenceNRWebFlowsCollectionMetadata;
        }

        ISSCollection<global::ServiceStudio.Model.NewRuntime.ReferenceWebFlow> IParent<global::ServiceStudio.Model.NewRuntime.ReferenceWebFlow>.GetChildCollection(global::ServiceStudio.Model.NewRuntime.ReferenceWebFlow child) {
            // ChildCollectionIsEmpty's ReferenceNRWebFlows case reads this same member, so both
            // views of the slot agree.
            return ReferenceNRWebFlows;
        }

        // The legacy web flows follow the same pattern (AddChild and OnChildUpdate are in Reference.ProcessAndWebFlowChildren.cs).
        void IParent<ReferenceWebFlow>.RemoveChild(ReferenceWebFlow child) {
            // This is the ReferenceWebFlow other than the global::-qualified NewRuntime one above.
            // Every method of this interface pairs it with ReferenceWebFlows and
            // ReferenceWebFlowsCollectionMetadata.
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ReferenceWebFlows.Remove(child).AndCheckResult();
            });
            this.OnCollectionUpdate(ReferenceWebFlowsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, originalIndex);
        }

        CollectionMetadata IParent<ReferenceWebFlow>.GetChildCollectionMetadata(ReferenceWebFlow child) {
            return ReferenceWebFlowsCollectionMetadata;
        }

        ISSCollection<ReferenceWebFlow> IParent<ReferenceWebFlow>.GetChildCollection(ReferenceWebFlow child) {
            return ReferenceWebFlows;
        }
        /// <summary>
        /// Actions follow the shared add pattern; only the collection and its metadata differ.
        /// </summary>
        void IParent<ReferenceAction>.AddChild(ReferenceAction child, bool isLazyLoading) {
            // Both creating the collection and adding the child run inside the callback given to
            // DoModelChangeAffectingScopeCaches. The caller's isLazyLoading is forwarded
            // unchanged, whereas every RemoveChild passes false.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Initialize receives the current value together with this owner and the metadata,
                // and its result replaces the field before Add runs. This is what lets RemoveChild
                // later use ReferenceActions without initializing it first.
                ReferenceActions = Collections.Initialize(ReferenceActions, this, ReferenceActionsCollectionMetadata);
                // The result of Add is handed to AndCheckResult rather than dropped, so an add the
                // collection rejects is reported at this point instead of passing unnoticed.
                ReferenceActions.Add(child).AndCheckResult();
            });
            // OnAfterChildAdded runs before OnCollectionUpdate, the reverse of RemoveChild. The
            // new child has therefore already been through its after-add hook when ChildCreated is
            // raised.
            OnAfterChildAdded(child);
            // ChildCreated is raised with null metadata and a null owner; of these methods, only
            // OnChildUpdate fills those two arguments.
            this.OnCollectionUpdate(ReferenceActionsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceAction>.RemoveChild(ReferenceAction child) {
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ReferenceActions.Remove(child).AndCheckResult();
            });
            this.OnCollectionUpdate(ReferenceActionsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, originalIndex);
        }

        /// <summary>
        /// Runs when a child already in ReferenceActions changes. The child's original change
        /// metadata, its owner and the tracking flag are passed on to OnCollectionUpdate under
        /// ChildUpdated, so the report for this reference carries the inner change.
        /// </summary>
        void IParent<ReferenceAction>.OnChildUpdate(ReferenceAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            this.OnCollectionUpdate(ReferenceActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            // The after-hook follows the update here, the same order as RemoveChild and unlike
            // AddChild.
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceAction>.GetChildCollectionMetadata(ReferenceAction child) {
            return ReferenceActionsCollectionMetadata;
        }

        ISSCollection<ReferenceAction> IParent<ReferenceAction>.GetChildCollection(ReferenceAction child) {
            return ReferenceActions;
        }
        /// <summary>
        /// Service API methods follow the shared add pattern.
        /// </summary>
        void IParent<ReferenceServiceAPIMethod>.AddChild(ReferenceServiceAPIMethod child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // In every method of this interface, ReferenceServiceAPIMethods must be paired
                // with ReferenceServiceAPIMethodsCollectionMetadata. A block copied from another
                // child type that keeps one old name would put children in one list and report
                // them against another.
                ReferenceServiceAPIMethods = Collections.Initialize(ReferenceServiceAPIMethods, this, ReferenceServiceAPIMethodsCollectionMetadata);
                ReferenceServiceAPIMethods.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceServiceAPIMethodsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceServiceAPIMethod>.RemoveChild(ReferenceServiceAPIMethod child) {
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ReferenceServiceAPIMethods.Remove(child).AndCheckResult();
            });
            this.OnCollectionUpdate(ReferenceServiceAPIMethodsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, originalIndex);
        }

        void IParent<ReferenceServiceAPIMethod>.OnChildUpdate(ReferenceServiceAPIMethod child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            // Updates to a service API method are reported under this list's metadata only, with
            // the caller's tracking flag passed through as received.
            this.OnCollectionUpdate(ReferenceServiceAPIMethodsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceServiceAPIMethod>.GetChildCollectionMetadata(ReferenceServiceAPIMethod child) {
            return ReferenceServiceAPIMethodsCollectionMetadata;
        }

        ISSCollection<ReferenceServiceAPIMethod> IParent<ReferenceServiceAPIMethod>.GetChildCollection(ReferenceServiceAPIMethod child) {
            return ReferenceServiceAPIMethods;
        }
        /// <summary>
        /// Client actions follow the shared add pattern.
        /// </summary>
        void IParent<ReferenceClientAction>.AddChild(ReferenceClientAction child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                ReferenceClientActions = Collections.Initialize(ReferenceClientActions, this, ReferenceClientActionsCollectionMetadata);
                // Client actions have their own list, so adding one leaves ReferenceActions and
                // its ChildCollectionIsEmpty case untouched.
                ReferenceClientActions.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceClientActionsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceClientAction>.RemoveChild(ReferenceClientAction child) {
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ReferenceClientActions.Remove(child).AndCheckResult();
            });
            this.OnCollectionUpdate(ReferenceClientActionsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, originalIndex);
        }

        void IParent<ReferenceClientAction>.OnChildUpdate(ReferenceClientAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            // The three change arguments are forwarded unaltered, so ignoreChangeTracking set by
            // the child is honoured for client actions just as for the other list types.
            this.OnCollectionUpdate(ReferenceClientActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceClientAction>.GetChildCollectionMetadata(ReferenceClientAction child) {
            return ReferenceClientActionsCollectionMetadata;
        }

        ISSCollection<ReferenceClientAction> IParent<ReferenceClientAction>.GetChildCollection(ReferenceClientAction child) {
            return ReferenceClientActions;
        }
        /// <summary>
        /// Entities follow the shared add pattern, and removing one also goes through the
        /// scope-cache wrapper, so anything cached by scope is kept in step both ways.
        /// </summary>
        void IParent<ReferenceEntity>.AddChild(ReferenceEntity child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                ReferenceEntities = Collections.Initialize(ReferenceEntities, this, ReferenceEntitiesCollectionMetadata);
                // As with the other lists, the entity is added only after the collection exists,
                // since the Initialize line just above guarantees a non-null target.
                ReferenceEntities.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceEntitiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceEntity>.RemoveChild(ReferenceEntity child) {
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ReferenceEntities.Remove(child).AndCheckResult();
            });
            this.OnCollectionUpdate(ReferenceEntitiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, originalIndex);
        }

        void IParent<ReferenceEntity>.OnChildUpdate(ReferenceEntity child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            // Entity updates are reported against ReferenceEntitiesCollectionMetadata, which is
            // also what GetChildCollectionMetadata returns for any ReferenceEntity.
            this.OnCollectionUpdate(ReferenceEntitiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceEntity>.GetChildCollectionMetadata(ReferenceEntity child) {
            return ReferenceEntitiesCollectionMetadata;
        }

        ISSCollection<ReferenceEntity> IParent<ReferenceEntity>.GetChildCollection(ReferenceEntity child) {
            return ReferenceEntities;
        }
        /// <summary>
        /// Structures follow the shared add pattern.
        /// </summary>
        void IParent<ReferenceStructure>.AddChild(ReferenceStructure child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                ReferenceStructures = Collections.Initialize(ReferenceStructures, this, ReferenceStructuresCollectionMetadata);
                // Structures use the same check on Add. Adding a structure that the collection
                // refuses is reported rather than ignored.
                ReferenceStructures.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceStructuresCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceStructure>.RemoveChild(ReferenceStructure child) {
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ReferenceStructures.Remove(child).AndCheckResult();
            });
            this.OnCollectionUpdate(ReferenceStructuresCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, originalIndex);
        }

        void IParent<ReferenceStructure>.OnChildUpdate(ReferenceStructure child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            this.OnCollectionUpdate(ReferenceStructuresCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceStructure>.GetChildCollectionMetadata(ReferenceStructure child) {
            return ReferenceStructuresCollectionMetadata;
        }

        ISSCollection<ReferenceStructure> IParent<ReferenceStructure>.GetChildCollection(ReferenceStructure child) {
            return ReferenceStructures;
        }
        /// <summary>
        /// Roles follow the shared add pattern.
        /// </summary>
        void IParent<ReferenceRole>.AddChild(ReferenceRole child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                ReferenceRoles = Collections.Initialize(ReferenceRoles, this, ReferenceRolesCollectionMetadata);
                ReferenceRoles.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            // The created update is raised only after OnAfterChildAdded has run for the role.
            this.OnCollectionUpdate(ReferenceRolesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceRole>.RemoveChild(ReferenceRole child) {
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ReferenceRoles.Remove(child).AndCheckResult();
            });
            this.OnCollectionUpdate(ReferenceRolesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, originalIndex);
        }

        void IParent<ReferenceRole>.OnChildUpdate(ReferenceRole child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            this.OnCollectionUpdate(ReferenceRolesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceRole>.GetChildCollectionMetadata(ReferenceRole child) {
            return ReferenceRolesCollectionMetadata;
        }

        ISSCollection<ReferenceRole> IParent<ReferenceRole>.GetChildCollection(ReferenceRole child) {
            return ReferenceRoles;
        }
        /// <summary>
        /// Images follow the shared add pattern.
        /// </summary>
        void IParent<ReferenceImage>.AddChild(ReferenceImage child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                ReferenceImages = Collections.Initialize(ReferenceImages, this, ReferenceImagesCollectionMetadata);
                // Images are added to ReferenceImages only; the field was assigned by Initialize
                // on the line above.
                ReferenceImages.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceImagesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceImage>.RemoveChild(ReferenceImage child) {
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ReferenceImages.Remove(child).AndCheckResult();
            });
            this.OnCollectionUpdate(ReferenceImagesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            // As in every list RemoveChild here, the image's former position is not passed on, so
            // the hook sees -1.
            OnAfterChildRemoved(child, originalIndex);
        }

        void IParent<ReferenceImage>.OnChildUpdate(ReferenceImage child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            this.OnCollectionUpdate(ReferenceImagesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceImage>.GetChildCollectionMetadata(ReferenceImage child) {
            return ReferenceImagesCollectionMetadata;
        }

        ISSCollection<ReferenceImage> IParent<ReferenceImage>.GetChildCollection(ReferenceImage child) {
            return ReferenceImages;
        }
        /// <summary>
        /// ReferenceExtensionContent holds at most one child. Adding asserts that the slot is
        /// empty, so a second add without removing the first breaks that rule rather than replacing
        /// the existing child.
        /// </summary>
        void IParent<ReferenceExtensionContent>.AddChild(ReferenceExtensionContent child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Nothing is initialized for this slot. Once the assignment below runs,
                // ChildCollectionIsEmpty reports the slot as not empty.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(ReferenceExtensionContent);
                // Plain assignment, as there is no collection to create for a single slot.
                ReferenceExtensionContent = child;
            });
            OnAfterChildAdded(child);
            // The created update uses the single-slot metadata, the same value
            // GetChildCollectionMetadata returns for this type.
            this.OnCollectionUpdate(ReferenceExtensionContentCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Removing asserts that the slot is filled, then clears it. The passed child is not
        /// compared with the stored one, so the caller must pass the child actually held.
        /// </summary>
        void IParent<ReferenceExtensionContent>.RemoveChild(ReferenceExtensionContent child) {
            // As with the lists, no position is computed, so -1 is reported; a single slot has no
            // meaningful index.
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(ReferenceExtensionContent);
                // After this assignment, ChildCollectionIsEmpty reports the slot as empty for
                // CollectionIndex.ReferenceExtensionContent.
                ReferenceExtensionContent = null;
            });
            this.OnCollectionUpdate(ReferenceExtensionContentCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            // The hook receives the argument rather than the cleared field, so whatever the caller
            // passed is what OnAfterChildRemoved sees.
            OnAfterChildRemoved(child, originalIndex);
        }

        /// <summary>
        /// Updates to the single extension content are reported the same way as list children,
        /// using this slot's own collection metadata.
        /// </summary>
        void IParent<ReferenceExtensionContent>.OnChildUpdate(ReferenceExtensionContent child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            this.OnCollectionUpdate(ReferenceExtensionContentCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceExtensionContent>.GetChildCollectionMetadata(ReferenceExtensionContent child) {
            return ReferenceExtensionContentCollectionMetadata;
        }

        /// <summary>
        /// Callers of the IParent interface expect a collection, so the single object is wrapped as
        /// a sequence. It then holds one element, or none when the slot is null.
        /// </summary>
        ISSCollection<ReferenceExtensionContent> IParent<ReferenceExtensionContent>.GetChildCollection(ReferenceExtensionContent child) {
            // The sequence is built from the field's value at the time of the call. A later add or
            // remove reassigns the field, which a sequence obtained earlier cannot see, and
            // editing the sequence never changes the field.
            return Collections.ToSSSequence(ReferenceExtensionContent);
        }
        /// <summary>
        /// Themes follow the shared add pattern. NRReferenceThemes is a separate collection and is
        /// not touched here.
        /// </summary>
        void IParent<ReferenceTheme>.AddChild(ReferenceTheme child, bool isLazyLoading) {
            // The theme list is created on the first add like the other lists, and the caller's
            // lazy-loading flag is passed to the scope-cache wrapper.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                ReferenceThemes = Collections.Initialize(ReferenceThemes, this, ReferenceThemesCollectionMetadata);
                ReferenceThemes.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceThemesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Themes follow the shared removal order: the update is raised before OnAfterChildRemoved.
        /// </summary>
        void IParent<ReferenceTheme>.RemoveChild(ReferenceTheme child) {
            // originalIndex again stays at -1 through the removal below.
            int originalIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // Only ReferenceThemes is searched. A theme stored in NRReferenceThemes is not
                // found by this call.
                ReferenceThemes.Remove(child).AndCheckResult();
            });
            this.OnCollectionUpdate(ReferenceThemesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            // The theme is handed to the after-remove hook only after the deletion update for
            // ReferenceThemesCollectionMetadata has been raised.
            OnAfterChildRemoved(child, originalIndex);
        }
    }
}
