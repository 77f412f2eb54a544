// Left out of the build (see ServiceStudio.Framework's csproj): first-commit lines of ESpace moved here from built files.
// - From ESpace.LoadersAndManagers.cs: the class attributes of another design (a DebuggerDisplay over members the built
//   ESpace does not hold, such as IsExtension, and a DebuggerTypeProxy of AbstractObjectDebugView, declared
//   nowhere), and the after-load part of OmlLoader.Load: OnAfterLoad/OnAfterUpgrade in AfterLoadScopes and
//   serialization scopes, an UpgraderContext over the physical table properties and signature regeneration
//   phases (ESpaceSignatureRegenerationPhases, GlobalIndexRegenerated, ESpace.Database), none of which exists.
//   The built Load loads the module through InnerLoadObject and Execute's OnAfterLoad pass; the upgrades run
//   in ESpace.Load (Espace.LoadAndSave.cs) through Upgrader.Upgrade.
// - From ESpace.ManagersAndLocks.cs: a second DebuggerDisplay (on a Constants.KeyProperty declared nowhere); the one built is
//   ESpace.RebindsVerifyAndModuleType.cs's.
// - From ESpace.VersionsManagerAndScopeEntry.cs: VersionsManager.CommonVersion, an older form of the common version search (ESpace.Version,
//   WarningCount and VersionComparerByOrder exist nowhere); ESpace.CommonVersion calls the built form,
//   VersionsManager.GetCommonVersions (ESpace.VersionAndManagerOperations.cs), which uses the common version services.
// - From ESpace.VerifyMessageQueryCheck.cs: GetKeyForChild(ISSSerializable), an override of a member that no base declares and that
//   nothing calls (another generator design of the child keys).
// - From ESpace.ChildAddRemoveHandlers.cs: the initializers of six collection-loaded flags, which read an importer state
//   (ESpaceLastSerializedImporter.IsImporting) declared nowhere; the built flags start false like the others.
using System;
using System.Collections.Generic;
using ServiceStudio.Framework.Model.CommonVersionServices;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    [DebuggerDisplay("{this.GetTraceMessage()"
            + "+\" v\"+this.ModuleVersion"
            + "+((this.IsExtension)? \" extended\" : null)"
            + "+((this.HasDevelopmentLicense)? \" dev\" : null)"
            + "+((this.Key.Version!=0)?\" ksid: \" + this.Key.Version.ToString():null)"
            + "+((this.InDevelopment)? ((this.IsInternal)? \" developing from prod\" : \" in development\") : ((!this.IsFromAnOlderEnvironment)? \" in prod\" : null))"
            + "+((this.HasDevelopmentChangesNotDeployed)? \" (changed)\" : null)"
            + "+((this.HasErrors)? \" W/Errors\" : null)"
            + "+((this.HasConflicts)? \" W/Conflicts\" : null)"
            + "+((this.MultipleDefinitionsRenamed.Count>0)? \" W/Duplicates\" : null)"
            + "+((this.OutdatedSignature)? \" W/OutdatedSignature\" : null)"
            + "+((this.Immutable)? \" Immutable\" : null)"
            + "+((OwnerEspace.Loading || OwnerEspace.Immutable)? \" Readonly\" : null)"
            + "+((!this.CachesLoaded)? \" Not Loaded\" : null)"
            + ",nq}")]
    [DebuggerTypeProxy(typeof(AbstractObjectDebugView))]
    [DebuggerDisplay("Module: {" + Constants.KeyProperty + "}")]
    public sealed partial class ESpace
    {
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

        private bool _roleExceptionsIsLoaded = !ESpaceLastSerializedImporter.IsImporting;
        private bool _entityDiagramsIsLoaded = !ESpaceLastSerializedImporter.IsImporting;
        private bool _userScriptActionsIsLoaded = !ESpaceLastSerializedImporter.IsImporting;
        private bool _builtinScriptActionsIsLoaded = !ESpaceLastSerializedImporter.IsImporting;
        private bool _metaEntitiesIsLoaded = !ESpaceLastSerializedImporter.IsImporting;
        private bool _tutorialBlocksIsLoaded = !ESpaceLastSerializedImporter.IsImporting;

        internal sealed partial class VersionsManager
        {
            internal IEnumerable<Guid> CommonVersion(ESpace foreignESpace)
            {
                ESpace localESpace = this.eSpace;
                if (localESpace == null || foreignESpace == null)
                {
                    yield break;
                }

                // Common versions are looked for only when both copies have the same Version value
                // and neither has warnings; otherwise nothing is yielded.
                if (localESpace.Version != foreignESpace.Version || localESpace.WarningCount != 0 || foreignESpace.WarningCount != 0)
                {
                    yield break;
                }

                // Local versions go into a set keyed by VersionComparerByOrder, so a version
                // matches by that comparer's rule and not by reference.
                HashSet<IVersion> localESpaceVersions = new HashSet<IVersion>(this.Versions, new VersionComparerByOrder());
                // The foreign stack is walked from its top, and the walk stops at the first
                // version the local history lacks, so only an unbroken run of shared versions is
                // yielded.
                foreach (IVersion version in foreignESpace.versionsManager.Versions)
                {
                    if (localESpaceVersions.Contains(version))
                    {
                        yield return version.GeneralHash;
                    }
                    else
                    {
                        yield break;
                    }
                }
            }
        }

        private partial class OmlLoader
        {
            // The action that ESpace.LoadersAndManagers's OmlLoader.Load handed to Execute, after the module was constructed.
            private void AfterLoad(IInformationForESpaceUpgrade informationForUpgrader)
            {
                // The physical table properties are read once per loader and reused on
                // later Execute calls, because the ??= keeps any earlier value.
                _runtimeProperties = _runtimeProperties ?? ownerESpace.Database.GetPropertiesOfCurrentPhysicalTable();

                // No upgrade information means an import or export load. In that case
                // the after-load work runs in serialization scopes, and those scopes'
                // actions run at the end.
                if (informationForUpgrader == null)
                { //load by import or export

                    ownerESpace.UsingSerializationScopes(scopes =>
                    {
                        ownerESpace.OnAfterLoad(scopes);

                        // During OnAfterLoad some objects may be removed from eSpace so we clean them up from "objectsNeedingOnAfterLoadCall".
                        // We do this via a blacklist instead of a whitelist in order to call OnAfterLoad on the objects in the same order they appear
                        var removed = objectsNeedingOnAfterLoadCall.Where(x => x.OwnerESpace == null).ToArray();
                        objectsNeedingOnAfterLoadCall.RemoveArray(removed);


                        while (!objectsNeedingOnAfterLoadCall.IsEmpty())
                        {
                            var obj = objectsNeedingOnAfterLoadCall.First.Value;
                            objectsNeedingOnAfterLoadCall.RemoveFirst();
                            obj.ExecuteDuringLoadOrImport(() =>
                            {
                                obj.OnAfterLoad();
                                obj.OnAfterLoadInScopes(scopes);
                            });
                        }
                        scopes.ExecuteAllActions();
                    });
                }
                else
                {
                    ESpaceSignatureRegenerationPhases phaseToSimulate = ESpaceSignatureRegenerationPhases.NotRequired;
                    // Only extensions simulate an index regeneration phase.
                    // GlobalIndex is chosen when the global index was already
                    // regenerated, and LocalIndex otherwise.
                    if (ownerESpace.IsExtension)
                        phaseToSimulate = ownerESpace.GlobalIndexRegenerated ? ESpaceSignatureRegenerationPhases.GlobalIndex : ESpaceSignatureRegenerationPhases.LocalIndex;
                    var upgraderContext = new UpgraderContext(_runtimeProperties, informationForUpgrader, phaseToSimulate);
                    // The scopes collect actions, but this code never runs them
                    // directly. They are handed to ExecuteAfterUpgradeScopes together
                    // with the cleanup callback.
                    var dummyScopes = new AfterLoadScopes();
                    ownerESpace.OnAfterLoad(dummyScopes);

                    // First pass: the upgrade context is passed to each object's
                    // OnAfterLoad. Objects are dequeued as they go, so the later
                    // OnAfterUpgrade pass only sees objects that were queued again.
                    while (!objectsNeedingOnAfterLoadCall.IsEmpty())
                    {
                        var obj = objectsNeedingOnAfterLoadCall.First.Value;
                        objectsNeedingOnAfterLoadCall.RemoveFirst();
                        obj.ExecuteDuringLoadOrImport(() =>
                        {
                            obj.OnAfterLoad(upgraderContext);
                            obj.OnAfterLoadInScopes(dummyScopes);
                        });
                    }

                    ownerESpace.OnAfterUpgrade(dummyScopes);
                    upgraderContext.ExecuteAfterUpgradeScopes(() =>
                    {
                        // During OnAfterUpgrade some objects may be removed from eSpace so we clean them up from "objectsNeedingOnAfterLoadCall".
                        // We do this via a blacklist instead of a whitelist in order to call OnAfterLoad on the objects in the same order they appear
                        var removed = objectsNeedingOnAfterLoadCall.Where(x => x.OwnerESpace == null).ToArray();
                        objectsNeedingOnAfterLoadCall.RemoveArray(removed);
                        while (!objectsNeedingOnAfterLoadCall.IsEmpty())
                        {
                            var obj = objectsNeedingOnAfterLoadCall.First.Value;
                            objectsNeedingOnAfterLoadCall.RemoveFirst();
                            obj.ExecuteDuringLoadOrImport(() =>
                            {
                                obj.OnAfterUpgrade(upgraderContext);
                                obj.OnAfterLoadInScopes(dummyScopes);
                            });
                        }
                    }, dummyScopes);
                }
            }
        }
    }
}
