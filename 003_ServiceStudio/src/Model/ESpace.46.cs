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
