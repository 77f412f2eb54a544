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
		/// <summary>
		/// Flag only; nothing in these accessors reads or writes it.
		/// </summary>
		private bool _usesLicensedCacheValueIsValid;
	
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
		
	}
	
}
