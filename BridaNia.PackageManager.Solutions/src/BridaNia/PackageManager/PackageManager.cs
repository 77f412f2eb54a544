/*
 * Compares an application's dependency tree, given as nested ApplicationData, with the
 * applications already present, given as a map from app key to ApplicationDependency_Schema3, and
 * reports a state for each application. The tree walkers are depth-first and post-order: each
 * dependency is visited before its consumer, and a dictionary keyed by AppKey both collects the
 * results and keeps a shared app from being evaluated twice. CheckDependencyStatus rates each app
 * in the tree by version, local changes and public-element signature hashes, and passes
 * incompatibilities found in producers up to their consumers. CheckConsumerStatus checks the other
 * direction: whether the installed apps still find what they reference among the root's public
 * elements. CheckModuleMoved and CheckModulesNames report modules whose key or name collides with
 * an existing module, and GetApplicationStatus maps versions and local changes to a simple state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.PackageManager.Solutions;

namespace BridaNia.PackageManager
{
    public static class PackageManager
    {
        /// <summary>
        /// Per-application result of the dependency and consumer checks.
        /// ApplicationDependencyStatus_PostOrderTreeEvaluation assigns the Installed* values from
        /// version and change comparisons, and the NotInstalled* and SysDepsIncompatible values
        /// from its producer analysis. ApplicationConsumerStatus assigns only Compatible or
        /// Incompatible, and NA is the StatusResult default.
        /// </summary>
        public enum eDependencyStatus
        {
            NA,                            // Not available
            Installed,                     // Fetched from Forge and installed as is.
            InstalledChanged,              // Fetched from Forge and installed with local changes
            InstalledOlderVersion,         // An application with an older version.
            InstalledOlderVersionChanged,  // An application with an older version with local changes.
            InstalledNewerVersion,         // An application with a newer version.
            InstalledNewerVersionChanged,  // An application with a newer version with local changes.
            NotInstalledDepsOK,            // Not found but all dependencies exists in the solution and match versions/API
            NotInstalledDepsCompatible,    // Not found but all dependencies have an equal version in the solution, but are changed
            NotInstalledDepsIncompatible,  // Not found and the dependencies versions don't match the ones in the solution, or are not present at all
            SysDepsIncompatible,           // System dependencies are not found or they mismatch versions
            Installing,                    // Any application that is in installation workflow (Refresh, Import, Fetch)
            // Consumer status
            Compatible,
            Incompatible,
        }

        /// <summary>
        /// Simpler state returned by GetApplicationStatus; NA comes only from its exception
        /// handler.
        /// </summary>
        public enum eApplicationStatus
        {
            NA,
            NotInstalled,
            Installed,
            OutDated,
            ChangedLocally,
            NewerVersionInstalled
        }

        /// <summary>
        /// Lookup built by ApplicationConsumerStatus: one module key with its public elements
        /// indexed by element key, so each referenced API element is found without a scan.
        /// </summary>
        private class PublicElementByModule
        {
            public string ModuleKey { get; set; }
            public Dictionary<string, PublicElement> PublicElements { get; set; }
        }

        /// <summary>
        /// One application node of the evaluated tree; Dependencies nest further ApplicationData,
        /// so a single root describes the whole graph. Version starts at -1, the same value
        /// GetApplicationStatus treats as not installed.
        /// </summary>
        public class ApplicationData
        {
            public string APIHash { get; set; }
            public string AppKey { get; set; }
            public decimal Version { get; set; }
            /// <summary>
            /// Each Dependency here must carry a non-null ApplicationData, because every walker
            /// reads dep.ApplicationData.AppKey.
            /// </summary>
            public List<Dependency> Dependencies { get; set; }
            /// <summary>
            /// Elements this app exposes. The consumer check turns them into dictionaries, so a
            /// duplicate module key, or a duplicate element key within one module, makes
            /// ToDictionary throw ArgumentException.
            /// </summary>
            public List<Module> PublicElementsByModule { get; set; }
            public List<ModuleDetails> Modules { get; set; }

            public ApplicationData()
            {
                APIHash = string.Empty;
                AppKey = string.Empty;
                Version = -1;
                Dependencies = new List<Dependency>();
                PublicElementsByModule = new List<Module>();
                Modules = new List<ModuleDetails>();
            }
        }

        public class ModuleDetails
        {
            public string Key { get; set; }
            public string Name { get; set; }
            public string AppKey { get; set; }
        }

        public class Module
        {
            public List<PublicElement> PublicElements { get; set; }
            public string Key { get; set; }
        }

        /// <summary>
        /// Link from a consumer to a producer: ConsumedPublicElements lists, by module key, the
        /// elements the consumer uses and the signature hash it expects;
        /// CalculatePublicElementsInconsistencies compares these against the installed producer.
        /// </summary>
        public class Dependency
        {
            public ApplicationData ApplicationData { get; set; }
            public List<Module> ConsumedPublicElements { get; set; }

            public Dependency()
            {
                ApplicationData = null;
                ConsumedPublicElements = new List<Module>();
            }

            /// <summary>
            /// Treats the producer as system when its parsed AppKey is a protected application;
            /// ApplicationData must be set first, because the constructor leaves it null.
            /// </summary>
            public bool IsSystem() { return BridaNia.RuntimeCommon.Constants.IsProtectedApplication(BridaNia.ObjectKeys.ObjectKey.Parse(ApplicationData.AppKey)); }
        }

        /// <summary>
        /// Two elements count as compatible here only when their keys match and their
        /// CompatibilitySignatureHash strings are equal, compared ordinally and case-sensitively.
        /// </summary>
        public class PublicElement
        {
            public string Key { get; set; }
            public string CompatibilitySignatureHash { get; set; }

            public PublicElement()
            {
                Key = string.Empty;
                CompatibilitySignatureHash = string.Empty;
            }
        }

        /// <summary>
        /// Outcome for one AppKey. The three lists start empty so callers can AddRange onto them.
        /// In the dependency check, AppsIncompatible holds non-protected keys,
        /// AppsSystemIncompatible holds protected ones, and AppsCompatible holds installed
        /// producers whose API still matches.
        /// </summary>
        public class StatusResult
        {
            public string AppKey { get; set; }
            public eDependencyStatus DependencyStatus { get; set; }
            public List<string> AppsIncompatible { get; set; }
            public List<string> AppsCompatible { get; set; }
            public List<string> AppsSystemIncompatible { get; set; }

            public StatusResult()
            {
                AppKey = string.Empty;
                DependencyStatus = eDependencyStatus.NA;
                AppsIncompatible = new List<string>();
                AppsCompatible = new List<string>();
                AppsSystemIncompatible = new List<string>();
            }
        }

        /// <summary>
        /// Returns, for every AppKey in the tree, the names of that app's Modules whose key is
        /// already used in moduleDetails by an entry with another AppKey; an app with no clashes
        /// maps to an empty list.
        /// </summary>
        public static Dictionary<string, IEnumerable<string>> CheckModuleMoved(ApplicationData appData, List<ModuleDetails> moduleDetails)
        {
            var modulesMoved = new Dictionary<string, IEnumerable<string>>();
            CheckModuleMoved_Recursive(appData, moduleDetails, modulesMoved);
            return modulesMoved;
        }

        /// <summary>
        /// Post-order walk: dependencies are filled in first, then the app's own entry is added.
        /// The early return and the check before each recursion keep a shared dependency from being
        /// visited twice, which would otherwise make Add throw on a duplicate key.
        /// </summary>
        public static void CheckModuleMoved_Recursive(ApplicationData appData, List<ModuleDetails> moduleDetails, Dictionary<string, IEnumerable<string>> modulesMoved)
        {
            if (modulesMoved.ContainsKey(appData.AppKey))
                return;

            foreach (Dependency dep in appData.Dependencies)
            {
                if (!modulesMoved.ContainsKey(dep.ApplicationData.AppKey))
                {
                    CheckModuleMoved_Recursive(dep.ApplicationData, moduleDetails, modulesMoved);
                }
            }
            modulesMoved.Add(appData.AppKey, CheckExistingModulesKeys(appData.Modules, moduleDetails));
        }

        /// <summary>
        /// Same walk as CheckModuleMoved, but each app's list names the modules whose Name already
        /// exists in moduleDetails under a different Key.
        /// </summary>
        public static Dictionary<string, IEnumerable<string>> CheckModulesNames(ApplicationData appData, List<ModuleDetails> moduleDetails)
        {
            var modulesNames = new Dictionary<string, IEnumerable<string>>();
            CheckModulesNames_Recursive(appData, moduleDetails, modulesNames);
            return modulesNames;
        }

        public static void CheckModulesNames_Recursive(ApplicationData appData, List<ModuleDetails> moduleDetails, Dictionary<string, IEnumerable<string>> moduleNames)
        {
            if (moduleNames.ContainsKey(appData.AppKey))
                return;

            foreach (Dependency dep in appData.Dependencies)
            {
                if (!moduleNames.ContainsKey(dep.ApplicationData.AppKey))
                {
                    CheckModulesNames_Recursive(dep.ApplicationData, moduleDetails, moduleNames);
                }
            }

            List<string> inconsistencies = CheckExistingModulesNames(appData.Modules, moduleDetails);
            moduleNames.Add(appData.AppKey, inconsistencies);
        }

        // postorder
        public static List<StatusResult> CheckDependencyStatus(ApplicationData appData, Dictionary<string, ApplicationDependency_Schema3> factoryAppsDetails)
        {
            // The root is evaluated with head set to true, so an installed root keeps its
            // version-derived state unless its producers turn out incompatible; every other app in
            // the tree is a non-head node.
            var statusApps = new Dictionary<string, StatusResult>();
            ApplicationDependencyStatus_PostOrderTreeEvaluation(true, appData, factoryAppsDetails, statusApps);

            // One entry per distinct AppKey in the tree, root included.
            return statusApps.Select(entry => entry.Value).ToList();
        }
        /// <summary>
        /// Checks the root from the consumer side: every other installed app, meaning one whose key
        /// differs from the root's, must find each module it references, by UID, among the root's
        /// PublicElementsByModule, and must find each API element there with an equal
        /// CompatibilitySignatureHash. A referenced module UID absent from the root's modules
        /// counts as a failure. Evaluation stops at the first failure, so at most one app is
        /// reported.
        /// </summary>
        private static void ApplicationConsumerStatus(ApplicationData appData, Dictionary<string, ApplicationDependency_Schema3> factoryAppsDetails, IDictionary<string, StatusResult> statusApps)
        {
            Dictionary<string, PublicElementByModule> publicElementsByModule = appData.PublicElementsByModule.ToDictionary(module => module.Key, module =>
             new PublicElementByModule()
             {
                 ModuleKey = module.Key,
                 PublicElements = module.PublicElements.ToDictionary(publicElement => publicElement.Key)
             });

            // IsSatisfied is tested at the top of both outer loops because break leaves only the
            // innermost loop; an element failure breaks the API loop, and these tests then end the
            // module and app loops.
            bool IsSatisfied = true;
            // Holds app.Name rather than its key, unlike the key lists built by the dependency
            // check.
            string appWithError = "";

            foreach (var app in factoryAppsDetails.Values.Where(app => app.Key != appData.AppKey))
            {
                if (!IsSatisfied) break;

                foreach (var module in app.ReferencedModules)
                {
                    if (!IsSatisfied) break;

                    if (!publicElementsByModule.TryGetValue(module.UID, out PublicElementByModule publicElementsByModuleTemp))
                    {
                        IsSatisfied = false;
                        appWithError = app.Name;
                        break;
                    }

                    foreach (var publicElement in module.API)
                    {
                        if (!publicElementsByModuleTemp.PublicElements.TryGetValue(publicElement.Key, out PublicElement publicElementTemp))
                        {
                            IsSatisfied = false;
                            appWithError = app.Name;
                            break;
                        }
                        if (!publicElementTemp.CompatibilitySignatureHash.Equals(publicElement.CompatibilitySignatureHash))
                        {
                            IsSatisfied = false;
                            appWithError = app.Name;
                            break;
                        }
                    }
                }
            }
            // Example: with two installed apps where the first references an element whose hash
            // differs, the result is Incompatible, AppsIncompatible holds the first app's name,
            // and the second app is never examined.
            var appsIncompatible = new List<string>();
            if (!IsSatisfied)
            {
                appsIncompatible.Add(appWithError);
            }
            statusApps.Add(appData.AppKey, new StatusResult()
            {
                AppKey = appData.AppKey,
                DependencyStatus = IsSatisfied ? eDependencyStatus.Compatible : eDependencyStatus.Incompatible,
                AppsIncompatible = appsIncompatible
            });
        }
        /// <summary>
        /// Wraps ApplicationConsumerStatus; the returned list always has exactly one entry, for the
        /// root AppKey.
        /// </summary>
        public static List<StatusResult> CheckConsumerStatus(ApplicationData appData, Dictionary<string, ApplicationDependency_Schema3> factoryAppsDetails)
        {
            var statusApps = new Dictionary<string, StatusResult>();
            ApplicationConsumerStatus(appData, factoryAppsDetails, statusApps);

            return statusApps.Select(entry => entry.Value).ToList();
        }


        /* ApplicationStatus */
        public static eApplicationStatus GetApplicationStatus(decimal forgeAppVersion, decimal factoryAppForgeBaseVersion, bool factoryAppHasChanges)
        {
            // Checks run in priority order: a base version of -1 means NotInstalled whatever the
            // versions, and local changes come next and hide any version difference. Example:
            // forge 3 with base 2 and no changes gives OutDated; base 2 with changes gives
            // ChangedLocally.
            try
            {
                if (factoryAppForgeBaseVersion == -1)
                    return eApplicationStatus.NotInstalled;

                if (factoryAppHasChanges)
                    return eApplicationStatus.ChangedLocally;

                if (factoryAppForgeBaseVersion < forgeAppVersion)
                    return eApplicationStatus.OutDated;

                if (factoryAppForgeBaseVersion > forgeAppVersion)
                    return eApplicationStatus.NewerVersionInstalled;

                return eApplicationStatus.Installed;
            }
            catch (Exception)
            {
                return eApplicationStatus.NA;
            }
        }

        /* ApplicationDependencies */

        private static void ApplicationDependencyStatus_PostOrderTreeEvaluation(bool head, ApplicationData forgeAppData, Dictionary<string, ApplicationDependency_Schema3> factoryAppsDetails, Dictionary<string, StatusResult> statusApps)
        {
            // An app already rated through another consumer returns here, which keeps the later
            // Add calls from throwing and evaluates each shared producer once.
            if (statusApps.ContainsKey(forgeAppData.AppKey))
                return;

            // Producers are rated first because the Get*State helpers below index statusApps by
            // each dependency key and would throw KeyNotFoundException for a key not yet present.
            foreach (Dependency dep in forgeAppData.Dependencies)
            {
                if (!statusApps.ContainsKey(dep.ApplicationData.AppKey))
                {
                    ApplicationDependencyStatus_PostOrderTreeEvaluation(false, dep.ApplicationData, factoryAppsDetails, statusApps);
                }
            }

            ApplicationDependency_Schema3 factoryApp, depFactoryApp;
            // legacyFlag selects the producer analysis below. It is set for any app that is not
            // installed, and for the head even when it is installed, so the root's own state is
            // still checked against its producers; an installed non-head app keeps its version
            // state and is not analysed further.
            bool legacyFlag = false;
            {
                // headStatus is read only for an installed head, and in that case it has already
                // been overwritten with the version-derived status.
                eDependencyStatus headStatus = eDependencyStatus.NotInstalledDepsCompatible;

                if (factoryAppsDetails.TryGetValue(forgeAppData.AppKey, out factoryApp))
                {
                    eDependencyStatus status = eDependencyStatus.NA;
                    // Exactly one of the three comparisons holds. Example: installed base 5
                    // against tree version 4 gives InstalledNewerVersion, or
                    // InstalledNewerVersionChanged when there are local changes.
                    if (factoryApp.ForgeBaseVersion > forgeAppData.Version)
                    {
                        status = factoryApp.HasLocalChanges ? eDependencyStatus.InstalledNewerVersionChanged : eDependencyStatus.InstalledNewerVersion;
                    }
                    if (factoryApp.ForgeBaseVersion == forgeAppData.Version)
                    {
                        status = factoryApp.HasLocalChanges ? eDependencyStatus.InstalledChanged : eDependencyStatus.Installed;
                    }
                    if (factoryApp.ForgeBaseVersion < forgeAppData.Version)
                    {
                        status = factoryApp.HasLocalChanges ? eDependencyStatus.InstalledOlderVersionChanged : eDependencyStatus.InstalledOlderVersion;
                    }

                    if (head)
                    {
                        headStatus = status;
                        legacyFlag = true;
                    }
                    else
                    {
                        // Non-head installed apps get no lists, and the Get*State helpers match
                        // only NotInstalled* and SysDepsIncompatible, so consumers inherit nothing
                        // from these apps.
                        statusApps.Add(forgeAppData.AppKey, new StatusResult()
                        {
                            DependencyStatus = status,
                            AppKey = forgeAppData.AppKey
                        });
                    }
                }
                else
                {
                    legacyFlag = true;
                }

                if (legacyFlag)
                {
                    // Lists inherited from producers already rated: keys from
                    // NotInstalledDepsIncompatible producers, protected keys from
                    // SysDepsIncompatible producers, and compatible keys from
                    // NotInstalledDepsCompatible producers. Nothing is deduplicated, so a key
                    // reached through two producers appears twice.
                    List<string> depsIncompatible = GetProducersIncompatibleState(forgeAppData.Dependencies, statusApps);
                    List<string> depsSysIncompatible = GetProducersSystemIncompatibleState(forgeAppData.Dependencies, statusApps);
                    List<string> depsCompatible = GetProducersCompatibleState(forgeAppData.Dependencies, statusApps);
                    List<string> incompatibleApps = new List<string>();
                    List<string> compatibleApps = new List<string>();

                    // filter stays true only if every dependency, system ones included, is
                    // installed at exactly the version the tree expects and has no local changes;
                    // an app with no dependencies therefore passes.
                    bool filter = true;
                    // When a system dependency is missing or its elements mismatch, the non-system
                    // checks are skipped, and incompatibleApps already holds the offending key, so
                    // the status below becomes incompatible.
                    if (IsSystemCompatibleApplication(forgeAppData, factoryAppsDetails, incompatibleApps))
                    {
                        foreach (Dependency dep in forgeAppData.Dependencies)
                        {
                            if (factoryAppsDetails.ContainsKey(dep.ApplicationData.AppKey))
                            {
                                depFactoryApp = factoryAppsDetails[dep.ApplicationData.AppKey];
                                if (dep.ApplicationData.Version != depFactoryApp.ForgeBaseVersion || depFactoryApp.HasLocalChanges)
                                {
                                    filter = false;
                                }
                            }
                            else
                            {
                                filter = false;
                            }
                        }

                        // Every producer is installed when filter holds, and installed non-head
                        // producers carry only Installed* states, so the inherited lists are empty
                        // and returning before the incompatibility check loses nothing.
                        if (filter)
                        {
                            // An installed head keeps its version-derived state and any other app
                            // gets NotInstalledDepsOK; TryGetValue only tells the two cases apart.
                            if (head && factoryAppsDetails.TryGetValue(forgeAppData.AppKey, out factoryApp))
                                statusApps.Add(forgeAppData.AppKey, new StatusResult()
                                {
                                    DependencyStatus = headStatus,
                                    AppKey = forgeAppData.AppKey
                                });
                            else
                                statusApps.Add(forgeAppData.AppKey, new StatusResult() { DependencyStatus = eDependencyStatus.NotInstalledDepsOK, AppKey = forgeAppData.AppKey });

                            return;
                        }

                        // Only non-system producers installed at a different version or with local
                        // changes are examined. An identical APIHash is enough to count as
                        // compatible; otherwise each consumed element is compared. Producers that
                        // are not installed are skipped here, because their effect arrives through
                        // the inherited lists.
                        foreach (Dependency dep in forgeAppData.Dependencies.Where(x => !x.IsSystem()))
                        {
                            if (factoryAppsDetails.ContainsKey(dep.ApplicationData.AppKey))
                            {
                                depFactoryApp = factoryAppsDetails[dep.ApplicationData.AppKey];
                                if (!(dep.ApplicationData.Version == depFactoryApp.ForgeBaseVersion) || depFactoryApp.HasLocalChanges)
                                {
                                    if (dep.ApplicationData.APIHash == depFactoryApp.APIHash)
                                    {
                                        compatibleApps.Add(depFactoryApp.Key);
                                    }
                                    else
                                    {
                                        CalculatePublicElementsInconsistencies(dep, depFactoryApp, incompatibleApps, compatibleApps);
                                    }
                                }
                            }
                        }
                    }

                    // Any protected key outranks plain incompatibility. Example: a producer with a
                    // mismatched element hash plus an inherited protected key gives
                    // SysDepsIncompatible, with the producer key in AppsIncompatible and the
                    // protected key in AppsSystemIncompatible. AppsCompatible stays empty in this
                    // branch.
                    if (incompatibleApps.Count > 0 || depsIncompatible.Count > 0 || depsSysIncompatible.Count > 0)
                    {
                        incompatibleApps.AddRange(depsIncompatible);
                        incompatibleApps.AddRange(depsSysIncompatible);

                        var containsProtected = incompatibleApps.Exists(x => BridaNia.RuntimeCommon.Constants.IsProtectedApplication(BridaNia.ObjectKeys.ObjectKey.Parse(x)));

                        statusApps.Add(forgeAppData.AppKey, new StatusResult()
                        {
                            DependencyStatus = containsProtected ? eDependencyStatus.SysDepsIncompatible : eDependencyStatus.NotInstalledDepsIncompatible,
                            AppsIncompatible = incompatibleApps.Where(x => !BridaNia.RuntimeCommon.Constants.IsProtectedApplication(BridaNia.ObjectKeys.ObjectKey.Parse(x))).ToList(),
                            AppsSystemIncompatible = incompatibleApps.Where(x => BridaNia.RuntimeCommon.Constants.IsProtectedApplication(BridaNia.ObjectKeys.ObjectKey.Parse(x))).ToList(),
                            AppKey = forgeAppData.AppKey
                        });
                    }
                    else
                    {
                        // Example: a not-installed app whose only producer is installed at another
                        // version with an equal APIHash gets NotInstalledDepsCompatible, with that
                        // producer's key in AppsCompatible plus any keys inherited from
                        // not-installed compatible producers.
                        compatibleApps.AddRange(depsCompatible);
                        if (head && factoryAppsDetails.TryGetValue(forgeAppData.AppKey, out factoryApp))
                            statusApps.Add(forgeAppData.AppKey, new StatusResult()
                            {
                                DependencyStatus = headStatus,
                                AppsCompatible = compatibleApps,
                                AppKey = forgeAppData.AppKey
                            });
                        else
                            statusApps.Add(forgeAppData.AppKey, new StatusResult()
                            {
                                DependencyStatus = eDependencyStatus.NotInstalledDepsCompatible,
                                AppsCompatible = compatibleApps,
                                AppKey = forgeAppData.AppKey
                            });
                    }
                }
            }
        }

        /// <summary>
        /// Gathers AppsSystemIncompatible from each dependency rated SysDepsIncompatible. Such a
        /// producer passes up only its protected keys, because none of these helpers reads its
        /// AppsIncompatible list.
        /// </summary>
        private static List<string> GetProducersSystemIncompatibleState(IEnumerable<Dependency> deps, IDictionary<string, StatusResult> statusApps)
        {
            List<string> keys = new List<string>();
            deps.Where(dep => statusApps[dep.ApplicationData.AppKey].DependencyStatus == eDependencyStatus.SysDepsIncompatible).Apply(
                dep =>
                {
                    keys.AddRange(statusApps[dep.ApplicationData.AppKey].AppsSystemIncompatible);
                });
            return keys;
        }
        /// <summary>
        /// Gathers AppsIncompatible from NotInstalledDepsIncompatible dependencies; statusApps is
        /// indexed directly, so every dependency must already be rated.
        /// </summary>
        private static List<string> GetProducersIncompatibleState(IEnumerable<Dependency> deps, IDictionary<string, StatusResult> statusApps)
        {
            var keys = new List<string>();
            deps.Where(dep => statusApps[dep.ApplicationData.AppKey].DependencyStatus == eDependencyStatus.NotInstalledDepsIncompatible).Apply(
                dep =>
                {
                    keys.AddRange(statusApps[dep.ApplicationData.AppKey].AppsIncompatible);
                });
            return keys;
        }

        /// <summary>
        /// Installed* and NotInstalledDepsOK producers contribute nothing here; only
        /// NotInstalledDepsCompatible ones pass their AppsCompatible upward.
        /// </summary>
        private static List<string> GetProducersCompatibleState(IEnumerable<Dependency> deps, IDictionary<string, StatusResult> statusApps)
        {
            var keys = new List<string>();
            deps.Where(dep => statusApps[dep.ApplicationData.AppKey].DependencyStatus == eDependencyStatus.NotInstalledDepsCompatible).Apply(
                dep =>
                {
                    keys.AddRange(statusApps[dep.ApplicationData.AppKey].AppsCompatible);
                });
            return keys;
        }

        /// <summary>
        /// Compares what the consumer expects, by module key and element key, with the installed
        /// producer's ReferencedModules, matched by UID and element key. A missing element or a
        /// hash mismatch adds app.Key to incompatibleApps and ends that module's element loop. Each
        /// element is found by linear search, so cost grows with consumed elements times the
        /// producer's API size.
        /// </summary>
        private static void CalculatePublicElementsInconsistencies(Dependency dep, ApplicationDependency_Schema3 app, List<string> incompatibleApps, List<string> compatibleApps)
        {
            bool incompatible = false;

            foreach (var referencedModule in dep.ConsumedPublicElements)
            {
                if (incompatible) break;
                foreach (var publicElement in referencedModule.PublicElements)
                {
                    bool foundPublicElement = false;
                    foreach (var referencedModuleTemp in app.ReferencedModules)
                    {
                        if (foundPublicElement) break;
                        foreach (var publicElementTemp in referencedModuleTemp.API)
                        {
                            if ((publicElementTemp.Key == publicElement.Key) && referencedModule.Key.Equals(referencedModuleTemp.UID))
                            {
                                foundPublicElement = true;
                                if (publicElementTemp.CompatibilitySignatureHash != publicElement.CompatibilitySignatureHash)
                                {
                                    incompatible = true;
                                }
                                break;
                            }
                        }
                    }
                    if (!foundPublicElement || incompatible)
                    {
                        incompatibleApps.Add(app.Key);
                        break;
                    }
                }
                // app.Key is added once for each consumed module whose loop ended without a hash
                // mismatch, so it can appear more than once; a null list skips this, as in the
                // system check.
                if (compatibleApps != null && !incompatible)
                    compatibleApps.Add(app.Key);
            }
        }

        /// <summary>
        /// Returns true when there are no system dependencies. An installed system dependency is
        /// compared element by element, and any entry added to incompatibleApps ends the loop with
        /// false. The only caller passes a new empty list, and that matters because any entry
        /// already in the list would make the check fail.
        /// </summary>
        private static bool IsSystemCompatibleApplication(ApplicationData forgeAppData, Dictionary<string, ApplicationDependency_Schema3> factoryAppsDetails, List<string> incompatibleApps)
        {
            bool incompatiblePublicElements = false;

            // The check stops at the first system dependency that is missing or incompatible. A
            // missing one is added to incompatibleApps and returns false.
            foreach (var depN in forgeAppData.Dependencies.Where(x => x.IsSystem()))
            {
                ApplicationDependency_Schema3 localAppDependency;
                if (!factoryAppsDetails.TryGetValue(depN.ApplicationData.AppKey, out localAppDependency))
                {
                    incompatibleApps.Add(depN.ApplicationData.AppKey);
                    return false;
                }

                CalculatePublicElementsInconsistencies(depN, localAppDependency, incompatibleApps, null);

                incompatiblePublicElements = incompatibleApps.IsEmpty() ? false : true;
                if (incompatiblePublicElements)
                    break;
            }
            return !incompatiblePublicElements;
        }

        /// <summary>
        /// A module conflicts when its Key is listed for another AppKey. Example: key K in app A,
        /// also listed for app B, reports the module's name; the same key with the same AppKey is
        /// not a conflict. Exists scans linearly, so cost is modules times factoryModules.
        /// </summary>
        private static List<string> CheckExistingModulesKeys(List<ModuleDetails> modules, List<ModuleDetails> factoryModules)
        {
            List<string> inconsistencies = new List<string>();
            foreach (var module in modules)
            {
                if (factoryModules.Exists(item => item.Key == module.Key && item.AppKey != module.AppKey))
                {
                    inconsistencies.Add(module.Name);
                }
            }
            return inconsistencies;
        }
        /// <summary>
        /// A module conflicts when the same Name is listed with a different Key; equal name and key
        /// are treated as the same module. The name comparison is ordinal and case-sensitive.
        /// </summary>
        private static List<string> CheckExistingModulesNames(List<ModuleDetails> modules, List<ModuleDetails> factoryModules)
        {
            List<string> inconsistencies = new List<string>();
            foreach (var module in modules)
            {
                if (factoryModules.Exists(item => item.Name == module.Name && item.Key != module.Key))
                {
                    inconsistencies.Add(module.Name);
                }
            }
            return inconsistencies;
        }
    }
}
