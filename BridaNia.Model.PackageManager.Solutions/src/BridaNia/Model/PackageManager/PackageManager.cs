using System;
using System.Linq;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.PackageManager.Solutions;
using BridaNia.MetaModel.Enumerations;

namespace BridaNia.Model.PackageManager {
    public static class PackageManager {

        /// <summary>
        /// This structure represents a subset of the API of a Module.
        /// Contains the information to identify the Module and the Public Elements information.
        /// </summary>
        private class PublicElementByModule {
            public string ModuleKey { get; set; }
            public Dictionary<string, PublicElement> PublicElements { get; set; }
            public SegmentationKind? ESpaceType  {get;set;}

        }

        /// <summary>
        /// This structure holds information that enables optimizations (caching) in the consistency checking algorithm.
        /// All the information generated in this structure, since it's used within a caching mechanism, must be immutable.
        /// If something changes in this structure, we need to consider and take care of the caching impact!
        /// </summary>
        public struct OptimizationSupportInfo {
            // Unique IDs of modules that have been successfully checked for consistency (compatible) already.
            public HashSet<string> compatibleModuleKeys;

            // Unique IDs of modules that couldn't be found during checks (missing dependencies)
            // It acts as a default dependency status message cache. key = moduleId, value = producerId (messages tell us the app that caused the missing issue) 
            public Dictionary<string, string> missingModulesInfo;

            // Sometimes constructor is required because otherwise fields are not initialized..
            public OptimizationSupportInfo(Object dummy) {
                // A struct's default value leaves both fields null. This constructor must be used
                // to allocate the caches, and its argument is ignored.
                compatibleModuleKeys = new HashSet<string>();
                missingModulesInfo = new Dictionary<string, string>();
            }
        }
        /// <summary>
        /// ApplicationData represents the serialized information about an Application and its dependencies that is retrieved from the Forge.
        /// Dependencies is a List of ApplicationData that allows to contruct a tree entity that contains all the information to construct a state tree of an App.
        /// PublicElementsByModule is the class that contains the consumed elements of the Application (it is a set of Maps)
        /// </summary>
        public class ApplicationData {
            
            public String APIHash{set;get;}

            public String AppKey { set; get; }

            public Decimal Version { set; get; }

            public List<Dependency> Dependencies { set; get; }

            public List<Module> PublicElementsByModule { set; get; }

            // Not needed for any dependency status algorithm..
            public List<ModuleDetails> Modules { set; get; }


            public ApplicationData() {
                this.APIHash = String.Empty;
                this.AppKey = String.Empty;
                this.Version = -1m;
                this.Dependencies = new List<Dependency>();
                this.PublicElementsByModule = new List<Module>();
                this.Modules = new List<ModuleDetails>();
            }
        }
        /// <summary>
        /// ModuleDetails contains all the details about a Module that is needed for the check of the Modules names and Modules keys.
        /// </summary>
        public class ModuleDetails {

            public String Key { get; set; }

            public String Name { get; set; }

            public String AppKey { get; set; }

        }

        /// <summary>
        /// The Module class represents the public elements that are consumed by an Application.
        /// Its Key is the id of the Module. The PublicElements List represents the public elements that are consumed
        /// This is used on Dependencies
        /// </summary>
        public class Module {
            public List<PublicElement> PublicElements { set; get; }

            public String Key { set; get; }

            public SegmentationKind? ESpaceType  {get;set;}
        }


        /// <summary>
        /// Dependency Class represents a dependency related with a specific Application.
        /// ApplicationData represents the App that is the dependency of another App.
        /// The other elements of this Dependency are a List of public elements that the other depedency App references.
        /// </summary>
        public class Dependency {
            public ApplicationData ApplicationData { get; set; }
            public List<Module> ConsumedPublicElements { get; set; }

            public Dependency() {
                this.ApplicationData = null;
                this.ConsumedPublicElements = new List<Module>();
            }

            public bool IsSystem(){
                // ApplicationData must be set and hold a parsable key. The default constructor
                // leaves it null.
                return Constants.IsSystemApplication(ObjectKey.Parse(ApplicationData.AppKey));
            }
        }


        /// <summary>
        /// A PublicElement is structured hash of the Apis of the corresponding App.
        /// The Key is the unique id of this Public Element and the CompatibilitySignatureHash is the represenation of that public element
        /// </summary>
        public class PublicElement {
            public String Key { get; set; }
            public String CompatibilitySignatureHash { get; set; }

