/*
 * Routes adds, removes and updates of a module's top-level children to one typed collection per
 * child kind, through explicit IParent<T> implementations. Each add and each remove makes its
 * collection change inside OwnerESpace.DoModelChangeAffectingScopeCaches. Adds pass the caller's
 * lazy-loading flag, while removes always pass false. After the change, the module raises
 * OnCollectionUpdate with the matching collection metadata and an UpdateReason, and also calls an
 * after-child hook: adds call the hook first and removes call it last. Child updates change no
 * collection and only forward the original change details, and the metadata and collection getters
 * ignore the child argument.
 */
using static global::ServiceStudio.Model.Flows;
using static global::ServiceStudio.Model.NRFlows;
using static global::ServiceStudio.Model.Variables;
using System.Text.Json.Nodes;
using C5;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using System.Collections.Generic;
using Image = System.Drawing.Image;
using BridaNia.Model.Concurrency;
using BridaNia.RuntimeCommon;
using System.Runtime.CompilerServices;
using ServiceStudio.PluginAPI;
using ServiceStudio.ServerCommunications;
using System.Text.Json;

namespace ServiceStudio.Model {
    /// <summary>
    /// Represents a Module
    /// <para />
    /// Implements: <see cref="BridaNia.Model.Applications.IModule"/>
    /// <para />
    /// Implements: <see cref="ServiceStudio.PluginAPI.Model.IEspace"/>
    /// <para />
    /// Implements: <see cref="ServiceStudio.Serialization.IXmlSerializable"/>
    /// <para />
    /// Implements: <see cref="ServiceStudio.PluginAPI.Commands.ICustomCommandTarget"/>
    /// <para />
    /// Implements: <see cref="ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty"/>
    /// <para />
    /// Implements: <see cref="ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName"/>
    /// <para />
    /// Implements: <see cref="ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent"/>
    /// </summary>
    public sealed partial class ESpace : IParent<AbstractSystemClientAction>, IParent<AbstractSystemServerAction>, IParent<ClientActionFlow>, IParent<ClientVariable>, IParent<Entity>, IParent<ServiceAPIMethod>, IParent<SessionVariable>, IParent<SiteProperty>, IParent<Structure>, IParent<Timer>, IParent<UserAction>, IParent<WebReference>, IParent<WebService> {

        #region Children handling
        #region UserActions

        /// <summary>
        /// Adds a user action to this module. Collection setup, the optional loaded flag and the
        /// insertion all run as one unit inside DoModelChangeAffectingScopeCaches. The two
        /// notifications follow only after that call returns, so listeners see the child already in
        /// UserActions.
        /// </summary>
        void IParent<UserAction>.AddChild(UserAction child, bool isLazyLoading)
        {
            // isLazyLoading is passed through unchanged. RemoveChild below has no such parameter
            // and always passes false.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // Initialize runs on every add, and its result is written back to UserActions
                 // before Add. Add therefore always works on the collection that Initialize
                 // returns for this module and this metadata.
                 UserActions = Collections.Initialize(UserActions, this, UserActionsCollectionMetadata);

                 // With this feature value on, _userActionsIsLoaded becomes true as part of the
                 // add, inside the same wrapped change. With it off, the add leaves the flag as it
                 // was.
                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     _userActionsIsLoaded = true;
                 }

