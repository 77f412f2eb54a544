/*
 * Rebuilds one child collection of an ESpace during model load, choosing the field by a
 * CollectionIndex value and sizing it with a capacity from the caller. For most indexes the
 * current field is first checked with MustBeTrue: it must be read-only, or, when the
 * CollectionsContainingSystemObjectAreNotReadOnly feature is on, it may also be writable if the
 * index reports MayContainSystemObjects(). The field is then replaced by a new collection or
 * sequence owned by this ESpace and described by that slot's metadata constant. Items already
 * present must all be FromSystemStructure; they are copied into the replacement, whose capacity
 * grows by their count. EspaceConfigurations only asserts that its field is unset, and indexes not
 * listed here go to the base class.
 */
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Applications;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
        ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
        ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider,
        ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
        ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
        ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithEntities
    {
        // Gets a field ready to receive loaded items and returns nothing. Each handled case runs
        // the same steps: check the read-only rule under the feature flag, test whether the field
        // is empty, build a new container with this ESpace as owner and the matching static
        // metadata, and, when prior items exist, copy them in. On the empty path the capacity
        // argument is passed through unchanged; otherwise the existing count is added to it.
        // Within this class, only the field named by collectionIndex is reassigned.
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Every case is self-contained and ends in break. An index without a case here reaches
            // the default branch and is handled by AbstractObject's version, so a child collection
            // of ESpace is rebuilt by this method only if it has its own case below.
            switch(collectionIndex)
            {
                // Processes is the first instance of the pattern repeated for the collections
                // below. From case to case only three things change: the element type, the field
                // and the metadata constant. Keeping all three in agreement on both creation paths
                // is what ties the new collection to the right slot.
                case CollectionIndex.Processes:
                {
                    // With the feature flag off, the field must already be read-only when load
                    // reaches it. With the flag on, a writable field also passes, but only for an
                    // index whose MayContainSystemObjects() returns true. A writable collection
                    // for any other index fails the check in both modes.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_processes.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_processes.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    // The choice between the two paths depends only on whether the field currently
                    // holds items. The capacity value plays no part in it. An empty field has
                    // nothing to keep, so it is simply overwritten.
                    if (_processes.IsEmpty())
                    {
                        // The new collection is owned by this ESpace and described by
                        // ProcessesCollectionMetadata, and capacity is used as given. For example,
                        // a request for 12 reserves room for 12 processes.
                        _processes = Collections.CreateSSCollection<Flows.Process>(this, ProcessesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Existing entries are accepted only if every one reports
                        // FromSystemStructure, tested with the LINQ All operator imported at the
                        // top. A single entry without that flag is reported by the assertion
                        // before any copying starts.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _processes.All(x => x.FromSystemStructure));

                        // The old collection has to be held in tmp before the field is
                        // overwritten. Otherwise its system entries would become unreachable, and
                        // the count used in the size calculation just below would be lost.
                        ISSCollection<Flows.Process> tmp = _processes;
                        // Capacity covers both groups. With capacity 10 and 3 system processes
                        // already present, the replacement is created for 13 entries, so copying
                        // the 3 back still leaves room for the 10 the caller asked for.
                        _processes =
                            Collections.CreateSSCollection<Flows.Process>(
                                this, ProcessesCollectionMetadata, capacity + tmp.Count);

                        // The system entries go into the new collection right after it is created,
                        // so they are in place before anything else is added to it. tmp is not
                        // cleared or used again after this copy.
                        _processes.AddAll(tmp);
                    }

                    break;
                }
                // WebFlows repeats the Processes steps with Flows.WebFlow items and
                // WebFlowsCollectionMetadata. For example, capacity 0 with an empty field gives a
                // new empty collection sized 0, while capacity 0 with 2 system web flows gives one
                // sized 2 that holds both.
                case CollectionIndex.WebFlows:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_webFlows.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_webFlows.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_webFlows.IsEmpty())
                    {
                        _webFlows = Collections.CreateSSCollection<Flows.WebFlow>(this, WebFlowsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _webFlows.All(x => x.FromSystemStructure));

                        // As in every copying branch, the old reference is read into tmp while
                        // _webFlows still points at it; the assignment on the next statement is
                        // what makes the old object otherwise unreachable.
                        ISSCollection<Flows.WebFlow> tmp = _webFlows;
                        _webFlows =
                            Collections.CreateSSCollection<Flows.WebFlow>(
                                this, WebFlowsCollectionMetadata, capacity + tmp.Count);

                        _webFlows.AddAll(tmp);
                    }

                    break;
                }
                // NRWebFlows stores NRFlows.WebFlow, which is a different type from the
                // Flows.WebFlow held by _webFlows just above. The two cases therefore use separate
                // fields and metadata constants even though their element type names match.
                case CollectionIndex.NRWebFlows:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_nrWebFlows.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_nrWebFlows.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    // Whether the copy branch runs is decided only by the field's current
                    // contents, never by the feature flag, which affects only the assertion above.
                    if (_nrWebFlows.IsEmpty())
                    {
                        _nrWebFlows = Collections.CreateSSCollection<NRFlows.WebFlow>(this, NRWebFlowsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _nrWebFlows.All(x => x.FromSystemStructure));

                        ISSCollection<NRFlows.WebFlow> tmp = _nrWebFlows;
                        _nrWebFlows =
                            Collections.CreateSSCollection<NRFlows.WebFlow>(
                                this, NRWebFlowsCollectionMetadata, capacity + tmp.Count);

                        _nrWebFlows.AddAll(tmp);
                    }

                    break;
                }
                // SMSFlows pairs Flows.SMSFlow items with SMSFlowsCollectionMetadata. The check
                // below reads _smsFlows.IsReadOnly before any reassignment, so it inspects the
                // collection that existed before this call, not the one built here.
                case CollectionIndex.SMSFlows:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_smsFlows.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_smsFlows.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_smsFlows.IsEmpty())
                    {
                        _smsFlows = Collections.CreateSSCollection<Flows.SMSFlow>(this, SMSFlowsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _smsFlows.All(x => x.FromSystemStructure));

                        ISSCollection<Flows.SMSFlow> tmp = _smsFlows;
                        _smsFlows =
                            Collections.CreateSSCollection<Flows.SMSFlow>(
                                this, SMSFlowsCollectionMetadata, capacity + tmp.Count);

                        _smsFlows.AddAll(tmp);
                    }

                    break;
                }
                // UserActions example: with capacity 5 and 1 system action present, tmp keeps that
                // action, the new collection is sized 6, and AddAll moves the single action into
                // it.
                case CollectionIndex.UserActions:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_userActions.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_userActions.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_userActions.IsEmpty())
                    {
                        _userActions = Collections.CreateSSCollection<Flows.UserAction>(this, UserActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _userActions.All(x => x.FromSystemStructure));

                        ISSCollection<Flows.UserAction> tmp = _userActions;
                        _userActions =
                            Collections.CreateSSCollection<Flows.UserAction>(
                                this, UserActionsCollectionMetadata, capacity + tmp.Count);

                        _userActions.AddAll(tmp);
                    }

                    break;
                }
                // ServiceAPIMethods are rebuilt with Flows.ServiceAPIMethod items. Both creation
                // calls in this case pass ServiceAPIMethodsCollectionMetadata, so the empty path
                // and the copying path produce collections described the same way.
                case CollectionIndex.ServiceAPIMethods:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_serviceAPIMethods.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_serviceAPIMethods.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_serviceAPIMethods.IsEmpty())
                    {
                        _serviceAPIMethods = Collections.CreateSSCollection<Flows.ServiceAPIMethod>(this, ServiceAPIMethodsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _serviceAPIMethods.All(x => x.FromSystemStructure));

                        ISSCollection<Flows.ServiceAPIMethod> tmp = _serviceAPIMethods;
                        _serviceAPIMethods =
                            Collections.CreateSSCollection<Flows.ServiceAPIMethod>(
                                this, ServiceAPIMethodsCollectionMetadata, capacity + tmp.Count);

                        _serviceAPIMethods.AddAll(tmp);
                    }

                    break;
                }
                // ClientActionFlows hold NRFlows.ClientActionFlow items under
                // ClientActionFlowsCollectionMetadata, and follow the same read-only check and
                // copy rules as the flow cases above.
                case CollectionIndex.ClientActionFlows:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_clientActionFlows.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_clientActionFlows.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_clientActionFlows.IsEmpty())
                    {
                        _clientActionFlows = Collections.CreateSSCollection<NRFlows.ClientActionFlow>(this, ClientActionFlowsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _clientActionFlows.All(x => x.FromSystemStructure));

                        ISSCollection<NRFlows.ClientActionFlow> tmp = _clientActionFlows;
                        _clientActionFlows =
                            Collections.CreateSSCollection<NRFlows.ClientActionFlow>(
                                this, ClientActionFlowsCollectionMetadata, capacity + tmp.Count);

                        _clientActionFlows.AddAll(tmp);
                    }

                    break;
                }
                // SystemActions is typed by Flows.AbstractSystemServerAction, so the one
                // collection accepts any subtype of it. The FromSystemStructure requirement on the
                // copying path applies to each of those entries alike.
                case CollectionIndex.SystemActions:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_systemActions.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_systemActions.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_systemActions.IsEmpty())
                    {
                        _systemActions = Collections.CreateSSCollection<Flows.AbstractSystemServerAction>(this, SystemActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // For a non-empty _systemActions, every pre-existing action of any subtype
                        // must be FromSystemStructure; a mixed collection fails here and does not
                        // reach the copy.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _systemActions.All(x => x.FromSystemStructure));

                        ISSCollection<Flows.AbstractSystemServerAction> tmp = _systemActions;
                        _systemActions =
                            Collections.CreateSSCollection<Flows.AbstractSystemServerAction>(
                                this, SystemActionsCollectionMetadata, capacity + tmp.Count);

                        _systemActions.AddAll(tmp);
                    }

                    break;
                }
                // SystemClientActions mirrors SystemActions with
                // NRFlows.AbstractSystemClientAction as its element type and its own metadata
                // constant.
                case CollectionIndex.SystemClientActions:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_systemClientActions.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_systemClientActions.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_systemClientActions.IsEmpty())
                    {
                        _systemClientActions = Collections.CreateSSCollection<NRFlows.AbstractSystemClientAction>(this, SystemClientActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _systemClientActions.All(x => x.FromSystemStructure));

                        // tmp has the same element type as the field, so AddAll below can take it
                        // directly without any conversion.
                        ISSCollection<NRFlows.AbstractSystemClientAction> tmp = _systemClientActions;
                        _systemClientActions =
                            Collections.CreateSSCollection<NRFlows.AbstractSystemClientAction>(
                                this, SystemClientActionsCollectionMetadata, capacity + tmp.Count);

                        _systemClientActions.AddAll(tmp);
                    }

                    break;
                }
                // WebServices and WebReferences use element types named without a namespace
                // prefix. Their cases differ from the others only in type, field and metadata.
                case CollectionIndex.WebServices:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_webServices.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_webServices.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_webServices.IsEmpty())
                    {
                        _webServices = Collections.CreateSSCollection<WebService>(this, WebServicesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _webServices.All(x => x.FromSystemStructure));

                        ISSCollection<WebService> tmp = _webServices;
                        _webServices =
                            Collections.CreateSSCollection<WebService>(
                                this, WebServicesCollectionMetadata, capacity + tmp.Count);

                        _webServices.AddAll(tmp);
                    }

                    break;
                }
                // WebReferences example: with capacity 4 and an empty field, the else branch is
                // never entered and the new collection reserves 4 slots.
                case CollectionIndex.WebReferences:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_webReferences.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_webReferences.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_webReferences.IsEmpty())
                    {
                        _webReferences = Collections.CreateSSCollection<WebReference>(this, WebReferencesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _webReferences.All(x => x.FromSystemStructure));

                        ISSCollection<WebReference> tmp = _webReferences;
                        _webReferences =
                            Collections.CreateSSCollection<WebReference>(
                                this, WebReferencesCollectionMetadata, capacity + tmp.Count);

                        _webReferences.AddAll(tmp);
                    }

                    break;
                }
                // Entities: on the copying path, each existing Entity must be FromSystemStructure.
                // A single Entity without that flag is reported by the assertion before tmp is
                // even taken.
                case CollectionIndex.Entities:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_entities.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_entities.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_entities.IsEmpty())
                    {
                        _entities = Collections.CreateSSCollection<Entity>(this, EntitiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _entities.All(x => x.FromSystemStructure));

                        ISSCollection<Entity> tmp = _entities;
                        _entities =
                            Collections.CreateSSCollection<Entity>(
                                this, EntitiesCollectionMetadata, capacity + tmp.Count);

                        _entities.AddAll(tmp);
                    }

                    break;
                }
                // Structures example: capacity 7 with 2 existing system structures gives a
                // replacement sized 9, which holds the 2 copied structures and leaves 7 free.
                case CollectionIndex.Structures:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_structures.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_structures.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_structures.IsEmpty())
                    {
                        _structures = Collections.CreateSSCollection<Structure>(this, StructuresCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _structures.All(x => x.FromSystemStructure));

                        ISSCollection<Structure> tmp = _structures;
                        _structures =
                            Collections.CreateSSCollection<Structure>(
                                this, StructuresCollectionMetadata, capacity + tmp.Count);

                        _structures.AddAll(tmp);
                    }

                    break;
                }
                // ClientVariables, SessionVariables and SiteProperties all take their element
                // types from the Variables namespace. Each has its own field and metadata, so they
                // are rebuilt independently when their indexes come in.
                case CollectionIndex.ClientVariables:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_clientVariables.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_clientVariables.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_clientVariables.IsEmpty())
                    {
                        _clientVariables = Collections.CreateSSCollection<Variables.ClientVariable>(this, ClientVariablesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _clientVariables.All(x => x.FromSystemStructure));

                        ISSCollection<Variables.ClientVariable> tmp = _clientVariables;
                        _clientVariables =
                            Collections.CreateSSCollection<Variables.ClientVariable>(
                                this, ClientVariablesCollectionMetadata, capacity + tmp.Count);

                        _clientVariables.AddAll(tmp);
                    }

                    break;
                }
                // SessionVariables: on the empty path the earlier, empty collection object is
                // dropped when the field is overwritten, and nothing is copied from it.
                case CollectionIndex.SessionVariables:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_sessionVariables.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_sessionVariables.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_sessionVariables.IsEmpty())
                    {
                        _sessionVariables = Collections.CreateSSCollection<Variables.SessionVariable>(this, SessionVariablesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _sessionVariables.All(x => x.FromSystemStructure));

                        ISSCollection<Variables.SessionVariable> tmp = _sessionVariables;
                        _sessionVariables =
                            Collections.CreateSSCollection<Variables.SessionVariable>(
                                this, SessionVariablesCollectionMetadata, capacity + tmp.Count);

                        _sessionVariables.AddAll(tmp);
                    }

                    break;
                }
                // SiteProperties: if MayContainSystemObjects() is false for this index, the
                // feature-on check still requires IsReadOnly, because the OR then reduces to the
                // read-only test alone.
                case CollectionIndex.SiteProperties:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_siteProperties.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_siteProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_siteProperties.IsEmpty())
                    {
                        _siteProperties = Collections.CreateSSCollection<Variables.SiteProperty>(this, SitePropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _siteProperties.All(x => x.FromSystemStructure));

                        ISSCollection<Variables.SiteProperty> tmp = _siteProperties;
                        _siteProperties =
                            Collections.CreateSSCollection<Variables.SiteProperty>(
                                this, SitePropertiesCollectionMetadata, capacity + tmp.Count);

                        _siteProperties.AddAll(tmp);
                    }

                    break;
                }
                // Timers example: capacity 1 with no existing items takes the empty path and gives
                // a collection sized 1, while capacity 1 with 1 existing system timer takes the
                // copy path and gives one sized 2.
                case CollectionIndex.Timers:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_timers.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_timers.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_timers.IsEmpty())
                    {
                        _timers = Collections.CreateSSCollection<Timer>(this, TimersCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _timers.All(x => x.FromSystemStructure));

                        ISSCollection<Timer> tmp = _timers;
                        _timers =
                            Collections.CreateSSCollection<Timer>(
                                this, TimersCollectionMetadata, capacity + tmp.Count);

                        _timers.AddAll(tmp);
                    }

                    break;
                }
                // Roles holds Role items under RolesCollectionMetadata. Its rebuild is independent
                // of the SystemRoles case that follows.
                case CollectionIndex.Roles:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_roles.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_roles.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_roles.IsEmpty())
                    {
                        _roles = Collections.CreateSSCollection<Role>(this, RolesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _roles.All(x => x.FromSystemStructure));

                        ISSCollection<Role> tmp = _roles;
                        _roles =
                            Collections.CreateSSCollection<Role>(
                                this, RolesCollectionMetadata, capacity + tmp.Count);

                        _roles.AddAll(tmp);
                    }

                    break;
                }
                // SystemRoles uses its own SystemRole element type and metadata, separate from the
                // Role collection above. A load request for this index never touches _roles, and
                // the reverse also holds.
                case CollectionIndex.SystemRoles:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_systemRoles.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_systemRoles.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_systemRoles.IsEmpty())
                    {
                        _systemRoles = Collections.CreateSSCollection<SystemRole>(this, SystemRolesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _systemRoles.All(x => x.FromSystemStructure));

                        ISSCollection<SystemRole> tmp = _systemRoles;
                        _systemRoles =
                            Collections.CreateSSCollection<SystemRole>(
                                this, SystemRolesCollectionMetadata, capacity + tmp.Count);

                        _systemRoles.AddAll(tmp);
                    }

                    break;
                }
                // UserExceptions and RoleExceptions are rebuilt as two unrelated collections, each
                // with its own element type and metadata constant.
                case CollectionIndex.UserExceptions:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_userExceptions.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_userExceptions.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_userExceptions.IsEmpty())
                    {
                        _userExceptions = Collections.CreateSSCollection<UserException>(this, UserExceptionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _userExceptions.All(x => x.FromSystemStructure));

                        ISSCollection<UserException> tmp = _userExceptions;
                        _userExceptions =
                            Collections.CreateSSCollection<UserException>(
                                this, UserExceptionsCollectionMetadata, capacity + tmp.Count);

                        _userExceptions.AddAll(tmp);
                    }

                    break;
                }
                // RoleExceptions: a field with 0 items takes the empty path, and a field with n
                // system items gives a replacement sized capacity + n.
                case CollectionIndex.RoleExceptions:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_roleExceptions.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_roleExceptions.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_roleExceptions.IsEmpty())
                    {
                        _roleExceptions = Collections.CreateSSCollection<RoleException>(this, RoleExceptionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _roleExceptions.All(x => x.FromSystemStructure));

                        ISSCollection<RoleException> tmp = _roleExceptions;
                        _roleExceptions =
                            Collections.CreateSSCollection<RoleException>(
                                this, RoleExceptionsCollectionMetadata, capacity + tmp.Count);

                        _roleExceptions.AddAll(tmp);
                    }

                    break;
                }
                // Images: once this case has run, the field refers to a new collection object, so
                // any reference to the old _images obtained before this call sees the pre-load
                // container, not the rebuilt one.
                case CollectionIndex.Images:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_images.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_images.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_images.IsEmpty())
                    {
                        _images = Collections.CreateSSCollection<Image>(this, ImagesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _images.All(x => x.FromSystemStructure));

                        ISSCollection<Image> tmp = _images;
                        _images =
                            Collections.CreateSSCollection<Image>(
                                this, ImagesCollectionMetadata, capacity + tmp.Count);

                        _images.AddAll(tmp);
                    }

                    break;
                }
                // Locales follows the same steps, with Locale items and LocalesCollectionMetadata.
                case CollectionIndex.Locales:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_locales.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_locales.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_locales.IsEmpty())
                    {
                        _locales = Collections.CreateSSCollection<Locale>(this, LocalesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _locales.All(x => x.FromSystemStructure));

                        ISSCollection<Locale> tmp = _locales;
                        _locales =
                            Collections.CreateSSCollection<Locale>(
                                this, LocalesCollectionMetadata, capacity + tmp.Count);

                        _locales.AddAll(tmp);
                    }

                    break;
                }
                // Resources: with capacity 20 and 5 system resources already present, the
                // replacement is sized 25 and starts with those 5 entries.
                case CollectionIndex.Resources:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_resources.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_resources.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_resources.IsEmpty())
                    {
                        _resources = Collections.CreateSSCollection<Resource>(this, ResourcesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _resources.All(x => x.FromSystemStructure));

                        ISSCollection<Resource> tmp = _resources;
                        _resources =
                            Collections.CreateSSCollection<Resource>(
                                this, ResourcesCollectionMetadata, capacity + tmp.Count);

                        _resources.AddAll(tmp);
                    }

                    break;
                }
                // Scripts here are plain collection items built with CreateSSCollection. This
                // differs from ScriptDependencies further down, which is rebuilt as a sequence.
                case CollectionIndex.Scripts:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_scripts.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_scripts.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_scripts.IsEmpty())
                    {
                        _scripts = Collections.CreateSSCollection<Script>(this, ScriptsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _scripts.All(x => x.FromSystemStructure));

                        ISSCollection<Script> tmp = _scripts;
                        _scripts =
                            Collections.CreateSSCollection<Script>(
                                this, ScriptsCollectionMetadata, capacity + tmp.Count);

                        _scripts.AddAll(tmp);
                    }

                    break;
                }
                // References keeps Reference items under ReferencesCollectionMetadata, and applies
                // the same read-only and system-origin checks as every collection case.
                case CollectionIndex.References:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_references.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_references.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_references.IsEmpty())
                    {
                        _references = Collections.CreateSSCollection<Reference>(this, ReferencesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _references.All(x => x.FromSystemStructure));

                        ISSCollection<Reference> tmp = _references;
                        _references =
                            Collections.CreateSSCollection<Reference>(
                                this, ReferencesCollectionMetadata, capacity + tmp.Count);

                        _references.AddAll(tmp);
                    }

                    break;
                }
                // AnonymousStructures and ListTypes hold AnonymousStructure and ListType items in
                // their own collections, separate from the named Structures collection above.
                case CollectionIndex.AnonymousStructures:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_anonymousStructures.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_anonymousStructures.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_anonymousStructures.IsEmpty())
                    {
                        _anonymousStructures = Collections.CreateSSCollection<AnonymousStructure>(this, AnonymousStructuresCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _anonymousStructures.All(x => x.FromSystemStructure));

                        ISSCollection<AnonymousStructure> tmp = _anonymousStructures;
                        _anonymousStructures =
                            Collections.CreateSSCollection<AnonymousStructure>(
                                this, AnonymousStructuresCollectionMetadata, capacity + tmp.Count);

                        _anonymousStructures.AddAll(tmp);
                    }

                    break;
                }
                // ListTypes: if the field is empty, the capacity passed in is the exact size
                // requested for the new collection; nothing is added to it.
                case CollectionIndex.ListTypes:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_listTypes.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_listTypes.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_listTypes.IsEmpty())
                    {
                        _listTypes = Collections.CreateSSCollection<ListType>(this, ListTypesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _listTypes.All(x => x.FromSystemStructure));

                        ISSCollection<ListType> tmp = _listTypes;
                        _listTypes =
                            Collections.CreateSSCollection<ListType>(
                                this, ListTypesCollectionMetadata, capacity + tmp.Count);

                        _listTypes.AddAll(tmp);
                    }

                    break;
                }
                // EntityDiagrams come from the Flows namespace but are kept apart from the flow
                // collections, with EntityDiagramsCollectionMetadata as their descriptor.
                case CollectionIndex.EntityDiagrams:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_entityDiagrams.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_entityDiagrams.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_entityDiagrams.IsEmpty())
                    {
                        _entityDiagrams = Collections.CreateSSCollection<Flows.EntityDiagram>(this, EntityDiagramsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _entityDiagrams.All(x => x.FromSystemStructure));

                        ISSCollection<Flows.EntityDiagram> tmp = _entityDiagrams;
                        _entityDiagrams =
                            Collections.CreateSSCollection<Flows.EntityDiagram>(
                                this, EntityDiagramsCollectionMetadata, capacity + tmp.Count);

                        _entityDiagrams.AddAll(tmp);
                    }

                    break;
                }
                // UserScriptActions holds ScriptFlows.UserScriptAction items, while
                // BuiltinScriptActions below holds BuiltinScriptAction items. Each is sized and
                // checked on its own.
                case CollectionIndex.UserScriptActions:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_userScriptActions.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_userScriptActions.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_userScriptActions.IsEmpty())
                    {
                        _userScriptActions = Collections.CreateSSCollection<ScriptFlows.UserScriptAction>(this, UserScriptActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _userScriptActions.All(x => x.FromSystemStructure));

                        ISSCollection<ScriptFlows.UserScriptAction> tmp = _userScriptActions;
                        _userScriptActions =
                            Collections.CreateSSCollection<ScriptFlows.UserScriptAction>(
                                this, UserScriptActionsCollectionMetadata, capacity + tmp.Count);

                        _userScriptActions.AddAll(tmp);
                    }

                    break;
                }
                // BuiltinScriptActions: an existing entry that is not FromSystemStructure fails
                // the assertion on the copying path, just as it does for user script actions.
                case CollectionIndex.BuiltinScriptActions:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_builtinScriptActions.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_builtinScriptActions.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_builtinScriptActions.IsEmpty())
                    {
                        _builtinScriptActions = Collections.CreateSSCollection<BuiltinScriptAction>(this, BuiltinScriptActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _builtinScriptActions.All(x => x.FromSystemStructure));

                        ISSCollection<BuiltinScriptAction> tmp = _builtinScriptActions;
                        _builtinScriptActions =
                            Collections.CreateSSCollection<BuiltinScriptAction>(
                                this, BuiltinScriptActionsCollectionMetadata, capacity + tmp.Count);

                        _builtinScriptActions.AddAll(tmp);
                    }

                    break;
                }
                // MetaEntities is rebuilt with MetaEntity items and
                // MetaEntitiesCollectionMetadata. It is independent of the Entities collection
                // handled earlier.
                case CollectionIndex.MetaEntities:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metaEntities.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metaEntities.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_metaEntities.IsEmpty())
                    {
                        _metaEntities = Collections.CreateSSCollection<MetaEntity>(this, MetaEntitiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _metaEntities.All(x => x.FromSystemStructure));

                        ISSCollection<MetaEntity> tmp = _metaEntities;
                        _metaEntities =
                            Collections.CreateSSCollection<MetaEntity>(
                                this, MetaEntitiesCollectionMetadata, capacity + tmp.Count);

                        _metaEntities.AddAll(tmp);
                    }

                    break;
                }
                // Tutorials is the first case built as a sequence rather than a collection. The
                // emptiness test, the assertions and the capacity arithmetic are the same as in
                // the collection cases.
                case CollectionIndex.Tutorials:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_tutorials.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_tutorials.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_tutorials.IsEmpty())
                    {
                        // CreateSSSequence takes the place of CreateSSCollection here, and tmp
                        // below is typed ISSSequence, so the rebuilt field stays a sequence on
                        // both paths.
                        _tutorials = Collections.CreateSSSequence<ScriptFlows.Tutorial>(this, TutorialsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _tutorials.All(x => x.FromSystemStructure));

                        // tmp is declared as ISSSequence, matching the field's kind. Declaring it
                        // as ISSCollection would break the symmetry with the sequence created just
                        // below.
                        ISSSequence<ScriptFlows.Tutorial> tmp = _tutorials;
                        _tutorials =
                            Collections.CreateSSSequence<ScriptFlows.Tutorial>(
                                this, TutorialsCollectionMetadata, capacity + tmp.Count);

                        _tutorials.AddAll(tmp);
                    }

                    break;
                }
                // TutorialBlocks sits between two sequence cases but is an ordinary collection,
                // built with CreateSSCollection and held through ISSCollection.
                case CollectionIndex.TutorialBlocks:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_tutorialBlocks.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_tutorialBlocks.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_tutorialBlocks.IsEmpty())
                    {
                        _tutorialBlocks = Collections.CreateSSCollection<ScriptFlows.TutorialBlock>(this, TutorialBlocksCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _tutorialBlocks.All(x => x.FromSystemStructure));

                        ISSCollection<ScriptFlows.TutorialBlock> tmp = _tutorialBlocks;
                        _tutorialBlocks =
                            Collections.CreateSSCollection<ScriptFlows.TutorialBlock>(
                                this, TutorialBlocksCollectionMetadata, capacity + tmp.Count);

                        _tutorialBlocks.AddAll(tmp);
                    }

                    break;
                }
                // ContextualTutorials is the second sequence in this group: CreateSSSequence on
                // both paths and an ISSSequence temporary in the copying branch.
                case CollectionIndex.ContextualTutorials:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_contextualTutorials.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_contextualTutorials.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_contextualTutorials.IsEmpty())
                    {
                        // The empty path uses the capacity as given. For example, a request for 3
                        // contextual tutorials makes a sequence sized 3.
                        _contextualTutorials = Collections.CreateSSSequence<ScriptFlows.ContextualTutorial>(this, ContextualTutorialsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _contextualTutorials.All(x => x.FromSystemStructure));

                        ISSSequence<ScriptFlows.ContextualTutorial> tmp = _contextualTutorials;
                        _contextualTutorials =
                            Collections.CreateSSSequence<ScriptFlows.ContextualTutorial>(
                                this, ContextualTutorialsCollectionMetadata, capacity + tmp.Count);

                        _contextualTutorials.AddAll(tmp);
                    }

                    break;
                }
                // Themes holds Theme items, and NRThemes below holds NewRuntime.Theme items. These
                // are separate types with separate fields and metadata constants.
                case CollectionIndex.Themes:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_themes.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_themes.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_themes.IsEmpty())
                    {
                        _themes = Collections.CreateSSCollection<Theme>(this, ThemesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _themes.All(x => x.FromSystemStructure));

                        ISSCollection<Theme> tmp = _themes;
                        _themes =
                            Collections.CreateSSCollection<Theme>(
                                this, ThemesCollectionMetadata, capacity + tmp.Count);

                        _themes.AddAll(tmp);
                    }

                    break;
                }
                // NRThemes: pre-existing entries must be FromSystemStructure before they are
                // copied into the NewRuntime.Theme collection.
                case CollectionIndex.NRThemes:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_nrThemes.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_nrThemes.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_nrThemes.IsEmpty())
                    {
                        _nrThemes = Collections.CreateSSCollection<NewRuntime.Theme>(this, NRThemesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _nrThemes.All(x => x.FromSystemStructure));

                        ISSCollection<NewRuntime.Theme> tmp = _nrThemes;
                        _nrThemes =
                            Collections.CreateSSCollection<NewRuntime.Theme>(
                                this, NRThemesCollectionMetadata, capacity + tmp.Count);

                        _nrThemes.AddAll(tmp);
                    }

                    break;
                }
                // TestCases and TestStubs take their element types from TestFlows, and
                // TestCaseFolders holds TestCaseFolder items. The three are rebuilt independently
                // of one another.
                case CollectionIndex.TestCases:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_testCases.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_testCases.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_testCases.IsEmpty())
                    {
                        _testCases = Collections.CreateSSCollection<TestFlows.TestCase>(this, TestCasesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _testCases.All(x => x.FromSystemStructure));

                        ISSCollection<TestFlows.TestCase> tmp = _testCases;
                        _testCases =
                            Collections.CreateSSCollection<TestFlows.TestCase>(
                                this, TestCasesCollectionMetadata, capacity + tmp.Count);

                        _testCases.AddAll(tmp);
                    }

                    break;
                }
                // TestCaseFolders example: capacity 2 with 1 system folder gives a replacement
                // sized 3, with that folder copied in first.
                case CollectionIndex.TestCaseFolders:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_testCaseFolders.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_testCaseFolders.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_testCaseFolders.IsEmpty())
                    {
                        _testCaseFolders = Collections.CreateSSCollection<TestCaseFolder>(this, TestCaseFoldersCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _testCaseFolders.All(x => x.FromSystemStructure));

                        ISSCollection<TestCaseFolder> tmp = _testCaseFolders;
                        _testCaseFolders =
                            Collections.CreateSSCollection<TestCaseFolder>(
                                this, TestCaseFoldersCollectionMetadata, capacity + tmp.Count);

                        _testCaseFolders.AddAll(tmp);
                    }

                    break;
                }
                // TestStubs follows the same read-only check and copy rules as TestCases.
                case CollectionIndex.TestStubs:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_testStubs.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_testStubs.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_testStubs.IsEmpty())
                    {
                        _testStubs = Collections.CreateSSCollection<TestFlows.TestStub>(this, TestStubsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _testStubs.All(x => x.FromSystemStructure));

                        ISSCollection<TestFlows.TestStub> tmp = _testStubs;
                        _testStubs =
                            Collections.CreateSSCollection<TestFlows.TestStub>(
                                this, TestStubsCollectionMetadata, capacity + tmp.Count);

                        _testStubs.AddAll(tmp);
                    }

                    break;
                }
                // CustomClients and CustomServices have their own element types and metadata
                // constants, and each is rebuilt only when its own index is requested.
                case CollectionIndex.CustomClients:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customClients.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customClients.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_customClients.IsEmpty())
                    {
                        _customClients = Collections.CreateSSCollection<CustomClient>(this, CustomClientsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _customClients.All(x => x.FromSystemStructure));

                        ISSCollection<CustomClient> tmp = _customClients;
                        _customClients =
                            Collections.CreateSSCollection<CustomClient>(
                                this, CustomClientsCollectionMetadata, capacity + tmp.Count);

                        _customClients.AddAll(tmp);
                    }

                    break;
                }
                // CustomServices: an empty field is replaced by a new collection of exactly
                // capacity slots.
                case CollectionIndex.CustomServices:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customServices.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customServices.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_customServices.IsEmpty())
                    {
                        _customServices = Collections.CreateSSCollection<CustomService>(this, CustomServicesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _customServices.All(x => x.FromSystemStructure));

                        ISSCollection<CustomService> tmp = _customServices;
                        _customServices =
                            Collections.CreateSSCollection<CustomService>(
                                this, CustomServicesCollectionMetadata, capacity + tmp.Count);

                        _customServices.AddAll(tmp);
                    }

                    break;
                }
                // ScriptDependencies is built as a sequence on both paths, unlike the Scripts
                // collection above.
                case CollectionIndex.ScriptDependencies:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_scriptDependencies.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_scriptDependencies.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_scriptDependencies.IsEmpty())
                    {
                        _scriptDependencies = Collections.CreateSSSequence<ScriptDependency>(this, ScriptDependenciesCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _scriptDependencies.All(x => x.FromSystemStructure));

                        // As in the other sequence cases, the old sequence is held in tmp so its
                        // system entries can be re-added after the field is reassigned.
                        ISSSequence<ScriptDependency> tmp = _scriptDependencies;
                        _scriptDependencies =
                            Collections.CreateSSSequence<ScriptDependency>(
                                this, ScriptDependenciesCollectionMetadata, capacity + tmp.Count);

                        _scriptDependencies.AddAll(tmp);
                    }

                    break;
                }
                // EspaceConfigurations is the only case here that builds nothing. The field must
                // still be unset when load reaches this index, and capacity is not used.
                case CollectionIndex.EspaceConfigurations:
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(_espaceConfigurations);
                    // No collection is assigned on this path, so _espaceConfigurations is left
                    // exactly as it was before the call.
                    break;
                }
                // Folders holds ModelFolder items under FoldersCollectionMetadata, and follows the
                // same read-only and copy rules as the other collection cases.
                case CollectionIndex.Folders:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_folders.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_folders.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_folders.IsEmpty())
                    {
                        _folders = Collections.CreateSSCollection<ModelFolder>(this, FoldersCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _folders.All(x => x.FromSystemStructure));

                        ISSCollection<ModelFolder> tmp = _folders;
                        _folders =
                            Collections.CreateSSCollection<ModelFolder>(
                                this, FoldersCollectionMetadata, capacity + tmp.Count);

                        _folders.AddAll(tmp);
                    }

                    break;
                }
                // DatabaseViews is typed by AbstractReferenceableDatabaseView, so any subtype of
                // it can be stored. Existing entries of any subtype must be FromSystemStructure to
                // be carried over.
                case CollectionIndex.DatabaseViews:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_databaseViews.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_databaseViews.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_databaseViews.IsEmpty())
                    {
                        _databaseViews = Collections.CreateSSCollection<AbstractReferenceableDatabaseView>(this, DatabaseViewsCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _databaseViews.All(x => x.FromSystemStructure));

                        ISSCollection<AbstractReferenceableDatabaseView> tmp = _databaseViews;
                        _databaseViews =
                            Collections.CreateSSCollection<AbstractReferenceableDatabaseView>(
                                this, DatabaseViewsCollectionMetadata, capacity + tmp.Count);

                        _databaseViews.AddAll(tmp);
                    }

                    break;
                }
                // InitialMetadata is a sequence of InitialMetadata items, built with
                // CreateSSSequence on both paths and InitialMetadataCollectionMetadata as its
                // descriptor.
                case CollectionIndex.InitialMetadata:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_initialMetadata.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_initialMetadata.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_initialMetadata.IsEmpty())
                    {
                        _initialMetadata = Collections.CreateSSSequence<InitialMetadata>(this, InitialMetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _initialMetadata.All(x => x.FromSystemStructure));

                        // With capacity 6 and 2 existing system entries, this temporary keeps
                        // those 2, the new sequence is sized 8, and AddAll puts them back into it.
                        ISSSequence<InitialMetadata> tmp = _initialMetadata;
                        _initialMetadata =
                            Collections.CreateSSSequence<InitialMetadata>(
                                this, InitialMetadataCollectionMetadata, capacity + tmp.Count);

                        _initialMetadata.AddAll(tmp);
                    }

                    break;
                }
                // Metadata is a sequence of AbstractMetadata items. MetadataCollectionMetadata
                // describes the container itself, not any of the items stored in it.
                case CollectionIndex.Metadata:
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {  global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly); }
                    else { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()); }
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(
                            _metadata.All(x => x.FromSystemStructure));

                        ISSSequence<AbstractMetadata> tmp = _metadata;
                        _metadata =
                            Collections.CreateSSSequence<AbstractMetadata>(
                                this, MetadataCollectionMetadata, capacity + tmp.Count);

                        _metadata.AddAll(tmp);
                    }

                    break;
                }
                // Any index not listed above, including collections declared on the base type, is
                // passed unchanged to AbstractObject's implementation together with the same
                // capacity.
                default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
            }
        }
    }
}