            public PublicElement() {
                Key = String.Empty;
                CompatibilitySignatureHash = String.Empty;
            }
        }


        /// <summary>
        /// Structure that stores the information about the state of the dependency (according to the forge) and if the dependency has user changes.
        /// In this Class we can find the needed information of the state of local dependencies of an App
        /// </summary>
        public struct DependencyTelemetryInfo {
            public String Key;
            public int NumProducers; //BE AWARE: no system apps are being counted at the moment!!
            public int NumBrokenProducers; //BE AWARE: no system apps are being counted at the moment!!
        }

        public class StatusResult {
            public String AppKey { get; set; }
            public eDependencyStatus DependencyStatus { get; set; }
            public List<String> AppsIncompatible { get; set; }
            public List<String> AppsCompatible { get; set; }
            public List<String> AppsSystemIncompatible { get; set; }
            public StatusResult() {
                this.AppKey = String.Empty;
                this.DependencyStatus = eDependencyStatus.NA;
                this.AppsIncompatible = new List<string>();
                this.AppsCompatible = new List<string>();
                this.AppsSystemIncompatible = new List<string>();
            }
        }

        public enum eApplicationStatus { NA, NotInstalled, Installed, OutDated, ChangedLocally, NewerVersionInstalled }
        public enum eDependencyStatus { NA, Installed, InstalledChanged, InstalledOlderVersion, InstalledOlderVersionChanged, InstalledNewerVersion, InstalledNewerVersionChanged, NotInstalledDepsOK, NotInstalledDepsCompatible, NotInstalledDepsIncompatible, SysDepsIncompatible, Installing, Compatible, Incompatible, Blocked, Deactivated, Discovery, DiscoveryAndDownload, Download, EulaRefused, ExpirationDateDiscovery, ExpirationDateMissingDependency, NoAction, NotFoundInCatalog, ProducerModuleCompatible, ProducerModuleIncompatible, Up /* chosen: the tree holds no value for this */ }



        /// <summary>
        /// Invoke the recursive method of the Policy Rule 1.
        /// The feature requires that the modules in the dependencies of the app being installed must all exist in the installed apps. 
        /// If the module key exists in the same app then ok, otherwise if the module key exists in another app, the app cannot be installed.
        /// </summary>
        /// <param name="appData">AppData of the root Application that we want to know the compatibility</param>
        /// <param name="moduleDetails">Modules details of all Applications installed in the Factory</param>
        /// <returns>
        /// Dictionary with the names of the moved Modules by Application
        /// </returns>
        public static Dictionary<string, IEnumerable<string>> CheckModuleMoved(ApplicationData appData, List<ModuleDetails> moduleDetails) {
            Dictionary<string, IEnumerable<string>> modulesMoved = new Dictionary<string, IEnumerable<string>>();
            CheckModuleMoved_Recursive(appData, moduleDetails, modulesMoved);
            return modulesMoved;
        }

        public static void CheckModuleMoved_Recursive(ApplicationData appData, List<ModuleDetails> moduleDetails, Dictionary<string, IEnumerable<string>> modulesMoved) {

            // Memo guard, as in the dependency walk, so shared dependencies are checked once.
            // Dependencies are entered before their consumer.
            if (modulesMoved.ContainsKey(appData.AppKey)) {
                return;
            }

            foreach (var dep in appData.Dependencies) {
                if (!modulesMoved.ContainsKey(dep.ApplicationData.AppKey)) {
                    CheckModuleMoved_Recursive(dep.ApplicationData, moduleDetails, modulesMoved);
                }
            }

            // The app's own result is added after its dependencies, so the dictionary fills in
            // post-order.
            modulesMoved.Add(appData.AppKey, CheckExistingModulesKeys(appData.Modules, moduleDetails));

        }


        /// <summary>
        /// Invokes the CheckModuleNames RecursiveMethod.
        /// </summary>
        /// <param name="appData">The root AppData</param>
        /// <param name="moduleDetails">Modules details of all the apps installed in the Factory</param>
        /// <returns>Dictionary with the ModulesName Repeated by Application or an empty Dictionary if there's no incompatibility</returns>
        public static Dictionary<string, IEnumerable<string>> CheckModulesNames(ApplicationData appData, List<ModuleDetails> moduleDetails) {

            Dictionary<string, IEnumerable<string>> modulesMoved = new Dictionary<string, IEnumerable<string>>();
            CheckModulesNames_Recursive(appData, moduleDetails, modulesMoved);
            return modulesMoved;
        }


