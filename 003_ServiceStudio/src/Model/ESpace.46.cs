using System.Diagnostics;
using Flows = ServiceStudio.Model.Flows;
using NRFlows = ServiceStudio.Model.NewRuntimeFlows;
using Variables = ServiceStudio.Model.Variables;
using BridaNia.C5;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Hashes;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.UserSettings;
using Telemetry;
using ServiceStudio.Expressions;
using Newtonsoft.Json;
using ServiceStudio.Model.Theme;
using ServiceStudio.Model.WebWidgets.Runtime;
using ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace :  AbstractObject, BridaNia.Model.Applications.IModule, ServiceStudio.PluginAPI.Model.IEspace, ICompoundDataTypeProvider
	{
		/// <summary>
		/// Backing fields for the element lists. Each one is read and written only through the
		/// Eager helpers together with its matching Storages key, so a field may be null until its
		/// property is first read.
		/// </summary>
		private ISSCollection<Flows.SMSFlow> _smsFlows;
		private ISSCollection<Flows.UserAction> _userActions;
		private ISSCollection<Flows.ServiceAPIMethod> _serviceAPIMethods;
		private ISSCollection<NRFlows.ClientActionFlow> _clientActionFlows;
		private ISSCollection<Flows.AbstractSystemServerAction> _systemActions;
		private ISSCollection<NRFlows.AbstractSystemClientAction> _systemClientActions;
		private ISSCollection<WebService> _webServices;
		private ISSCollection<WebReference> _webReferences;
		private ISSCollection<Entity> _entities;
		private ISSCollection<Structure> _structures;
		private ISSCollection<Variables.ClientVariable> _clientVariables;
		private ISSCollection<Variables.SessionVariable> _sessionVariables;
		private ISSCollection<Variables.SiteProperty> _siteProperties;
		private ISSCollection<Timer> _timers;
		private ISSCollection<Role> _roles;
		private ISSCollection<SystemRole> _systemRoles;
		private ISSCollection<UserException> _userExceptions;
		private ISSCollection<RoleException> _roleExceptions;
		private ISSCollection<Image> _images;
		private ISSCollection<Locale> _locales;
		private ISSCollection<Resource> _resources;
		private ISSCollection<Script> _scripts;
		private ISSCollection<Reference> _references;
		private ISSCollection<AnonymousStructure> _anonymousStructures;
		private ISSCollection<ListType> _listTypes;
		private ISSCollection<Flows.EntityDiagram> _entityDiagrams;
		private ISSCollection<ScriptFlows.UserScriptAction> _userScriptActions;
		private ISSCollection<BuiltinScriptAction> _builtinScriptActions;
		private ISSCollection<MetaEntity> _metaEntities;
		private ISSSequence<ScriptFlows.Tutorial> _tutorials;
		private ISSCollection<ScriptFlows.TutorialBlock> _tutorialBlocks;
		private ISSSequence<ScriptFlows.ContextualTutorial> _contextualTutorials;
		private ISSCollection<Theme> _themes;
		private ISSCollection<ServiceStudio.Model.NewRuntime.Theme> _nrThemes;
		private ISSCollection<TestFlows.TestCase> _testCases;
		private ISSCollection<TestCaseFolder> _testCaseFolders;
		private ISSCollection<TestFlows.TestStub> _testStubs;
		private ISSCollection<CustomClient> _customClients;
		private ISSCollection<CustomService> _customServices;
		private PreviousScreen _previousScreen;
		private ESpaceSentinel _sentinel;
		private ISSSequence<ScriptDependency> _scriptDependencies;
		private EspaceConfigurations _espaceConfigurations;
		private ISSCollection<ModelFolder> _folders;
		private ISSCollection<AbstractReferenceableDatabaseView> _databaseViews;
		private ISSSequence<InitialMetadata> _initialMetadata;
		private ISSSequence<AbstractMetadata> _metadata;
		/// <summary>
		/// Flag only; nothing in these accessors reads or writes it.
		/// </summary>
		private bool _usesLicensedCacheValueIsValid;
		
		/// <summary>
		/// Every accessor below follows one pattern. The getter passes its backing field by
		/// reference together with a Storages key, so the helper can fill the field on first read.
		/// The setter passes both the field and the new value by reference. Each property must pair
		/// its own field with its own matching Storages entry, or two element kinds would read and
		/// write each other's stored data.
		/// </summary>
		public ISSCollection<Flows.SMSFlow> SMSFlows
		{
			get
			{
				// The backing field may still be unset before this call; the helper receives it by
				// reference and may assign it.
				return EagerLoadGetter<Flows.SMSFlow>.GetCopy(this, Storages.ESpace_smsFlows, ref _smsFlows);
			}
			set
			{
				// The incoming value is moved into a local so the setter helper can take it by
				// reference, and any reassignment stays local to this call.
				ISSCollection<Flows.SMSFlow> val = value;
				EagerLoadSetter<Flows.SMSFlow>.Set(this, Storages.ESpace_smsFlows, ref _smsFlows, ref val);
			}
		}
		
		public ISSCollection<Flows.UserAction> UserActions
		{
			get
			{
				return EagerLoadGetter<Flows.UserAction>.GetCopy(this, Storages.ESpace_userActions, ref _userActions);
			}
			set
			{
				ISSCollection<Flows.UserAction> val = value;
				EagerLoadSetter<Flows.UserAction>.Set(this, Storages.ESpace_userActions, ref _userActions, ref val);
			}
		}
		
		public ISSCollection<Flows.ServiceAPIMethod> ServiceAPIMethods
		{
			get
			{
				return EagerLoadGetter<Flows.ServiceAPIMethod>.GetCopy(this, Storages.ESpace_serviceAPIMethods, ref _serviceAPIMethods);
			}
			set
			{
				ISSCollection<Flows.ServiceAPIMethod> val = value;
				EagerLoadSetter<Flows.ServiceAPIMethod>.Set(this, Storages.ESpace_serviceAPIMethods, ref _serviceAPIMethods, ref val);
			}
		}
		
		public ISSCollection<NRFlows.ClientActionFlow> ClientActionFlows
		{
			get
			{
				return EagerLoadGetter<NRFlows.ClientActionFlow>.GetCopy(this, Storages.ESpace_clientActionFlows, ref _clientActionFlows);
			}
			set
			{
				ISSCollection<NRFlows.ClientActionFlow> val = value;
				EagerLoadSetter<NRFlows.ClientActionFlow>.Set(this, Storages.ESpace_clientActionFlows, ref _clientActionFlows, ref val);
			}
		}
		
		public ISSCollection<Flows.AbstractSystemServerAction> SystemActions
		{
			get
			{
				return EagerLoadGetter<Flows.AbstractSystemServerAction>.GetCopy(this, Storages.ESpace_systemActions, ref _systemActions);
			}
			set
			{
				ISSCollection<Flows.AbstractSystemServerAction> val = value;
				EagerLoadSetter<Flows.AbstractSystemServerAction>.Set(this, Storages.ESpace_systemActions, ref _systemActions, ref val);
			}
		}
		
		public ISSCollection<NRFlows.AbstractSystemClientAction> SystemClientActions
		{
			get
			{
				return EagerLoadGetter<NRFlows.AbstractSystemClientAction>.GetCopy(this, Storages.ESpace_systemClientActions, ref _systemClientActions);
			}
			set
			{
				ISSCollection<NRFlows.AbstractSystemClientAction> val = value;
				EagerLoadSetter<NRFlows.AbstractSystemClientAction>.Set(this, Storages.ESpace_systemClientActions, ref _systemClientActions, ref val);
			}
		}
		
		public ISSCollection<WebService> WebServices
		{
			get
			{
				return EagerLoadGetter<WebService>.GetCopy(this, Storages.ESpace_webServices, ref _webServices);
			}
			set
			{
				ISSCollection<WebService> val = value;
				EagerLoadSetter<WebService>.Set(this, Storages.ESpace_webServices, ref _webServices, ref val);
			}
		}
		
		public ISSCollection<WebReference> WebReferences
		{
			get
			{
				return EagerLoadGetter<WebReference>.GetCopy(this, Storages.ESpace_webReferences, ref _webReferences);
			}
			set
			{
				ISSCollection<WebReference> val = value;
				EagerLoadSetter<WebReference>.Set(this, Storages.ESpace_webReferences, ref _webReferences, ref val);
			}
		}
		
		public ISSCollection<Entity> Entities
		{
			get
			{
				return EagerLoadGetter<Entity>.GetCopy(this, Storages.ESpace_entities, ref _entities);
			}
			set
			{
				ISSCollection<Entity> val = value;
				EagerLoadSetter<Entity>.Set(this, Storages.ESpace_entities, ref _entities, ref val);
			}
		}
		
		public ISSCollection<Structure> Structures
		{
			get
			{
				return EagerLoadGetter<Structure>.GetCopy(this, Storages.ESpace_structures, ref _structures);
			}
			set
			{
				ISSCollection<Structure> val = value;
				EagerLoadSetter<Structure>.Set(this, Storages.ESpace_structures, ref _structures, ref val);
			}
		}
		
		public ISSCollection<Variables.ClientVariable> ClientVariables
		{
			get
			{
				return EagerLoadGetter<Variables.ClientVariable>.GetCopy(this, Storages.ESpace_clientVariables, ref _clientVariables);
			}
			set
			{
				ISSCollection<Variables.ClientVariable> val = value;
				EagerLoadSetter<Variables.ClientVariable>.Set(this, Storages.ESpace_clientVariables, ref _clientVariables, ref val);
			}
		}
		
		public ISSCollection<Variables.SessionVariable> SessionVariables
		{
			get
			{
				return EagerLoadGetter<Variables.SessionVariable>.GetCopy(this, Storages.ESpace_sessionVariables, ref _sessionVariables);
			}
			set
			{
				ISSCollection<Variables.SessionVariable> val = value;
				EagerLoadSetter<Variables.SessionVariable>.Set(this, Storages.ESpace_sessionVariables, ref _sessionVariables, ref val);
			}
		}
		
		public ISSCollection<Variables.SiteProperty> SiteProperties
		{
			get
			{
				return EagerLoadGetter<Variables.SiteProperty>.GetCopy(this, Storages.ESpace_siteProperties, ref _siteProperties);
			}
			set
			{
				ISSCollection<Variables.SiteProperty> val = value;
				EagerLoadSetter<Variables.SiteProperty>.Set(this, Storages.ESpace_siteProperties, ref _siteProperties, ref val);
			}
		}
		
		public ISSCollection<Timer> Timers
		{
			get
			{
				return EagerLoadGetter<Timer>.GetCopy(this, Storages.ESpace_timers, ref _timers);
			}
			set
			{
				ISSCollection<Timer> val = value;
				EagerLoadSetter<Timer>.Set(this, Storages.ESpace_timers, ref _timers, ref val);
			}
		}
		
		public ISSCollection<Role> Roles
		{
			get
			{
				return EagerLoadGetter<Role>.GetCopy(this, Storages.ESpace_roles, ref _roles);
			}
			set
			{
				ISSCollection<Role> val = value;
				EagerLoadSetter<Role>.Set(this, Storages.ESpace_roles, ref _roles, ref val);
			}
		}
		
		public ISSCollection<SystemRole> SystemRoles
		{
			get
			{
				return EagerLoadGetter<SystemRole>.GetCopy(this, Storages.ESpace_systemRoles, ref _systemRoles);
			}
			set
			{
				ISSCollection<SystemRole> val = value;
				EagerLoadSetter<SystemRole>.Set(this, Storages.ESpace_systemRoles, ref _systemRoles, ref val);
			}
		}
		
		public ISSCollection<UserException> UserExceptions
		{
			get
			{
				return EagerLoadGetter<UserException>.GetCopy(this, Storages.ESpace_userExceptions, ref _userExceptions);
			}
			set
			{
				ISSCollection<UserException> val = value;
				EagerLoadSetter<UserException>.Set(this, Storages.ESpace_userExceptions, ref _userExceptions, ref val);
			}
		}
		
		public ISSCollection<RoleException> RoleExceptions
		{
			get
			{
				return EagerLoadGetter<RoleException>.GetCopy(this, Storages.ESpace_roleExceptions, ref _roleExceptions);
			}
			set
			{
				ISSCollection<RoleException> val = value;
				EagerLoadSetter<RoleException>.Set(this, Storages.ESpace_roleExceptions, ref _roleExceptions, ref val);
			}
		}
		
		public ISSCollection<Image> Images
		{
			get
			{
				return EagerLoadGetter<Image>.GetCopy(this, Storages.ESpace_images, ref _images);
			}
			set
			{
				ISSCollection<Image> val = value;
				EagerLoadSetter<Image>.Set(this, Storages.ESpace_images, ref _images, ref val);
			}
		}
		
		public ISSCollection<Locale> Locales
		{
			get
			{
				return EagerLoadGetter<Locale>.GetCopy(this, Storages.ESpace_locales, ref _locales);
			}
			set
			{
				ISSCollection<Locale> val = value;
				EagerLoadSetter<Locale>.Set(this, Storages.ESpace_locales, ref _locales, ref val);
			}
		}
		
		public ISSCollection<Resource> Resources
		{
			get
			{
				return EagerLoadGetter<Resource>.GetCopy(this, Storages.ESpace_resources, ref _resources);
			}
			set
			{
				ISSCollection<Resource> val = value;
				EagerLoadSetter<Resource>.Set(this, Storages.ESpace_resources, ref _resources, ref val);
			}
		}
		
		public ISSCollection<Script> Scripts
		{
			get
			{
				return EagerLoadGetter<Script>.GetCopy(this, Storages.ESpace_scripts, ref _scripts);
			}
			set
			{
				ISSCollection<Script> val = value;
				EagerLoadSetter<Script>.Set(this, Storages.ESpace_scripts, ref _scripts, ref val);
			}
		}
		
		public ISSCollection<Reference> References
		{
			get
			{
				return EagerLoadGetter<Reference>.GetCopy(this, Storages.ESpace_references, ref _references);
			}
			set
			{
				ISSCollection<Reference> val = value;
				EagerLoadSetter<Reference>.Set(this, Storages.ESpace_references, ref _references, ref val);
			}
		}
		
		public ISSCollection<AnonymousStructure> AnonymousStructures
		{
			get
			{
				return EagerLoadGetter<AnonymousStructure>.GetCopy(this, Storages.ESpace_anonymousStructures, ref _anonymousStructures);
			}
			set
			{
				ISSCollection<AnonymousStructure> val = value;
				EagerLoadSetter<AnonymousStructure>.Set(this, Storages.ESpace_anonymousStructures, ref _anonymousStructures, ref val);
			}
		}
		
		public ISSCollection<ListType> ListTypes
		{
			get
			{
				return EagerLoadGetter<ListType>.GetCopy(this, Storages.ESpace_listTypes, ref _listTypes);
			}
			set
			{
				ISSCollection<ListType> val = value;
				EagerLoadSetter<ListType>.Set(this, Storages.ESpace_listTypes, ref _listTypes, ref val);
			}
		}
		
		public ISSCollection<Flows.EntityDiagram> EntityDiagrams
		{
			get
			{
				return EagerLoadGetter<Flows.EntityDiagram>.GetCopy(this, Storages.ESpace_entityDiagrams, ref _entityDiagrams);
			}
			set
			{
				ISSCollection<Flows.EntityDiagram> val = value;
				EagerLoadSetter<Flows.EntityDiagram>.Set(this, Storages.ESpace_entityDiagrams, ref _entityDiagrams, ref val);
			}
		}
		
		public ISSCollection<ScriptFlows.UserScriptAction> UserScriptActions
		{
			get
			{
				return EagerLoadGetter<ScriptFlows.UserScriptAction>.GetCopy(this, Storages.ESpace_userScriptActions, ref _userScriptActions);
			}
			set
			{
				ISSCollection<ScriptFlows.UserScriptAction> val = value;
				EagerLoadSetter<ScriptFlows.UserScriptAction>.Set(this, Storages.ESpace_userScriptActions, ref _userScriptActions, ref val);
			}
		}
		
		public ISSCollection<BuiltinScriptAction> BuiltinScriptActions
		{
			get
			{
				return EagerLoadGetter<BuiltinScriptAction>.GetCopy(this, Storages.ESpace_builtinScriptActions, ref _builtinScriptActions);
			}
			set
			{
				ISSCollection<BuiltinScriptAction> val = value;
				EagerLoadSetter<BuiltinScriptAction>.Set(this, Storages.ESpace_builtinScriptActions, ref _builtinScriptActions, ref val);
			}
		}
		
		public ISSCollection<MetaEntity> MetaEntities
		{
			get
			{
				return EagerLoadGetter<MetaEntity>.GetCopy(this, Storages.ESpace_metaEntities, ref _metaEntities);
			}
			set
			{
				ISSCollection<MetaEntity> val = value;
				EagerLoadSetter<MetaEntity>.Set(this, Storages.ESpace_metaEntities, ref _metaEntities, ref val);
			}
		}
		
		/// <summary>
		/// Tutorials, ContextualTutorials and ScriptDependencies are sequences read through
		/// GetSequenceCopy, while the other lists are collections read through GetCopy. Switching
		/// one of them to the collection form would change the type these properties expose.
		/// </summary>
		public ISSSequence<ScriptFlows.Tutorial> Tutorials
		{
			get
			{
				return EagerLoadGetter<ScriptFlows.Tutorial>.GetSequenceCopy(this, Storages.ESpace_tutorials, ref _tutorials);
			}
			set
			{
				ISSSequence<ScriptFlows.Tutorial> val = value;
				EagerLoadSetter<ScriptFlows.Tutorial>.Set(this, Storages.ESpace_tutorials, ref _tutorials, ref val);
			}
		}
		
		public ISSCollection<ScriptFlows.TutorialBlock> TutorialBlocks
		{
			get
			{
				return EagerLoadGetter<ScriptFlows.TutorialBlock>.GetCopy(this, Storages.ESpace_tutorialBlocks, ref _tutorialBlocks);
			}
			set
			{
				ISSCollection<ScriptFlows.TutorialBlock> val = value;
				EagerLoadSetter<ScriptFlows.TutorialBlock>.Set(this, Storages.ESpace_tutorialBlocks, ref _tutorialBlocks, ref val);
			}
		}
		
		public ISSSequence<ScriptFlows.ContextualTutorial> ContextualTutorials
		{
			get
			{
				return EagerLoadGetter<ScriptFlows.ContextualTutorial>.GetSequenceCopy(this, Storages.ESpace_contextualTutorials, ref _contextualTutorials);
			}
			set
			{
				ISSSequence<ScriptFlows.ContextualTutorial> val = value;
				EagerLoadSetter<ScriptFlows.ContextualTutorial>.Set(this, Storages.ESpace_contextualTutorials, ref _contextualTutorials, ref val);
			}
		}
		
		public ISSCollection<Theme> Themes
		{
			get
			{
				return EagerLoadGetter<Theme>.GetCopy(this, Storages.ESpace_themes, ref _themes);
			}
			set
			{
				ISSCollection<Theme> val = value;
				EagerLoadSetter<Theme>.Set(this, Storages.ESpace_themes, ref _themes, ref val);
			}
		}
		
		public ISSCollection<ServiceStudio.Model.NewRuntime.Theme> NRThemes
		{
			get
			{
				return EagerLoadGetter<ServiceStudio.Model.NewRuntime.Theme>.GetCopy(this, Storages.ESpace_nrThemes, ref _nrThemes);
			}
			set
			{
				ISSCollection<ServiceStudio.Model.NewRuntime.Theme> val = value;
				EagerLoadSetter<ServiceStudio.Model.NewRuntime.Theme>.Set(this, Storages.ESpace_nrThemes, ref _nrThemes, ref val);
			}
		}
		
		public ISSCollection<TestFlows.TestCase> TestCases
		{
			get
			{
				return EagerLoadGetter<TestFlows.TestCase>.GetCopy(this, Storages.ESpace_testCases, ref _testCases);
			}
			set
			{
				ISSCollection<TestFlows.TestCase> val = value;
				EagerLoadSetter<TestFlows.TestCase>.Set(this, Storages.ESpace_testCases, ref _testCases, ref val);
			}
		}
		
		public ISSCollection<TestCaseFolder> TestCaseFolders
		{
			get
			{
				return EagerLoadGetter<TestCaseFolder>.GetCopy(this, Storages.ESpace_testCaseFolders, ref _testCaseFolders);
			}
			set
			{
				ISSCollection<TestCaseFolder> val = value;
				EagerLoadSetter<TestCaseFolder>.Set(this, Storages.ESpace_testCaseFolders, ref _testCaseFolders, ref val);
			}
		}
		
		public ISSCollection<TestFlows.TestStub> TestStubs
		{
			get
			{
				return EagerLoadGetter<TestFlows.TestStub>.GetCopy(this, Storages.ESpace_testStubs, ref _testStubs);
			}
			set
			{
				ISSCollection<TestFlows.TestStub> val = value;
				EagerLoadSetter<TestFlows.TestStub>.Set(this, Storages.ESpace_testStubs, ref _testStubs, ref val);
			}
		}
		
		public ISSCollection<CustomClient> CustomClients
		{
			get
			{
				return EagerLoadGetter<CustomClient>.GetCopy(this, Storages.ESpace_customClients, ref _customClients);
			}
			set
			{
				ISSCollection<CustomClient> val = value;
				EagerLoadSetter<CustomClient>.Set(this, Storages.ESpace_customClients, ref _customClients, ref val);
			}
		}
		
		public ISSCollection<CustomService> CustomServices
		{
			get
			{
				return EagerLoadGetter<CustomService>.GetCopy(this, Storages.ESpace_customServices, ref _customServices);
			}
			set
			{
				ISSCollection<CustomService> val = value;
				EagerLoadSetter<CustomService>.Set(this, Storages.ESpace_customServices, ref _customServices, ref val);
			}
		}
		
		/// <summary>
		/// Single element rather than a list. It uses the same getter and setter helpers as the
		/// collections.
		/// </summary>
		public PreviousScreen PreviousScreen
		{
			get
			{
				return EagerLoadGetter<PreviousScreen>.GetCopy(this, Storages.ESpace_previousScreen, ref _previousScreen);
			}
			set
			{
				PreviousScreen val = value;
				EagerLoadSetter<PreviousScreen>.Set(this, Storages.ESpace_previousScreen, ref _previousScreen, ref val);
			}
		}

		/// <summary>
		/// Single sentinel element, held in storage like the collections. It is not matched in
		/// GetKeyForChild, so its key comes from the base implementation.
		/// </summary>
		public ESpaceSentinel Sentinel
		{
			get
			{
				return EagerLoadGetter<ESpaceSentinel>.GetCopy(this, Storages.ESpace_sentinel, ref _sentinel);
			}
			set
			{
				ESpaceSentinel val = value;
				EagerLoadSetter<ESpaceSentinel>.Set(this, Storages.ESpace_sentinel, ref _sentinel, ref val);
			}
		}

		/// <summary>
		/// An ordered sequence, so element order is part of what is stored.
		/// </summary>
		public ISSSequence<ScriptDependency> ScriptDependencies
		{
			get
			{
				return EagerLoadGetter<ScriptDependency>.GetSequenceCopy(this, Storages.ESpace_scriptDependencies, ref _scriptDependencies);
			}
			set
			{
				ISSSequence<ScriptDependency> val = value;
				EagerLoadSetter<ScriptDependency>.Set(this, Storages.ESpace_scriptDependencies, ref _scriptDependencies, ref val);
			}
		}
	
		/// <summary>
		/// Verification messages are selected by the text form of their object identifier.
		/// </summary>
		private static string VerifyMessageQueryCheck(Verify.VerifyMessage msg)
		{
			return msg.ObjectIdentifier.ToString();
		}
		
		/// <summary>
		/// Alternative selector that uses the message's own Id, not the object it refers to.
		/// </summary>
		private static string VerifyMessageQueryCheckId(Verify.VerifyMessage msg)
		{
			return msg.Id;
		}
		
		/// <summary>
		/// Maps a serialized child of this module to the key under which it is stored. The type
		/// tests run top to bottom and the first match returns, so if one listed type derives from
		/// another listed type, the earlier test decides which key is used. Keep that in mind when
		/// reordering or adding checks.
		/// </summary>
		protected override BridaNia.ObjectKeys.ObjectKey GetKeyForChild(ServiceStudio.Serialization.ISSSerializable value)
		{
			{
				// Process is tested first. A value matching it never reaches the later flow
				// checks.
				Flows.Process o = value as Flows.Process;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Flows.WebFlow o = value as Flows.WebFlow;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				// This WebFlow comes from a different namespace than the one just above; both are
				// tested, and the earlier test wins for a type that matches both.
				NRFlows.WebFlow o = value as NRFlows.WebFlow;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Flows.SMSFlow o = value as Flows.SMSFlow;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Flows.UserAction o = value as Flows.UserAction;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Flows.ServiceAPIMethod o = value as Flows.ServiceAPIMethod;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				NRFlows.ClientActionFlow o = value as NRFlows.ClientActionFlow;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				// The abstract system server action type is tested as a base type, so any subclass
				// gets its key from this check.
				Flows.AbstractSystemServerAction o = value as Flows.AbstractSystemServerAction;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				// Client-side system actions are likewise matched through their abstract base.
				NRFlows.AbstractSystemClientAction o = value as NRFlows.AbstractSystemClientAction;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				WebService o = value as WebService;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				WebReference o = value as WebReference;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Entity o = value as Entity;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Structure o = value as Structure;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Variables.ClientVariable o = value as Variables.ClientVariable;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Variables.SessionVariable o = value as Variables.SessionVariable;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Variables.SiteProperty o = value as Variables.SiteProperty;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Timer o = value as Timer;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Role o = value as Role;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				SystemRole o = value as SystemRole;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				UserException o = value as UserException;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				RoleException o = value as RoleException;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Image o = value as Image;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Locale o = value as Locale;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Resource o = value as Resource;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Script o = value as Script;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Reference o = value as Reference;
				if (o != null)
				{
					// References are the one kind keyed by ReferenceKey instead of Key. Using Key
					// here would give references a different identity from the one this method
					// hands out.
					return o.ReferenceKey;
				}
			}
			;
			{
				AnonymousStructure o = value as AnonymousStructure;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				ListType o = value as ListType;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Flows.EntityDiagram o = value as Flows.EntityDiagram;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				ScriptFlows.UserScriptAction o = value as ScriptFlows.UserScriptAction;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				BuiltinScriptAction o = value as BuiltinScriptAction;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				MetaEntity o = value as MetaEntity;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				// Tutorial blocks are a collection and get keys here. Tutorials and contextual
				// tutorials are sequences, are not tested, and fall through to the base
				// implementation.
				ScriptFlows.TutorialBlock o = value as ScriptFlows.TutorialBlock;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				Theme o = value as Theme;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				// The two Theme types are separate classes and each is tested on its own. Order
				// only matters if one derives from the other.
				ServiceStudio.Model.NewRuntime.Theme o = value as ServiceStudio.Model.NewRuntime.Theme;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				TestFlows.TestCase o = value as TestFlows.TestCase;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				TestCaseFolder o = value as TestCaseFolder;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				TestFlows.TestStub o = value as TestFlows.TestStub;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				CustomClient o = value as CustomClient;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				CustomService o = value as CustomService;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				// Folders and database views are tested here even though this file defines no
				// property for them; only their backing fields appear above.
				ModelFolder o = value as ModelFolder;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			{
				// The abstract referenceable database view is matched through its base type,
				// covering every subclass.
				AbstractReferenceableDatabaseView o = value as AbstractReferenceableDatabaseView;
				if (o != null)
				{
					return o.Key;
				}
			}
			;
			// Anything not matched above reaches the base implementation. That includes tutorials,
			// contextual tutorials, script dependencies, the previous screen and the sentinel,
			// none of which are tested here. A null value also ends up here, because every `as`
			// cast yields null and every check is skipped.
			return base.GetKeyForChild(value);
		}
	}
	
}