                 // The result of Add goes to AndCheckResult instead of being dropped.
                 UserActions.Add(child).AndCheckResult();
            });

            // On add, the after-child hook runs before the collection notification. RemoveChild
            // uses the opposite order, so an edit to one path does not carry over to the other.
            OnAfterChildAdded(child);
            // ChildCreated is reported against UserActionsCollectionMetadata, the same object that
            // GetChildCollectionMetadata returns for any user action.
            OnCollectionUpdate(UserActionsCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a user action. As on add, the collection change is wrapped in
        /// DoModelChangeAffectingScopeCaches, but the lazy-loading flag is fixed to false.
        /// </summary>
        void IParent<UserAction>.RemoveChild(UserAction child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 // Remove's result also goes through AndCheckResult. Removing never resets
                 // _userActionsIsLoaded.
                 UserActions.Remove(child).AndCheckResult();
             });

            // ChildDeleted fires before OnAfterChildRemoved, which is the reverse of the add
            // order.
            OnCollectionUpdate(UserActionsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Relays a change inside one user action up to this module as ChildUpdated on the
        /// UserActions metadata. No collection changes here, so there is no
        /// DoModelChangeAffectingScopeCaches wrapper. originalChangeMetadata, its owner and
        /// ignoreChangeTracking are forwarded untouched.
        /// </summary>
        void IParent<UserAction>.OnChildUpdate(UserAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(UserActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            // The after-update hook runs after the collection notification, in the same order used
            // on remove.
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is not read, so every user action maps to
        /// UserActionsCollectionMetadata.
        /// </summary>
        CollectionMetadata IParent<UserAction>.GetChildCollectionMetadata(UserAction child)
        {
            return UserActionsCollectionMetadata;
        }

        /// <summary>
        /// Returns the current UserActions value without calling Collections.Initialize, unlike
        /// AddChild.
        /// </summary>
        ISSCollection<UserAction> IParent<UserAction>.GetChildCollection(UserAction child)
        {
            return UserActions;
        }

        #endregion UserActions

        #region ServiceAPIMethods

        /// <summary>
        /// Follows the same add sequence as user actions, applied to ServiceAPIMethods and
        /// _serviceAPIMethodsIsLoaded: initialize, optionally mark as loaded, add, then run the
        /// hook and raise ChildCreated.
        /// </summary>
        void IParent<ServiceAPIMethod>.AddChild(ServiceAPIMethod child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // The result is written back before Add, so Add targets the collection that
                 // Initialize returns.
                 ServiceAPIMethods = Collections.Initialize(ServiceAPIMethods, this, ServiceAPIMethodsCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     // This is set only when SetModelFieldIsLoadedOnAdd is on; otherwise the flag
                     // keeps its earlier value.
                     _serviceAPIMethodsIsLoaded = true;
                 }

                 ServiceAPIMethods.Add(child).AndCheckResult();
            });

            // The hook runs first, then ChildCreated is raised on
            // ServiceAPIMethodsCollectionMetadata.
            OnAfterChildAdded(child);
            OnCollectionUpdate(ServiceAPIMethodsCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a service API method. The lazy-loading flag is always false here, and
        /// _serviceAPIMethodsIsLoaded is left unchanged.
        /// </summary>
        void IParent<ServiceAPIMethod>.RemoveChild(ServiceAPIMethod child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 ServiceAPIMethods.Remove(child).AndCheckResult();
             });

            // ChildDeleted is raised before the after-removal hook.
            OnCollectionUpdate(ServiceAPIMethodsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Forwards the original change details as ChildUpdated on the ServiceAPIMethods metadata,
        /// then calls the after-update hook. No collection is modified.
        /// </summary>
        void IParent<ServiceAPIMethod>.OnChildUpdate(ServiceAPIMethod child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ServiceAPIMethodsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Ignores the child, since one metadata object covers every service API method.
        /// </summary>
        CollectionMetadata IParent<ServiceAPIMethod>.GetChildCollectionMetadata(ServiceAPIMethod child)
        {
            return ServiceAPIMethodsCollectionMetadata;
        }

        /// <summary>
        /// Returns the property as it is, with no Initialize call.
        /// </summary>
        ISSCollection<ServiceAPIMethod> IParent<ServiceAPIMethod>.GetChildCollection(ServiceAPIMethod child)
        {
            return ServiceAPIMethods;
        }

        #endregion ServiceAPIMethods

        #region ClientUserActions

        /// <summary>
        /// Adds a client action flow with the same steps as the other adds, using
        /// ClientActionFlows, ClientActionFlowsCollectionMetadata and _clientActionFlowsIsLoaded.
        /// </summary>
        void IParent<ClientActionFlow>.AddChild(ClientActionFlow child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // Initialize receives this module and the collection metadata, and its result
                 // replaces ClientActionFlows before the insertion.
                 ClientActionFlows = Collections.Initialize(ClientActionFlows, this, ClientActionFlowsCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     // Marks the flows as loaded only when the SetModelFieldIsLoadedOnAdd feature
                     // value is on.
                     _clientActionFlowsIsLoaded = true;
                 }

                 ClientActionFlows.Add(child).AndCheckResult();
            });

            // The after-child hook comes before the ChildCreated notification.
            OnAfterChildAdded(child);
            OnCollectionUpdate(ClientActionFlowsCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a client action flow inside the wrapped change, with isLazyLoading fixed to
        /// false.
        /// </summary>
        void IParent<ClientActionFlow>.RemoveChild(ClientActionFlow child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 ClientActionFlows.Remove(child).AndCheckResult();
             });

            // The collection notification precedes OnAfterChildRemoved.
            OnCollectionUpdate(ClientActionFlowsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Passes the child's original change metadata, owner and change-tracking flag on as
        /// ChildUpdated for ClientActionFlows, then runs the after-update hook.
        /// </summary>
        void IParent<ClientActionFlow>.OnChildUpdate(ClientActionFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ClientActionFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child is ignored, and all client action flows share
        /// ClientActionFlowsCollectionMetadata.
        /// </summary>
        CollectionMetadata IParent<ClientActionFlow>.GetChildCollectionMetadata(ClientActionFlow child)
        {
            return ClientActionFlowsCollectionMetadata;
        }

        ISSCollection<ClientActionFlow> IParent<ClientActionFlow>.GetChildCollection(ClientActionFlow child)
        {
            return ClientActionFlows;
        }

        #endregion ClientUserActions

        #region SystemUserActions

        /// <summary>
        /// Children of type AbstractSystemServerAction go into SystemActions, paired with
        /// SystemActionsCollectionMetadata and _systemActionsIsLoaded. The steps match the other
        /// adds.
        /// </summary>
        void IParent<AbstractSystemServerAction>.AddChild(AbstractSystemServerAction child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // Initialize runs before the flag and the Add, so both work against the
                 // collection assigned here.
                 SystemActions = Collections.Initialize(SystemActions, this, SystemActionsCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd) {
                     // The loaded flag is set inside the wrapped change and only under the
                     // SetModelFieldIsLoadedOnAdd feature value.
                     _systemActionsIsLoaded = true;
                 }

                 SystemActions.Add(child).AndCheckResult();
           });

           // The hook runs first, and ChildCreated on SystemActionsCollectionMetadata comes
           // second.
           OnAfterChildAdded(child);
           OnCollectionUpdate(SystemActionsCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a system server action from SystemActions. Lazy loading is always false, and the
        /// loaded flag is not touched.
        /// </summary>
        void IParent<AbstractSystemServerAction>.RemoveChild(AbstractSystemServerAction child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 SystemActions.Remove(child).AndCheckResult();
            });

            // ChildDeleted comes before the after-removal hook.
            OnCollectionUpdate(SystemActionsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Raises ChildUpdated on SystemActionsCollectionMetadata with the forwarded change
        /// details, then the after-update hook.
        /// </summary>
        void IParent<AbstractSystemServerAction>.OnChildUpdate(AbstractSystemServerAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(SystemActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractSystemServerAction>.GetChildCollectionMetadata(AbstractSystemServerAction child)
        {
            return SystemActionsCollectionMetadata;
        }

        /// <summary>
        /// Returns SystemActions for any AbstractSystemServerAction, whatever the child passed.
        /// </summary>
        ISSCollection<AbstractSystemServerAction> IParent<AbstractSystemServerAction>.GetChildCollection(AbstractSystemServerAction child)
        {
            return SystemActions;
        }

        #endregion SystemUserActions

        #region SystemClientActions

        /// <summary>
        /// Children of type AbstractSystemClientAction go into SystemClientActions, with
        /// SystemClientActionsCollectionMetadata and _systemClientActionsIsLoaded. The order is
        /// initialize, optional flag, add, hook, then ChildCreated.
        /// </summary>
        void IParent<AbstractSystemClientAction>.AddChild(AbstractSystemClientAction child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // Reassigned from Initialize on every add, ahead of the insertion.
                 SystemClientActions = Collections.Initialize(SystemClientActions, this, SystemClientActionsCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     // Set only under the SetModelFieldIsLoadedOnAdd feature value.
                     _systemClientActionsIsLoaded = true;
                 }

                 SystemClientActions.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(SystemClientActionsCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a system client action with isLazyLoading false. _systemClientActionsIsLoaded
        /// stays as it is.
        /// </summary>
        void IParent<AbstractSystemClientAction>.RemoveChild(AbstractSystemClientAction child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 SystemClientActions.Remove(child).AndCheckResult();
            });

            // The collection notification goes out before the after-removal hook.
            OnCollectionUpdate(SystemClientActionsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Forwards the change as ChildUpdated on SystemClientActionsCollectionMetadata, then calls
        /// OnAfterChildUpdated.
        /// </summary>
        void IParent<AbstractSystemClientAction>.OnChildUpdate(AbstractSystemClientAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(SystemClientActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractSystemClientAction>.GetChildCollectionMetadata(AbstractSystemClientAction child)
        {
            return SystemClientActionsCollectionMetadata;
        }

        ISSCollection<AbstractSystemClientAction> IParent<AbstractSystemClientAction>.GetChildCollection(AbstractSystemClientAction child)
        {
            return SystemClientActions;
        }
        #endregion SystemClientActions

        #region WebServices

        /// <summary>
        /// Adds a web service to WebServices, with WebServicesCollectionMetadata and
        /// _webServicesIsLoaded, following the common add order.
        /// </summary>
        void IParent<WebService>.AddChild(WebService child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // The collection is initialized and written back before the flag and the Add run.
                 WebServices = Collections.Initialize(WebServices, this, WebServicesCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     _webServicesIsLoaded = true;
                 }

                 WebServices.Add(child).AndCheckResult();
             });

            // The after-child hook precedes ChildCreated.
            OnAfterChildAdded(child);
            OnCollectionUpdate(WebServicesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a web service within the wrapped change, always as a non-lazy-loading change.
        /// </summary>
        void IParent<WebService>.RemoveChild(WebService child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 WebServices.Remove(child).AndCheckResult();
             });

            // ChildDeleted is raised before OnAfterChildRemoved.
            OnCollectionUpdate(WebServicesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Turns a change inside a web service into ChildUpdated on WebServicesCollectionMetadata,
        /// forwarding the original metadata, owner and tracking flag, then calls the after-update
        /// hook.
        /// </summary>
        void IParent<WebService>.OnChildUpdate(WebService child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(WebServicesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child is unused, so one metadata object serves all web services.
        /// </summary>
        CollectionMetadata IParent<WebService>.GetChildCollectionMetadata(WebService child)
        {
            return WebServicesCollectionMetadata;
        }

        ISSCollection<WebService> IParent<WebService>.GetChildCollection(WebService child)
        {
            return WebServices;
        }

        #endregion WebServices

        #region WebReferences

        /// <summary>
        /// Adds a web reference to WebReferences, paired with WebReferencesCollectionMetadata and
        /// _webReferencesIsLoaded, in the same order as the other adds.
        /// </summary>
        void IParent<WebReference>.AddChild(WebReference child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // Initialize's result replaces WebReferences before the insertion.
                 WebReferences = Collections.Initialize(WebReferences, this, WebReferencesCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     // Marks web references as loaded only under the SetModelFieldIsLoadedOnAdd
                     // feature value.
                     _webReferencesIsLoaded = true;
                 }

                 WebReferences.Add(child).AndCheckResult();
             });

            OnAfterChildAdded(child);
            OnCollectionUpdate(WebReferencesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a web reference, with isLazyLoading fixed to false and the loaded flag
        /// unchanged.
        /// </summary>
        void IParent<WebReference>.RemoveChild(WebReference child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 WebReferences.Remove(child).AndCheckResult();
             });

            // The collection notification precedes the after-removal hook.
            OnCollectionUpdate(WebReferencesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Reports ChildUpdated on WebReferencesCollectionMetadata with the original change
        /// details, then calls OnAfterChildUpdated.
        /// </summary>
        void IParent<WebReference>.OnChildUpdate(WebReference child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(WebReferencesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<WebReference>.GetChildCollectionMetadata(WebReference child)
        {
            return WebReferencesCollectionMetadata;
        }

        ISSCollection<WebReference> IParent<WebReference>.GetChildCollection(WebReference child)
        {
            return WebReferences;
        }

        #endregion WebReferences

        #region Entities

        /// <summary>
        /// Adds an entity to Entities, with EntitiesCollectionMetadata and _entitiesIsLoaded. The
        /// collection change is wrapped, and the two notifications follow it.
        /// </summary>
        void IParent<Entity>.AddChild(Entity child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // Reassigned from Initialize on each add, so the Add below targets whatever
                 // Initialize returns.
                 Entities = Collections.Initialize(Entities, this, EntitiesCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     // The flag is set only when SetModelFieldIsLoadedOnAdd is on.
                     _entitiesIsLoaded = true;
                 }

                 Entities.Add(child).AndCheckResult();
             });

            // The hook runs first, then ChildCreated is raised on EntitiesCollectionMetadata.
            OnAfterChildAdded(child);
            OnCollectionUpdate(EntitiesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes an entity in a non-lazy-loading wrapped change, without resetting
        /// _entitiesIsLoaded.
        /// </summary>
        void IParent<Entity>.RemoveChild(Entity child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 Entities.Remove(child).AndCheckResult();
             });

            // ChildDeleted comes before the after-removal hook.
            OnCollectionUpdate(EntitiesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Forwards the child's original change details as ChildUpdated on
        /// EntitiesCollectionMetadata, then calls the after-update hook.
        /// </summary>
        void IParent<Entity>.OnChildUpdate(Entity child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(EntitiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<Entity>.GetChildCollectionMetadata(Entity child)
        {
            return EntitiesCollectionMetadata;
        }

        /// <summary>
        /// Returns Entities for any entity, since the child argument is not read.
        /// </summary>
        ISSCollection<Entity> IParent<Entity>.GetChildCollection(Entity child)
        {
            return Entities;
        }

        #endregion Entities

        #region Structures

         /// <summary>
         /// Adds a structure to Structures, with StructuresCollectionMetadata and
         /// _structuresIsLoaded, in the usual add order.
         /// </summary>
         void IParent<Structure>.AddChild(Structure child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // Initialize runs and is written back before the flag and the insertion.
                 Structures = Collections.Initialize(Structures, this, StructuresCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     _structuresIsLoaded = true;
                 }

                 Structures.Add(child).AndCheckResult();
             });

            // The after-child hook precedes ChildCreated.
            OnAfterChildAdded(child);
            OnCollectionUpdate(StructuresCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a structure, always passing false for lazy loading.
        /// </summary>
        void IParent<Structure>.RemoveChild(Structure child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 Structures.Remove(child).AndCheckResult();
             });

            // The collection notification goes out before OnAfterChildRemoved.
            OnCollectionUpdate(StructuresCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Reports ChildUpdated on StructuresCollectionMetadata with the forwarded metadata, owner
        /// and tracking flag, then calls the after-update hook.
        /// </summary>
        void IParent<Structure>.OnChildUpdate(Structure child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(StructuresCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<Structure>.GetChildCollectionMetadata(Structure child)
        {
            return StructuresCollectionMetadata;
        }

        ISSCollection<Structure> IParent<Structure>.GetChildCollection(Structure child)
        {
            return Structures;
        }

        #endregion Structures

        #region ClientVariable

        /// <summary>
        /// Adds a client variable to ClientVariables, with ClientVariablesCollectionMetadata and
        /// _clientVariablesIsLoaded, following the shared add steps.
        /// </summary>
        void IParent<ClientVariable>.AddChild(ClientVariable child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // The collection comes from Initialize and is assigned before the Add.
                 ClientVariables = Collections.Initialize(ClientVariables, this, ClientVariablesCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     // The loaded flag is set only under the SetModelFieldIsLoadedOnAdd feature
                     // value.
                     _clientVariablesIsLoaded = true;
                 }

                 ClientVariables.Add(child).AndCheckResult();
             });

            OnAfterChildAdded(child);
            OnCollectionUpdate(ClientVariablesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a client variable in a non-lazy-loading wrapped change, leaving the loaded flag
        /// as it is.
        /// </summary>
        void IParent<ClientVariable>.RemoveChild(ClientVariable child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 ClientVariables.Remove(child).AndCheckResult();
             });

            // ChildDeleted precedes the after-removal hook.
            OnCollectionUpdate(ClientVariablesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Forwards the change as ChildUpdated on ClientVariablesCollectionMetadata, then calls
        /// OnAfterChildUpdated.
        /// </summary>
        void IParent<ClientVariable>.OnChildUpdate(ClientVariable child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ClientVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ClientVariable>.GetChildCollectionMetadata(ClientVariable child)
        {
            return ClientVariablesCollectionMetadata;
        }

        ISSCollection<ClientVariable> IParent<ClientVariable>.GetChildCollection(ClientVariable child)
        {
            return ClientVariables;
        }

        #endregion ClientVariable

        #region SessionVariable

        /// <summary>
        /// Adds a session variable to SessionVariables, with SessionVariablesCollectionMetadata and
        /// _sessionVariablesIsLoaded, using the shared add sequence.
        /// </summary>
        void IParent<SessionVariable>.AddChild(SessionVariable child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // Reassigned from Initialize on each add, before the insertion.
                 SessionVariables = Collections.Initialize(SessionVariables, this, SessionVariablesCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     _sessionVariablesIsLoaded = true;
                 }

                 SessionVariables.Add(child).AndCheckResult();
             });

            // The hook comes first, then ChildCreated.
            OnAfterChildAdded(child);
            OnCollectionUpdate(SessionVariablesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a session variable with isLazyLoading fixed to false.
        /// </summary>
        void IParent<SessionVariable>.RemoveChild(SessionVariable child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 SessionVariables.Remove(child).AndCheckResult();
             });

            // The collection notification precedes the after-removal hook.
            OnCollectionUpdate(SessionVariablesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Raises ChildUpdated on SessionVariablesCollectionMetadata with the original change
        /// details, then the after-update hook.
        /// </summary>
        void IParent<SessionVariable>.OnChildUpdate(SessionVariable child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(SessionVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<SessionVariable>.GetChildCollectionMetadata(SessionVariable child)
        {
            return SessionVariablesCollectionMetadata;
        }

        ISSCollection<SessionVariable> IParent<SessionVariable>.GetChildCollection(SessionVariable child)
        {
            return SessionVariables;
        }

        #endregion SessionVariable

        #region SiteProperty

        /// <summary>
        /// Adds a site property to SiteProperties, with SitePropertiesCollectionMetadata and
        /// _sitePropertiesIsLoaded, in the same order as the other adds.
        /// </summary>
        void IParent<SiteProperty>.AddChild(SiteProperty child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // Initialize's result is written back before the flag and the Add.
                 SiteProperties = Collections.Initialize(SiteProperties, this, SitePropertiesCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     // Set only when the SetModelFieldIsLoadedOnAdd feature value is on.
                     _sitePropertiesIsLoaded = true;
                 }

                 SiteProperties.Add(child).AndCheckResult();
             });

            OnAfterChildAdded(child);
            OnCollectionUpdate(SitePropertiesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a site property in a non-lazy-loading wrapped change, without touching
        /// _sitePropertiesIsLoaded.
        /// </summary>
        void IParent<SiteProperty>.RemoveChild(SiteProperty child)
        {
            int positionOfRemovedItem = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
             {
                 SiteProperties.Remove(child).AndCheckResult();
             });

            // ChildDeleted comes before OnAfterChildRemoved.
            OnCollectionUpdate(SitePropertiesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, positionOfRemovedItem);
        }

        /// <summary>
        /// Forwards the change as ChildUpdated on SitePropertiesCollectionMetadata, then calls the
        /// after-update hook.
        /// </summary>
        void IParent<SiteProperty>.OnChildUpdate(SiteProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(SitePropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<SiteProperty>.GetChildCollectionMetadata(SiteProperty child)
        {
            return SitePropertiesCollectionMetadata;
        }

        ISSCollection<SiteProperty> IParent<SiteProperty>.GetChildCollection(SiteProperty child)
        {
            return SiteProperties;
        }

        #endregion SiteProperty

        #region Timers

        /// <summary>
        /// Adds a timer to Timers, with TimersCollectionMetadata and _timersIsLoaded.
        /// Initialization, the optional flag and the insertion run inside the wrapped change, and
        /// the hook and ChildCreated follow it.
        /// </summary>
        void IParent<Timer>.AddChild(Timer child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                 // Reassigned from Initialize before the flag and the Add, so both act on the
                 // returned collection.
                 Timers = Collections.Initialize(Timers, this, TimersCollectionMetadata);

                 if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                 {
                     // Timers are marked as loaded only under the SetModelFieldIsLoadedOnAdd
                     // feature value.
                     _timersIsLoaded = true;
                 }

                 Timers.Add(child).AndCheckResult();
             });

            // The after-child hook runs before the ChildCreated notification, as in every add
            // here.
            OnAfterChildAdded(child);
            OnCollectionUpdate(TimersCollectionMetadata, UpdateReason.ChildCreated);
        }
        #endregion Timers
        #endregion Children handling
    }
}