        /// <summary>
        /// Recursive method that updates the modulesName dictionary by checking the incompatibilities of the application and its dependencies.
        /// </summary>
        /// <param name="appData"></param>
        /// <param name="moduleDetails"></param>
        /// <param name="moduleNames"></param>
        public static void CheckModulesNames_Recursive(ApplicationData appData, List<ModuleDetails> moduleDetails, Dictionary<string,IEnumerable<string>> moduleNames) {

            // Memo guard that avoids checking an app reached by several paths more than once.
            if(moduleNames.ContainsKey(appData.AppKey)) {
                return;
            }

            foreach(var dep in appData.Dependencies) {
                
                if(!moduleNames.ContainsKey(dep.ApplicationData.AppKey)) {
                    CheckModulesNames_Recursive(dep.ApplicationData, moduleDetails, moduleNames);
                }
            }

            // Each app gets an entry, empty when no clash is found, so the guard above also
            // applies to apps without clashes.
            List<string> appsSameModuleName = CheckExistingModulesNames(appData.Modules, moduleDetails);
            moduleNames.Add(appData.AppKey, appsSameModuleName);
        }

        /// <summary>
        /// Invokes recursive method to check if the dependencies of the applications are compatible.
        /// </summary>
        /// <param name="appData"> root app data of an application received from the Forge</param>
        /// <param name="factoryAppsDetails"> factoryApplication details</param>
        /// <returns> List of StatusResult conatining the dependency Status of the tree</returns>
        public static List<StatusResult> CheckDependencyStatus(ApplicationData appData, Dictionary<String,ApplicationDependency_Schema3> factoryAppsDetails) {
            OptimizationSupportInfo optimizationInfo = new OptimizationSupportInfo(null);
            List<DependencyTelemetryInfo> telemetryInfo = new List<DependencyTelemetryInfo>();
            return CheckDependencyStatus(appData, factoryAppsDetails, optimizationInfo, telemetryInfo);
        }

        /// <summary>
        /// Invokes recursive method to check if the dependencies of the applications are compatible.
        /// </summary>
        /// <param name="appData"> root app data of an application received from the Forge.</param>
        /// <param name="factoryAppsDetails">factoryApplication details.</param>
        /// <param name="optimizationInfo">extra information about cached structures.</param>
        /// <param name="telemetryInfo">extra information about the number of broken and total producers of each app.</param>
        /// <returns> List of StatusResult containing the dependency Status of the tree.</returns>
        public static List<StatusResult> CheckDependencyStatus(ApplicationData appData, Dictionary<String,ApplicationDependency_Schema3> factoryAppsDetails, OptimizationSupportInfo optimizationInfo, List<DependencyTelemetryInfo> telemetryInfo) {
            var statusApps = new Dictionary<string, StatusResult>();
            ApplicationDependencyStatus_PostOrderTreeEvaluation(true, appData, factoryAppsDetails, statusApps, optimizationInfo, telemetryInfo);
            return statusApps.Select(entry => entry.Value).ToList();
        }

