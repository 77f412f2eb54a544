/*
 * Holds part of the ESpace module's state: a backing field for each kind of module element, each
 * starting as an empty collection or sequence, plus a few single-value fields. It also supplies
 * two static helpers that turn a verify message into a string key, either from the object it
 * refers to or from its own id. Neither helper reads or changes any of these fields.
 */
using System.Diagnostics;
using Flows = ServiceStudio.Model.Flows;

using Variables = ServiceStudio.Model.Variables;
using C5;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Hashes;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.UserSettings;
using ServiceStudio.Expressions;
using Newtonsoft.Json;
using static ServiceStudio.Model.Theme;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace :  AbstractObject, BridaNia.Model.Applications.IModule, ServiceStudio.PluginAPI.Model.IEspace, global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider
	{
		/// <summary>
		/// Each element field starts as a shared empty collection rather than null, so code that
		/// reads a field before anything is assigned gets an empty result instead of a null
		/// reference.
		/// </summary>
		private ISSCollection<Flows.UserAction> _userActions = Collections.EmptyCollection<Flows.UserAction>();
		private ISSCollection<Flows.ServiceAPIMethod> _serviceAPIMethods = Collections.EmptyCollection<Flows.ServiceAPIMethod>();
		private ISSCollection<NRFlows.ClientActionFlow> _clientActionFlows = Collections.EmptyCollection<NRFlows.ClientActionFlow>();
		private ISSCollection<Flows.AbstractSystemServerAction> _systemActions = Collections.EmptyCollection<Flows.AbstractSystemServerAction>();
		private ISSCollection<NRFlows.AbstractSystemClientAction> _systemClientActions = Collections.EmptyCollection<NRFlows.AbstractSystemClientAction>();
		private ISSCollection<WebService> _webServices = Collections.EmptyCollection<WebService>();
		private ISSCollection<WebReference> _webReferences = Collections.EmptyCollection<WebReference>();
		private ISSCollection<Entity> _entities = Collections.EmptyCollection<Entity>();
		private ISSCollection<Structure> _structures = Collections.EmptyCollection<Structure>();
		private ISSCollection<Variables.ClientVariable> _clientVariables = Collections.EmptyCollection<Variables.ClientVariable>();
		private ISSCollection<Variables.SessionVariable> _sessionVariables = Collections.EmptyCollection<Variables.SessionVariable>();
		private ISSCollection<Variables.SiteProperty> _siteProperties = Collections.EmptyCollection<Variables.SiteProperty>();
		private ISSCollection<Timer> _timers = Collections.EmptyCollection<Timer>();
		private ISSCollection<Role> _roles = Collections.EmptyCollection<Role>();
		private ISSCollection<SystemRole> _systemRoles = Collections.EmptyCollection<SystemRole>();
		private ISSCollection<UserException> _userExceptions = Collections.EmptyCollection<UserException>();
		private ISSCollection<RoleException> _roleExceptions = Collections.EmptyCollection<RoleException>();
		private ISSCollection<Image> _images = Collections.EmptyCollection<Image>();
		private ISSCollection<Locale> _locales = Collections.EmptyCollection<Locale>();
		private ISSCollection<Resource> _resources = Collections.EmptyCollection<Resource>();
		private ISSCollection<Script> _scripts = Collections.EmptyCollection<Script>();
		private ISSCollection<Reference> _references = Collections.EmptyCollection<Reference>();
		private ISSCollection<AnonymousStructure> _anonymousStructures = Collections.EmptyCollection<AnonymousStructure>();
		private ISSCollection<ListType> _listTypes = Collections.EmptyCollection<ListType>();
		private ISSCollection<Flows.EntityDiagram> _entityDiagrams = Collections.EmptyCollection<Flows.EntityDiagram>();
		private ISSCollection<ScriptFlows.UserScriptAction> _userScriptActions = Collections.EmptyCollection<ScriptFlows.UserScriptAction>();
		private ISSCollection<BuiltinScriptAction> _builtinScriptActions = Collections.EmptyCollection<BuiltinScriptAction>();
		private ISSCollection<MetaEntity> _metaEntities = Collections.EmptyCollection<MetaEntity>();
		/// <summary>
		/// Tutorials are held as an ISSSequence, built with Collections.EmptySequence, while most
		/// other fields here use ISSCollection.
		/// </summary>
		private ISSSequence<ScriptFlows.Tutorial> _tutorials = Collections.EmptySequence<ScriptFlows.Tutorial>();
		private ISSCollection<ScriptFlows.TutorialBlock> _tutorialBlocks = Collections.EmptyCollection<ScriptFlows.TutorialBlock>();
		private ISSSequence<ScriptFlows.ContextualTutorial> _contextualTutorials = Collections.EmptySequence<ScriptFlows.ContextualTutorial>();
		private ISSCollection<Theme> _themes = Collections.EmptyCollection<Theme>();
		/// <summary>
		/// This field uses the NewRuntime Theme type, which is separate from the Model Theme type
		/// held in _themes, so the two kinds of theme are stored apart.
		/// </summary>
		private ISSCollection<ServiceStudio.Model.NewRuntime.Theme> _nrThemes = Collections.EmptyCollection<ServiceStudio.Model.NewRuntime.Theme>();
		private ISSCollection<TestFlows.TestCase> _testCases = Collections.EmptyCollection<TestFlows.TestCase>();
		private ISSCollection<TestCaseFolder> _testCaseFolders = Collections.EmptyCollection<TestCaseFolder>();
		private ISSCollection<TestFlows.TestStub> _testStubs = Collections.EmptyCollection<TestFlows.TestStub>();
		private ISSCollection<CustomClient> _customClients = Collections.EmptyCollection<CustomClient>();
		private ISSCollection<CustomService> _customServices = Collections.EmptyCollection<CustomService>();
		/// <summary>
		/// Unlike the element fields above, _previousScreen and _sentinel have no initializer and
		/// start as null until assigned.
		/// </summary>
		private PreviousScreen _previousScreen;
		private ESpaceSentinel _sentinel;
		/// <summary>
		/// Starts false because a bool field defaults to false when no initializer is given.
		/// </summary>
		private bool _usesLicensedCacheValueIsValid;
	
		/// <summary>
		/// Builds the key from the message's ObjectIdentifier by calling ToString, so messages
		/// whose identifiers give the same string get the same key. A null msg or a null
		/// ObjectIdentifier throws a NullReferenceException.
		/// </summary>
		private static string VerifyMessageQueryCheck(Verify.VerifyMessage msg)
		{
			return msg.ObjectIdentifier.ToString();
		}
		
		/// <summary>
		/// Returns the message's Id unchanged, so a null Id comes back as null. Two messages with
		/// the same Id give the same key even when they point at different objects.
		/// </summary>
		private static string VerifyMessageQueryCheckId(Verify.VerifyMessage msg)
		{
			return msg.Id;
		}
		
	}
	
}
