/*
 * Exposes the module's child collections (flows, actions, data types, variables, resources, tests,
 * themes and more) as properties that are filled on demand and whose replacement is reported to
 * Operations. Most getters first call EnsureCacheableCollectionIsLoaded with a lambda that reads
 * the backing field, a CollectionIndex and a per-collection IsLoaded flag passed by ref, and only
 * then return the field. The helper therefore always gets a chance to fill a collection before any
 * caller sees it. Every setter is private and does nothing when the new value is equal to the
 * current one by !=. Otherwise it first reports the change, passing the field's getter and setter
 * delegates and, for the on-demand collections, the same CollectionIndex the getter uses, and only
 * then assigns. Five members (InvisibleStyleSheet, SystemRoles, TestCaseFolders, Sentinel and
 * PreviousScreen) skip the load step and report through CreateChangeField instead.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.ProcessWatcher;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System.Text.Json;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, ICustomCommandTarget, IObjectWithTopLevelJsController, IObjectWithTopLevelJsModel, IObjectWithEntities
    {
        /// <summary>
        /// One flag per on-demand collection, each handed by ref to
        /// EnsureCacheableCollectionIsLoaded from its matching getter so the helper can read and
        /// change the load state of that collection alone. Like any bool field they start false. A
        /// flag must stay paired with the same field and CollectionIndex in its getter; passing
        /// another property's flag would mix the load state of two collections.
        /// </summary>
        private bool _userActionsIsLoaded;
        private bool _contextualTutorialsIsLoaded;
        private bool _themesIsLoaded;
        private bool _nrThemesIsLoaded;
        private bool _rolesIsLoaded;
        private bool _testCasesIsLoaded;
        private bool _serviceAPIMethodsIsLoaded;
        private bool _testStubsIsLoaded;
        private bool _processesIsLoaded;
        private bool _customClientsIsLoaded;
        private bool _customServicesIsLoaded;
        private bool _userExceptionsIsLoaded;
        private bool _clientActionFlowsIsLoaded;
        private bool _webFlowsIsLoaded;
        private bool _systemActionsIsLoaded;
        private bool _imagesIsLoaded;
        private bool _localesIsLoaded;
        private bool _systemClientActionsIsLoaded;
        private bool _resourcesIsLoaded;
        private bool _scriptsIsLoaded;
        private bool _webServicesIsLoaded;
        private bool _referencesIsLoaded;
        private bool _webReferencesIsLoaded;
        private bool _anonymousStructuresIsLoaded;
        private bool _listTypesIsLoaded;
        private bool _entitiesIsLoaded;
        private bool _tutorialsIsLoaded;
        private bool _structuresIsLoaded;
        private bool _clientVariablesIsLoaded;
        private bool _sessionVariablesIsLoaded;
        private bool _sitePropertiesIsLoaded;
        private bool _timersIsLoaded;
        #region Invisible Web Style Sheet

        /// <summary>
        /// Holds a single object rather than a collection, so the getter returns the field directly
        /// with no load step. The setter reports through CreateChangeField, which takes no
        /// CollectionIndex.
        /// </summary>
        public InvisibleWebStyleSheet InvisibleStyleSheet
        {
            get { return _invisibleStyleSheet; }
            private set
            {
                // Assigning the instance already held compares as equal here, so no change is
                // reported and the field is not rewritten.
                if (_invisibleStyleSheet != value)
                {
                    // The change is reported before the assignment, so at the moment of this call
                    // the getter delegate still returns the old style sheet. Swapping the two
                    // lines would mean the field already holds the new value when the change is
                    // reported.
                    Operations.CreateChangeField(this, _invisibleStyleSheetGetter, _invisibleStyleSheetSetter);
                    _invisibleStyleSheet = value;
                }
            }
        }

        #endregion

        #region Processes

        /// <summary>
        /// Code inside ESpace that needs a collection's contents should go through the property
        /// rather than the raw _processes field, because only the getter passes the field through
        /// the load helper first.
        /// </summary>
        public ISSCollection<Flows.Process> Processes
        {
            get
            {
                // The lambda reads _processes each time the helper invokes it, not once at the
                // call, so the helper sees whatever the field holds at that moment. The getter
                // calls the helper on every read; the ref flag is what the helper has available to
                // tell a first read from a later one.
                EnsureCacheableCollectionIsLoaded(() => _processes, CollectionIndex.Processes, ref _processesIsLoaded);
                return _processes;
            }
            // Because the setter is private, code outside ESpace can only work with the collection
            // instance it gets back; it cannot swap in another one.
            private
                set
            {
                if (_processes != value)
                {
                    // The CollectionIndex must be the same one the getter passes to the load
                    // helper, since both refer to one cacheable collection. The change is recorded
                    // while _processes still holds the old value.
                    Operations.CreateChangeCacheableCollectionField(this, _processesGetter, _processesSetter, CollectionIndex.Processes);
                    _processes = value;
                }
            }
        }

        #endregion

        #region Web Flows

        /// <summary>
        /// Loading and change reporting are both keyed by CollectionIndex.WebFlows, and
        /// _webFlowsIsLoaded tracks its load state separately from every other collection.
        /// </summary>
        public ISSCollection<Flows.WebFlow> WebFlows
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _webFlows, CollectionIndex.WebFlows, ref _webFlowsIsLoaded);
                return _webFlows;
            }
            private set
            {
                if (_webFlows != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _webFlowsGetter, _webFlowsSetter, CollectionIndex.WebFlows);
                    _webFlows = value;
                }
            }
        }

        #endregion

        #region New Runtime Web Flows

        /// <summary>
        /// NRFlows.WebFlow items are kept apart from the Flows.WebFlow items in WebFlows, each with
        /// its own field, flag and CollectionIndex, so loading or replacing one collection leaves
        /// the other untouched.
        /// </summary>
        public ISSCollection<NRFlows.WebFlow> NRWebFlows
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _nrWebFlows, CollectionIndex.NRWebFlows, ref _nrWebFlowsIsLoaded);
                return _nrWebFlows;
            }
            private set
            {
                if (_nrWebFlows != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _nrWebFlowsGetter, _nrWebFlowsSetter, CollectionIndex.NRWebFlows);
                    _nrWebFlows = value;
                }
            }
        }

        #endregion

        #region SMS Flows

        #endregion

        #region User Actions

        /// <summary>
        /// Reading this property may trigger a load through the helper, so even a simple count of
        /// user actions goes through EnsureCacheableCollectionIsLoaded first.
        /// </summary>
        public ISSCollection<Flows.UserAction> UserActions
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _userActions, CollectionIndex.UserActions, ref _userActionsIsLoaded);
                return _userActions;
            }
            private set
            {
                if (_userActions != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _userActionsGetter, _userActionsSetter, CollectionIndex.UserActions);
                    _userActions = value;
                }
            }
        }

        #endregion

        #region  Service API Methods

        /// <summary>
        /// Loading and change reporting both use CollectionIndex.Module_ServiceAPILogicMethods
        /// rather than an index named after the property. If only one of the two were changed, the
        /// load and the reported change would refer to different collections.
        /// </summary>
        public ISSCollection<Flows.ServiceAPIMethod> ServiceAPIMethods
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _serviceAPIMethods, CollectionIndex.Module_ServiceAPILogicMethods, ref _serviceAPIMethodsIsLoaded);
                return _serviceAPIMethods;
            }
            private set
            {
                if (_serviceAPIMethods != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _serviceAPIMethodsGetter, _serviceAPIMethodsSetter, CollectionIndex.Module_ServiceAPILogicMethods);
                    _serviceAPIMethods = value;
                }
            }
        }

        #endregion

        #region Client Actions

        /// <summary>
        /// Holds NRFlows.ClientActionFlow items under CollectionIndex.ClientActionFlows; replacing
        /// the collection goes through the private setter, so the change is always reported before
        /// the field changes.
        /// </summary>
        public ISSCollection<NRFlows.ClientActionFlow> ClientActionFlows
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _clientActionFlows, CollectionIndex.ClientActionFlows, ref _clientActionFlowsIsLoaded);
                return _clientActionFlows;
            }
            private set
            {
                if (_clientActionFlows != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _clientActionFlowsGetter, _clientActionFlowsSetter, CollectionIndex.ClientActionFlows);
                    _clientActionFlows = value;
                }
            }
        }

        #endregion

        #region System Actions

        /// <summary>
        /// The element type is the abstract AbstractSystemServerAction, so the collection can hold
        /// instances of any of its derived types side by side.
        /// </summary>
        public ISSCollection<Flows.AbstractSystemServerAction> SystemActions
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _systemActions, CollectionIndex.SystemActions, ref _systemActionsIsLoaded);
                return _systemActions;
            }
            private set
            {
                if (_systemActions != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _systemActionsGetter, _systemActionsSetter, CollectionIndex.SystemActions);
                    _systemActions = value;
                }
            }
        }

        #endregion

        #region System Client Actions

        /// <summary>
        /// The element type is the abstract NRFlows.AbstractSystemClientAction, so mixed derived
        /// types share this one collection, its load flag and its CollectionIndex.
        /// </summary>
        public ISSCollection<NRFlows.AbstractSystemClientAction> SystemClientActions
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _systemClientActions, CollectionIndex.SystemClientActions, ref _systemClientActionsIsLoaded);
                return _systemClientActions;
            }
            private set
            {
                if (_systemClientActions != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _systemClientActionsGetter, _systemClientActionsSetter, CollectionIndex.SystemClientActions);
                    _systemClientActions = value;
                }
            }
        }

        #endregion

        #region WebServices

        /// <summary>
        /// Same on-demand pattern keyed by CollectionIndex.WebServices. A setter call with the
        /// instance already stored reports nothing.
        /// </summary>
        public ISSCollection<WebService> WebServices
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _webServices, CollectionIndex.WebServices, ref _webServicesIsLoaded);
                return _webServices;
            }
            private set
            {
                if (_webServices != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _webServicesGetter, _webServicesSetter, CollectionIndex.WebServices);
                    _webServices = value;
                }
            }
        }

        #endregion

        #region WebReferences

        /// <summary>
        /// Web references are tracked under their own CollectionIndex.WebReferences, so they load
        /// and report changes independently of WebServices.
        /// </summary>
        public ISSCollection<WebReference> WebReferences
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _webReferences, CollectionIndex.WebReferences, ref _webReferencesIsLoaded);
                return _webReferences;
            }
            private set
            {
                if (_webReferences != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _webReferencesGetter, _webReferencesSetter, CollectionIndex.WebReferences);
                    _webReferences = value;
                }
            }
        }

        #endregion

        #region Entities

        /// <summary>
        /// Entities are loaded on first access through the helper with CollectionIndex.Entities.
        /// The same index is given when the whole collection is replaced, so both paths address one
        /// cached collection.
        /// </summary>
        public ISSCollection<Entity> Entities
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _entities, CollectionIndex.Entities, ref _entitiesIsLoaded);
                return _entities;
            }
            private set
            {
                if (_entities != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _entitiesGetter, _entitiesSetter, CollectionIndex.Entities);
                    _entities = value;
                }
            }
        }

        #endregion

        #region Structures

        /// <summary>
        /// Structures use CollectionIndex.Structures for loading and change reporting; the getter
        /// returns the field only after the helper has run.
        /// </summary>
        public ISSCollection<Structure> Structures
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _structures, CollectionIndex.Structures, ref _structuresIsLoaded);
                return _structures;
            }
            private set
            {
                if (_structures != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _structuresGetter, _structuresSetter, CollectionIndex.Structures);
                    _structures = value;
                }
            }
        }

        #endregion

        #region ClientVariables

        /// <summary>
        /// Client variables load on demand under CollectionIndex.ClientVariables, separately from
        /// session variables and site properties, which have their own flags.
        /// </summary>
        public ISSCollection<Variables.ClientVariable> ClientVariables
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _clientVariables, CollectionIndex.ClientVariables, ref _clientVariablesIsLoaded);
                return _clientVariables;
            }
            private set
            {
                if (_clientVariables != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _clientVariablesGetter, _clientVariablesSetter, CollectionIndex.ClientVariables);
                    _clientVariables = value;
                }
            }
        }

        #endregion

        #region  Session Variables

        /// <summary>
        /// Session variables use CollectionIndex.SessionVariables and _sessionVariablesIsLoaded,
        /// independent of the other variable collections.
        /// </summary>
        public ISSCollection<Variables.SessionVariable> SessionVariables
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _sessionVariables, CollectionIndex.SessionVariables, ref _sessionVariablesIsLoaded);
                return _sessionVariables;
            }
            private set
            {
                if (_sessionVariables != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _sessionVariablesGetter, _sessionVariablesSetter, CollectionIndex.SessionVariables);
                    _sessionVariables = value;
                }
            }
        }

        #endregion

        #region  Site Properties

        /// <summary>
        /// Site properties load through the helper with CollectionIndex.SiteProperties. Replacing
        /// the collection reports the change first, then stores the new reference.
        /// </summary>
        public ISSCollection<Variables.SiteProperty> SiteProperties
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _siteProperties, CollectionIndex.SiteProperties, ref _sitePropertiesIsLoaded);
                return _siteProperties;
            }
            private set
            {
                if (_siteProperties != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _sitePropertiesGetter, _sitePropertiesSetter, CollectionIndex.SiteProperties);
                    _siteProperties = value;
                }
            }
        }

        #endregion 

        #region  Timers

        /// <summary>
        /// Timers follow the same sequence: load through the helper on read, report then assign on
        /// write, both under CollectionIndex.Timers.
        /// </summary>
        public ISSCollection<Timer> Timers
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _timers, CollectionIndex.Timers, ref _timersIsLoaded);
                return _timers;
            }
            private set
            {
                if (_timers != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _timersGetter, _timersSetter, CollectionIndex.Timers);
                    _timers = value;
                }
            }
        }

        #endregion

        #region Roles

        /// <summary>
        /// Roles are loaded on demand, unlike SystemRoles below, which has no CollectionIndex and
        /// is returned as stored.
        /// </summary>
        public ISSCollection<Role> Roles
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _roles, CollectionIndex.Roles, ref _rolesIsLoaded);
                return _roles;
            }
            private set
            {
                if (_roles != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _rolesGetter, _rolesSetter, CollectionIndex.Roles);
                    _roles = value;
                }
            }
        }

        
        
        /// <summary>
        /// No load step: the getter returns _systemRoles as is, including null if nothing has
        /// assigned it. The setter reports through CreateChangeField without a CollectionIndex, so
        /// this collection is not treated as a cacheable one.
        /// </summary>
        public ISSCollection<SystemRole> SystemRoles
        {
            get => _systemRoles;
            private set
            {
                if (_systemRoles != value)
                {
                    Operations.CreateChangeField(this, _systemRolesGetter, _systemRolesSetter);
                    _systemRoles = value;
                }
            }
        }

        #endregion

        #region System Roles

        #endregion

        #region Exceptions

        /// <summary>
        /// User exceptions load on demand under CollectionIndex.UserExceptions and are kept
        /// separate from RoleExceptions, each with its own flag.
        /// </summary>
        public ISSCollection<UserException> UserExceptions
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _userExceptions, CollectionIndex.UserExceptions, ref _userExceptionsIsLoaded);
                return _userExceptions;
            }
            private set
            {
                if (_userExceptions != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _userExceptionsGetter, _userExceptionsSetter, CollectionIndex.UserExceptions);
                    _userExceptions = value;
                }
            }
        }

        /// <summary>
        /// Role exceptions have their own CollectionIndex.RoleExceptions and load flag, so reading
        /// them does not load user exceptions and the other way round.
        /// </summary>
        public ISSCollection<RoleException> RoleExceptions
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _roleExceptions, CollectionIndex.RoleExceptions, ref _roleExceptionsIsLoaded);
                return _roleExceptions;
            }
            private set
            {
                if (_roleExceptions != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _roleExceptionsGetter, _roleExceptionsSetter, CollectionIndex.RoleExceptions);
                    _roleExceptions = value;
                }
            }
        }

        #endregion

        #region Images

        /// <summary>
        /// Images are read through the load helper with CollectionIndex.Images; the private setter
        /// reports the change before storing the new collection.
        /// </summary>
        public ISSCollection<Image> Images
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _images, CollectionIndex.Images, ref _imagesIsLoaded);
                return _images;
            }
            private set
            {
                if (_images != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _imagesGetter, _imagesSetter, CollectionIndex.Images);
                    _images = value;
                }
            }
        }

        #endregion

        #region Locales

        /// <summary>
        /// Locales use CollectionIndex.Locales for both loading and change reporting.
        /// </summary>
        public ISSCollection<Locale> Locales
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _locales, CollectionIndex.Locales, ref _localesIsLoaded);
                return _locales;
            }
            private set
            {
                if (_locales != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _localesGetter, _localesSetter, CollectionIndex.Locales);
                    _locales = value;
                }
            }
        }

        #endregion

        #region Resources

        /// <summary>
        /// Resources load through the helper under CollectionIndex.Resources; assigning the
        /// instance already held does nothing.
        /// </summary>
        public ISSCollection<Resource> Resources
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _resources, CollectionIndex.Resources, ref _resourcesIsLoaded);
                return _resources;
            }
            private set
            {
                if (_resources != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _resourcesGetter, _resourcesSetter, CollectionIndex.Resources);
                    _resources = value;
                }
            }
        }

        #endregion

        #region Scripts

        /// <summary>
        /// Scripts are loaded on first use with CollectionIndex.Scripts, and replacement is
        /// reported with the same index.
        /// </summary>
        public ISSCollection<Script> Scripts
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _scripts, CollectionIndex.Scripts, ref _scriptsIsLoaded);
                return _scripts;
            }
            private set
            {
                if (_scripts != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _scriptsGetter, _scriptsSetter, CollectionIndex.Scripts);
                    _scripts = value;
                }
            }
        }

        #endregion

        #region References

        /// <summary>
        /// References use CollectionIndex.References; the getter returns the field only after the
        /// helper has had the chance to fill it.
        /// </summary>
        public ISSCollection<Reference> References
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _references, CollectionIndex.References, ref _referencesIsLoaded);
                return _references;
            }
            private set
            {
                if (_references != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _referencesGetter, _referencesSetter, CollectionIndex.References);
                    _references = value;
                }
            }
        }

        #endregion

        #region Dynamic Structures

        /// <summary>
        /// Anonymous structures load on demand under CollectionIndex.AnonymousStructures, apart
        /// from the named Structures collection.
        /// </summary>
        public ISSCollection<AnonymousStructure> AnonymousStructures
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _anonymousStructures, CollectionIndex.AnonymousStructures, ref _anonymousStructuresIsLoaded);
                return _anonymousStructures;
            }

            private set
            {
                if (_anonymousStructures != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _anonymousStructuresGetter, _anonymousStructuresSetter, CollectionIndex.AnonymousStructures);
                    _anonymousStructures = value;
                }
            }
        }

        #endregion

        #region List Types

        /// <summary>
        /// List types load through the helper with CollectionIndex.ListTypes. Replacing the
        /// collection reports the change before assigning.
        /// </summary>
        public ISSCollection<ListType> ListTypes
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _listTypes, CollectionIndex.ListTypes, ref _listTypesIsLoaded);
                return _listTypes;
            }

            private set
            {
                if (_listTypes != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _listTypesGetter, _listTypesSetter, CollectionIndex.ListTypes);
                    _listTypes = value;
                }
            }
        }

        #endregion

        #region Entity Diagram

        /// <summary>
        /// Loading and change reporting both use CollectionIndex.ModuleEntityDiagramFlows, whose
        /// name differs from the property's. Both places must be changed together to keep them
        /// pointing at the same collection.
        /// </summary>
        public ISSCollection<Flows.EntityDiagram> EntityDiagrams
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _entityDiagrams, CollectionIndex.ModuleEntityDiagramFlows, ref _entityDiagramsIsLoaded);
                return _entityDiagrams;
            }
            private set
            {
                if (_entityDiagrams != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _entityDiagramsGetter, _entityDiagramsSetter, CollectionIndex.ModuleEntityDiagramFlows);
                    _entityDiagrams = value;
                }
            }
        }

        #endregion

        #region User Scripting

        /// <summary>
        /// User script actions load on demand under CollectionIndex.UserScriptActions, separately
        /// from BuiltinScriptActions.
        /// </summary>
        public ISSCollection<ScriptFlows.UserScriptAction> UserScriptActions
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _userScriptActions, CollectionIndex.UserScriptActions, ref _userScriptActionsIsLoaded);
                return _userScriptActions;
            }
            private set
            {
                if (_userScriptActions != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _userScriptActionsGetter, _userScriptActionsSetter, CollectionIndex.UserScriptActions);
                    _userScriptActions = value;
                }
            }
        }

        /// <summary>
        /// Built-in script actions have their own CollectionIndex.BuiltinScriptActions and flag, so
        /// they load independently of user script actions.
        /// </summary>
        public ISSCollection<BuiltinScriptAction> BuiltinScriptActions
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _builtinScriptActions, CollectionIndex.BuiltinScriptActions, ref _builtinScriptActionsIsLoaded);
                return _builtinScriptActions;
            }
            private set
            {
                if (_builtinScriptActions != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _builtinScriptActionsGetter, _builtinScriptActionsSetter, CollectionIndex.BuiltinScriptActions);
                    _builtinScriptActions = value;
                }
            }
        }

        /// <summary>
        /// Meta entities are loaded through the helper with CollectionIndex.MetaEntities before the
        /// field is returned.
        /// </summary>
        public ISSCollection<MetaEntity> MetaEntities
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _metaEntities, CollectionIndex.MetaEntities, ref _metaEntitiesIsLoaded);
                return _metaEntities;

            }
            private set
            {
                if (_metaEntities != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _metaEntitiesGetter, _metaEntitiesSetter, CollectionIndex.MetaEntities);
                    _metaEntities = value;
                }
            }
        }
        
        /// <summary>
        /// Typed as ISSSequence rather than ISSCollection, yet it goes through the same load helper
        /// and CreateChangeCacheableCollectionField path under CollectionIndex.Tutorials.
        /// </summary>
        public ISSSequence<ScriptFlows.Tutorial> Tutorials
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _tutorials, CollectionIndex.Tutorials, ref _tutorialsIsLoaded);
                return _tutorials;
            }
            private set
            {
                if (_tutorials != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _tutorialsGetter, _tutorialsSetter, CollectionIndex.Tutorials);
                    _tutorials = value;
                }
            }
        }

        /// <summary>
        /// Tutorial blocks are an ISSCollection with their own CollectionIndex.TutorialBlocks,
        /// loaded separately from the Tutorials sequence.
        /// </summary>
        public ISSCollection<ScriptFlows.TutorialBlock> TutorialBlocks
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _tutorialBlocks, CollectionIndex.TutorialBlocks, ref _tutorialBlocksIsLoaded);
                return _tutorialBlocks;
            }
            private set
            {
                if (_tutorialBlocks != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _tutorialBlocksGetter, _tutorialBlocksSetter, CollectionIndex.TutorialBlocks);
                    _tutorialBlocks = value;
                }
            }
        }

        /// <summary>
        /// Like Tutorials, this is an ISSSequence that uses the cacheable-collection path, keyed by
        /// CollectionIndex.ContextualTutorials.
        /// </summary>
        public ISSSequence<ScriptFlows.ContextualTutorial> ContextualTutorials
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _contextualTutorials, CollectionIndex.ContextualTutorials, ref _contextualTutorialsIsLoaded);
                return _contextualTutorials;
            }
            private set
            {
                if (_contextualTutorials != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _contextualTutorialsGetter, _contextualTutorialsSetter, CollectionIndex.ContextualTutorials);
                    _contextualTutorials = value;
                }
            }
        }

        #endregion

        #region Themes

        /// <summary>
        /// Themes load on demand under CollectionIndex.Themes, apart from the NewRuntime themes in
        /// NRThemes.
        /// </summary>
        public ISSCollection<Theme> Themes
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _themes, CollectionIndex.Themes, ref _themesIsLoaded);
                return _themes;
            }

            private set
            {
                if (_themes != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _themesGetter, _themesSetter, CollectionIndex.Themes);
                    _themes = value;
                }
            }
        }

        /// <summary>
        /// The element type is written out in full as ServiceStudio.Model.NewRuntime.Theme to tell
        /// it apart from the Theme used by Themes. Its own CollectionIndex.NRThemes and flag keep
        /// the two collections independent.
        /// </summary>
        public ISSCollection<ServiceStudio.Model.NewRuntime.Theme> NRThemes
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _nrThemes, CollectionIndex.NRThemes, ref _nrThemesIsLoaded);
                return _nrThemes;
            }

            private set
            {
                if (_nrThemes != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _nrThemesGetter, _nrThemesSetter, CollectionIndex.NRThemes);
                    _nrThemes = value;
                }
            }
        }

        #endregion

        #region Test Cases

        /// <summary>
        /// Test cases are loaded through the helper with CollectionIndex.TestCases, while
        /// TestCaseFolders below is returned as stored.
        /// </summary>
        public ISSCollection<TestFlows.TestCase> TestCases
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _testCases, CollectionIndex.TestCases, ref _testCasesIsLoaded);
                return _testCases;
            }

            private set
            {
                if (_testCases != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _testCasesGetter, _testCasesSetter, CollectionIndex.TestCases);
                    _testCases = value;
                }
            }
        }

        /// <summary>
        /// No load step and no CollectionIndex: the getter returns the stored field as is, and
        /// replacement is reported through CreateChangeField before the assignment.
        /// </summary>
        public ISSCollection<TestCaseFolder> TestCaseFolders
        {
            get => _testCaseFolders;
            private set
            {
                if (_testCaseFolders != value)
                {
                    Operations.CreateChangeField(this, _testCaseFoldersGetter, _testCaseFoldersSetter);
                    _testCaseFolders = value;
                }
            }
        }

        /// <summary>
        /// Test stubs load on demand under CollectionIndex.TestStubs; the private setter reports
        /// replacement with the same index.
        /// </summary>
        public ISSCollection<TestFlows.TestStub> TestStubs
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _testStubs, CollectionIndex.TestStubs, ref _testStubsIsLoaded);
                return _testStubs;
            }

            private set
            {
                if (_testStubs != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _testStubsGetter, _testStubsSetter, CollectionIndex.TestStubs);
                    _testStubs = value;
                }
            }
        }

        #endregion

        #region Custom Client

        /// <summary>
        /// Custom clients use CollectionIndex.CustomClients for loading and change reporting,
        /// separately from CustomServices.
        /// </summary>
        public ISSCollection<CustomClient> CustomClients
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _customClients, CollectionIndex.CustomClients, ref _customClientsIsLoaded);
                return _customClients;
            }

            private set
            {
                if (_customClients != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _customClientsGetter, _customClientsSetter, CollectionIndex.CustomClients);
                    _customClients = value;
                }
            }
        }
        /// <summary>
        /// Custom services have their own CollectionIndex.CustomServices and flag, so reading them
        /// does not load custom clients.
        /// </summary>
        public ISSCollection<CustomService> CustomServices
        {
            get
            {
                EnsureCacheableCollectionIsLoaded(() => _customServices, CollectionIndex.CustomServices, ref _customServicesIsLoaded);
                return _customServices;
            }

            private set
            {
                if (_customServices != value)
                {
                    Operations.CreateChangeCacheableCollectionField(this, _customServicesGetter, _customServicesSetter, CollectionIndex.CustomServices);
                    _customServices = value;
                }
            }
        }

        
        
        /// <summary>
        /// Holds a single ESpaceSentinel, returned directly with no load step. Replacement is
        /// reported through CreateChangeField while the field still holds the old sentinel.
        /// </summary>
        public ESpaceSentinel Sentinel
        {
            get => _sentinel;
            private set
            {
                if (_sentinel != value)
                {
                    Operations.CreateChangeField(this, _sentinelGetter, _sentinelSetter);
                    _sentinel = value;
                }
            }
        }

        
        
        /// <summary>
        /// Holds a single PreviousScreen object returned as stored. The setter skips equal values
        /// by != and otherwise reports through CreateChangeField before assigning.
        /// </summary>
        public PreviousScreen PreviousScreen
        {
            get => _previousScreen;
            private set
            {
                if (_previousScreen != value)
                {
                    Operations.CreateChangeField(this, _previousScreenGetter, _previousScreenSetter);
                    _previousScreen = value;
                }
            }
        }

        #endregion

        #region Navigation Info

        #endregion

        #region Sentinel
        #endregion
    }
}