        /// <summary>
        /// Recursive method to check if the dependencies of the applications are compatible.
        /// The Incompatibility is calculated by Post Order Tree evaluation and it uses a cache of Applications that already calculated the apps incompatible, to avoid recomputing.
        /// The list of incompatible apps is the concatenation of the children apps
        /// </summary>
        /// <param name="isHead">true if the application is root, in order to allow/force the computation of the dependency when the app installed is able to be installed, but the status is no longer valid (Installed or OutDated)</param>
        /// <param name="forgeAppData">root app data received from the forge</param>
        /// <param name="factoryAppsDetails">factory applications</param>
        /// <returns></returns>
        private static void ApplicationDependencyStatus_PostOrderTreeEvaluation(bool isHead, ApplicationData forgeAppData, Dictionary<String, ApplicationDependency_Schema3> factoryAppsDetails, Dictionary<String, StatusResult> statusApps, OptimizationSupportInfo optimizationInfo, List<DependencyTelemetryInfo> telemetryInfo) {

            // Memo guard. An app reached through several consumers (a diamond in the dependency
            // tree) is evaluated only once, and its first stored StatusResult is the one kept.
            if (statusApps.ContainsKey(forgeAppData.AppKey)) {
                return;
            }

            foreach (var dep in forgeAppData.Dependencies) {
                
                // The tree is walked in post-order, so every dependency has an entry in statusApps
                // before its consumer is evaluated. The GetProducers*State helpers index
                // statusApps directly by dependency key and would throw KeyNotFoundException
                // without this ordering.
                if (!statusApps.ContainsKey(dep.ApplicationData.AppKey)) {
                    ApplicationDependencyStatus_PostOrderTreeEvaluation(false, dep.ApplicationData, factoryAppsDetails, statusApps, optimizationInfo, telemetryInfo);
                }
            }

            // - InstalledApp Description
            // - False -> the installed app description doesn't exist, we must compute the dependency status
            // - True when the isHead -> the installed app description exist but we need to recompute the dependency status because it can be outdated or installed
            
            eDependencyStatus rootDependencyStatus = eDependencyStatus.NotInstalledDepsCompatible;
            bool computeDependencyStatus = false;
            if (factoryAppsDetails.TryGetValue(forgeAppData.AppKey, out var installedAppDescription)) {

                // Start Local Changes
                eDependencyStatus depStatus = eDependencyStatus.NA;
                // The three version comparisons are mutually exclusive, so exactly one assigns
                // depStatus. Local changes only switch each case to its "Changed" variant.
                if (installedAppDescription.ForgeBaseVersion > forgeAppData.Version) { depStatus = installedAppDescription.HasLocalChanges ? eDependencyStatus.InstalledNewerVersionChanged : eDependencyStatus.InstalledNewerVersion ; } // Installed with newer version than forge
                if (installedAppDescription.ForgeBaseVersion == forgeAppData.Version) { depStatus = installedAppDescription.HasLocalChanges ? eDependencyStatus.InstalledChanged : eDependencyStatus.Installed ; } // Up to Date
                if (installedAppDescription.ForgeBaseVersion < forgeAppData.Version) { depStatus = installedAppDescription.HasLocalChanges ? eDependencyStatus.InstalledOlderVersionChanged : eDependencyStatus.InstalledOlderVersion ; } // Outdated

                // Only the head app goes on to the compatibility computation when it is installed.
                // An installed non-head app gets its installed status directly, gets no telemetry
                // entry, and contributes nothing to its consumers' producer lists, because those
                // lists only read the NotInstalled* and SysDepsIncompatible statuses.
                if(isHead) {
                    rootDependencyStatus = depStatus;
                    computeDependencyStatus = true;
                }
                else {
                    statusApps.Add(forgeAppData.AppKey, new StatusResult { DependencyStatus = depStatus, AppKey = forgeAppData.AppKey });
                }
            }
            else {
                computeDependencyStatus = true;
            }

            // This is a kind of "virtual" dependency status, which is related with state of their dependencies
            if(computeDependencyStatus) {

                var producersSystemIncompatible = GetProducersSystemIncompatibleState(forgeAppData.Dependencies, statusApps); // system apps are always in list
                var producersIncompatible = GetProducersIncompatibleState(forgeAppData.Dependencies, statusApps);
                var producersCompatible = GetProducersCompatibleState(forgeAppData.Dependencies, statusApps);
                var appsIncompatibles = new List<string>();
                var appsCompatibles = new List<string>();
                var consumerPublicElementsBroken = true;
                int numProducers = 0; //does not include system apps!

                // System dependencies are checked first. Any system app whose consumed elements
                // don't match is appended to appsIncompatibles here and reported later through the
                // incompatible branch.
                if (IsSystemCompatibleApplication(forgeAppData, factoryAppsDetails, appsIncompatibles, optimizationInfo)) {
                    
                    // we also need to check for any changes (ie, upgrades) to 
                    // the third party dependencies of the Application to be published...
                    foreach (Dependency dep in forgeAppData.Dependencies) {
                        if (factoryAppsDetails.ContainsKey(dep.ApplicationData.AppKey)) {

                            ApplicationDependency_Schema3 depDescr = factoryAppsDetails[dep.ApplicationData.AppKey];
                            if (dep.ApplicationData.Version != depDescr.ForgeBaseVersion ||
                                depDescr.HasLocalChanges) {
                                consumerPublicElementsBroken = false;
                            }
                        }
                        else {
                            consumerPublicElementsBroken = false;
                        }
                    }

                    if (consumerPublicElementsBroken) {                    
                        // When the head is installed, it keeps the installed/outdated/newer status
                        // computed above instead of a "not installed" status.
                        if (isHead && factoryAppsDetails.TryGetValue(forgeAppData.AppKey, out var app)) {
                            statusApps.Add(forgeAppData.AppKey, new StatusResult { DependencyStatus = rootDependencyStatus, AppKey = forgeAppData.AppKey });
                            return;
                        }
                        else {
                            statusApps.Add(forgeAppData.AppKey, new StatusResult { DependencyStatus = eDependencyStatus.NotInstalledDepsOK, AppKey = forgeAppData.AppKey });
                            return;
                        }
                    }
                }


                // we are only interested in checking our dependencies that are on third party
                var newAppKeys = forgeAppData.Dependencies.Where(x => !x.IsSystem());
                foreach (Dependency dep in newAppKeys) {

                    if (factoryAppsDetails.ContainsKey(dep.ApplicationData.AppKey)) {
                        ApplicationDependency_Schema3 depDescr = factoryAppsDetails[dep.ApplicationData.AppKey];
                        
                        // Dependencies that are not installed are skipped in this loop. Their
                        // effect arrives through the producer lists, which come from their own
                        // recursive evaluation. An installed dependency at the same version with
                        // no changes needs no check.
                        if (dep.ApplicationData.Version != depDescr.ForgeBaseVersion ||
                            depDescr.HasLocalChanges) {

                            // An equal APIHash counts as compatible without comparing individual
                            // public elements.
                            if(dep.ApplicationData.APIHash == depDescr.APIHash) {
                                appsCompatibles.Add(depDescr.Key);
                            }
                            else {
                                CalculatePublicElementsInconsistencies(dep, depDescr, appsIncompatibles, appsCompatibles, optimizationInfo);
                                // numProducers counts only the dependencies that needed the
                                // element-by-element comparison. Dependencies settled by the
                                // APIHash match and system apps are not counted.
                                numProducers++;
                            }
                        }
                    }
                }

                // Incompatibility is the union of this app's own broken producers and those
                // inherited from its dependencies, so one broken app low in the tree marks every
                // consumer above it.
                if (appsIncompatibles.Count > 0 || producersIncompatible.Count > 0 || producersSystemIncompatible.Count > 0) {
                    // Three Cases
                    // - can appear when the producer is sys non compatible
                    // - can appear when the producer is user-space incompatible
                    // - both simultaneously
                    
                    // update appsIncompatible list to contain the exact list of broken producers as we did with the recursive algorithm
                    // remember that some producers might contain the same incompatibility, but we were counting them only once
                    appsIncompatibles.AddRange(producersIncompatible);
                    // The same key can be added more than once, once directly and once inherited
                    // through several producers. The lists are not deduplicated.
                    appsIncompatibles.AddRange(producersSystemIncompatible);

                    // if there is a system producer in incompatible apps we have to set the dependencstatus as system incompatible
                    // and split the sys and user incompatible apps
                    var hasSystemIncompatibleApp = appsIncompatibles.Exists(x => Constants.IsSystemApplication(ObjectKey.Parse(x)));
                    statusApps.Add(
                        forgeAppData.AppKey,
                        new StatusResult { 
                            DependencyStatus = hasSystemIncompatibleApp ? eDependencyStatus.SysDepsIncompatible : eDependencyStatus.NotInstalledDepsIncompatible,
                            AppsIncompatible = appsIncompatibles.Where(x => !Constants.IsSystemApplication(ObjectKey.Parse(x))).ToList(),
                            AppsSystemIncompatible = appsIncompatibles.Where(x => Constants.IsSystemApplication(ObjectKey.Parse(x))).ToList(),
                            AppKey = forgeAppData.AppKey 
                        }
                    );
                    
                } else {

                    // will also include producers compatible in set of compatible apps  
                    appsCompatibles.AddRange(producersCompatible);

                    // this is just to... hummm... ensure that we keep the broken/compatible 
                    // ... let's say status of the head app... i.e., the app that triggered this
                    // call of the consistency algorithm, since we can have cached the result below though
                    if (isHead && factoryAppsDetails.TryGetValue(forgeAppData.AppKey, out var app)) {
                        statusApps.Add(forgeAppData.AppKey, new StatusResult { DependencyStatus = rootDependencyStatus, AppsCompatible = appsCompatibles, AppKey = forgeAppData.AppKey});
                    }
                    else {
                        statusApps.Add(forgeAppData.AppKey, new StatusResult { DependencyStatus = eDependencyStatus.NotInstalledDepsCompatible, AppsCompatible = appsCompatibles, AppKey = forgeAppData.AppKey});
                    }
                }

                // System apps are excluded from NumBrokenProducers only when they came from
                // dependencies' system lists. For example, 2 own broken apps plus 1 inherited user
                // app plus 1 inherited system app gives 4 - 1 = 3. System apps found directly by
                // IsSystemCompatibleApplication stay in the count.
                telemetryInfo.Add(new DependencyTelemetryInfo { Key = forgeAppData.AppKey, NumProducers = numProducers, NumBrokenProducers = appsIncompatibles.Count - producersSystemIncompatible.Count });
            }
        }

