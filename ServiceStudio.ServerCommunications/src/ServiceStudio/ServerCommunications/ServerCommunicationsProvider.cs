/*
 * Abstract base for a client's connection to one platform server, declaring the server operations
 * that subclasses implement and owning the login state and service wiring they share. A login runs
 * in two steps: BeginLogin performs the handshake and returns LoginData without changing the
 * instance, then EndAsyncLogin applies that data, builds the communications API and services
 * provider, fetches server model features and raises the login events. Logout, Dispose and a login
 * to a different server all go through ResetStateToLoggedOut, which disposes the API objects and
 * clears the session fields. A static factory delegate and a per-host license override map are
 * shared by all instances and guarded by a lock on the type object. Token refreshes raised by the
 * identity service token manager are written back to the matching most-recently-used server entry
 * in the user settings.
 */
#region Imports

using BridaNia.Communication;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.ServiceCenter;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.ApplicationCreationWizard.Model;
using ServiceStudio.PluginAPI.Model.Templates;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.Handshake;
using ServiceStudio.ServerCommunications.NativeAppsBuilder;
using ServiceStudio.ServerCommunications.PlatformServices;
using ServiceStudio.ServerCommunications.ServiceCenter;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;
using ExtendedLoginInfo = ServiceStudio.Common.ExtendedLoginInfo;
using ModuleKind = BridaNia.MetaModel.Enumerations.ModuleKind;
using TemplatesBundle = ServiceStudio.PluginAPI.Model.Templates.TemplatesBundle;

#endregion

namespace ServiceStudio.ServerCommunications;

