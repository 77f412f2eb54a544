/*
 * Installs application packages and checks whether a package can be installed, with every server
 * call going through one server page presenter. Installation walks an ApplicationDataInstall tree
 * depth-first, and the downloadedDependencies set makes sure each app key is queued at most once
 * per run. The dependency check asks the package manager for consumer and dependency statuses,
 * then promotes the status of each app and looks for moved or renamed modules. If the app itself
 * is still incompatible after that, it loads the package's eSpaces and compares their references
 * with current server signatures, which can turn reported incompatibilities back into compatible
 * ones. When no user is logged in, most entry points return a neutral value (false, null, empty or
 * NA), and the check methods also return null when cancelled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.ForgeJSApi.Enum;
using ServiceStudio.Presenter.ForgeJSApi.Json;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.ServiceCenter;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.PackageManager;
using BridaNia.Model.PackageManager.Solutions;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ApplicationInfo = ServiceStudio.ServerCommunications.API.ApplicationInfo;
using ReferenceInfo = ServiceStudio.ServerCommunications.API.ReferenceInfo;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Manages the flow and logic of the download and upgrade of new apps/modules from Forge (not publish+sync).
    /// </summary>
    public sealed class PackageOrchestrator
    {
        #region Constants

        /// <summary>
        /// The only collaborator. Every method reads ServerCommunicationsProvider from it again on
        /// each call, so a logout between two calls is seen by the second one.
        /// </summary>
        private readonly IServerPagePresenter serverPagePresenter;

        // This cache contains app keys for all the dependencies of an analyzed app.
        // It avoids us to repeat a lot of requests because we download multiple times all dependencies, but we only need to do it once.
        private readonly HashSet<string> downloadedDependencies = [];

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageOrchestrator"/> class.
        /// </summary>
        public PackageOrchestrator(IServerPagePresenter serverPagePresenter)
        {
            // The presenter is stored as given. GetApplicationStatus is the only method that tests
            // it for null.
            this.serverPagePresenter = serverPagePresenter;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Applies the installation flow of a new app/module in Service Studio.
        /// </summary>
        /// <returns>True if everything was installed correctly.</returns>
        public bool InstallPackage(ObjectKey appKey, string appName, byte[] icon, string packageUrl, 
            ApplicationInstallationSource installationSource, ObjectKey headAppKey = null, string projectVersionId = null)
        {
            // With no communications provider nothing is requested, and the caller gets false.
            ServerCommunicationsProvider serverCommunicationsProvider = serverPagePresenter.ServerCommunicationsProvider;
            if (serverCommunicationsProvider == null)
                return false;

            // Installing also requires an active login. A provider that exists but is logged out
            // gives false as well.
            if (!serverPagePresenter.ServerCommunicationsProvider.IsLoggedIn)
                return false;
            
            // For projectVersionId "abc" this gives "Web_Solution_Resource-abc", the same
            // identifier form that GetESpacesFromSolution uses as its resourceId. Both paths
            // therefore derive the same name for one project version. It is null when no version
            // id is given.
            string url = string.IsNullOrEmpty(projectVersionId) ? null : $"{RESOURCE_ID_PREFIX}{projectVersionId}";
            
            // Trigger package installation
            var packageStructure = new PackageStructure { PackageURL = packageUrl };
            // The outcome of the installation is not awaited or inspected here. True only means
            // the request reached InstallApplication without throwing.
            serverPagePresenter.InstallApplication(appKey, appName, icon, packageStructure, installationSource, headAppKey, url, null);
            return true;
        }

        /// <summary>
        /// Gets the general info of the environment where Service Studio is logged in to.
        /// </summary>
        /// <param name="serverHostname">Host name </param>
        /// <param name="serverLUV_Info">LUV version</param>
        /// <param name="server_Info">Current version of Server and Platform</param>
        /// <param name="SS_Info">Runnig version of Service Studio</param>
        /// <param name="OSStack">App Server Kind</param>
        /// <param name="databaseProviderKey">Database type</param>
        /// <param name="EnvironmentMode">running mode</param>
        /// <param name="ActivationCode">Activation code</param>
        public void GetEnvironmentInfo(out string serverHostname, out string serverLUV_Info, out string server_Info, 
            out string SS_Info, out string OSStack, out DatabaseProviderKey databaseProviderKey,
            out string EnvironmentMode, out string ActivationCode)
        {
            // An out parameter must be assigned on every path, so the two branches below split the
            // work between them.
            ServerCommunicationsProvider serverCommunicationsProvider = serverPagePresenter.ServerCommunicationsProvider;
            if (serverCommunicationsProvider == null || !serverCommunicationsProvider.IsLoggedIn)
            {
                // Logged out: four of the strings become empty and the database key becomes null.
                // The other three strings are set after the if.
                serverHostname = serverLUV_Info = server_Info = SS_Info = string.Empty;
                databaseProviderKey = null;
            }
            else
            {
                // Needs LoginInfo and its HostInfo to be set whenever IsLoggedIn is true.
                serverHostname = serverCommunicationsProvider.LoginInfo.HostInfo.HostName;
                // Comes from a static value and not from the provider, so it is reported the same
                // way for every connection.
                serverLUV_Info = LastUpgradeVersion.Value.ToString();
                // A missing ServerApplicationsInfo or Version gives an empty string instead of
                // null.
                server_Info = serverCommunicationsProvider.ServerApplicationsInfo?.Version ?? string.Empty;
                SS_Info = SystemInformation.GetIDEVersion();
                databaseProviderKey = serverCommunicationsProvider.DatabaseProviderKey;
                EnvironmentMode = serverCommunicationsProvider.InstallationKind.ToString();
                OSStack = serverCommunicationsProvider.ApplicationServerKind;
                ActivationCode = serverCommunicationsProvider.ActivationCode;

                // Returning here keeps the fallback assignments below from overwriting the values
                // just read.
                return;
            }
            
            // Only reached on the logged-out path, where these three had not yet been assigned.
            EnvironmentMode = string.Empty;
            OSStack = string.Empty;
            ActivationCode = string.Empty;
        }
        
        /// <summary>
        /// Gets the supported capabilities of connected environments (legacy method).
        /// </summary>
        /// <returns> The list of supported capabilities.</returns>
        public IEnumerable<string> GetSupportedCapabilitiesLegacy()
        {
            // Return only enabled/experimental features to remain backward compatible
            return
                GetSupportedCapabilitiesFullInfo()
                    .Where(capability => capability.Status != ModelFeatureStatus.Removed.ToString() &&
                                        capability.Status != ModelFeatureStatus.Disabled.ToString() &&
                                        (capability.Status != ModelFeatureStatus.Enabled.ToString() || capability.Enabled))
                    .Select(capability => capability.Id);
        }

        /// <summary>
        /// Gets the supported capabilities of connected environments.
        /// </summary>
        /// <returns> The list of supported capabilities.</returns>
        public IEnumerable<ConnectedServerCapability> GetSupportedCapabilitiesFullInfo()
        {
            // Logged-out or missing providers give an empty sequence, never null. Callers can
            // therefore enumerate the result directly.
            ServerCommunicationsProvider serverCommunicationsProvider = serverPagePresenter.ServerCommunicationsProvider;
            if (serverCommunicationsProvider == null || !serverCommunicationsProvider.IsLoggedIn)
                return Enumerable.Empty<ConnectedServerCapability>();
            
            // The features info is read from the common service. A null object or a null
            // ConnectedEnvironment list also gives an empty result.
            ServerModelFeaturesInfo serverModelFeaturesInfo = serverCommunicationsProvider.ServerCommonService.ServerModelFeaturesInfo;
            if (serverModelFeaturesInfo == null ||
                serverModelFeaturesInfo.ConnectedEnvironment == null)
                return Enumerable.Empty<ConnectedServerCapability>();
            
            // The projection is lazy: each enumeration builds new ConnectedServerCapability
            // objects from the current list. GetSupportedCapabilitiesLegacy filters this result by
            // dropping Removed and Disabled entries, and keeps an Enabled entry only when its
            // Enabled flag is true. Any other status is kept whatever its flag.
            return serverModelFeaturesInfo.ConnectedEnvironment
                .Select(item => new ConnectedServerCapability
                {
                    Id = item.Id, Status = item.Status, Enabled = item.Enabled, PredatesContinuousDelivery = item.PredatesContinuousDelivery
                });
        }

        /// <summary>
        /// Get the loggedin user credentials.
        /// </summary>
        public void GetUserCredentials(out string username, out string secret)
        {
            // Credentials are handed out only while a provider exists and is logged in.
            if (serverPagePresenter.ServerCommunicationsProvider != null && serverPagePresenter.ServerCommunicationsProvider.IsLoggedIn)
            {
                var loginInfo = serverPagePresenter.ServerCommunicationsProvider.LoginInfo;
                // We can't use GetLoginInfo here as the webview is an external dependency that can't receive internal types
                username = loginInfo.UserName.ToString();
                // The secret is whatever GetSecretForWebServiceRequest produces.
                // GetForgeUserCredentials instead returns the Secret property unchanged.
                secret = loginInfo.GetSecretForWebServiceRequest();
            }
            else
            {
                // Logged out, both values are empty strings and not null.
                username = secret = string.Empty;
            }
        }

        /// <summary>
        /// As above but without ciphering the secret
        /// </summary>
        public void GetForgeUserCredentials(out string username, out string secret)
        {
            // Same guard as GetUserCredentials. The two methods differ only in how the secret is
            // read.
            if (serverPagePresenter.ServerCommunicationsProvider != null && serverPagePresenter.ServerCommunicationsProvider.IsLoggedIn)
            {
                var loginInfo = serverPagePresenter.ServerCommunicationsProvider.LoginInfo;
                // We can't use GetLoginInfo here as the webview is an external dependency that can't receive internal types
                username = loginInfo.UserName.ToString();
                // The Secret property is returned as stored, without the web-service preparation
                // used by GetUserCredentials.
                secret = loginInfo.Secret;
            }
            else
            {
                // Logged out, both values are empty strings.
                username = secret = string.Empty;
            }
        }

        /// <summary>
        /// Given an app key and a version tells you if the app is newer, outdated or equal to the one locally installed.
        /// </summary>
        public eApplicationStatus GetApplicationStatus(ObjectKey appKey, decimal version, CancellationToken cancellationToken = default)
        {
            // Any exception, for example from the server lookup, is turned into NA, so callers
            // never see this method throw.
            try
            {
                // Unlike the other methods, this guard also covers a null presenter and a token
                // that is already cancelled.
                if (serverPagePresenter == null
                    || serverPagePresenter.ServerCommunicationsProvider == null
                    || !serverPagePresenter.ServerCommunicationsProvider.IsLoggedIn
                    || cancellationToken.IsCancellationRequested)
                {
                    // NA means no answer could be given; callers must not read it as "not
                    // installed".
                    return eApplicationStatus.NA;
                }

                // An app with an installation already in progress is reported as Installing,
                // without asking the server.
                var installingApp = serverPagePresenter.GetInstallingApplications().Any(app => app.Key == appKey);
                if (installingApp) return eApplicationStatus.Installing;

                // Download the application information and get status
                ApplicationInfo applicationInfo = serverPagePresenter.GetApplicationInfoFromServer(appKey, string.Empty, false);
                // Checked again after the server request, since that call may take a while and its
                // answer is dropped on cancellation.
                if (cancellationToken.IsCancellationRequested)
                    return eApplicationStatus.NA;
                
                // No info, or info without a key, means the server does not have the app.
                if (applicationInfo == null || applicationInfo.Key == null)
                    return eApplicationStatus.NotInstalled;
                
                // The package manager compares the requested version with the server's
                // ForgeBaseVersion and local-changes flag. The result is then mapped to the public
                // enum.
                var status = PackageManager.GetApplicationStatus(version, applicationInfo.ForgeBaseVersion, applicationInfo.HasLocalChanges);
                return PackageManagerExtension.ToApplicationStatus(status);
            }
            catch (Exception)
            {
                return eApplicationStatus.NA;
            }
        }

        /// <summary>
        /// Downloads and installs all the dependencies (including the app itself) needed to install the desired app in any environment.
        /// </summary>
        public void QueueApplicationDependencies(ApplicationDataInstall applicationDataInstall,
            ApplicationInstallationSource installationSource)
        {
            // Without a provider or login nothing is queued and nothing is reported.
            var serverCommunicationsProvider = serverPagePresenter.ServerCommunicationsProvider;
            if (serverCommunicationsProvider == null)
                return;
            
            if (!serverPagePresenter.ServerCommunicationsProvider.IsLoggedIn)
                return;
            
            // Cleared both before and after, in the finally, so each call starts with an empty
            // cache and does not leave keys behind for the next call.
            downloadedDependencies.Clear();

            try
            {
                // This statistic is sent before any download, so it records attempts even when
                // queuing later throws.
                string telemetryName = "Stats:Forge_PartnerPortal:DownloadMultipleModules";
                var parameters = new TelemetryParameters();
                parameters.Add("App_key", applicationDataInstall.AppKey);
                parameters.Add("Operation", applicationDataInstall.Operation.ToString());
                
                // No deep telemetry is attached to this event; both deep arguments are null.
                string telemetryNameDeep = null;
                ITelemetryParameters telemetryParametersDeep = null;

                SSTelemetry.Statistics.Generic(telemetryName, parameters, telemetryNameDeep, telemetryParametersDeep);

                // The root app key is parsed once and passed down as headAppKey. This lets
                // DownloadPackage tell the root apart from its dependencies.
                ObjectKey appKey = ObjectKey.Parse(applicationDataInstall.AppKey);
                // Count is the number of InstallPackage calls made for the whole tree.
                int count = DownloadPackage(applicationDataInstall, appKey, installationSource);
                
                string telemetryName2 = "Stats:Forge_PartnerPortal:DownloadMultipleModulesCount";
                var parameters2 = new TelemetryParameters();
                parameters2.Add("App_key", applicationDataInstall.AppKey);
                // Reported after queuing, with the count from the tree walk.
                parameters2.Add("Number_of_apps", count);
                SSTelemetry.Statistics.Generic(telemetryName2, parameters2, null, null);
            }
            finally
            {
                // Runs even when parsing, the telemetry call or a download throws.
                downloadedDependencies.Clear();
            }
        }

        /// <summary>
        /// Post-order recursion: every dependency subtree is handled before the node itself, so
        /// dependencies are queued ahead of what needs them. The return value counts the
        /// InstallPackage calls in this subtree. Example: if A depends on B and C, and both depend
        /// on D, then D is queued while walking B. When C is walked, D is found in the cache and
        /// skipped.
        /// </summary>
        private int DownloadPackage(ApplicationDataInstall appToDownload, ObjectKey headAppKey,
            ApplicationInstallationSource installationSource)
        {
            var count = 0;
            foreach (var dependency in appToDownload.Dependencies)
            {
                // The counts of the child subtrees are added up before the node decides about
                // itself.
                count += DownloadPackage(dependency, headAppKey, installationSource);
            }

            // An app already queued earlier in this run is not checked or installed again. Its
            // subtree was still walked above.
            var alreadyDownloaded = downloadedDependencies.Contains(appToDownload.AppKey);
            if (alreadyDownloaded) return count;

            // Version zero is passed because only the NotInstalled outcome matters here. An NA or
            // Installing result therefore counts as "exists".
            var appExists = GetApplicationStatus(ObjectKey.Parse(appToDownload.AppKey), decimal.Zero) != eApplicationStatus.NotInstalled;
            var appKey = ObjectKey.Parse(appToDownload.AppKey);
            // The rules are: ForceInstall always installs; Upgrade installs when the app is
            // missing or is the root app; Install only installs when the app is missing. An
            // Upgrade of an existing dependency that is not the root is skipped.
            if (appToDownload.Operation == eOperation.ForceInstall || ((!appExists || appKey == headAppKey) && appToDownload.Operation == eOperation.Upgrade)
                || (!appExists && appToDownload.Operation == eOperation.Install))
            {
                // Only apps that will be installed are recorded. A skipped app is not cached, so
                // if it appears again in the tree its status is fetched again.
                downloadedDependencies.Add(appToDownload.AppKey);
            }
            else return count;

            // InstallPackage's result is not checked, so this node is counted even when
            // InstallPackage returns false.
            InstallPackage(appKey, appToDownload.Name, appToDownload.IconBytes, appToDownload.DownloadURL,
                installationSource, headAppKey, appToDownload.ProjectVersionId);
            return 1 + count;
        }

        #endregion

        #region Check System

        /// <summary>
        /// Evaluated on every access, so changes to the runtime's cache location are picked up.
        /// </summary>
        internal static string OnlineResourcesCacheDir => Runtime.GetOnlineResourcesCacheDir();
        
        // Prefix of the resource identifiers of downloaded solutions in the online resources cache.
        internal static readonly string RESOURCE_ID_PREFIX = "Web_Solution_Resource-";
        
        /// <summary>
        /// Deletes the cached solution resources from the online resources cache folder.
        /// </summary>
        public static void ClearForgeAppCache()
        {
            // Any failure, such as a locked file, is logged and swallowed, so callers never see an
            // exception.
            try
            {
                var forgeAppCache = new DirectoryInfo(OnlineResourcesCacheDir);
                // If the cache folder does not exist, there is nothing to delete.
                if (forgeAppCache.Exists)
                {
                    // The pattern is the prefix followed by "*". It matches every cached solution,
                    // whatever its project version id, and leaves other files in the folder alone.
                    FileInfo[] eSpaces = forgeAppCache.GetFiles(RESOURCE_ID_PREFIX + "*");
                    foreach (var eSpace in eSpaces)
                    {
                        // If deleting one file throws, the loop ends and the remaining files stay
                        // until the next call.
                        eSpace.Delete();
                    }                   
                }

            }
            catch (Exception ex) 
            {
                // The logger comes from the global Providers instance, not from the presenter.
                Providers.Instance.GetGeneralLogger().LogException(ex);
            }
        }
        
        #endregion

        #region FORGE Dependency Check
        
        /// <summary>
        /// Iterator method: nothing is downloaded until the sequence is enumerated, and each new
        /// enumeration repeats both the download call and the eSpace loading. The results are
        /// loaded unregistered, one eSpace per matching file in the package.
        /// </summary>
        internal IEnumerable<ESpace> GetESpacesFromSolution(string downloadUrl, TelemetryCounters telemetry, string projectVersionId = null)
        {
            Storage package;
            try
            {
                // Without a project version id the resource id is null. Otherwise it uses the
                // cache prefix, for example "Web_Solution_Resource-abc".
                string resourceId = string.IsNullOrEmpty(projectVersionId) ? null : RESOURCE_ID_PREFIX + projectVersionId;
                package = RuntimeImplementation.Instance.DownloadFromWeb(downloadUrl, "<unreadable>", resourceId);
            }
            catch (Exception e)
            {
                // A failed download is shown to the user through the browser presenter of the
                // owning window, not thrown.
                var browserPresenter = serverPagePresenter.GetOwnerAggregatorWindow().BridaNiaBrowserPresenter;
                Runtime.Instance.ShowMessage(browserPresenter, PresenterMessageId.DownloadApplicationFromWeb_Error, new[] { e.Message });
                // After a download error the sequence is empty, not null, so callers simply see no
                // eSpaces.
                yield break;
            }

            // The whole downloaded package file is read into memory before its items are listed.
            var solutionItems = SolutionUtils.GetSolutionItems(File.ReadAllBytes(package.Path));
            foreach (var item in solutionItems)
            {
                // Only files ending in the eSpace extension are loaded. Directories and the
                // manifest are skipped.
                if (item.IsDirectory || item.IsManifest || !item.Filename.EndsWith(Constants.ESpace))
                    continue;

                // Declared outside the try so that the fallback load in the catch can assign it.
                ESpace espace = null;
                try
                {
                    // The last argument asks for an upgrading load. If that throws, the eSpace is
                    // loaded again without upgrading.
                    espace = ESpace.LoadUnregistered(item.Content, null, null, null, true);
                }
                catch (Exception)
                {
                    //If the eSpace couldn't be loaded with the upgrade, load it without upgrading
                    espace = ESpace.LoadUnregistered(item.Content, null, null, null, false);
                    // Records that at least one eSpace needed the non-upgrading fallback. A throw
                    // from the fallback load itself is not caught here.
                    telemetry.FallbackFlag = true;
                }
                // Each yielded eSpace is owned by the caller, which disposes it after use.
                yield return espace;
            }
        }
        
        /// <summary>
        /// Returns true when a public element of the given reference is missing or incompatible in the loaded reference.
        /// </summary>
        bool compareReferences(Reference app, Reference endpoint, IApplicationInformationService apploader)
        {
            // The first argument is the reference as the package expects it, and the second is the
            // same reference as loaded from the server. Only top-level public elements are
            // compared.
            IEnumerable<ITopLevelReferenceElement> app_publicElements = app.GetAllChildrenOfType<ITopLevelReferenceElement>();
            // An app reference with no public elements makes the loop below empty, and the result
            // is false.
            IEnumerable<ITopLevelReferenceElement> endpoint_publicelements = endpoint.GetAllChildrenOfType<ITopLevelReferenceElement>();
            foreach (ITopLevelReferenceElement publicelement in app_publicElements) {
                // Elements are matched by OriginalKey. SingleOrDefault throws if the loaded
                // reference has two elements with the same key.
                ITopLevelReferenceElement publicelement_endPoint = endpoint_publicelements.SingleOrDefault(x => x.OriginalKey == publicelement.OriginalKey);
                if (publicelement_endPoint == null) {
                    // If the element doesn't exist at all.
                    OSTrace.Debug("The module migration of " + endpoint.GetOriginalNameOrName() + " towards " + publicelement.OriginalName + " wasn't successful");
                    // The first missing element ends the check; later elements are not looked at.
                    return true;
                } else if (!ReferenceCompatibility.AreReferencesCompatible(publicelement, publicelement_endPoint, apploader)) {
                    // If it exists but the signature is incompatible.
                    OSTrace.Debug("Incompatible elements between " + endpoint.GetOriginalNameOrName() + " towards " + publicelement_endPoint.OriginalName + " wasn't successful");
                    // A signature mismatch also ends the check at once. Which element failed is
                    // only written to the debug trace.
                    return true;
                }
            }
            // Every expected element exists and is compatible, so the reference is not a problem.
            return false;
        }

        /// <summary>
        /// Returns one StatusResult per app involved, or null when logged out, cancelled or on any
        /// exception. The phases are consumer check, dependency check, status promotion, module
        /// moves or renames, and finally the reference comparison in AddReferencesFromESpaces.
        /// </summary>
        public List<StatusResult> CheckDependencyStatus(ApplicationData appData, CancellationToken cancellationToken = default)
        {
            // One counters object is shared by every phase. Its values are sent as a single
            // telemetry event at the end.
            var telemetry = new TelemetryCounters();
            // Times only the status phases; it is stopped before the reference comparison, which
            // has its own stopwatch.
            var stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            // A local function, so the login and cancellation state is read again each time it is
            // called.
            bool tOnlineMode()
            {
                return serverPagePresenter.ServerCommunicationsProvider != null &&
                       serverPagePresenter.ServerCommunicationsProvider.IsLoggedIn &&
                       !cancellationToken.IsCancellationRequested;
            }

            if (!tOnlineMode())
                return null;

            // Keyed by the database value of each app key. It is filled first with consumer data,
            // cleared, then filled again with server solutions.
            Dictionary<string, ApplicationDependency_Schema3> appDependenciesLocal = [];
            // Holds the root app and all nested dependency keys, possibly with repeats. Repeats
            // are removed with Distinct before use.
            var serverSolutions = new Collection<ObjectKey>();
            AddServerSolutions(serverSolutions, appData);
            // Stays null unless the consumer check below runs. That null is tested later, before
            // reusing the consumer result.
            List<StatusResult> consumerStatusResults = null;
            try
            {
                var statusApp = GetApplicationStatus(appData.AppKeyObject, appData.Version, cancellationToken);
                // The consumer check only runs when the app's status is OutDated.
                if (statusApp.Equals(eApplicationStatus.OutDated))
                {
                    foreach (var application in
                             this.serverPagePresenter.ServerCommunicationsProvider.GetApplicationConsumedAPI(
                                 appData.AppKeyObject))
                    {
                        if (cancellationToken.IsCancellationRequested)
                            return null;
                        // Dictionary.Add throws on a repeated key. That would end the whole check
                        // through the catch below with a null result.
                        appDependenciesLocal.Add(application.Key.DatabaseValue(),
                            PackageManagerExtension.ToApplicationDependency(application));
                    }

                    // The package manager's numOfProducers output is reported below under the
                    // NumberOfConsumers telemetry key.
                    consumerStatusResults = PackageManager
                        .CheckConsumerStatus(PackageManagerExtension.ToApplicationData(appData), appDependenciesLocal, out var numOfProducers)
                        .Select(status => PackageManagerExtension.ToStatusResult(status)).ToList();
                    const string telemetryName3 = "Stats:Forge_PartnerPortal_NativeApp:CheckDependencyStatus";
                    var parameters3 = new TelemetryParameters();
                    parameters3.Add("App_key", appData.AppKey);
                    parameters3.Add("NumberOfConsumers", numOfProducers);
                    // Only the first consumer result's incompatible count is reported.
                    parameters3.Add("NumberOfIncompatibilities", consumerStatusResults.First().AppsIncompatible.Count);
                    SSTelemetry.Statistics.Generic(telemetryName3, parameters3);
                    // Cleared so that consumer entries do not mix into the dependency check, which
                    // reuses the dictionary.
                    appDependenciesLocal.Clear();
                }

                if (cancellationToken.IsCancellationRequested)
                    return null;
                
                // Distinct removes apps shared by several dependencies. For example, C reached
                // through both A and B is fetched only once.
                foreach (ObjectKey serverSolution in serverSolutions.Distinct().ToList())
                {
                    if (cancellationToken.IsCancellationRequested)
                        return null;
                    
                    // A dependency that cannot be converted (null) is left out of the check
                    // instead of failing it.
                    var applicationDependency2 = PackageManagerExtension.ToApplicationDependency(serverPagePresenter.ServerCommunicationsProvider.GetApplicationAPI(serverSolution));
                    if (applicationDependency2 != null)
                        appDependenciesLocal.Add(serverSolution.DatabaseValue(), applicationDependency2);
                }

                if (cancellationToken.IsCancellationRequested)
                    return null;
                
                // This empty list is replaced by the package manager's result two statements
                // below.
                var checkStatusResults = new List<StatusResult>();
                var productDependenciesInfo = new List<PackageManager.DependencyTelemetryInfo>();
                // Passed into the package manager check and later to AddReferencesFromESpaces.
                // There, PairRefReferencedation reads its compatibleModuleKeys and
                // missingModulesInfo.
                var dependencyOptimizer = new PackageManager.OptimizationSupportInfo(null);
                
                checkStatusResults = PackageManager
                            .CheckDependencyStatus(PackageManagerExtension.ToApplicationData(appData), appDependenciesLocal, dependencyOptimizer, productDependenciesInfo)
                            .Select(x => PackageManagerExtension.ToStatusResult(x)).ToList();
                if (cancellationToken.IsCancellationRequested)
                    return null;
                
                // One producers statistic is sent per entry the package manager placed in
                // productDependenciesInfo.
                foreach (var dependencyTelemetryInfo in productDependenciesInfo)
                {
                    const string telemetryName2 = "Stats:Forge_PartnerPortal_NativeApp:DependencyProducers";
                    var parameters2 = new TelemetryParameters();
                    parameters2.Add("App_key", dependencyTelemetryInfo.Key);
                    parameters2.Add("NumberOfProducers", dependencyTelemetryInfo.NumProducers);
                    parameters2.Add("NumberOfBrokenProducers", dependencyTelemetryInfo.NumBrokenProducers);
                    SSTelemetry.Statistics.Generic(telemetryName2, parameters2);
                }
                
                // These three loops promote each app's status from how the other results list it.
                // They run in order and each can overwrite the one before. An app found both in
                // one result's AppsIncompatible and in another's AppsCompatible therefore ends as
                // CompatibleConsumer.
                foreach (var statusResult in checkStatusResults.Where(x => checkStatusResults.Any(y => y.SystemAppsIncompatible.Contains(x.AppKey))))
                {
                    statusResult.DependencyStatus = eDependencyStatus.IncompatibleSystem;
                }
                
                // Runs after the system pass, so an app listed in both kinds of incompatible list
                // ends as IncompatibleConsumer.
                foreach (var statusResult in checkStatusResults.Where(x => checkStatusResults.Any(y => y.AppsIncompatible.Contains(x.AppKey))))
                {
                    statusResult.DependencyStatus = eDependencyStatus.IncompatibleConsumer;
                }
                
                // The last pass, so a compatible listing anywhere wins over either incompatible
                // one.
                foreach (var statusResult in checkStatusResults.Where(x => checkStatusResults.Any(y => y.AppsCompatible.Contains(x.AppKey))))
                {
                    statusResult.DependencyStatus = eDependencyStatus.CompatibleConsumer;
                }
 
                // Cancellation is checked before the root result is adjusted and the module
                // queries run.
                if (cancellationToken.IsCancellationRequested)
                    return null;

                // Updating the final report of the analysis
                var appStatusResult = checkStatusResults.Single(x => x.AppKey == appData.AppKey);
                
                if (appStatusResult != null)
                {
                    // If the dependency is no longer producing to the app, the status will be updated, keeping the other Incompatible Producers
                    if (consumerStatusResults != null)
                    {
                        // Only the root app's own consumer-check result is read.
                        var oldProducerProblem = consumerStatusResults.First(x => x.AppKey == appData.AppKey);
                        if (oldProducerProblem.DependencyStatus.Equals(eDependencyStatus.IncompatibleProducer))
                        {
                            // The root keeps IncompatibleProducer, and its incompatible list is
                            // cut down to the first producer found by the consumer check.
                            appStatusResult.DependencyStatus = eDependencyStatus.IncompatibleProducer;
                            appStatusResult.AppsIncompatible.Clear();
                            appStatusResult.AppsIncompatible.Add(oldProducerProblem.AppsIncompatible.First());
                        }
                    }
                    
                    // Otherwise the root's status sums up all results, with priority System over
                    // Consumer over Compatible. When no list is filled anywhere, the status set by
                    // the promotion loops stays.
                    if (!appStatusResult.DependencyStatus.Equals(eDependencyStatus.IncompatibleProducer))
                    {                
                        if (checkStatusResults.Any(x => x.SystemAppsIncompatible.Any()))
                        {
                            appStatusResult.DependencyStatus = eDependencyStatus.IncompatibleSystem;
                        }
                        else if (checkStatusResults.Any(x => x.AppsIncompatible.Any()))
                        {
                            appStatusResult.DependencyStatus = eDependencyStatus.IncompatibleConsumer;
                        }
                        else if (checkStatusResults.Any(x => x.AppsCompatible.Any()))
                        {
                            appStatusResult.DependencyStatus = eDependencyStatus.CompatibleConsumer;
                        }
                    }
                    
                }

                if (appStatusResult != null)
                {
                    // Module checks are skipped when the root is IncompatibleConsumer or
                    // IncompatibleProducer. An IncompatibleSystem root is still checked.
                    if (!appStatusResult.DependencyStatus.Equals(eDependencyStatus.IncompatibleConsumer) &&
                        !appStatusResult.DependencyStatus.Equals(eDependencyStatus.IncompatibleProducer))
                    {
                        // Check if modules moved 
                        var modules = this.serverPagePresenter.ServerCommunicationsProvider
                            .ApplicationManagementService.GetModules()
                            .Select(x => new ModuleDetails
                            {
                                Key = ObjectKeyUtils.DatabaseValue(x.Key),
                                Name = x.Name,
                                AppKey = ObjectKeyUtils.DatabaseValue(x.ApplicationKey)
                            }).ToList();

                        if (cancellationToken.IsCancellationRequested)
                            return null;

                        // CheckModulesMoved changes entries in checkStatusResults itself. Its
                        // return value only tells whether any module moved.
                        var resultModuleMoved =
                            this.CheckModulesMoved(appData, modules, checkStatusResults);
                        if (resultModuleMoved == eDependencyStatus.IncompatibleModuleMoved)
                        {
                            // The root gets the same status and detail text that CheckModulesMoved
                            // gives each affected app.
                            appStatusResult.DependencyStatus = eDependencyStatus.IncompatibleModuleMoved;
                            appStatusResult.Detail = "The new release includes public elements of a module that isn't deployed in your environment and was moved to a different app. You can't update this app directly from Service Studio. Please contact all the app producers to update their modules.";
                        }
                        
                        // Check if modules names are different
                        if (resultModuleMoved == eDependencyStatus.NA)
                        {
                            this.CheckModuleNames(appData, modules, checkStatusResults);
                        }
                    }
                }

                // The status phase time is recorded before the reference comparison starts.
                stopwatch.Stop();
                telemetry.StatusCheckMilliseconds = stopwatch.ElapsedMilliseconds;

                if (cancellationToken.IsCancellationRequested)
                    return null;

                var stopwatch2 = Stopwatch.StartNew();
                // May turn incompatible entries of the root into compatible ones. If it returns
                // early on cancellation, the results below are still returned, since the token is
                // not checked again.
                AddReferencesFromESpaces(appData, dependencyOptimizer, checkStatusResults, telemetry, cancellationToken);
                stopwatch2.Stop();
                // The reference time is only recorded when that phase actually loaded eSpaces,
                // which is what IsSynchronizing marks.
                if (telemetry.IsSynchronizing)
                {
                    telemetry.ReferenceSyncMilliseconds = stopwatch2.ElapsedMilliseconds;
                }

                // Each counter collected during the check is sent under the key listed next to it.
                var telemetry_name3 = "ForgeBrowser:PartnerPortal:DependencyCheck";
                var parameters = new TelemetryParameters();
                parameters.Add("App_key", appData.AppKey);
                
                parameters.Add("Unused_Old_Dependency_Checker",
                    telemetry.IsSynchronizing);
                parameters.Add("Unused_Dependency_Checker",
                    telemetry.ReferenceCount);
                parameters.Add("Unused_Dependency_Checker_Unused_Time",
                    telemetry.StatusCheckMilliseconds);
                parameters.Add("New_Dependency_Optimizer_Unused_Time",
                    telemetry.ReferenceSyncMilliseconds);
                parameters.Add("Missing_Modules",
                    telemetry.MissingModuleCount);
                parameters.Add("Unused_Dependency_Checker_Incompatible_Exception",
                    telemetry.HasFailed);
                parameters.Add("Unused_Dependency_Checker_Incompatible_Exception_Dependency_Optimizer",
                    telemetry.FallbackFlag);
                SSTelemetry.Statistics.Generic(telemetry_name3, parameters, "ForgeBrowser:PartnerPortal:DependencyCheckDetails", null);
                return checkStatusResults;
            }

            catch (Exception e)
            {
                // Communication failures are also reported with their message, source, inner
                // exception and stack trace.
                if (e is CommunicationException c)
                {
                    var telemetry_name = "ForgeBrowser:PartnerPortal:CommunicationException";
                    var parameters2 = new TelemetryParameters();
                    parameters2.Add("AppKey", appData.AppKey);
                    parameters2.Add("Message", c.Message);
                    parameters2.Add("Source", c.Source);
                    parameters2.Add("InnerException", c.InnerException);
                    parameters2.Add("StackTrace", c.StackTrace);  
                    SSTelemetry.Statistics.Generic(telemetry_name, parameters2);
                }

                // Every exception is logged and turned into a null result. Callers treat null the
                // same way as a cancelled or logged-out check.
                serverPagePresenter.GetGeneralLogger().LogException(e);
                return null;
            }
        }

        /// <summary>
        /// True only for IncompatibleConsumer and IncompatibleSystem. Producer, module-moved and
        /// name problems do not start the reference comparison.
        /// </summary>
        private static bool HasIncompatibilities(StatusResult appData)
        {
            return appData.DependencyStatus.IsOneOf(eDependencyStatus.IncompatibleConsumer, eDependencyStatus.IncompatibleSystem);
        }

        /// <summary>
        /// This method fixes incompatibilities coming from other methods, it removes app that were added to 
        /// AppIncompatible in error, because an optimization in the dependency solver was made. 
        /// </summary>
        /// <param name="appData"></param>
        /// <param name="dependencyOptimizer"></param>
        /// <param name="checkStatusResults"></param>
        /// <param name="parameter"></param>
        /// <param name="cancellationToken"></param>
        internal void AddReferencesFromESpaces(ApplicationData appData, PackageManager.OptimizationSupportInfo dependencyOptimizer, List<StatusResult> checkStatusResults, TelemetryCounters parameter, CancellationToken cancellationToken = default)
        {
            // Collects app keys confirmed to still be incompatible: a compared element was missing
            // or did not match, or a referenced module was missing. Candidates not added here end
            // up compatible.
            var dependencies = new List<string>();
            // Reference keys whose server signatures are already loaded, so that later eSpaces in
            // the same package do not load them again.
            var appPositiveAppsDependencies = new HashSet<ObjectKey>();
            // If the root app has no result there is nothing to correct.
            StatusResult appOwnStatus = checkStatusResults.SingleOrDefault(x => x.AppKey == appData.AppKey);
            if (appOwnStatus == null)
            {
                return;
            }
            bool hasIncompatibilities = HasIncompatibilities(appOwnStatus);

            if (hasIncompatibilities)
            {
                // Marks that the reference phase ran, which enables its timing and telemetry.
                parameter.IsSynchronizing = true;

                // Lazy sequence: the package is downloaded only when it is enumerated below.
                IEnumerable<ESpace> eSpaces = GetESpacesFromSolution(appData.DownloadURL, parameter, appData.ProjectVersionId);
                if (eSpaces == null || cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // The candidates are every app the root lists as incompatible, both normal and
                // system apps.
                var dependencyCheckDependencies = new List<string>();
                dependencyCheckDependencies.AddRange(appOwnStatus.AppsIncompatible);
                dependencyCheckDependencies.AddRange(appOwnStatus.SystemAppsIncompatible);
                var badReference = false;

                // The scratch eSpace takes its type and isolation from the package's first eSpace,
                // or WebResponsive and not isolated when there is none. Each FirstOrDefault call
                // restarts the iterator.
                using (ESpace referencesESpace = ESpace.CreateForRefreshReferences(eSpaces.FirstOrDefault()?.ESpaceType ?? BridaNia.MetaModel.Enumerations.SegmentationKind.WebResponsive, eSpaces.FirstOrDefault()?.IsInIsolated ?? false))
                using (var serverPagePresenterInformationAndSaveAccess = new ReferencesManager(this.serverPagePresenter, referencesESpace, true, cancellationToken))
                {
                    // Every eSpace of the package shares the one ReferencesManager and scratch
                    // eSpace, so signatures loaded for one remain available for the next.
                    foreach (ESpace eSpace in eSpaces)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                        // Each eSpace is disposed when it has been handled, including on the early
                        // return and the break.
                        using (eSpace)
                        {
                            // Returns the references of this eSpace that still need comparing,
                            // each paired with its app key.
                            List<Pair<Reference, string>>
                                referencesInfo = PairRefReferencedation(serverPagePresenterInformationAndSaveAccess, appData, eSpace, dependencyCheckDependencies, dependencies, dependencyOptimizer, parameter, out bool ignored);
                            // A reference whose app has no key makes the whole result unreliable.
                            // The loop stops and no candidate is downgraded.
                            if (ignored)
                            {
                                badReference = true;
                                break;
                            }

                            // Lazy filter over reference keys not yet loaded. It is enumerated for
                            // the count, for LoadSignatures and for AddRange. The AddRange must
                            // stay last, because after it the filter would yield nothing.
                            IEnumerable<ObjectKey>
                                serverAppKeysToLoadSignatures =
                                    referencesInfo.Select(pair => pair.First.ReferenceKey).Where(key => !appPositiveAppsDependencies.Contains(key)); // Don't get signatures again.
                            // Counts the reference keys whose signatures are fetched from the
                            // server for this eSpace.
                            parameter.ReferenceCount += serverAppKeysToLoadSignatures.Count();

                            // Loads the current server signatures into the scratch eSpace, so each
                            // package reference has a loaded counterpart to compare with.
                            serverPagePresenterInformationAndSaveAccess.ReferencesESpace.LoadSignatures(this.serverPagePresenter, serverAppKeysToLoadSignatures);
                            appPositiveAppsDependencies.AddRange(serverAppKeysToLoadSignatures);

                            foreach (Pair<Reference, string> pair in referencesInfo)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    return;
                                }
                                Reference reference =  pair.First;
                                string appKeyOfDependency = pair.Second;

                                // An app already confirmed incompatible needs no further
                                // comparison.
                                if (!dependencies.Contains(appKeyOfDependency))
                                {
                                    // Exactly one loaded reference per key is expected. Single
                                    // throws otherwise, and the caller's catch then ends the check
                                    // with null.
                                    var correspondentLocalReference =
                                            serverPagePresenterInformationAndSaveAccess.ReferencesESpace.References.Single(loaded => loaded.ReferenceKey == reference.ReferenceKey);

                                        // Any missing or mismatched public element confirms that
                                        // the app is still incompatible.
                                        if (this.compareReferences(reference, correspondentLocalReference, serverPagePresenterInformationAndSaveAccess.ApplicationInformation)) {
                                            dependencies.Add(appKeyOfDependency);
                                        }
                                }
                            }
                        }
                    }
                }

                // The failure is recorded in telemetry and every candidate keeps its incompatible
                // status.
                if (badReference)
                {
                    parameter.HasFailed = true;
                    return;
                }

                // Works on a copy of the candidate list.
                var sortedDependenciesSafe = new List<string>(dependencyCheckDependencies);
                foreach (string dependency in sortedDependenciesSafe)
                {
                    // A candidate with no confirmed problem is treated as compatible after all.
                    if (!dependencies.Contains(dependency))
                    {
                        // The candidate's own result is marked CompatibleProducer.
                        checkStatusResults.SingleOrDefault(x => x.AppKey == dependency).DependencyStatus = eDependencyStatus.CompatibleProducer;
                        // The root's own lists are updated to match.
                        PackageOrchestrator.turnIncompatibleIntoCompatibleConsumer(appOwnStatus, dependency);
                    }
                }
            }
        }
        
        private static void turnIncompatibleIntoCompatibleConsumer(StatusResult appOwnStatus, string incompatibleApp)
        {
            // System apps are kept in their own list, so where the app key goes depends on this
            // test.
            var isSystemApp = Constants.IsSystemApplication(ObjectKey.Parse(incompatibleApp));
            if (isSystemApp)
            {
                // A system app is only removed; it is not added to AppsCompatible.
                appOwnStatus.SystemAppsIncompatible.Remove(incompatibleApp);
                if (appOwnStatus.SystemAppsIncompatible.IsEmpty())
                {
                    // With no system conflicts left, the root steps down to IncompatibleConsumer
                    // and its detail is cleared. The test below may still raise it to compatible.
                    appOwnStatus.DependencyStatus = eDependencyStatus.IncompatibleConsumer;
                    appOwnStatus.Detail = "";
                }
            }
            else
            {
                // A normal app moves from the incompatible list to the compatible list.
                appOwnStatus.AppsIncompatible.Remove(incompatibleApp);
                appOwnStatus.AppsCompatible.Add(incompatibleApp);
            }
            // Example: AppsIncompatible [B] and no system apps. After B is moved both lists are
            // empty, so the root becomes CompatibleConsumer.
            if (appOwnStatus.AppsIncompatible.IsEmpty() && appOwnStatus.SystemAppsIncompatible.IsEmpty())
            {
                appOwnStatus.DependencyStatus = eDependencyStatus.CompatibleConsumer;
                // This detail text replaces any earlier one once every conflict has been removed.
                appOwnStatus.Detail = "Forge is checking your system compatibility.";
            }
        }

        /// <summary>
        /// Given an ESpace returns its references that point to apps still to be checked, paired with the app key.
        /// </summary>
        /// <param name="serverPagePresenterInformationAndSaveAccess"></param>
        /// <param name="appData"></param> 
        /// <param name="eSpace"></param>
        /// <param name="dependencyCheckDependencies"></param>
        /// <param name="dependencies"></param>
        /// <param name="dependencyOptimizer"></param>
        /// <param name="telemetry"></param>
        /// <param name="ignoreESpace"></param>
        /// <returns>List of Reference, AppKey</returns>
        private static List<Pair<Reference, string>> PairRefReferencedation(
            ReferencesManager serverPagePresenterInformationAndSaveAccess,
            ApplicationData appData, ESpace eSpace,
            List<string> dependencyCheckDependencies, List<string> dependencies,
            PackageManager.OptimizationSupportInfo dependencyOptimizer,
            TelemetryCounters telemetry,
            out bool ignoreESpace)
        {
            // Reset first, so every return path leaves the flag defined.
            ignoreESpace = false;
            // Check each dependency using the reference.
            var referencedInfo = new List<Pair<Reference, string>>();

            // Each reference is a module from a different app source.
            foreach (Reference reference in eSpace.References)
            {
                // The reference key identifies a module. Its database value is used as the string
                // key in the optimizer maps below.
                var referenceKey = reference.ReferenceKey;
                var moduleKey = referenceKey.DatabaseValue();
                // With the new dependency warning we assume we don't need to download the app with the module compatible.
                if (dependencyOptimizer.compatibleModuleKeys.Contains(moduleKey)
                    || appData.Modules.Any(module => module.Key == moduleKey))
                {
                    continue;
                }

                // When we are looking for module references that are not in 'compatibleModuleKeys, and are not in Espace,
                // check if the reference is in the missingModules, assuming there is always a newer version
                if (dependencyOptimizer.missingModulesInfo.TryGetValue(moduleKey, out string appKeyOfModule))
                {
                    // This app is newer with a module that is deleted.
                    telemetry.MissingModuleCount++;
                    // Added directly to the confirmed list, which also excludes this app from
                    // later pairing.
                    dependencies.Add(appKeyOfModule);
                    OSTrace.Debug("Calling CheckModuleMoved with missing module" + moduleKey);
                    continue;
                }

                // References the manager cannot resolve are skipped; they are only written to the
                // debug trace.
                ReferenceInfo correspondentApp = serverPagePresenterInformationAndSaveAccess.FindReferenceInfo(referenceKey);
                if (correspondentApp == null)
                {
                    OSTrace.Debug("Calling CheckModuleMoved with missing module" + moduleKey);
                    continue;
                }

                ObjectKey appKeyOfReferencedDependency = correspondentApp.AppKey;
                // A resolved reference without an app key stops the scan.
                if (appKeyOfReferencedDependency == null)
                {
                    // If app key is null then the signature belongs to an app that is in the published status meaning it doesn't have a app key to compare with
                    // Discussed with DevOps this will only happen with published apps. Apps in status published haven't been installed yet meaning they aren't consuming anything, we should mark it as incompatible
                    ignoreESpace = true;
                    // The pairs gathered so far are still returned, but the caller discards them
                    // once the flag is set.
                    break;
                }

                // Converted to the same database-value string form used in the candidate lists.
                string appKeyOfReferencedDependencyString = appKeyOfReferencedDependency.DatabaseValue();

                // The dependency is one that the app uses.
                if (!dependencyCheckDependencies.Contains(appKeyOfReferencedDependencyString))
                {
                    continue;
                }

                // But the one that we are analyzing also has a reference to said dependency
                // and we haven't used the last version of that dependency. 
                if (dependencies.Contains(appKeyOfReferencedDependencyString))
                {
                    // An app already confirmed is not paired again. One app can still be paired
                    // several times through different modules.
                    continue;
                }

                referencedInfo.Add(new Pair<Reference,string>(reference, appKeyOfReferencedDependencyString));
            }

            // Pairs keep the order of eSpace.References.
            return referencedInfo;
        }

        /// <summary>
        /// Returns true if the dependency consumes the module with the given key.
        /// </summary>
        private bool tModuleInDeps(Dependency dependency, ObjectKey key)
        {
            // Compares each consumed element key with the database value of the given key.
            return dependency.ConsumedPublicElements.Any(module => module.Key == key.DatabaseValue());
        }

        [DoNotObfuscate]
        internal eDependencyStatus CheckModulesMoved(ApplicationData app, List<ModuleDetails> modules, List<StatusResult> checkStatusResults)
        {
            // The package manager maps each app key to a list. A non-empty list means the app has
            // modules affected by a move.
            var dependentApps =
                PackageManager.CheckModuleMoved(PackageManagerExtension.ToApplicationData(app), modules.Select(x => PackageManagerExtension.ToModuleDetails(x)).ToList());
            
            // No non-empty list means nothing moved, and the caller then goes on to the name
            // check.
            if (dependentApps.Where(x => !x.Value.IsEmpty()).IsEmpty())
            {
                return eDependencyStatus.NA;
            }

            // For each affected app, any result listing it as compatible moves it to incompatible.
            // Its own result gets the module-moved status and detail.
            foreach (var dependentApp in dependentApps)
            {
                if (dependentApp.Value.IsEmpty())
                {
                    continue;
                }
                checkStatusResults
                    .Where(y => y.AppsCompatible.Any(z => z == dependentApp.Key))
                    .Apply(result =>
                    {
                        result.AppsCompatible.Remove(dependentApp.Key);
                        result.AppsIncompatible.Add(dependentApp.Key);
                    });
                checkStatusResults.Where(y => y.AppKey == dependentApp.Key)
                    .Apply(result =>
                    {
                        result.DependencyStatus = eDependencyStatus.IncompatibleModuleMoved;
                        result.Detail =
                            "The new release includes public elements of a module that isn't deployed in your environment and was moved to a different app. You can't update this app directly from Service Studio. Please contact all the app producers to update their modules.";
                    });
            }

            // Returned whenever at least one app was affected, and the caller then sets the root
            // to the same status.
            return eDependencyStatus.IncompatibleModuleMoved;
        }

        [DoNotObfuscate]
        internal eDependencyStatus CheckModuleNames(ApplicationData app, List<ModuleDetails> modules, List<StatusResult> checkStatusResults)
        {
            // Same map shape as in CheckModulesMoved, but the lists come from the module name
            // comparison.
            var dependentApps =
                PackageManager.CheckModulesNames(PackageManagerExtension.ToApplicationData(app), modules.Select(x => PackageManagerExtension.ToModuleDetails(x)).ToList());
            
            // FirstOrDefault returns a default pair with a null Value when no entry has a
            // non-empty list, and that means there are no name conflicts.
            if (dependentApps.FirstOrDefault(x => !x.Value.IsEmpty()).Value == null)
            {
                return eDependencyStatus.NA;
            }

            foreach (var dependentApp in dependentApps)
            {
                // Apps without conflicting entries are left unchanged.
                if (dependentApp.Value.IsEmpty()) continue;
                
                // Any result listing the app as compatible is moved to incompatible for it, as in
                // CheckModulesMoved.
                checkStatusResults
                    .Where(y => y.AppsCompatible.Any(z => z == dependentApp.Key))
                    .Apply(result =>
                    {
                        result.AppsCompatible.Remove(dependentApp.Key);
                        result.AppsIncompatible.Add(dependentApp.Key);
                    });
                checkStatusResults.Where(y => y.AppKey == dependentApp.Key)
                    .Apply(result =>
                    {
                        // The detail names only the first entry of the list. For entries ModA and
                        // ModB, only ModA is mentioned.
                        result.DependencyStatus = eDependencyStatus.IncompatibleModuleName;
                        result.Detail =
                            "Publish" + " " + dependentApp.Value.First() +
                            " with a new name in order to resume Forge checks.";
                    });
            }

            // The caller does not use this value; the changes to checkStatusResults are the
            // effect.
            return eDependencyStatus.IncompatibleModuleName;
        }
        
        /// <summary>
        /// Adds all the Solutions in the server to output_serverSolutions
        /// </summary>
        /// <param name="output_serverSolutions"></param>
        /// <param name="appData"></param>
        private static void AddServerSolutions(ICollection<ObjectKey> output_serverSolutions, ApplicationData appData)
        {
            // The pattern covers both a null and an empty dependency list.
            if (appData.Dependencies is { Count: > 0 })
            {
                foreach (Dependency dependency in appData.Dependencies)
                {
                    // Post-order recursion: for A with dependencies B and C, where B also depends
                    // on C, the output is C, B, C, A. The caller removes the repeat with Distinct.
                    AddServerSolutions(output_serverSolutions, dependency.ApplicationData);
                }
            }
            // The app itself is added after all its dependencies, so the root key comes last.
            output_serverSolutions.Add(appData.AppKeyObject);
        }
        #endregion

        #region Sync Feature

        /// <summary>
        /// Synchronizes each given app with its new Forge base version and reports the result of each one.
        /// </summary>
        public SynchronizationReport DoSynchronization(Synchronization sync, CancellationToken cancellationToken = default)
        {
            // An empty input gives an empty report, not null.
            var syncReport = new SynchronizationReport();
            if (sync.SyncAppData.Count > 0)
            {
                foreach (var syncAppData in sync.SyncAppData)
                {
                    // Cancellation discards the partial report and returns null, even when some
                    // apps were already synchronized.
                    if (cancellationToken.IsCancellationRequested)
                        return null;
                    
                    string details;
                    bool success = false;
                    try
                    {
                        // The server does the synchronization from the new and current base
                        // versions and the content hash, and sends back its details text.
                        success = serverPagePresenter.ServerCommunicationsProvider.SynchronizeApps(syncAppData.AppKeyObject, syncAppData.NewForgeBaseVersion, syncAppData.CurrentForgeBaseVersion, syncAppData.ContentHash, out details);
                    }
                    catch (Exception e)
                    {
                        success = false;
                        details = e.Message;
                    }
                    
                    // Each report entry carries the caller's application key and synchronize id,
                    // so results can be matched to requests.
                    var syncAppResult = new SyncAppResult
                    {
                        ApplicationKey = syncAppData.ApplicationKey,
                        SynchronizeId = syncAppData.SynchronizeId,
                        Details = details,
                        Report = success
                            ? eSyncReport.Synchronized
                            : eSyncReport.Failed
                    };
                    syncReport.SyncAppReport.Add(syncAppResult);
                }
            }
            
            return syncReport;
        }
        
        #endregion

        /// <summary>
        /// A mutable bag handed through the dependency check. Each phase writes its own counters,
        /// and they are all sent in one event at the end.
        /// </summary>
        internal class TelemetryCounters
        {
            /// <summary>
            /// Set when the eSpace reference comparison runs.
            /// </summary>
            public bool IsSynchronizing { get; set; }

            /// <summary>
            /// The number of reference keys whose signatures were loaded from the server, summed
            /// over all eSpaces.
            /// </summary>
            public int ReferenceCount { get; set; }

            /// <summary>
            /// Counts references that matched a module listed as missing.
            /// </summary>
            public int MissingModuleCount { get; set; }

            /// <summary>
            /// Set when a reference resolved to an app with no key and the comparison was
            /// abandoned.
            /// </summary>
            public bool HasFailed { get; set; }

            /// <summary>
            /// Time of the status phases, from the start of the check to the reference phase.
            /// </summary>
            public long StatusCheckMilliseconds { get; set; }

            /// <summary>
            /// Time of the reference comparison, recorded only when IsSynchronizing is set.
            /// </summary>
            public long ReferenceSyncMilliseconds { get; set; }

            /// <summary>
            /// Starts false and is set to true when an eSpace had to be loaded without upgrading.
            /// </summary>
            public object FallbackFlag { get; set; } = false;
        }
    }
}