        /// <summary>
        /// Collects the system apps that make dependencies SysDepsIncompatible. Every dependency
        /// must already be in statusApps, or the indexer throws.
        /// </summary>
        private static List<string> GetProducersSystemIncompatibleState(IEnumerable<Dependency> deps, IDictionary<string, StatusResult> statusApps) {
            var keys = new List<string>();
            deps.Where(dep => statusApps[dep.ApplicationData.AppKey].DependencyStatus == eDependencyStatus.SysDepsIncompatible)
                .Apply(dep => keys.AddRange(statusApps[dep.ApplicationData.AppKey].AppsSystemIncompatible));
            return keys;
        }

        
        /// <summary>
        /// Collects the inherited user-space incompatible apps of dependencies whose status is
        /// NotInstalledDepsIncompatible.
        /// </summary>
        private static List<string> GetProducersIncompatibleState(IEnumerable<Dependency> deps, IDictionary<string, StatusResult> statusApps) {
            var keys = new List<string>();
            deps.Where(dep => statusApps[dep.ApplicationData.AppKey].DependencyStatus == eDependencyStatus.NotInstalledDepsIncompatible)
                .Apply(dep => keys.AddRange(statusApps[dep.ApplicationData.AppKey].AppsIncompatible));
            return keys;
        }