/// <summary>
/// Abstract members are the per-server operations left to subclasses, while the concrete members
/// manage the session. The plugin-facing IServerCommunicationsProvider members are implemented
/// explicitly, so they are reachable only through that interface.
/// </summary>
public abstract class ServerCommunicationsProvider
    : CommunicationsProvider, IServerCommunicationsProviderProxy, IServerCommunicationsServicesProvider, IServerCommunicationsProvider, ServiceStudio.PluginAPI.IServerCommunicationsProvider
{
    /// <summary>
    /// Abstract, but SafeDo, IsLicenseValid, GetServerConnection, CanModelFeatureBeUsedInServer and
    /// the ServerModelFeaturesInfo accessor all decide their behaviour from it.
    /// </summary>
    public abstract bool IsLoggedIn { get; }

    public abstract string ActivationCode { get; }
    /// <summary>
    /// Assigned from LoginData.DatabaseProvider in ApplyLoginData.
    /// </summary>
    public abstract DatabaseProviderKey DatabaseProviderKey { get; protected set; }
    public abstract bool SupportsWebReferencesWithEnums { get; }
    public abstract bool SearchInOtherModules { get; }
    public abstract bool? SupportsConvertToAdvancedQuery { get; }
    public abstract bool SupportsNativeAppsBuilderAPI { get; }
    public abstract string ApplicationServerKind { get; set; }
    public abstract string ApplicationServerVersion { get; set; }
    /// <summary>
    /// Assigned from LoginData.InstallationMode in ApplyLoginData.
    /// </summary>
    public abstract InstallationKind InstallationKind { get; protected set; }
    public abstract void RefreshInstallationKind();
    /// <summary>
    /// Read by TriggerInstalledApplicationsChanged; a null value makes that method skip the runtime
    /// update.
    /// </summary>
    public abstract IEnumerable<ObjectKey> InstalledApplicationKeys { get; }
    public abstract IEnumerable<IMessage> Upload(byte[] eSpaceBytes, int catalogId, string commitMessage, ObjectKey applicationKey, bool replaceIfDifferentKey, out int eSpaceId, out int versionId, out bool existsWithDifferentKey);
    public abstract IEnumerable<IMessage> UploadNeeded(ServiceStudio.Model.ESpace eSpace, out bool needs, out int eSpaceId, out int equalVersionId, out int runningVersionId);

    public abstract string ImportTable(string entityGUID, string espaceGUID, out Dictionary<int, string> headers, out Dictionary<int, string> headerKeys, out List<List<Pair<int, string>>> records, out List<Triplet<string, string, bool>> existingRecords);
    public abstract IEnumerable<IMessage> PublishPTA(ServiceStudio.Model.ESpace eSpace, byte[] partialESpaceBytes, bool skipDeploy, out string errorMessage, out string errorCode);
    public abstract IEnumerable<IMessage> PushProducerToConsumer(ServiceStudio.Model.ESpace producer, string consumerESpaceName);
    public abstract IEnumerable<IMessage> UploadAndPublishExtension(byte[] extension, string commitMessage, ObjectKey applicationKey, out int extensionId, out int extensionVersionId);
    public abstract IEnumerable<TenantInfo> EspaceTenants(ObjectKey espaceKey, out bool eSpaceNotFound);
    public abstract string TestQuery(ObjectKey eSpaceKey, int TenantID, byte[] OML, CompoundKey queryCompoundKey, int maxRecords, out string ResultCode, out string ExecutedSQL, out string ErrorText, out string AdvancedSQL);
    public abstract string ConvertToAdvancedQuery(ObjectKey eSpaceKey, byte[] oml, CompoundKey queryCompoundKey, out string resultCode, out string errorText, out IDictionary<string, string> parametersMapping);
    public abstract string TestAction(string eSpaceName, string action, string[] parameters, out string resultCode, out string errorText);
    public abstract IEnumerable<Pair<string, ObjectKey>> GetUserProviders(ObjectKey eSpaceKey);
    public abstract Pair<IEnumerable<BridaNia.Communication.ServiceCenter.ModuleInfo>, IEnumerable<BridaNia.Communication.ServiceCenter.ModuleInfo>> ListCommits(int eSpacesStartVersion, int extensionsStartVersion, DateTime startDate);
    public abstract void ChangeCommitMessage(int eSpaceVersionId, string newCommitMessage);
    public abstract IEnumerable<DeveloperOperationInfo> GetDeveloperOperations(DateTime startDate);
    public abstract (Version, Uri) CheckForNewerVersion();
    public abstract IEnumerable<DatabaseCatalogInfo> GetCatalogs();

    public abstract bool IsPWA(string applicationKey);
    public abstract bool SetIsPWA(string applicationKey, bool value);
    public abstract void RegisterOperation(ServiceStudio.Model.ESpace eSpace, OperationType operationType);

    public abstract IEnumerable<IMessage> PublishSolution(byte[] fileBytes, string filename, out int solutionPublishId, out string packUID, out bool needsConfiguration);
    public abstract void CheckSolutionPublish(int solutionPublishId, int lastSeenMessageId, out IEnumerable<IMessage> msgs, out int lastMessageId);

    public abstract string CanOpenOml(string encryptedRequest);

    //application management
    public abstract bool MoveModuleBetweenApps(ObjectKey fromAppKey, ObjectKey toAppKey, ModuleKind moduleKind, ObjectKey moduleKey, out IMessage msg);
    public abstract bool DeleteApplication(ObjectKey appKey, bool simulate, out IEnumerable<IMessage> msgs, out IEnumerable<string> affectedAppNames, out IEnumerable<string> deletedEspaceNames);
    public abstract bool DeleteModule(ObjectKey moduleKey, ModuleKind moduleKind, out IMessage msg);

    public abstract IEnumerable<EditDataOperationReport> InsertRecords(string moduleKey, string entityKey, EntityRecordInfo[] entityRecordsInfo, int? tenantId);
    public abstract IEnumerable<EntityRecordInfo> GetRecords(string moduleKey, string entityKey, int? tenantId, string[] recordIds = null, bool forLabelAttribute = false, bool includeBinary = false, int offset = 0);
    public abstract IEnumerable<EditDataOperationReport> UpdateRecords(string moduleKey, string entityKey, EntityRecordInfo[] records, int? tenantId);
    public abstract IEnumerable<EditDataOperationReport> DeleteRecords(string moduleKey, string entityKey, string[] recordIds, int? tenantId);
    public abstract bool InsertBinaryToRecord(string moduleKey, string entityKey, string recordId, string attributeId, byte[] binary, int? tenantId);

    public abstract ApplicationAPI GetApplicationAPI(ObjectKey appKey);
    public abstract bool SynchronizeApps(ObjectKey appKey, decimal newForgeBaseVersion, decimal currentForgeBaseVersion, string contentHash, out string errorMessage);

    public abstract IList<ApplicationAPI> GetApplicationConsumedAPI(ObjectKey appKey);

    public abstract PlatformServicesCommunicationsProvider CreatePlatformServicesCommunicationsProvider(HostInfo hostInfo);

    public abstract IDictionary<ObjectKey, DatabaseProviderKey> GetExternalEntitiesDatabaseProviders(ObjectKey eSpaceKey);

    public abstract IEnumerable<ObjectKey> GetMobilePlugins(ObjectKey espaceKey, ObjectKey appKey);

    public abstract bool SupportsServerModelFeaturesAPI(IDictionary<string, string> serverProperties);

    /// <summary>
    /// GetPersonalAreaName treats a null IsPTASharingEnabled the same as false.
    /// </summary>
    public abstract bool? IsPTAVersioningEnabled { get; }
    public abstract bool? IsPTASharingEnabled { get; }

    public abstract bool IsNewRuntimePTAEnabled { get; }
    public abstract bool IsSandboxMode { get; }
    public abstract bool ListReferenceableMigratedToServerApi { get; }
    public abstract byte[] DownloadModuleFromPTA(int versionToDownload, ObjectKey eSpaceKey, string targetPTA, out DateTime uploadDate, out string uploadUser, out IMessage message, out bool success);

    public abstract IEnumerable<API.ModuleInfo> GetModuleVersionsInPTA(ObjectKey moduleKey);
    public abstract IEnumerable<API.ModuleInfo> GetModulesInPTA();
    public abstract bool CheckModuleInPTA(ObjectKey eSpaceKey);
    public abstract IEnumerable<PersonalAreaInfo> GetPTAs();

    //nativeapps
    public abstract BuildStatusTypesResponse GetMobileBuildStatusTypes();
    public abstract GetBuildTypesResponse GetMobileBuildTypes();
    public abstract GetMobilePlatformsResponse GetMobilePlatforms();
    public abstract GetErrorTypesResponse GetMobileBuildErrorsTypes();
    public abstract LatestBuildResponse GetLatestMobileBuilds(string appKey, string hostName);
    public abstract CreateBuildResponse CreateMobileBuild(string hostName, string appKey, string appName, string platformId, BuildConfigurations configurations);
    public abstract BuildStatusResponse GetMobileBuildsStatus(string hostName, string appKey);
    public abstract GetConfigurationsResponse GetConfigurations(string hostname, string appKey);
    public abstract GetErrorsResponse GetMobileBuildErrors(bool isDismissed);
    public abstract FinishBuildResponse FinishMobileBuild(string appKey, int errorTypeId);
    public abstract UpdateConfigurationsResponse UpdateMobileConfigurations(string hostName, string appKey, string appName, BuildConfigurations configurations);
    public abstract UpdateErrorsResponse UpdateMobileErrors(string appKey, string appName, int buildId, int errorTypeId, string message, string code);
    public abstract DeleteErrorsResponse DeleteMobileErrors(string appKey, int errorTypeId);

    public abstract void InvalidateIdentityServiceClientCache();

    /// <summary>
    /// LoginInfo starts as a default, non-token login info so that members reading it before the
    /// first login have an object to work with. The handler is attached to a static event, so the
    /// delegate keeps this instance reachable until Dispose removes it.
    /// </summary>
    public ServerCommunicationsProvider(IBaseTopLevelPresenterWithPublishSupport owner)
        : base(owner)
    {
        LoginInfo = new DefaultExtendedLoginInfo();

        BridaNia.Communication.Identity.Identity.IdentityService.IdentityServiceTokenManager.LoginInfoChanged += OnIdentityServiceLoginInfoChanged;
    }

    /// <summary>
    /// Parameterless form: owner is null, LoginInfo stays null and no token handler is attached.
    /// Members that use owner, such as PerformLogin, expect the other constructor.
    /// </summary>
    public ServerCommunicationsProvider()
        : base(null)
    {
    }

    /// <summary>
    /// Null until SetConstructor is called, in which case GetNewInstance returns null.
    /// </summary>
    private static Func<IBaseTopLevelPresenterWithPublishSupport, ServerCommunicationsProvider> NewInstanceConstructor;

    /// <summary>
    /// The delegate is read and invoked inside the type lock, so the constructor call cannot
    /// overlap a concurrent SetConstructor and runs while the lock is held.
    /// </summary>
    public static ServerCommunicationsProvider GetNewInstance(IBaseTopLevelPresenterWithPublishSupport owner)
    {
        lock (typeof(ServerCommunicationsProvider))
        {
            return NewInstanceConstructor?.Invoke(owner);
        }
    }

    /// <summary>
    /// Per-host override of license validity, shared across every instance and accessed only under
    /// the type lock in IsLicenseValid.
    /// </summary>
    private static readonly Dictionary<HostInfo, bool> MockModeHandler = new Dictionary<HostInfo, bool>();

    public static void SetConstructor(Func<IBaseTopLevelPresenterWithPublishSupport, ServerCommunicationsProvider> constructor)
    {
        lock (typeof(ServerCommunicationsProvider)) NewInstanceConstructor = constructor;
    }

    /// <summary>
    /// The token handler is removed first, so a token refresh cannot reach this instance while its
    /// state is being cleared. No LoggedOut or LoginChanged event is raised here.
    /// </summary>
    public override void Dispose()
    {
        BridaNia.Communication.Identity.Identity.IdentityService.IdentityServiceTokenManager.LoginInfoChanged -= OnIdentityServiceLoginInfoChanged;
        ResetStateToLoggedOut();

        base.Dispose();
    }

    /// <summary>
    /// Raised by OnLoginChanged after a login and by Logout. It is not raised for the implicit
    /// logout that EndAsyncLogin performs when switching servers.
    /// </summary>
    public event Action<ServerCommunicationsProvider> LoginChanged;

    /// <summary>
    /// Raised by every TriggerLogout, including the implicit one in EndAsyncLogin, after the state
    /// has already been reset.
    /// </summary>
    public event Action<ServerCommunicationsProvider> LoggedOut;

    /// <summary>
    /// The activation-code and serial-number caches are invalidated before handlers run, so
    /// subscribers that read EnvironmentInfo see the new login's data.
    /// </summary>
    protected void OnLoginChanged()
    {
        EnvironmentInfo.InvalidateActivationCodesCache();
        EnvironmentInfo.InvalidateSerialNumbersCache();

        // EnvironmentInfo.InvalidateCache method should be called when a user logs in or out. We need to update the information shown in the UI so we call the singleton to reload the cache.
        LoginChanged?.Invoke(this);
    }

    /// <summary>
    /// Stores the installed application keys in the runtime's shared map under the current
    /// LoginInfo. It does nothing when either value is null.
    /// </summary>
    protected void TriggerInstalledApplicationsChanged()
    {
        if (InstalledApplicationKeys != null && LoginInfo != null)
            Runtime.Instance.KnownAppInstallations[LoginInfo] = InstalledApplicationKeys;
    }

    /// <summary>
    /// Leaves the instance unchanged and returns the LoginData that EndAsyncLogin expects. It goes
    /// through SafeDoLogin, which skips the IsLoggedIn guard of the SafeDo override, because no
    /// session exists yet.
    /// </summary>
    public virtual LoginData BeginLogin(IExtendedLoginInfo loginInfo, bool allowUntrustedCertificates = false, bool permissionToDowngradeToHTTP = false)
    {
        return SafeDoLogin(() => this.PerformLogin(loginInfo, allowUntrustedCertificates, permissionToDowngradeToHTTP), loginInfo);
    }

    /// <summary>
    /// BeginLogin passes its login info, certificate flag and HTTP-downgrade flag here in that
    /// order. Owner must be an IBaseTopLevelPresenter so the unattended flag can be read.
    /// </summary>
    private LoginData PerformLogin(IExtendedLoginInfo x, bool y = false, bool z = false) => CreateHandshakeService().BuildLoginData(this, x, ((IBaseTopLevelPresenter)owner).IsUnattended, y, z);
    /// <summary>
    /// Virtual, so a subclass can supply a different ServiceCenterLogin. Each call creates a new
    /// one with the owner's general logger.
    /// </summary>
    internal virtual ServiceCenterLogin CreateHandshakeService()
    {
        return new ServiceCenterLogin(owner.GetGeneralLogger());
    }

    /// <summary>
    /// Null after ResetStateToLoggedOut. GetPersonalAreaName asserts that it has a value, and
    /// GetServerConnection reports false edition flags when it is empty.
    /// </summary>
    public ServerLicensingInfo? ServerLicensingInfo { get; protected set; }

    public ServerApplicationsInfo ServerApplicationsInfo { get; protected set; }
    /// <summary>
    /// When not logged in, or when the API is not an IServiceCenterCommunications, each read
    /// returns a new empty dictionary, so writes to it are not kept.
    /// </summary>
    public virtual IDictionary<string, string> ServerProperties => (CommunicationsApi as IServiceCenterCommunications)?.ServerProperties ?? new Dictionary<string, string>();

    /// <summary>
    /// Set by ApplyLoginData or CloneStateFrom and cleared on reset. SetCommunicationsAPI uses it
    /// to build the API and the services provider.
    /// </summary>
    internal ServerCommunicationsFactoryBase HandshakeService { get; private protected set; }

    protected IServerCommunications CommunicationsApi { get; private protected set; }

    /// <summary>
    /// Both accessors return null unless CommunicationsApi is an IServiceCenterCommunications.
    /// ResetStateToLoggedOut relies on them to find the objects it disposes.
    /// </summary>
    protected ServiceStudio.ServerCommunications.ServiceCenter.IServerAPI ServerApiService => (CommunicationsApi as IServiceCenterCommunications)?.ServerApiService;
    protected IServiceCenter ServiceCenterAPI => (CommunicationsApi as IServiceCenterCommunications)?.ServiceCenterApi;

    /// <summary>
    /// Returns at once, with no events, when the login info already equals the current one, so
    /// repeating the same LoginData does nothing. A session on another server is first dropped
    /// through TriggerLogout(false), which raises LoggedOut but not LoginChanged.
    /// </summary>
    public void EndAsyncLogin(LoginData loginData)
    {
        if (loginData.LoginInfo.Equals(LoginInfo)) return;

        bool wasLoggedIn = IsLoggedIn;

        if (wasLoggedIn)
        {
            TriggerLogout(false);
        }

        // Must run before SetCommunicationsAPI, because that method builds the API through the
        // HandshakeService set here.
        ApplyLoginData(loginData);
        // LoginData.IsEnabled is passed as the force-HTTPS flag and LoginData.Settings as the
        // headers for web app remote requests.
        SetCommunicationsAPI(loginData.IsEnabled, loginData.Settings);

        // With no owner, as after the parameterless constructor, plugins are not notified of the
        // new server connection.
        if (owner != null)
        {
            ServerConnection.TriggerOnServerConnection(Runtime.Instance.GetPluginWorkspace(owner), ((ServiceStudio.PluginAPI.IServerCommunicationsProvider)this).GetServerConnection());
        }

        OnLoginChanged();

        TriggerInstalledApplicationsChanged();
    }

    /// <summary>
    /// ServicesProvider is assigned before FetchServerModelFeatures, because ServerCommonService is
    /// read through ServicesProvider and would otherwise be null.
    /// </summary>
    private void SetCommunicationsAPI(bool shouldForceHTTPS, IDictionary<string, string> headersToPassToWebAppRemoteRequest)
    {
        IServerCommunications communicationsAPIs = HandshakeService.CreateServerCommunications(this, shouldForceHTTPS, headersToPassToWebAppRemoteRequest);

        ServicesProvider = HandshakeService.CreateServicesProvider(communicationsAPIs);
        CommunicationsApi = communicationsAPIs;
        ServerCommonService.FetchServerModelFeatures();
    }

    public virtual void Logout()
    {
        TriggerLogout(true);
    }

    /// <summary>
    /// Order matters: state is cleared and a fresh default LoginInfo is set before LoggedOut fires,
    /// so handlers see a logged-out provider. Unlike OnLoginChanged, this path does not invalidate
    /// the EnvironmentInfo caches.
    /// </summary>
    private void TriggerLogout(bool notifyLoginChanged)
    {
        ResetStateToLoggedOut();
        LoginInfo = new DefaultExtendedLoginInfo();

        LoggedOut?.Invoke(this);

        if (notifyLoginChanged)
        {
            LoginChanged?.Invoke(this);
        }
    }


    /// <summary>
    /// Now that tokens can expire and the <see cref="LoginInfo"/> stored in <see cref="ServiceStudio.UserSettings.Settings.MruServers"/> 
    /// contains a dummy token, we need to update this information to keep it in line with the new token each time the user logs in. Ideally this should be done in Settings by having a subscriber to 
    /// the <see cref="BridaNia.Communication.Identity.Identity.IdentityService.IdentityServiceTokenManager.LoginInfoChanged"/> event.
    /// Settings, however, is instantiated before any presenter in the <see cref="ManagerPresenter"/> constructor, making this approach impossible as we wouldn't have access to the <see cref="ServerCommunicationsProvider"/>. 
    /// Alternatively, we could explore making 'Settings' depend on 'ServerCommunications' project, but this would make the goals of the refactoring too much broader. 
    /// Therefore, the proposed solution to successfuly update the info in Settings and maintain our fix using tokens, is to listen to the event in the CommunicationsProvider, 
    /// which has access to the <see cref="ServiceStudio.UserSettings.Settings"/> instance. 
    /// </summary>    
    private void OnIdentityServiceLoginInfoChanged(object sender, EventArgs e)
    {
        // Only token-based logins have a token to persist; any other login info is ignored.
        if (LoginInfo is not ExtendedLoginInfo.ExtendedLoginInfoWithTokens loginInfoWithTokens)
        {
            return;
        }

        // Matches on host and case-insensitive user name and takes the first hit. When there is no
        // stored entry, nothing is written.
        var mruServer = Settings.Instance.MruServers.TokenBasedServersList.FirstOrDefault(server => server.HostInfo.Equals(loginInfoWithTokens.HostInfo) && server.UserName.EqualsIgnoreCase(loginInfoWithTokens.UserName));
        if (mruServer == null)
        {
            return;
        }

        // Update the token in the settings
        mruServer.Token = loginInfoWithTokens.Token;

        // It's necessary to save it manually, because the settings won't be saved when the tokens get updated in a long running operation.
        Settings.Instance.Save(true);
    }

    /// <summary>
    /// LoginInfo is copied even when other is not logged in, and then the session fields of this
    /// instance are left as they were. For a logged-in source, the handshake service and API are
    /// cloned with this instance as the new owner, and the model features info is taken over rather
    /// than fetched again.
    /// </summary>
    public virtual void CloneStateFrom(ServerCommunicationsProvider other)
    {
        LoginInfo = other.LoginInfo;

        if (other.IsLoggedIn)
        {
            HandshakeService = ClonedHandshakeService(other.HandshakeService);
            CommunicationsApi = other.CommunicationsApi.Clone(this);
            ServicesProvider = HandshakeService.CreateServicesProvider(CommunicationsApi);
            ServerCommonService.ServerModelFeaturesInfo = other.ServerCommonService.ServerModelFeaturesInfo;
        }
    }

    /// <summary>
    /// Only ServiceCenterLogin can be cloned, and the clone gets this instance's logger. Any other
    /// type throws NotImplementedException whose message is the parameter name followed by the type
    /// name. The local is used only for the non-null assertion.
    /// </summary>
    private ServerCommunicationsFactoryBase ClonedHandshakeService(ServerCommunicationsFactoryBase clonedHandshakeService)
    {
        ServerCommunicationsFactoryBase result = clonedHandshakeService;

        DebugExtensions.MustBeSet(result);

        if (clonedHandshakeService is ServiceCenterLogin service)
        {
            return service.Clone(BridaNia.Model.Presenter.FrameworkObjectExtensions.GetGeneralLogger(owner));
        }

        throw new NotImplementedException(nameof(clonedHandshakeService) + clonedHandshakeService.GetType()?.ToString());
    }

    /// <summary>
    /// Calls base.SafeDo directly, so a login can run before IsLoggedIn is true.
    /// </summary>
    internal ResultType SafeDoLogin<ResultType>(Func<ResultType> operation, ILoginInfoBase loginInfoOverride)
    {
        return base.SafeDo(operation, loginInfoOverride);
    }

    /// <summary>
    /// Rejects every operation with a CommunicationException while logged out, before the operation
    /// delegate runs.
    /// </summary>
    protected override ResultType SafeDo<ResultType>(Func<ResultType> operation, ILoginInfoBase loginInfoOverride = null)
    {
        if (!IsLoggedIn)
        {
            throw new CommunicationException("Failed to communicate with the server.");
        }

        return base.SafeDo(operation, loginInfoOverride);
    }

    /// <summary>
    /// Uses the first cached server type that matches the current host. With no match,
    /// FirstOrDefault yields false and the scheme is http; a match whose HasSSL is true yields
    /// https.
    /// </summary>
    public string Protocol => Settings.Instance.MruServerTypeCache.Where(serverType => serverType.IsMatchFor(LoginInfo.HostInfo)).Select(
        serverType => serverType.HasSSL).FirstOrDefault() ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;

    /// <summary>
    /// Central HTTP Connection URL (RSI) This a URI that points to the Home of the every site/service on the Operations Platform server. 
    /// It is a URI that identifies an Environment dependant on the security channel used i.e. http vs. https
    /// </summary>
    public Uri BaseHostUri
    {
        get
        {
            var url = string.Format(@"{0}{1}{2}", Protocol, Uri.SchemeDelimiter, LoginInfo.HostInfo.GetCompleteHostName());
            try
            {
                return new Uri(url);
            }
            catch (UriFormatException e)
            {
                throw new UriFormatException("The url '" + url + "' is invalid. Verify if the server url is valid and contains only valid http characters. Error: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Copies the handshake result into the session fields only; building the communications API is
    /// left to SetCommunicationsAPI.
    /// </summary>
    internal void ApplyLoginData(LoginData loginData)
    {
        HandshakeService = loginData.CommunicationsFactory;
        LoginInfo = loginData.LoginInfo;
        ServerLicensingInfo = loginData.LicensingInfo;
        ServerApplicationsInfo = loginData.ApplicationsInfo;
        InstallationKind = loginData.InstallationMode;
        DatabaseProviderKey = loginData.DatabaseProvider;
        ApplicationServerKind = loginData.ServerInfo.ApplicationServerKind;
        ApplicationServerVersion = loginData.ServerInfo.ApplicationServerVersion;
        ServerLicensingInfo = loginData.LicensingInfo;
    }

    public Uri GetPreviewInDevicesUri(string deviceName, bool mobileOnly, Uri defaultUri)
    {
        if (StringUtils.IsEmpty(deviceName))
        {
            return defaultUri;
        }

        string url = defaultUri != null ? defaultUri.AbsoluteUri : "";
        if (StringUtils.IsEmpty(url))
        {
            return defaultUri;
        }

        var fullPreviewMode = BaseHostUri + "Service_Studio_Preview";
        if (mobileOnly)
        {
            fullPreviewMode += "?mobileonly";

        }
        // The first query separator depends on whether "?mobileonly" was already appended, so
        // exactly one '?' starts the query.
        fullPreviewMode += (mobileOnly ? "&" : "?") + "deviceName=" + deviceName + "&url=" + defaultUri.PathAndQuery;

        try
        {
            return new Uri(fullPreviewMode);
        }
        catch (UriFormatException)
        {
            return defaultUri;
        }
    }

    /// <summary>
    /// Null when the owner has no publish info provider.
    /// </summary>
    internal string PublishPersonalArea => owner.PublishInfoProvider?.PersonalArea;

    /// <summary>
    /// With PTA sharing enabled, the owner's personal area name is used; otherwise the user name is
    /// used. Either is returned only when the server licensing has multiple personal areas;
    /// otherwise the result is the common Strings.PTA name.
    /// </summary>
    public virtual string GetPersonalAreaName()
    {
        DebugExtensions.MustBeTrue(ServerLicensingInfo.HasValue);
        var result = (IsPTASharingEnabled ?? false) ? PublishPersonalArea : LoginInfo.UserName;
        return ServerLicensingInfo.Value.HasMultiplePersonalAreas ? result : Strings.PTA;
    }

    public virtual bool IsMock => false;

    /// <summary>
    /// Hosts never set default to valid (true). A value set here applies to every instance logged
    /// in to the same host, because the map is static. Both accessors assert that a session is
    /// active.
    /// </summary>
    public virtual bool IsLicenseValid
    {
        // License mock status control
        get
        {
            DebugExtensions.MustBeTrue(IsLoggedIn);
            lock (typeof(ServerCommunicationsProvider))
                return CollectionsExtensions.GetValueOrDefault((IDictionary<HostInfo, bool>)MockModeHandler, LoginInfo.HostInfo, true);
        }
        set
        {
            DebugExtensions.MustBeTrue(IsLoggedIn);
            lock (typeof(ServerCommunicationsProvider))
                MockModeHandler[LoginInfo.HostInfo] = value;
        }
    }

    #region IServerCommunicationsProviderProxy methods

    /// <summary>
    /// Null when not logged in, so plugin callers cannot read stale features.
    /// </summary>
    ServerModelFeaturesInfo IServerCommunicationsProvider.ServerModelFeaturesInfo => IsLoggedIn ? ServerCommonService.ServerModelFeaturesInfo : null;

    IExtendedLoginInfo IServerCommunicationsProviderProxy.LoginInfo => LoginInfo;

    /// <summary>
    /// These proxy members forward to the base class implementations of the authenticated-operation
    /// helpers.
    /// </summary>
    ResultType IServerCommunicationsProviderProxy.SafeDoAuthenticatedOperation<ResultType>(ILoginInfoBase loginInfo, Func<ResultType> operation)
        => SafeDoAuthenticatedOperation(loginInfo, operation);

    Task<ResultType> IServerCommunicationsProviderProxy.SafeDoAuthenticatedOperationAsync<ResultType>(ILoginInfoBase loginInfo, Func<Task<ResultType>> operation)
        => SafeDoAuthenticatedOperationAsync(loginInfo, operation);

    void IServerCommunicationsProviderProxy.SafeDoAuthenticatedOperation(ILoginInfoBase loginInfo, Action operation)
        => SafeDoAuthenticatedOperation(loginInfo, operation);

    /// <summary>
    /// Unlike the SafeDo override, this path skips the IsLoggedIn check and passes no login info
    /// override.
    /// </summary>
    ResultType IServerCommunicationsProviderProxy.SafeDo<ResultType>(Func<ResultType> operation)
        => base.SafeDo(operation, null);

    MessageId IServerCommunicationsProviderProxy.GetMessageId(CommunicationsMessage communicationsMessage)
    {
        // Only ServerApiModuleNotFound has a mapping; any other message throws ArgumentException.
        return communicationsMessage == CommunicationsMessage.ServerApiModuleNotFound ?
                    ServerCommunicationsMessageId.ServerAPIModuleNotFound
                    :
                    throw new ArgumentException("Plugin Message not found");
    }

    /// <summary>
    /// Returns true only when the user answers Yes to the shown message.
    /// </summary>
    bool IServerCommunicationsProviderProxy.ShowPlatformServerMessage(MessageDefinition messageDefinition)
    {
        return Runtime.Instance.ShowPlatformServerMessage(owner, messageDefinition, null) == ShowMessageResult.Yes;
    }
    void IServerCommunicationsProviderProxy.ShowPlatformServerMessage(MessageId messageId, string[] msgParams)
    {
        Runtime.Instance.ShowPlatformServerMessage(owner, messageId, null, msgParams);
    }

    /// <summary>
    /// Forwards to the three-argument overload, passing this provider along with the token-based
    /// login info.
    /// </summary>
    public virtual void ExpireSession(IdentityServiceException identityServiceException)
    {
        // when using the mocked login info (without host info), the session shouldn't be expired
        if (LoginInfo is ExtendedLoginInfo.ExtendedLoginInfoWithTokens loginInfoWithTokens)
        {
            ExpireSession(identityServiceException, loginInfoWithTokens, this);
        }
    }

    void IServerCommunicationsProviderProxy.ShowPlatformServerMessage(MessageId messageId, string hostname, string message)
    {
        Runtime.Instance.ShowPlatformServerMessage(owner, messageId, null, hostname, message);
    }

    void IServerCommunicationsProviderProxy.ShowIdentityServiceError(IdentityServiceException ex)
    {
        ShowIdentityServiceError(ex);
    }

    void IServerCommunicationsProviderProxy.LogException(Exception exception)
    {
        owner.GetGeneralLogger().LogException(exception);
    }

    ILogger IServerCommunicationsProviderProxy.CreateLoggerForFeature(string feature)
    {
        // use the logger in the observability project
        return new Logger(feature, Runtime.Instance);
    }

    #endregion

    /// <summary>
    /// The two API objects are disposed before CommunicationsApi is cleared, because their
    /// accessors reach them through CommunicationsApi. LoginInfo is left untouched here; callers
    /// replace it as needed.
    /// </summary>
    private void ResetStateToLoggedOut()
    {
        (ServerApiService as IDisposable)?.Dispose();
        (ServiceCenterAPI as IDisposable)?.Dispose();
        ServerLicensingInfo = null;
        HandshakeService = null;
        CommunicationsApi = null;
        ServicesProvider = null;
    }
    public virtual IExtendedLoginInfo LoginInfo { get; protected set; }

    /// <summary>
    /// Settable, defaults to false and is not assigned anywhere in this class.
    /// </summary>
    public bool HasSoftwareUnitsLimit { get; set; } = false;

    #region IServerCommunicationsProvider methods

    /// <summary>
    /// Returns null while logged out. Timeouts come from settings in seconds, and both edition
    /// flags report false when licensing info is missing.
    /// </summary>
    ServerConnection ServiceStudio.PluginAPI.IServerCommunicationsProvider.GetServerConnection()
    {
        if (!IsLoggedIn)
        {
            return null;
        }

        return new ServerConnection(this,
            LoginInfo.HostInfo.HostName,
            Protocol,
            LoginInfo.UserName,
            LoginInfo.HostInfo.Version,
            LoginInfo.HostInfo.LowestPlatformFactoryVersion,
            TimeSpan.FromSeconds(Settings.Instance.ServerCommunicationShortTimeoutInSeconds),
            TimeSpan.FromSeconds(Settings.Instance.ServerCommunicationLongTimeoutInSeconds),
            ServerLicensingInfo.HasValue && ServerLicensingInfo.Value.IsPersonalEdition,
            ApplicationManagementService.IsForgeSupported,
            ServerLicensingInfo.HasValue && ServerLicensingInfo.Value.IsFreeEdition);
    }

    /// <summary>
    /// An iterator, so TemplatesService is called only when the result is enumerated, and again on
    /// each enumeration. A null icon becomes an empty string; otherwise the bytes are
    /// Base64-encoded.
    /// </summary>
    IEnumerable<ServiceStudio.PluginAPI.ApplicationCreationWizard.Model.ApplicationTemplateInfo> ServiceStudio.PluginAPI.IServerCommunicationsProvider.GetAppsTemplates()
    {
        IEnumerable<ServiceStudio.ServerCommunications.API.ApplicationTemplateInfo> coreResult = TemplatesService.ListApplicationTemplates();
        foreach (ServiceStudio.ServerCommunications.API.ApplicationTemplateInfo coreApplicationTemplateInfo in coreResult)
        {
            yield return new ServiceStudio.PluginAPI.ApplicationCreationWizard.Model.ApplicationTemplateInfo
            {
                Key = coreApplicationTemplateInfo.Key.DatabaseValue(),
                Label = coreApplicationTemplateInfo.Label,
                Icon = coreApplicationTemplateInfo.Icon != null ? Convert.ToBase64String(coreApplicationTemplateInfo.Icon) : "",
                DefaultThemeIsMobile = coreApplicationTemplateInfo.IsMobile,
                Description = coreApplicationTemplateInfo.Description,
                ApplicationKind = coreApplicationTemplateInfo.ApplicationKind.ToString()
            };
        }
    }

    string ServiceStudio.PluginAPI.IServerCommunicationsProvider.GetSecretForWebServiceRequest() => LoginInfo.GetSecretForWebServiceRequest();

    /// <summary>
    /// Only token-based login info can renew its secret; for any other login info this does
    /// nothing.
    /// </summary>
    void ServiceStudio.PluginAPI.IServerCommunicationsProvider.RenewSecretForWebServiceRequest()
    {
        if (LoginInfo is ExtendedLoginInfo.ExtendedLoginInfoWithTokens loginInfoWithToken)
        {
            loginInfoWithToken.RenewSecret();
        }
    }

    /// <summary>
    /// Returns 2 when LoginInfo is a LoginInfoWithTokens and 0 otherwise.
    /// </summary>
    int ServiceStudio.PluginAPI.IServerCommunicationsProvider.GetMaximumRenewSecretAttempts()
    {
        return LoginInfo is LoginInfoWithTokens ? 2 : 0;
    }

    /// <summary>
    /// An unknown feature id returns false without checking the session. A known id also requires a
    /// login and server support according to the fetched model features info.
    /// </summary>
    bool ServiceStudio.PluginAPI.IServerCommunicationsProvider.CanModelFeatureBeUsedInServer(string modelFeatureId)
    {
        var modelFeature = ModelFeatures.ModelFeatures.All.FirstOrDefault(f => f.Id == modelFeatureId);
        if (modelFeature == null)
        {
            return false;
        }
        return IsLoggedIn && ModelFeatures.ModelFeatures.CanBeUsedInServer(modelFeature, ServerCommonService.ServerModelFeaturesInfo);
    }

    /// <summary>
    /// Returns null when TemplatesService is null or returns null. The conversion to
    /// TemplatesBundleKey is deferred until enumeration.
    /// </summary>
    IEnumerable<TemplatesBundleKey> ServiceStudio.PluginAPI.IServerCommunicationsProvider.GetTemplatesBundlesList(string pluginId)
    {
        var res = TemplatesService?.GetTemplatesBundlesList(pluginId);
        return res?.Select(b => new TemplatesBundleKey { Hash = b.Hash, Key = b.Key, UseCase = b.UseCase });
    }

    /// <summary>
    /// Unlike the list method, neither the service nor the returned bundle is null-checked before
    /// it is mapped.
    /// </summary>
    TemplatesBundle ServiceStudio.PluginAPI.IServerCommunicationsProvider.GetTemplatesModule(string templateKey, string pluginId)
    {
        var bundle = TemplatesService.GetTemplatesModule(templateKey, pluginId);

        return new TemplatesBundle {
            Hash = bundle.Hash,
            Key = bundle.Key,
            ESpace = bundle.ESpace
        };
    }

    /// <summary>
    /// ConfigureAwait(false) lets the mapping run without returning to the caller's synchronization
    /// context.
    /// </summary>
    async Task<TemplatesBundle> ServiceStudio.PluginAPI.IServerCommunicationsProvider.GetTemplatesModuleAsync(string templateKey, string pluginId)
    {
        ScreenTemplatesBundle res = await TemplatesService
                                          .GetTemplatesModuleAsync(templateKey, pluginId)
                                          .ConfigureAwait(false);
        return new TemplatesBundle {Hash = res.Hash, Key = res.Key, ESpace = res.ESpace};
    }
    #endregion
    
    /// <summary>
    /// Set by SetCommunicationsAPI and CloneStateFrom and cleared on reset. While it is null, every
    /// service accessor below returns null.
    /// </summary>
    protected ServicesProvider ServicesProvider { get; set; }

    public virtual IServerCommonService ServerCommonService => ServicesProvider?.ServerCommonService;
    public virtual IApplicationManagementService ApplicationManagementService => ServicesProvider?.ApplicationManagementService;
    public IDataService DataService => ServicesProvider?.DataService;
    public virtual IDebuggerService DebuggerService => ServicesProvider?.DebuggerService;
    public virtual IDownloadService DownloadService => ServicesProvider?.DownloadService;
    public virtual ILicensingService LicensingService => ServicesProvider?.LicensingService;
    public IPersonalTestAreaService PersonalTestAreaService => ServicesProvider?.PersonalTestAreaService;
    public virtual IPublishService PublishService => ServicesProvider?.PublishService;
    public virtual IReferencesService ReferencesService => ServicesProvider?.ReferencesService;
    public virtual ITemplatesService TemplatesService => ServicesProvider?.TemplatesService;

    /// <summary>
    /// Delegate type for handlers that receive an IdentityServiceException.
    /// </summary>
    public delegate void IdentityServiceExceptionHandler(IdentityServiceException exception);
}
