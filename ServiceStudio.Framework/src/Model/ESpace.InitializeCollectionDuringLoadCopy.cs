/*
 * Prepares the storage for each child collection of an ESpace while it is being loaded. A
 * collection index chooses one field. The read-only collection that field holds is replaced by a
 * writable collection owned by this ESpace and sized from the capacity given. If the old
 * collection already holds items, each one is expected to be flagged FromSystemStructure. Those
 * items are then copied into the new collection, which is sized to fit them plus the loaded ones.
 * Indexes without a case here are passed to the base class, and the configurations index only
 * checks that its field is unset.
 */
using System.Linq;
using C5;
using BridaNia.FrameworkExtensions;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Metadata;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.DataTypes;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace :
		AbstractObject,
		BridaNia.Model.Applications.IModule,
		System.IDisposable,
		BridaNia.Model.IObject,
		BridaNia.Model.IObjectSignature,
		ServiceStudio.PluginAPI.Model.IEspace,
		ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
		ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty,
		ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
		ServiceStudio.Model.Interfaces.IReferer,
		ServiceStudio.Model.Interfaces.IObject,
		ServiceStudio.Undo.ITrackableObject,
		ServiceStudio.Serialization.ISSSerializable,
		ServiceStudio.WeakReferences.IObjectWithIdentifier,
		ServiceStudio.Serialization.IXmlSerializable,
		ServiceStudio.Commands.ICommandTarget,
		ServiceStudio.Import.IImportTarget,
		ServiceStudio.CopyPaste.IPasteTarget,
		ServiceStudio.DragDrop.IDropTarget,
		ServiceStudio.DragDrop.IDraggableObject,
		ServiceStudio.PluginAPI.DragDrop.IDraggableType,
		ICompoundDataTypeProvider,
		ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent,
		ServiceStudio.Model.Interfaces.IObjectWithDescription,
		ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
		ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
		ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController,
		ServiceStudio.Model.Interfaces.IObjectWithJsController,
		ServiceStudio.Model.Interfaces.IObjectWithJsModule,
		ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
		ServiceStudio.Model.Interfaces.IObjectWithJsModel,
		ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
		ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies,
		ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
		ServiceStudio.Model.Interfaces.IObjectWithClientVariables,
		ServiceStudio.Model.Interfaces.IObjectWithWritableName,
		ServiceStudio.Model.Interfaces.IObjectWithEntities
	{
		// Receives a collection index and a capacity, and installs the storage for that index
		// before its items arrive. Every handled case follows the same steps: check the read-only
		// state, choose the empty or non-empty branch, create the collection with the field's own
		// metadata, and carry over any existing items. It returns nothing. Filling the collection
		// is left to the caller.
		internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
		{
			// Each case touches exactly one field and returns at once, so one call never changes
			// two fields. Only the default path reaches the base implementation.
			switch (collectionIndex)
			{
				// Processes is the pattern that every case below repeats except the configurations
				// one. The cases differ only in field, element type, metadata and whether a
				// collection or a sequence is created.
				case CollectionIndex.ESpaceProcesses:
				{
					// Precondition: the field still holds its read-only starting collection. It
					// must also be non-null, because reading IsReadOnly on a null field throws
					// NullReferenceException before any check runs.
					DebugExtensions.MustBeTrue(_processes.IsReadOnly);
					// Empty branch: there is nothing to keep, so the new collection is sized to
					// capacity alone. For example, a capacity of 4 reserves 4 and a capacity of 0
					// reserves nothing.
					if (Collections.IsEmpty(_processes))
					{
						// Passing this makes the ESpace the owner of the new collection. Each case
						// pairs its field with its own CollectionMetadata member, and that pairing
						// must stay matched to the index the case handles.
						this._processes = Collections.CreateSSCollection<Flows.Process>(this, ProcessesCollectionMetadata, capacity);
					}
					else
					{
						// Non-empty branch: every item already present is expected to be flagged
						// FromSystemStructure before it is carried over. LINQ All walks the whole
						// collection, so this check costs time in proportion to the items present.
						DebugExtensions.MustBeTrue(_processes.All(x => x.FromSystemStructure));
						// The old collection is kept in a local because the field is reassigned on
						// the next line, and its items would otherwise be lost.
						ISSCollection<Flows.Process> collection = this._processes;
						// Room is reserved for both groups. With a capacity of 10 and 3 existing
						// processes, the collection is created for 13, so the 3 carried items
						// still leave room for the 10 to be loaded.
						this._processes = Collections.CreateSSCollection<Flows.Process>(this, ProcessesCollectionMetadata, capacity + collection.Count);
						// Copies the existing items into the writable collection. After this the
						// field no longer refers to the read-only one.
						this._processes.AddAll(collection);
					}

					// Returning instead of breaking keeps the base implementation from also
					// handling this index.
					return;
				}

				// Web flows use Flows.WebFlow with WebFlowsCollectionMetadata. Otherwise they are
				// handled exactly like processes.
				case CollectionIndex.ESpaceWebFlows:
				{
					DebugExtensions.MustBeTrue(_webFlows.IsReadOnly);
					if (Collections.IsEmpty(_webFlows))
					{
						this._webFlows = Collections.CreateSSCollection<Flows.WebFlow>(this, WebFlowsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_webFlows.All(x => x.FromSystemStructure));
						ISSCollection<Flows.WebFlow> collection = this._webFlows;
						this._webFlows = Collections.CreateSSCollection<Flows.WebFlow>(this, WebFlowsCollectionMetadata, capacity + collection.Count);
						this._webFlows.AddAll(collection);
					}

					return;
				}

				// NRFlows.WebFlow is a different element type from Flows.WebFlow in the case
				// above. Each has its own field and metadata, so preparing one never affects the
				// other.
				case CollectionIndex.ESpaceNrWebFlows:
				{
					DebugExtensions.MustBeTrue(_nrWebFlows.IsReadOnly);
					if (Collections.IsEmpty(_nrWebFlows))
					{
						this._nrWebFlows = Collections.CreateSSCollection<NRFlows.WebFlow>(this, NRWebFlowsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_nrWebFlows.All(x => x.FromSystemStructure));
						ISSCollection<NRFlows.WebFlow> collection = this._nrWebFlows;
						this._nrWebFlows = Collections.CreateSSCollection<NRFlows.WebFlow>(this, NRWebFlowsCollectionMetadata, capacity + collection.Count);
						this._nrWebFlows.AddAll(collection);
					}

					return;
				}

				// Worked case for SMS flows: a capacity of 0 with 2 existing items creates a
				// collection sized 2 that holds just those 2 items.
				case CollectionIndex.ESpaceSmsFlows:
				{
					DebugExtensions.MustBeTrue(_smsFlows.IsReadOnly);
					if (Collections.IsEmpty(_smsFlows))
					{
						this._smsFlows = Collections.CreateSSCollection<Flows.SMSFlow>(this, SMSFlowsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_smsFlows.All(x => x.FromSystemStructure));
						ISSCollection<Flows.SMSFlow> collection = this._smsFlows;
						this._smsFlows = Collections.CreateSSCollection<Flows.SMSFlow>(this, SMSFlowsCollectionMetadata, capacity + collection.Count);
						this._smsFlows.AddAll(collection);
					}

					return;
				}

				// Worked case for user actions: an empty field with a capacity of 5 gets a new
				// collection sized 5, and the FromSystemStructure check never runs.
				case CollectionIndex.ESpaceUserActions:
				{
					DebugExtensions.MustBeTrue(_userActions.IsReadOnly);
					if (Collections.IsEmpty(_userActions))
					{
						this._userActions = Collections.CreateSSCollection<Flows.UserAction>(this, UserActionsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_userActions.All(x => x.FromSystemStructure));
						ISSCollection<Flows.UserAction> collection = this._userActions;
						this._userActions = Collections.CreateSSCollection<Flows.UserAction>(this, UserActionsCollectionMetadata, capacity + collection.Count);
						this._userActions.AddAll(collection);
					}

					return;
				}

				// Service API methods keep the same precondition: the field must be read-only and
				// non-null on entry, or the first line of the case fails.
				case CollectionIndex.ESpaceServiceAPIMethods:
				{
					DebugExtensions.MustBeTrue(_serviceAPIMethods.IsReadOnly);
					if (Collections.IsEmpty(_serviceAPIMethods))
					{
						this._serviceAPIMethods = Collections.CreateSSCollection<Flows.ServiceAPIMethod>(this, ServiceAPIMethodsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_serviceAPIMethods.All(x => x.FromSystemStructure));
						ISSCollection<Flows.ServiceAPIMethod> collection = this._serviceAPIMethods;
						this._serviceAPIMethods = Collections.CreateSSCollection<Flows.ServiceAPIMethod>(this, ServiceAPIMethodsCollectionMetadata, capacity + collection.Count);
						this._serviceAPIMethods.AddAll(collection);
					}

					return;
				}

				// Client action flows are stored as NRFlows.ClientActionFlow, which is a separate
				// field from the server-side user actions above.
				case CollectionIndex.ESpaceClientActionFlows:
				{
					DebugExtensions.MustBeTrue(_clientActionFlows.IsReadOnly);
					if (Collections.IsEmpty(_clientActionFlows))
					{
						this._clientActionFlows = Collections.CreateSSCollection<NRFlows.ClientActionFlow>(this, ClientActionFlowsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_clientActionFlows.All(x => x.FromSystemStructure));
						ISSCollection<NRFlows.ClientActionFlow> collection = this._clientActionFlows;
						this._clientActionFlows = Collections.CreateSSCollection<NRFlows.ClientActionFlow>(this, ClientActionFlowsCollectionMetadata, capacity + collection.Count);
						this._clientActionFlows.AddAll(collection);
					}

					return;
				}

				// The field is typed by the abstract Flows.AbstractSystemServerAction, so one
				// collection holds every subclass. The capacity covers all of them together.
				case CollectionIndex.ESpaceSystemActions:
				{
					DebugExtensions.MustBeTrue(_systemActions.IsReadOnly);
					if (Collections.IsEmpty(_systemActions))
					{
						this._systemActions = Collections.CreateSSCollection<Flows.AbstractSystemServerAction>(this, SystemActionsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_systemActions.All(x => x.FromSystemStructure));
						ISSCollection<Flows.AbstractSystemServerAction> collection = this._systemActions;
						this._systemActions = Collections.CreateSSCollection<Flows.AbstractSystemServerAction>(this, SystemActionsCollectionMetadata, capacity + collection.Count);
						this._systemActions.AddAll(collection);
					}

					return;
				}

				// The client-side counterpart uses NRFlows.AbstractSystemClientAction with its own
				// metadata. Its size is counted separately from the server-side system actions.
				case CollectionIndex.ESpaceSystemClientActions:
				{
					DebugExtensions.MustBeTrue(_systemClientActions.IsReadOnly);
					if (Collections.IsEmpty(_systemClientActions))
					{
						this._systemClientActions = Collections.CreateSSCollection<NRFlows.AbstractSystemClientAction>(this, SystemClientActionsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_systemClientActions.All(x => x.FromSystemStructure));
						ISSCollection<NRFlows.AbstractSystemClientAction> collection = this._systemClientActions;
						this._systemClientActions = Collections.CreateSSCollection<NRFlows.AbstractSystemClientAction>(this, SystemClientActionsCollectionMetadata, capacity + collection.Count);
						this._systemClientActions.AddAll(collection);
					}

					return;
				}

				// Web services: the carried items and the loaded ones share one collection, so the
				// final count is the existing count plus whatever the caller adds.
				case CollectionIndex.ESpaceWebServices:
				{
					DebugExtensions.MustBeTrue(_webServices.IsReadOnly);
					if (Collections.IsEmpty(_webServices))
					{
						this._webServices = Collections.CreateSSCollection<WebService>(this, WebServicesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_webServices.All(x => x.FromSystemStructure));
						ISSCollection<WebService> collection = this._webServices;
						this._webServices = Collections.CreateSSCollection<WebService>(this, WebServicesCollectionMetadata, capacity + collection.Count);
						this._webServices.AddAll(collection);
					}

					return;
				}

				// Web references follow the same two branches. The collection created depends only
				// on whether the read-only one was empty, not on the capacity value.
				case CollectionIndex.ESpaceWebReferences:
				{
					DebugExtensions.MustBeTrue(_webReferences.IsReadOnly);
					if (Collections.IsEmpty(_webReferences))
					{
						this._webReferences = Collections.CreateSSCollection<WebReference>(this, WebReferencesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_webReferences.All(x => x.FromSystemStructure));
						ISSCollection<WebReference> collection = this._webReferences;
						this._webReferences = Collections.CreateSSCollection<WebReference>(this, WebReferencesCollectionMetadata, capacity + collection.Count);
						this._webReferences.AddAll(collection);
					}

					return;
				}

				// Capacity applies to one index per call. Entities and structures get their sizes
				// from separate calls, even when both are being loaded.
				case CollectionIndex.ESpaceEntities:
				{
					DebugExtensions.MustBeTrue(_entities.IsReadOnly);
					if (Collections.IsEmpty(_entities))
					{
						this._entities = Collections.CreateSSCollection<Entity>(this, EntitiesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_entities.All(x => x.FromSystemStructure));
						ISSCollection<Entity> collection = this._entities;
						this._entities = Collections.CreateSSCollection<Entity>(this, EntitiesCollectionMetadata, capacity + collection.Count);
						this._entities.AddAll(collection);
					}

					return;
				}

				// Worked case for structures: 1 existing item and a capacity of 6 create a
				// collection sized 7 that starts with that 1 item.
				case CollectionIndex.ESpaceStructures:
				{
					DebugExtensions.MustBeTrue(_structures.IsReadOnly);
					if (Collections.IsEmpty(_structures))
					{
						this._structures = Collections.CreateSSCollection<Structure>(this, StructuresCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_structures.All(x => x.FromSystemStructure));
						ISSCollection<Structure> collection = this._structures;
						this._structures = Collections.CreateSSCollection<Structure>(this, StructuresCollectionMetadata, capacity + collection.Count);
						this._structures.AddAll(collection);
					}

					return;
				}

				// Client variables are stored as Variables.ClientVariable. Each variable kind
				// below has its own field and metadata.
				case CollectionIndex.ESpaceClientVariables:
				{
					DebugExtensions.MustBeTrue(_clientVariables.IsReadOnly);
					if (Collections.IsEmpty(_clientVariables))
					{
						this._clientVariables = Collections.CreateSSCollection<Variables.ClientVariable>(this, ClientVariablesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_clientVariables.All(x => x.FromSystemStructure));
						ISSCollection<Variables.ClientVariable> collection = this._clientVariables;
						this._clientVariables = Collections.CreateSSCollection<Variables.ClientVariable>(this, ClientVariablesCollectionMetadata, capacity + collection.Count);
						this._clientVariables.AddAll(collection);
					}

					return;
				}

				// Session variables follow the same steps. Their existing items must all be
				// flagged FromSystemStructure before the copy.
				case CollectionIndex.ESpaceSessionVariables:
				{
					DebugExtensions.MustBeTrue(_sessionVariables.IsReadOnly);
					if (Collections.IsEmpty(_sessionVariables))
					{
						this._sessionVariables = Collections.CreateSSCollection<Variables.SessionVariable>(this, SessionVariablesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_sessionVariables.All(x => x.FromSystemStructure));
						ISSCollection<Variables.SessionVariable> collection = this._sessionVariables;
						this._sessionVariables = Collections.CreateSSCollection<Variables.SessionVariable>(this, SessionVariablesCollectionMetadata, capacity + collection.Count);
						this._sessionVariables.AddAll(collection);
					}

					return;
				}

				// Site properties: if the read-only collection is empty, the FromSystemStructure
				// check is skipped entirely.
				case CollectionIndex.ESpaceSiteProperties:
				{
					DebugExtensions.MustBeTrue(_siteProperties.IsReadOnly);
					if (Collections.IsEmpty(_siteProperties))
					{
						this._siteProperties = Collections.CreateSSCollection<Variables.SiteProperty>(this, SitePropertiesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_siteProperties.All(x => x.FromSystemStructure));
						ISSCollection<Variables.SiteProperty> collection = this._siteProperties;
						this._siteProperties = Collections.CreateSSCollection<Variables.SiteProperty>(this, SitePropertiesCollectionMetadata, capacity + collection.Count);
						this._siteProperties.AddAll(collection);
					}

					return;
				}

				// Timers follow the same steps. The old collection is read only through the local
				// that was captured before the field is reassigned.
				case CollectionIndex.ESpaceTimers:
				{
					DebugExtensions.MustBeTrue(_timers.IsReadOnly);
					if (Collections.IsEmpty(_timers))
					{
						this._timers = Collections.CreateSSCollection<Timer>(this, TimersCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_timers.All(x => x.FromSystemStructure));
						ISSCollection<Timer> collection = this._timers;
						this._timers = Collections.CreateSSCollection<Timer>(this, TimersCollectionMetadata, capacity + collection.Count);
						this._timers.AddAll(collection);
					}

					return;
				}

				// Roles and the system roles below are separate fields with separate metadata.
				// Each is sized only from its own call.
				case CollectionIndex.ESpaceRoles:
				{
					DebugExtensions.MustBeTrue(_roles.IsReadOnly);
					if (Collections.IsEmpty(_roles))
					{
						this._roles = Collections.CreateSSCollection<Role>(this, RolesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_roles.All(x => x.FromSystemStructure));
						ISSCollection<Role> collection = this._roles;
						this._roles = Collections.CreateSSCollection<Role>(this, RolesCollectionMetadata, capacity + collection.Count);
						this._roles.AddAll(collection);
					}

					return;
				}

				// System roles use the SystemRole element type. Carried items land in the new
				// collection before the caller adds loaded ones.
				case CollectionIndex.ESpaceSystemRoles:
				{
					DebugExtensions.MustBeTrue(_systemRoles.IsReadOnly);
					if (Collections.IsEmpty(_systemRoles))
					{
						this._systemRoles = Collections.CreateSSCollection<SystemRole>(this, SystemRolesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_systemRoles.All(x => x.FromSystemStructure));
						ISSCollection<SystemRole> collection = this._systemRoles;
						this._systemRoles = Collections.CreateSSCollection<SystemRole>(this, SystemRolesCollectionMetadata, capacity + collection.Count);
						this._systemRoles.AddAll(collection);
					}

					return;
				}

				// User exceptions are handled like the other collections. The case returns as soon
				// as the field has been replaced.
				case CollectionIndex.ESpaceUserExceptions:
				{
					DebugExtensions.MustBeTrue(_userExceptions.IsReadOnly);
					if (Collections.IsEmpty(_userExceptions))
					{
						this._userExceptions = Collections.CreateSSCollection<UserException>(this, UserExceptionsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_userExceptions.All(x => x.FromSystemStructure));
						ISSCollection<UserException> collection = this._userExceptions;
						this._userExceptions = Collections.CreateSSCollection<UserException>(this, UserExceptionsCollectionMetadata, capacity + collection.Count);
						this._userExceptions.AddAll(collection);
					}

					return;
				}

				// Role exceptions keep their own field and RoleExceptionsCollectionMetadata, which
				// are separate from user exceptions.
				case CollectionIndex.ESpaceRoleExceptions:
				{
					DebugExtensions.MustBeTrue(_roleExceptions.IsReadOnly);
					if (Collections.IsEmpty(_roleExceptions))
					{
						this._roleExceptions = Collections.CreateSSCollection<RoleException>(this, RoleExceptionsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_roleExceptions.All(x => x.FromSystemStructure));
						ISSCollection<RoleException> collection = this._roleExceptions;
						this._roleExceptions = Collections.CreateSSCollection<RoleException>(this, RoleExceptionsCollectionMetadata, capacity + collection.Count);
						this._roleExceptions.AddAll(collection);
					}

					return;
				}

				// Images follow the pattern. The capacity passed to the factory is the loaded
				// capacity plus the count of items kept.
				case CollectionIndex.ESpaceImages:
				{
					DebugExtensions.MustBeTrue(_images.IsReadOnly);
					if (Collections.IsEmpty(_images))
					{
						this._images = Collections.CreateSSCollection<Image>(this, ImagesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_images.All(x => x.FromSystemStructure));
						ISSCollection<Image> collection = this._images;
						this._images = Collections.CreateSSCollection<Image>(this, ImagesCollectionMetadata, capacity + collection.Count);
						this._images.AddAll(collection);
					}

					return;
				}

				// Locales: worked case with a capacity of 2 and an empty field gives a collection
				// sized 2.
				case CollectionIndex.ESpaceLocales:
				{
					DebugExtensions.MustBeTrue(_locales.IsReadOnly);
					if (Collections.IsEmpty(_locales))
					{
						this._locales = Collections.CreateSSCollection<Locale>(this, LocalesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_locales.All(x => x.FromSystemStructure));
						ISSCollection<Locale> collection = this._locales;
						this._locales = Collections.CreateSSCollection<Locale>(this, LocalesCollectionMetadata, capacity + collection.Count);
						this._locales.AddAll(collection);
					}

					return;
				}

				// Resources follow the same two branches, each ending in the return below.
				case CollectionIndex.ESpaceResources:
				{
					DebugExtensions.MustBeTrue(_resources.IsReadOnly);
					if (Collections.IsEmpty(_resources))
					{
						this._resources = Collections.CreateSSCollection<Resource>(this, ResourcesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_resources.All(x => x.FromSystemStructure));
						ISSCollection<Resource> collection = this._resources;
						this._resources = Collections.CreateSSCollection<Resource>(this, ResourcesCollectionMetadata, capacity + collection.Count);
						this._resources.AddAll(collection);
					}

					return;
				}

				// Scripts are held in a collection here. Script dependencies further down use a
				// sequence instead.
				case CollectionIndex.ESpaceScripts:
				{
					DebugExtensions.MustBeTrue(_scripts.IsReadOnly);
					if (Collections.IsEmpty(_scripts))
					{
						this._scripts = Collections.CreateSSCollection<Script>(this, ScriptsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_scripts.All(x => x.FromSystemStructure));
						ISSCollection<Script> collection = this._scripts;
						this._scripts = Collections.CreateSSCollection<Script>(this, ScriptsCollectionMetadata, capacity + collection.Count);
						this._scripts.AddAll(collection);
					}

					return;
				}

				// References are checked, created and copied exactly like processes.
				case CollectionIndex.ESpaceReferences:
				{
					DebugExtensions.MustBeTrue(_references.IsReadOnly);
					if (Collections.IsEmpty(_references))
					{
						this._references = Collections.CreateSSCollection<Reference>(this, ReferencesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_references.All(x => x.FromSystemStructure));
						ISSCollection<Reference> collection = this._references;
						this._references = Collections.CreateSSCollection<Reference>(this, ReferencesCollectionMetadata, capacity + collection.Count);
						this._references.AddAll(collection);
					}

					return;
				}

				// Anonymous structures are kept apart from the structures case above, each with
				// its own metadata and capacity.
				case CollectionIndex.ESpaceAnonymousStructures:
				{
					DebugExtensions.MustBeTrue(_anonymousStructures.IsReadOnly);
					if (Collections.IsEmpty(_anonymousStructures))
					{
						this._anonymousStructures = Collections.CreateSSCollection<AnonymousStructure>(this, AnonymousStructuresCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_anonymousStructures.All(x => x.FromSystemStructure));
						ISSCollection<AnonymousStructure> collection = this._anonymousStructures;
						this._anonymousStructures = Collections.CreateSSCollection<AnonymousStructure>(this, AnonymousStructuresCollectionMetadata, capacity + collection.Count);
						this._anonymousStructures.AddAll(collection);
					}

					return;
				}

				// List types follow the pattern without any change in steps.
				case CollectionIndex.ESpaceListTypes:
				{
					DebugExtensions.MustBeTrue(_listTypes.IsReadOnly);
					if (Collections.IsEmpty(_listTypes))
					{
						this._listTypes = Collections.CreateSSCollection<ListType>(this, ListTypesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_listTypes.All(x => x.FromSystemStructure));
						ISSCollection<ListType> collection = this._listTypes;
						this._listTypes = Collections.CreateSSCollection<ListType>(this, ListTypesCollectionMetadata, capacity + collection.Count);
						this._listTypes.AddAll(collection);
					}

					return;
				}

				// Entity diagrams use Flows.EntityDiagram and are sized from their own index's
				// capacity.
				case CollectionIndex.ESpaceEntityDiagrams:
				{
					DebugExtensions.MustBeTrue(_entityDiagrams.IsReadOnly);
					if (Collections.IsEmpty(_entityDiagrams))
					{
						this._entityDiagrams = Collections.CreateSSCollection<Flows.EntityDiagram>(this, EntityDiagramsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_entityDiagrams.All(x => x.FromSystemStructure));
						ISSCollection<Flows.EntityDiagram> collection = this._entityDiagrams;
						this._entityDiagrams = Collections.CreateSSCollection<Flows.EntityDiagram>(this, EntityDiagramsCollectionMetadata, capacity + collection.Count);
						this._entityDiagrams.AddAll(collection);
					}

					return;
				}

				// User script actions and builtin script actions below are separate fields.
				// Neither case looks at the other.
				case CollectionIndex.ESpaceUserScriptActions:
				{
					DebugExtensions.MustBeTrue(_userScriptActions.IsReadOnly);
					if (Collections.IsEmpty(_userScriptActions))
					{
						this._userScriptActions = Collections.CreateSSCollection<ScriptFlows.UserScriptAction>(this, UserScriptActionsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_userScriptActions.All(x => x.FromSystemStructure));
						ISSCollection<ScriptFlows.UserScriptAction> collection = this._userScriptActions;
						this._userScriptActions = Collections.CreateSSCollection<ScriptFlows.UserScriptAction>(this, UserScriptActionsCollectionMetadata, capacity + collection.Count);
						this._userScriptActions.AddAll(collection);
					}

					return;
				}

				// Builtin script actions use the BuiltinScriptAction element type and
				// BuiltinScriptActionsCollectionMetadata.
				case CollectionIndex.ESpaceBuiltinScriptActions:
				{
					DebugExtensions.MustBeTrue(_builtinScriptActions.IsReadOnly);
					if (Collections.IsEmpty(_builtinScriptActions))
					{
						this._builtinScriptActions = Collections.CreateSSCollection<BuiltinScriptAction>(this, BuiltinScriptActionsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_builtinScriptActions.All(x => x.FromSystemStructure));
						ISSCollection<BuiltinScriptAction> collection = this._builtinScriptActions;
						this._builtinScriptActions = Collections.CreateSSCollection<BuiltinScriptAction>(this, BuiltinScriptActionsCollectionMetadata, capacity + collection.Count);
						this._builtinScriptActions.AddAll(collection);
					}

					return;
				}

				// Meta entities follow the pattern. A non-empty read-only collection is kept in
				// full after the copy.
				case CollectionIndex.ESpaceMetaEntities:
				{
					DebugExtensions.MustBeTrue(_metaEntities.IsReadOnly);
					if (Collections.IsEmpty(_metaEntities))
					{
						this._metaEntities = Collections.CreateSSCollection<MetaEntity>(this, MetaEntitiesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_metaEntities.All(x => x.FromSystemStructure));
						ISSCollection<MetaEntity> collection = this._metaEntities;
						this._metaEntities = Collections.CreateSSCollection<MetaEntity>(this, MetaEntitiesCollectionMetadata, capacity + collection.Count);
						this._metaEntities.AddAll(collection);
					}

					return;
				}

				// This is the first case that creates a sequence, with CreateSSSequence and
				// ISSSequence. The carried tutorials are put into the new sequence before anything
				// else is added to it.
				case CollectionIndex.ESpaceTutorials:
				{
					DebugExtensions.MustBeTrue(_tutorials.IsReadOnly);
					if (Collections.IsEmpty(_tutorials))
					{
						this._tutorials = Collections.CreateSSSequence<ScriptFlows.Tutorial>(this, TutorialsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_tutorials.All(x => x.FromSystemStructure));
						ISSSequence<ScriptFlows.Tutorial> collection = this._tutorials;
						this._tutorials = Collections.CreateSSSequence<ScriptFlows.Tutorial>(this, TutorialsCollectionMetadata, capacity + collection.Count);
						this._tutorials.AddAll(collection);
					}

					return;
				}

				// Tutorial blocks go back to CreateSSCollection, unlike the tutorial and
				// contextual tutorial cases on either side.
				case CollectionIndex.ESpaceTutorialBlocks:
				{
					DebugExtensions.MustBeTrue(_tutorialBlocks.IsReadOnly);
					if (Collections.IsEmpty(_tutorialBlocks))
					{
						this._tutorialBlocks = Collections.CreateSSCollection<ScriptFlows.TutorialBlock>(this, TutorialBlocksCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_tutorialBlocks.All(x => x.FromSystemStructure));
						ISSCollection<ScriptFlows.TutorialBlock> collection = this._tutorialBlocks;
						this._tutorialBlocks = Collections.CreateSSCollection<ScriptFlows.TutorialBlock>(this, TutorialBlocksCollectionMetadata, capacity + collection.Count);
						this._tutorialBlocks.AddAll(collection);
					}

					return;
				}

				// Contextual tutorials are a sequence, built the same way as tutorials, with
				// carried items placed first.
				case CollectionIndex.ESpaceContextualTutorials:
				{
					DebugExtensions.MustBeTrue(_contextualTutorials.IsReadOnly);
					if (Collections.IsEmpty(_contextualTutorials))
					{
						this._contextualTutorials = Collections.CreateSSSequence<ScriptFlows.ContextualTutorial>(this, ContextualTutorialsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_contextualTutorials.All(x => x.FromSystemStructure));
						ISSSequence<ScriptFlows.ContextualTutorial> collection = this._contextualTutorials;
						this._contextualTutorials = Collections.CreateSSSequence<ScriptFlows.ContextualTutorial>(this, ContextualTutorialsCollectionMetadata, capacity + collection.Count);
						this._contextualTutorials.AddAll(collection);
					}

					return;
				}

				// Theme here and ServiceStudio.Model.NewRuntime.Theme in the next case are
				// different types. Each one sits in its own field.
				case CollectionIndex.ESpaceThemes:
				{
					DebugExtensions.MustBeTrue(_themes.IsReadOnly);
					if (Collections.IsEmpty(_themes))
					{
						this._themes = Collections.CreateSSCollection<Theme>(this, ThemesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_themes.All(x => x.FromSystemStructure));
						ISSCollection<Theme> collection = this._themes;
						this._themes = Collections.CreateSSCollection<Theme>(this, ThemesCollectionMetadata, capacity + collection.Count);
						this._themes.AddAll(collection);
					}

					return;
				}

				// The new-runtime theme type is written fully qualified so that it cannot be
				// confused with the Theme used in the case above.
				case CollectionIndex.ESpaceNRThemes:
				{
					DebugExtensions.MustBeTrue(_nrThemes.IsReadOnly);
					if (Collections.IsEmpty(_nrThemes))
					{
						this._nrThemes = Collections.CreateSSCollection<ServiceStudio.Model.NewRuntime.Theme>(this, NRThemesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_nrThemes.All(x => x.FromSystemStructure));
						ISSCollection<ServiceStudio.Model.NewRuntime.Theme> collection = this._nrThemes;
						this._nrThemes = Collections.CreateSSCollection<ServiceStudio.Model.NewRuntime.Theme>(this, NRThemesCollectionMetadata, capacity + collection.Count);
						this._nrThemes.AddAll(collection);
					}

					return;
				}

				// Test cases, test case folders and test stubs are three separate fields, each
				// prepared by its own index.
				case CollectionIndex.ESpaceTestCases:
				{
					DebugExtensions.MustBeTrue(_testCases.IsReadOnly);
					if (Collections.IsEmpty(_testCases))
					{
						this._testCases = Collections.CreateSSCollection<TestFlows.TestCase>(this, TestCasesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_testCases.All(x => x.FromSystemStructure));
						ISSCollection<TestFlows.TestCase> collection = this._testCases;
						this._testCases = Collections.CreateSSCollection<TestFlows.TestCase>(this, TestCasesCollectionMetadata, capacity + collection.Count);
						this._testCases.AddAll(collection);
					}

					return;
				}

				// Test case folders follow the pattern with TestCaseFolder elements.
				case CollectionIndex.ESpaceTestCaseFolders:
				{
					DebugExtensions.MustBeTrue(_testCaseFolders.IsReadOnly);
					if (Collections.IsEmpty(_testCaseFolders))
					{
						this._testCaseFolders = Collections.CreateSSCollection<TestCaseFolder>(this, TestCaseFoldersCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_testCaseFolders.All(x => x.FromSystemStructure));
						ISSCollection<TestCaseFolder> collection = this._testCaseFolders;
						this._testCaseFolders = Collections.CreateSSCollection<TestCaseFolder>(this, TestCaseFoldersCollectionMetadata, capacity + collection.Count);
						this._testCaseFolders.AddAll(collection);
					}

					return;
				}

				// Test stubs use TestFlows.TestStub. Worked case: 2 existing items and a capacity
				// of 3 create a collection sized 5.
				case CollectionIndex.ESpaceTestStubs:
				{
					DebugExtensions.MustBeTrue(_testStubs.IsReadOnly);
					if (Collections.IsEmpty(_testStubs))
					{
						this._testStubs = Collections.CreateSSCollection<TestFlows.TestStub>(this, TestStubsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_testStubs.All(x => x.FromSystemStructure));
						ISSCollection<TestFlows.TestStub> collection = this._testStubs;
						this._testStubs = Collections.CreateSSCollection<TestFlows.TestStub>(this, TestStubsCollectionMetadata, capacity + collection.Count);
						this._testStubs.AddAll(collection);
					}

					return;
				}

				// Custom clients follow the pattern. The collection is owned by this ESpace, like
				// every collection this method creates.
				case CollectionIndex.ESpaceCustomClients:
				{
					DebugExtensions.MustBeTrue(_customClients.IsReadOnly);
					if (Collections.IsEmpty(_customClients))
					{
						this._customClients = Collections.CreateSSCollection<CustomClient>(this, CustomClientsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_customClients.All(x => x.FromSystemStructure));
						ISSCollection<CustomClient> collection = this._customClients;
						this._customClients = Collections.CreateSSCollection<CustomClient>(this, CustomClientsCollectionMetadata, capacity + collection.Count);
						this._customClients.AddAll(collection);
					}

					return;
				}

				// Custom services are kept apart from custom clients and have their own metadata.
				case CollectionIndex.ESpaceCustomServices:
				{
					DebugExtensions.MustBeTrue(_customServices.IsReadOnly);
					if (Collections.IsEmpty(_customServices))
					{
						this._customServices = Collections.CreateSSCollection<CustomService>(this, CustomServicesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_customServices.All(x => x.FromSystemStructure));
						ISSCollection<CustomService> collection = this._customServices;
						this._customServices = Collections.CreateSSCollection<CustomService>(this, CustomServicesCollectionMetadata, capacity + collection.Count);
						this._customServices.AddAll(collection);
					}

					return;
				}

				// Script dependencies are a sequence, so the items kept from the read-only
				// sequence come first in the new one.
				case CollectionIndex.ESpaceScriptDependencies:
				{
					DebugExtensions.MustBeTrue(_scriptDependencies.IsReadOnly);
					if (Collections.IsEmpty(_scriptDependencies))
					{
						this._scriptDependencies = Collections.CreateSSSequence<ScriptDependency>(this, ScriptDependenciesCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_scriptDependencies.All(x => x.FromSystemStructure));
						ISSSequence<ScriptDependency> collection = this._scriptDependencies;
						this._scriptDependencies = Collections.CreateSSSequence<ScriptDependency>(this, ScriptDependenciesCollectionMetadata, capacity + collection.Count);
						this._scriptDependencies.AddAll(collection);
					}

					return;
				}

				// This is the only case that creates no storage. It only checks that the
				// configurations field is not set yet, and it returns without calling the base
				// class, so this index never gets storage from this method.
				case CollectionIndex.ESpaceESpaceConfigurations:
				{
					DebugExtensions.MustNotBeSet(_espaceConfigurations);
					return;
				}

				// Folders are stored as ModelFolder and follow the collection pattern.
				case CollectionIndex.ESpaceFolders:
				{
					DebugExtensions.MustBeTrue(_folders.IsReadOnly);
					if (Collections.IsEmpty(_folders))
					{
						this._folders = Collections.CreateSSCollection<ModelFolder>(this, FoldersCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_folders.All(x => x.FromSystemStructure));
						ISSCollection<ModelFolder> collection = this._folders;
						this._folders = Collections.CreateSSCollection<ModelFolder>(this, FoldersCollectionMetadata, capacity + collection.Count);
						this._folders.AddAll(collection);
					}

					return;
				}

				// The field is typed by AbstractReferenceableDatabaseView, so every subclass
				// shares one collection and one capacity.
				case CollectionIndex.ESpaceDatabaseViews:
				{
					DebugExtensions.MustBeTrue(_databaseViews.IsReadOnly);
					if (Collections.IsEmpty(_databaseViews))
					{
						this._databaseViews = Collections.CreateSSCollection<AbstractReferenceableDatabaseView>(this, DatabaseViewsCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_databaseViews.All(x => x.FromSystemStructure));
						ISSCollection<AbstractReferenceableDatabaseView> collection = this._databaseViews;
						this._databaseViews = Collections.CreateSSCollection<AbstractReferenceableDatabaseView>(this, DatabaseViewsCollectionMetadata, capacity + collection.Count);
						this._databaseViews.AddAll(collection);
					}

					return;
				}

				// Initial metadata is a sequence, built like tutorials, with any carried items
				// placed first.
				case CollectionIndex.ESpaceInitialMetadata:
				{
					DebugExtensions.MustBeTrue(_initialMetadata.IsReadOnly);
					if (Collections.IsEmpty(_initialMetadata))
					{
						this._initialMetadata = Collections.CreateSSSequence<InitialMetadata>(this, InitialMetadataCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_initialMetadata.All(x => x.FromSystemStructure));
						ISSSequence<InitialMetadata> collection = this._initialMetadata;
						this._initialMetadata = Collections.CreateSSSequence<InitialMetadata>(this, InitialMetadataCollectionMetadata, capacity + collection.Count);
						this._initialMetadata.AddAll(collection);
					}

					return;
				}

				// The metadata sequence is typed by AbstractMetadata, so it holds every subclass
				// in one sequence.
				case CollectionIndex.ESpaceMetadata:
				{
					DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
					if (Collections.IsEmpty(_metadata))
					{
						this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
						ISSSequence<AbstractMetadata> collection = this._metadata;
						this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + collection.Count);
						this._metadata.AddAll(collection);
					}

					return;
				}

				// Any index without a case here goes to the base class with the same index and
				// capacity, unchanged.
				default:
				{
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
					break;
				}
			}
		}
	}
}