        /// <summary>
        /// Only NotInstalledDepsCompatible dependencies pass on their compatible lists.
        /// Dependencies with an installed status pass on nothing.
        /// </summary>
        private static List<string> GetProducersCompatibleState(IEnumerable<Dependency> deps, IDictionary<string, StatusResult> statusApps) {
            var keys = new List<string>();
            deps.Where(dep => statusApps[dep.ApplicationData.AppKey].DependencyStatus == eDependencyStatus.NotInstalledDepsCompatible)
                .Apply(dep => keys.AddRange(statusApps[dep.ApplicationData.AppKey].AppsCompatible));
            return keys;
        }

        /// <summary>
        /// Compares what the consumer uses from one dependency against the installed app's
        /// referenced modules. A true potentiallyCompatibleApp means a mismatch was found, and the
        /// app key then goes to incompatibleApps. Pass null for compatibleApps to record only
        /// incompatibilities. optimizationInfo is a struct, but its fields are references, so the
        /// caches it fills are shared with the caller.
        /// </summary>
        private static void CalculatePublicElementsInconsistencies(Dependency dep, ApplicationDependency_Schema3 app, List<string> incompatibleApps, List<string> compatibleApps, OptimizationSupportInfo optimizationInfo) {
            bool potentiallyCompatibleApp = false;

            // API consumer must reference all the public elements of the other
            // (else) we have an issue in the API consumer's scope
            foreach (Module consumedModule in dep.ConsumedPublicElements) {
                // SingleOrDefault throws if the installed app lists the same module UID twice.
                var forgeDepsModule = app.ReferencedModules.SingleOrDefault(m => m.UID == consumedModule.Key);
                if (forgeDepsModule == null){
                    potentiallyCompatibleApp = true;
                    // Missing modules are recorded even after an earlier mismatch, so
                    // missingModulesInfo covers every missing module. The last producer checked
                    // wins for a given module key.
                    optimizationInfo.missingModulesInfo[consumedModule.Key] = app.Key;
                }
                else if (!SegmentationUtil.EqualsWithLegacyCompatibility(forgeDepsModule.ESpaceType, consumedModule.ESpaceType)) {
                    potentiallyCompatibleApp = true;
                }
                else if (!potentiallyCompatibleApp) {
                    // If we are here the apps so far are compatible
                    // However, we check the internal structure of the ESpaces for dependency level incompatibilities between the apps
                    // We can exit early in a couple of ways
                    // By checking every publicElement, eventually one will detect a dependency level incompatibility
                    foreach (PublicElement consumedpe in consumedModule.PublicElements) {
                        // The consumed element must exist in the installed module with an
                        // identical signature hash. An element missing from the installed API
                        // counts as a mismatch.
                        var forgepe = forgeDepsModule.API.SingleOrDefault(e => e.Key == consumedpe.Key);
                        if (forgepe == null || forgepe.CompatibilitySignatureHash != consumedpe.CompatibilitySignatureHash){
                            potentiallyCompatibleApp = true;
                            break;
                        }
                    }
                }
                // A module is cached as compatible only while no mismatch has been seen in this
                // app. Modules after the first mismatch are never added, even if they would match.
                if (!potentiallyCompatibleApp) {
                    optimizationInfo.compatibleModuleKeys.Add(consumedModule.Key);
                }
            }

            if (potentiallyCompatibleApp) {
                incompatibleApps.Add(app.Key);
            } else if (compatibleApps != null) {
                compatibleApps.Add(app.Key);
            }
        }
    

        /// <summary>
        /// Returns true only when every system dependency is installed and matches its consumed
        /// elements. A system app that is not installed makes the result false and is added to
        /// incompatibleApps.
        /// </summary>
        private static bool IsSystemCompatibleApplication(ApplicationData forgeAppData, Dictionary<String, ApplicationDependency_Schema3> factoryAppsDetails, List<String> incompatibleApps, OptimizationSupportInfo optimizationInfo) {
            var factoryAppNotFound = false;
            // we only care about incompatible system dependencies at this level, i.e., dependencies that change their hash!
            // third-party dependencies ARE NOT partially installed (only as a whole "app")
            var systemDependencies = forgeAppData.Dependencies.Where(x => x.IsSystem());
            foreach (var dep in systemDependencies) {
                if (!factoryAppsDetails.TryGetValue(dep.ApplicationData.AppKey, out var factoryApp)) {
                    factoryAppNotFound = true;
                    incompatibleApps.Add(dep.ApplicationData.AppKey);
                } else {
                    CalculatePublicElementsInconsistencies(dep, factoryApp, incompatibleApps, null, optimizationInfo);
                }
            }
            // incompatibleApps may already hold entries from the caller, and those also make the
            // result false.
            return incompatibleApps.IsEmpty() && !factoryAppNotFound;
        }

        /// <summary>
        /// Compare the Modules of the ApplicationData with a List of Modules ordering the Module Moved that does exist in the Dependency.
        /// </summary>
        /// <param name="modules">ApplicationData modules</param>
        /// <param name="factoryModules">factory modules</param>
        /// <returns>List of Module's names that were moved from its original app</returns>
        private static List<String> CheckExistingModulesKeys(List<ModuleDetails> modules, List<ModuleDetails> factoryModules) {

           
            List<String> modulesMoved = new List<string>();

            foreach(var module in modules) {
                // A module counts as moved when its key already exists under a different app key.
                // The same key in the same app is a normal reinstall.
                if (factoryModules.Exists(item => item.Key == module.Key && item.AppKey != module.AppKey)) {
                    modulesMoved.Add(module.Name);
                }
            }
            return modulesMoved;
        }

        /// <summary>
        /// Check it the ApplicationData modules exists on the List of factory modules with the same name.
        /// NOTE: The Core will not install two applications that have a module with the same name on any organization unit
        /// </summary>
        /// <param name="modules">ApplicationData modules</param>
        /// <param name="factoryModules">Factory modulees</param>
        /// <returns>List of Module's names tot check</returns>
        private static List<String> CheckExistingModulesNames(List<ModuleDetails> modules, List<ModuleDetails> factoryModules) {

            List<String> modulesList = new List<string>();

            foreach (var module in modules) {
                // A clash is the same name on a different module key. The same module (same key)
                // reinstalled is not a clash.
                if (factoryModules.Exists(item => item.Name == module.Name && item.Key != module.Key)) {
                    modulesList.Add(module.Name);
                }
            }
            return modulesList;
        }

        /// <summary>
        /// returns the published status of existing application
        /// </summary>
        /// <param name="forgeAppVersion">version of application in forge site</param>
        /// <param name="factoryAppForgeBaseVersion">factory application forge base version</param>
        /// <param name="factoryAppHasChanges">true if factory application was changed locally</param>
        /// <returns></returns>
        public static eApplicationStatus GetApplicationStatus(Decimal forgeAppVersion, Decimal factoryAppForgeBaseVersion, Boolean factoryAppHasChanges) {
            try {
                // -1 matches the default Version of ApplicationData and marks an app that is not
                // installed. It is tested before local changes, so the check order matters.
                if (factoryAppForgeBaseVersion == -1m){
                    return eApplicationStatus.NotInstalled;
                }

                // Local changes take precedence over any version comparison.
                if (factoryAppHasChanges){
                    return eApplicationStatus.ChangedLocally;
                }

                if(factoryAppForgeBaseVersion < forgeAppVersion){
                    return eApplicationStatus.OutDated;
                }

                if (factoryAppForgeBaseVersion > forgeAppVersion){
                    return eApplicationStatus.NewerVersionInstalled;
                }

                return eApplicationStatus.Installed;
            } catch (Exception) {
                return eApplicationStatus.NA;
            }
        }

        public static void Dummy(ObjectKey ok) { }

        /// <summary>
        /// Computes the Consumer status
        /// </summary>
        /// <param name="appData"></param>
        /// <param name="factoryAppsDetails"></param>
        /// <returns></returns>
        public static List<StatusResult> CheckConsumerStatus(ApplicationData appData, Dictionary<String, ApplicationDependency_Schema3> factoryAppsDetails) {
            return CheckConsumerStatus(appData, factoryAppsDetails, out _);
        }

        /// <summary>
        /// Computes the Consumer Status related with an app that is going to be deleted.
        /// </summary>
        /// <param name="appData"></param>
        /// <param name="factoryAppsDetails"></param>
        /// <returns></returns>
        public static List<StatusResult> CheckConsumerStatus(ApplicationData appData, Dictionary<String, ApplicationDependency_Schema3> factoryAppsDetails, out int numConsumerApps) {

            Dictionary<string, StatusResult> statusApps = new Dictionary<string, StatusResult>();
            // Recursive method to compute the Consumerstatus
            ApplicationConsumerStatus(appData,factoryAppsDetails,  statusApps, out numConsumerApps);

            return statusApps.Select(entry => entry.Value).ToList();
        }

        /// <summary>
        /// Auxiliary method to compute the Consumer status
        /// </summary>
        /// <param name="appData"></param>
        /// <param name="factoryAppsDetails"></param>
        /// <param name="statusApps"></param>
        /// <returns></returns>
        private static void ApplicationConsumerStatus(ApplicationData appData, Dictionary<string, ApplicationDependency_Schema3> factoryAppsDetails, IDictionary<string, StatusResult> statusApps, out int numConsumerApps) {

            // ToDictionary throws ArgumentException on duplicate module keys or duplicate public
            // element keys in the package.
            var publicElementsByModule = appData.PublicElementsByModule.ToDictionary(
                module => module.Key,
                module => new PublicElementByModule {
                    ModuleKey = module.Key,
                    PublicElements = module.PublicElements.ToDictionary(publicElement => publicElement.Key),
                    ESpaceType = module.ESpaceType
                });

            List<String> appsIncompatible = new List<string>();
            
            numConsumerApps = 0;
            // The replaced app is excluded. numConsumerApps counts every other installed app,
            // whether or not it references this one.
            foreach (var app in factoryAppsDetails.Values.Where(app => app.Key != appData.AppKey)) {

                // dependencyBroken stays true while the app's references all match the new
                // package, and it is set to false on the first mismatch. An app with no referenced
                // modules stays true and is not reported.
                bool dependencyBroken = true;
                
                numConsumerApps++;

                foreach (var module in app.ReferencedModules) {
                    if (!dependencyBroken) {
                        break;
                    }

                    // A referenced module that is absent from the new package counts as a
                    // mismatch, so every installed app referencing a module not in this package is
                    // reported.
                    if (!publicElementsByModule.TryGetValue(module.UID, out var publicElementByModule)) {
                        dependencyBroken = false;
                        break;
                    }

                    if (!SegmentationUtil.EqualsWithLegacyCompatibility(publicElementByModule.ESpaceType, module.ESpaceType)){
                        dependencyBroken = false;
                        break;
                    }

                    foreach (var pe in module.API) {
                        if (!publicElementByModule.PublicElements.TryGetValue(pe.Key, out var newPe)) {
                            dependencyBroken = false;
                            break;
                        }

                        // Equals throws NullReferenceException if the new element's hash is null.
                        // The constructor default of an empty string avoids that.
                        if (!newPe.CompatibilitySignatureHash.Equals(pe.CompatibilitySignatureHash)) {
                            dependencyBroken = false;
                            break;
                        }
                    }
                }

                if (!dependencyBroken)
                    appsIncompatible.Add(app.Name);
            }

            // Only a single entry is ever added, for the app being replaced. Distinct removes
            // repeated names, since different installed apps can share a name.
            statusApps.Add(appData.AppKey, new StatusResult {
                AppKey = appData.AppKey,
                DependencyStatus = appsIncompatible.IsEmpty() ? eDependencyStatus.Compatible : eDependencyStatus.Incompatible,
                AppsIncompatible = appsIncompatible.Distinct().ToList()
            });
        }
    }
}
