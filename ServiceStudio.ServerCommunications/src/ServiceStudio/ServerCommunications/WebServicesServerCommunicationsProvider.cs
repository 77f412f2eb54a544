/*
 * Implements the server communications provider over web service calls, turning each editor
 * request into a call on the service center API, the server API service or the native apps builder
 * client. Nearly every remote call takes the user name and request secret from LoginInfo and runs
 * inside SafeDoAuthenticatedOperation or SafeDo, both inherited from the base provider. Out
 * parameters are first captured in locals and copied out after the call returns. Installation
 * kind, database provider key and application server details are held in fields: a handshake
 * refresh fills them, cloning copies them and the LoggedOut handler resets the kind, the key and
 * the installed application keys. Several capability flags are read from the server property map
 * by comparing a property value with a resource string.
 */
#region   --- Using List --------------------------------

using ServiceStudio.EditData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using BridaNia.Communication;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Communication.Identity.Login;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.MetaModel.CompoundKeys;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.NativeAppsBuilder;
using ServiceStudio.ServerCommunications.PlatformServices;
using ServiceStudio.ServerCommunications.ServiceCenter;
using ModuleInfo = BridaNia.Communication.ServiceCenter.ModuleInfo;
using ModuleKind = BridaNia.MetaModel.Enumerations.ModuleKind;
using ReferenceInfo = BridaNia.Communication.ServiceCenter.ReferenceInfo;
using BridaNia.Communication.Identity;

#endregion

namespace ServiceStudio.ServerCommunications
{
    /// <summary>
    /// Concrete provider that backs the abstract ServerCommunicationsProvider members with remote
    /// service calls, keeping a little per-session state in the fields below.
    /// </summary>
    public class WebServicesServerCommunicationsProvider : ServerCommunicationsProvider
    {
        #region Members

        /// <summary>
        /// Starts as Development and returns to Development on logout; RefreshInstallationKind
        /// replaces it with the value the handshake service reports.
        /// </summary>
        private InstallationKind isInstallationKind = InstallationKind.Development;
        /// <summary>
        /// Only the logout handler writes this field here, so InstalledApplicationKeys returns null
        /// unless a base class member sets it.
        /// </summary>
        private IEnumerable<ObjectKey> installedApplicationKeys = null;
        /// <summary>
        /// Filled as an out parameter of GetInstallationKind in RefreshInstallationKind. GetCatalogs
        /// dereferences it through DatabaseProviderKey, so that path expects a handshake to have
        /// run first.
        /// </summary>
        private DatabaseProviderKey databaseProviderKey = null;
        /// <summary>
        /// Starts as an empty info object, so the ApplicationServerKind and
        /// ApplicationServerVersion getters fall back to resource strings until setters or cloning
        /// supply values.
        /// </summary>
        private ApplicationServerInfo applicationServerInfo = new ApplicationServerInfo();

        /// <summary>
        /// Created once in the constructor over the inherited RestService; every mobile build
        /// member near the end of the class goes through it.
        /// </summary>
        private readonly INativeAppsBuilderServices nativeAppsBuilderServices;
        #endregion



        #region    --- Public Methods ----------------------

        /// <summary>
        /// The static constructor runs once, before the first instance is created or a static
        /// member is used, so these process-wide HTTP settings are applied a single time.
        /// </summary>
        static WebServicesServerCommunicationsProvider()
        {
            // The ServicePointManager settings are applied only while the
            // DeprecateServicePointManagerUsages feature flag is off; with it on, the framework
            // defaults stay in place.
            if (!FeaturesProvider.Values.DeprecateServicePointManagerUsages)
            {
                // Allows up to 10 concurrent connections per host, sets a 1000 ms idle timeout for
                // pooled connections and turns off the Expect 100-Continue handshake for request
                // bodies.
                ServicePointManager.DefaultConnectionLimit = 10;
                ServicePointManager.MaxServicePointIdleTime = 1000;
                ServicePointManager.Expect100Continue = false;
            }
        }

        /// <summary>
        /// Passes the owning presenter to the base class, which stores it as owner; the publish
        /// info provider and edit data checks below read it.
        /// </summary>
        public WebServicesServerCommunicationsProvider(IBaseTopLevelPresenterWithPublishSupport owner) : base(owner)
        {
            // RestService comes from the base class and must be usable when the constructor runs,
            // since the client is built from it here.
            nativeAppsBuilderServices = new NativeAppsBuilderClient(RestService);
            // Subscribes to the provider's own LoggedOut event so that session-derived state is
            // cleared when the user logs out.
            LoggedOut += LoggedOutHandler;
        }

        public override string ActivationCode
        {
            get
            {
                return EnvironmentInfo.LastActivationCode;
            }
        }

        /// <summary>
        /// A session counts as logged in only when a services provider exists and LoginInfo is a
        /// real login, since a DefaultExtendedLoginInfo does not count.
        /// </summary>
        public override bool IsLoggedIn
        {
            get
            {
                // For example, a provider whose LoginInfo is a DefaultExtendedLoginInfo reports
                // false even with ServicesProvider set, so SupportsWebReferencesWithEnums returns
                // true and RegisterOperation sends nothing.
                return (ServicesProvider != null && (LoginInfo != null && !(LoginInfo is DefaultExtendedLoginInfo)));
            }
        }

        /// <summary>
        /// Copies licensing, application lists, installation kind, database provider key and
        /// application server info from another provider, then lets the base class copy its state
        /// and raises the login-changed notification.
        /// </summary>
        public override void CloneStateFrom(ServerCommunicationsProvider serverCommunicationsProviderToClone)
        {
            // The direct cast throws InvalidCastException when the source is a different provider
            // type, so cloning works only between web service providers.
            WebServicesServerCommunicationsProvider webServicesCommunications = (WebServicesServerCommunicationsProvider)serverCommunicationsProviderToClone;

            ServerLicensingInfo = webServicesCommunications.ServerLicensingInfo;
            ServerApplicationsInfo = webServicesCommunications.ServerApplicationsInfo;
            
            isInstallationKind = webServicesCommunications.isInstallationKind;
            databaseProviderKey = webServicesCommunications.databaseProviderKey;
            applicationServerInfo = webServicesCommunications.applicationServerInfo;
            
            // The untrusted-certificate setting is copied only when this provider already has a
            // service center API; it becomes false when the source has none.
            if (ServiceCenterAPI != null)
                ServiceCenterAPI.AllowUntrustedCertificates = webServicesCommunications.ServiceCenterAPI?.AllowUntrustedCertificates ?? false;

            // The base state is copied before OnLoginChanged so that listeners see the cloned
            // login when they react.
            base.CloneStateFrom(serverCommunicationsProviderToClone);
            OnLoginChanged();
        }

        /// <summary>
        /// Puts the database provider key, installation kind and installed application keys back to
        /// their initial values, so a later GetCatalogs needs a fresh handshake before it can read
        /// the key.
        /// </summary>
        private void LoggedOutHandler(ServerCommunicationsProvider ap)
        {
            databaseProviderKey = null;
            isInstallationKind = InstallationKind.Development;
            installedApplicationKeys = null;
        }

        /// <summary>
        /// Uploads a module file to the given catalog and returns the server messages; the ids and
        /// the different-key flag come back through out parameters.
        /// </summary>
        public override IEnumerable<IMessage> Upload(byte[] eSpaceBytes, int catalogId, string commitMessage, ObjectKey applicationKey, bool replaceIfDifferentKey, out int eSpaceId, out int versionId, out bool existsWithDifferentKey)
        {
            // Lambdas in C# cannot capture out parameters, so the service call writes into these
            // locals, which are copied to the out parameters after the call.
            int localESpaceId = 0;
            int localVersionId = 0;
            bool localExistsWithDifferentKey = false;

            // If the wrapper returns without running the call, the out values keep their zero and
            // false defaults.
            var upload = SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.Upload(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceBytes, catalogId, commitMessage, applicationKey, replaceIfDifferentKey, out localESpaceId, out localVersionId, out localExistsWithDifferentKey));

            eSpaceId = localESpaceId;
            versionId = localVersionId;
            existsWithDifferentKey = localExistsWithDifferentKey;

            return upload;
        }

        public override IEnumerable<IMessage> UploadNeeded(ESpace eSpace, out bool needs, out int eSpaceId, out int equalVersionId, out int runningVersionId)
        {
            bool localNeeds = false;
            int localESpaceId = 0;
            int localEqualVersionId = 0;
            int localRunningVersionId = 0;
            bool needsTuples = false;

            // Builds the authenticated call explicitly and wraps it in SafeDo, sending the module
            // key and its serialized content hash so the server can compare them with what it
            // already holds.
            var uploadNeeded = SafeDo(() => AuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.UploadNeeded(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpace.Key.DatabaseValue(), eSpace.ContentHash.SerializeToString(), out localNeeds, out localESpaceId, out localEqualVersionId, out needsTuples, out localRunningVersionId), this));

            needs = localNeeds;
            eSpaceId = localESpaceId;
            equalVersionId = localEqualVersionId;
            runningVersionId = localRunningVersionId;

            return uploadNeeded;
        }

        /// <summary>
        /// Fetches an entity's table data for import; all four out collections start empty, so they
        /// are non-null unless the service call replaces them.
        /// </summary>
        public override string ImportTable(string entityGUID, string espaceGUID,
            out Dictionary<int, string> headers, out Dictionary<int, string> headerKeys,
            out List<List<Pair<int, string>>> records, out List<Triplet<string, string, bool>> existingRecords)
        {
            var localHeaders = new Dictionary<int, string>();
            var localHeaderKeys = new Dictionary<int, string>();
            var localRecords = new List<List<Pair<int, string>>>();
            var localExistingRecords = new List<Triplet<string, string, bool>>();

            string result = SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.ImportTable(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), entityGUID,
                espaceGUID, out localHeaders, out localHeaderKeys, out localRecords, out localExistingRecords));

            headers = localHeaders;
            headerKeys = localHeaderKeys;
            records = localRecords;
            existingRecords = localExistingRecords;

            return result;
        }


        /// <summary>
        /// Publishes a partial module file to the personal area taken from the owner's publish info
        /// provider, returning messages plus the error message and code.
        /// </summary>
        public override IEnumerable<IMessage> PublishPTA(ESpace eSpace, byte[] partialESpaceBytes, bool skipDeploy, out string errorMessage, out string errorCode)
        {
            string localErrorMessage = null;
            string localErrorCode = null;

            var publishPTA = SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.PublishPTA(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpace.DisplayName, partialESpaceBytes, eSpace.Key.DatabaseValue(), skipDeploy, owner.PublishInfoProvider.PersonalArea, out localErrorMessage, out localErrorCode));

            errorMessage = localErrorMessage;
            errorCode = localErrorCode;

            return publishPTA;
        }



        /// <summary>
        /// Records an operation for the module on the server on a best-effort basis: any exception
        /// is swallowed, so this call never fails for its caller.
        /// </summary>
        public override void RegisterOperation(ESpace eSpace, OperationType operationType)
        {
            try
            {
                // Nothing is sent unless IsLoggedIn holds, and unlike the other calls no request
                // secret is passed, only the user name.
                if (IsLoggedIn)
                    ServiceCenterAPI.RegisterOperation(LoginInfo.UserName, eSpace.DisplayName, (int)operationType);

            }
            catch
            {
            }
        }

        /// <summary>
        /// Pings the producer eSpace in its personal area (Producer mode) before the push. Both steps sit inside one
        /// SafeDo, so a failed ping stops the push.
        /// </summary>
        public override IEnumerable<IMessage> PushProducerToConsumer(ESpace producer, string consumerESpaceName)
        {
            return SafeDo(() =>
            {
                ServicesProvider.ServerCommonService.PingESpace(producer.Name, PingESpaceMode.Producer);

                return AuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.PushProducerToConsumer(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), producer.Name, consumerESpaceName), this);
            });
        }


        /// <summary>
        /// Uploads and publishes an extension, returning messages and the new extension and version
        /// ids.
        /// </summary>
        public override IEnumerable<IMessage> UploadAndPublishExtension(byte[] extension, string commitMessage, ObjectKey applicationKey, out int extensionId, out int extensionVersionId)
        {
            int localExtensionId = -1;
            int localExtensionVersionId = -1;

            // The finally block assigns the out parameters on every exit path; each stays -1 when
            // the service call never sets it.
            try
            {
                return SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.UploadAndPublishExtension(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), extension, commitMessage, applicationKey, out localExtensionId, out localExtensionVersionId));
            }
            finally
            {
                extensionId = localExtensionId;
                extensionVersionId = localExtensionVersionId;
            }
        }

        public static string GetVersionString()
        {
            return Common.Versioning.Version.VersionString();
        }

        public static string GetLastUpgradeVersionString()
        {
            return LastUpgradeVersion.Value.VersionString();
        }

        public override InstallationKind InstallationKind
        {
            get
            {
                return isInstallationKind;
            }
            protected set
            {
                isInstallationKind = value;
            }
        }

        public override IEnumerable<ObjectKey> InstalledApplicationKeys
        {
            get
            {
                return installedApplicationKeys;
            }
        }

        public override DatabaseProviderKey DatabaseProviderKey
        {
            get
            {
                return databaseProviderKey;
            }
            protected set
            {
                databaseProviderKey = value;
            }
        }

        /// <summary>
        /// Returns the stored server kind, or a resource string when it is null or empty; the
        /// setter writes into the shared applicationServerInfo object.
        /// </summary>
        public override string ApplicationServerKind
        {
            get
            {
                if (!applicationServerInfo.ApplicationServerKind.IsNullOrEmpty())
                    return applicationServerInfo.ApplicationServerKind;

                // A clone shares the same applicationServerInfo object, so setting this value on
                // one provider also changes what the other reports.
                return StringResolver.GetString(8133);
            }
            set
            {
                applicationServerInfo.ApplicationServerKind = value;
            }
        }

        public override string ApplicationServerVersion
        {
            get
            {
                if (!applicationServerInfo.ApplicationServerVersion.IsNullOrEmpty())
                    return applicationServerInfo.ApplicationServerVersion;

                return StringResolver.GetString(8153);
            }
            set
            {
                applicationServerInfo.ApplicationServerVersion = value;
            }
        }

        /// <summary>
        /// Reports support unconditionally while logged out; once logged in, it depends on one
        /// server property equalling a resource string.
        /// </summary>
        public override bool SupportsWebReferencesWithEnums
        {
            get
            {
                // GetValueOrDefault gives null for a missing key, and null never equals a resource
                // string, so a logged-in server without the property reports false.
                return !IsLoggedIn || ServerProperties.GetValueOrDefault(StringResolver.GetString(8175)) == StringResolver.GetString(8072);
            }
        }

        public override bool SearchInOtherModules
        {
            get
            {
                var searchUpgrade = ServerProperties.GetValueOrDefault(StringResolver.GetString(8067));
                return searchUpgrade == StringResolver.GetString(8086);
            }
        }

        /// <summary>
        /// Three-valued: null when the server property is absent, otherwise whether it equals the
        /// expected value.
        /// </summary>
        public override bool? SupportsConvertToAdvancedQuery
        {
            get
            {
                var queryLanguage = ServerProperties.GetValueOrDefault(StringResolver.GetString(8105));
                // The null-conditional Equals turns a missing property into null instead of false,
                // so callers can tell an unknown server apart from one without the feature.
                return queryLanguage?.Equals(StringResolver.GetString(8008));
            }
        }

        /// <summary>
        /// False unless the server property is present and exactly equal, case included, to the
        /// expected resource string.
        /// </summary>
        public override bool SupportsNativeAppsBuilderAPI
        {
            get
            {
                var flag = false;

                var mobileAppsBuild = ServerProperties.GetValueOrDefault(StringResolver.GetString(8003));

                if (mobileAppsBuild != null)
                {
                    flag = mobileAppsBuild.Equals(StringResolver.GetString(8046));
                }

                return flag;
            }
        }

        /// <summary>
        /// Without licensing info this defaults to false rather than failing.
        /// </summary>
        public override bool IsSandboxMode
        {
            get
            {
                return ServerLicensingInfo?.IsSandboxMode ?? false;
            }
        }

        #endregion
        #region   --- Privates Methods  -------------------

        /// <summary>
        /// Asks the handshake service for the installation kind and stores the database provider
        /// key it returns, updating both pieces of state at once.
        /// </summary>
        public override void RefreshInstallationKind()
        {
            // Throws a CommunicationException when logged out or when no handshake service is
            // available, leaving the previous kind and key in place.
            if (!IsLoggedIn || HandshakeService == null)
                throw new CommunicationException(StringResolver.GetString(8033));

            // The out argument writes straight into the databaseProviderKey field, so the key
            // changes on every call that reaches this line.
            isInstallationKind = HandshakeService.GetInstallationKind(out databaseProviderKey);
        }

        /// <summary>
        /// Lists the database catalogs available for upload, returns none when the build info
        /// contains one marker, and raises an error when a single catalog exists and the build info
        /// does not match another marker.
        /// </summary>
        public override IEnumerable<DatabaseCatalogInfo> GetCatalogs()
        {
            // Starts as an empty string so the build info checks below have a value even when the
            // service call leaves it unchanged.
            string buildInfo = "";
            var availableCatalogs = SafeDoAuthenticatedOperation(LoginInfo, () =>ServiceCenterAPI.ListCatalogs(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), out buildInfo));

            // The build info comparison ignores case, so a marker in any casing gives an empty
            // catalog list.
            if (buildInfo.ContainsIgnoreCase(StringResolver.GetString(8060)))
                return Enumerable.Empty<DatabaseCatalogInfo>();

            // A single catalog counts as an error unless the lower-cased build info equals the
            // given resource string; with two or more catalogs the list is returned as is.
            if (availableCatalogs.IsSingle() &&
                (buildInfo.ToLowerInvariant() != StringResolver.GetString(7937)))
            {
                var existingCatalogName = availableCatalogs.First().Name;

                // The message carries the existing catalog name and a schema name looked up by the
                // serialized database provider key, so a missing key in DBKindSchemaName throws
                // instead.
                throw new CommunicationExceptionWithMessageId(ServerCommunicationsMessageId.ErrorSelectingCatalogForUpload, existingCatalogName, ServerProcessOrchestrationConstants.DBKindSchemaName[DatabaseProviderKey.Serialize()]);
            }

            return availableCatalogs;
        }


        /// <summary>
        /// Each edit-data method first checks that the environment supports editing and otherwise
        /// returns null without contacting the server.
        /// </summary>
        public override IEnumerable<EditDataOperationReport> InsertRecords(string moduleKey, string entityKey,
            EntityRecordInfo[] entityRecordsInfo, int? tenantId)
        {
            // UseHttps defaults to true when no service center API exists, so the server API
            // request then uses HTTPS.
            return DataSetEditDataUtils.DoesEnvironmentSupportEditData(owner) ?
                SafeDo(() => ServerApiService.InsertRecords(LoginInfo, ServiceCenterAPI?.UseHttps ?? true, moduleKey, entityKey, entityRecordsInfo, tenantId)) :
                null;
        }

        public override IEnumerable<EntityRecordInfo> GetRecords(string moduleKey, string entityKey,
            int? tenantId, string[] recordIds = null, bool forLabelAttribute = false,
            bool includeBinary = false, int offset = 0)
        {
            return DataSetEditDataUtils.DoesEnvironmentSupportEditData(owner) ?
                SafeDo(() => ServerApiService.GetRecords(LoginInfo, ServiceCenterAPI?.UseHttps ?? true, moduleKey, entityKey, tenantId, recordIds, forLabelAttribute, includeBinary, offset)) :
                null;
        }

        public override IEnumerable<EditDataOperationReport> UpdateRecords(string moduleKey, string entityKey,
            EntityRecordInfo[] recordIds, int? tenantId)
        {
            return DataSetEditDataUtils.DoesEnvironmentSupportEditData(owner) ?
                SafeDo(() => ServerApiService.UpdateRecords(LoginInfo, ServiceCenterAPI?.UseHttps ?? true, moduleKey, entityKey, recordIds, tenantId)) :
                null;
        }

        public override IEnumerable<EditDataOperationReport> DeleteRecords(string moduleKey, string entityKey,
            string[] recordIds, int? tenantId)
        {
            return DataSetEditDataUtils.DoesEnvironmentSupportEditData(owner) ?
                SafeDo(() => ServerApiService.DeleteRecords(LoginInfo, ServiceCenterAPI?.UseHttps ?? true, moduleKey, entityKey, recordIds,tenantId)) :
                null;
        }

        /// <summary>
        /// Uses the short-circuit &amp;&amp; so the binary is sent only when editing is supported;
        /// unsupported environments get false.
        /// </summary>
        public override bool InsertBinaryToRecord(string moduleKey, string entityKey, string recordId,
            string attributeId, byte[] binary, int? tenantId)
        {
            return DataSetEditDataUtils.DoesEnvironmentSupportEditData(owner) &&
            SafeDo(() => ServerApiService.InsertBinaryToRecord(LoginInfo, ServiceCenterAPI?.UseHttps ?? true, moduleKey, entityKey, recordId,
            attributeId, binary, tenantId));
        }

        /// <summary>
        /// Unlike the edit-data calls, the PWA query and update skip the environment support check
        /// and go straight to the server API.
        /// </summary>
        public override bool IsPWA(string moduleName)
        {
            return SafeDo(() => ServerApiService.IsPWA(LoginInfo, moduleName));
        }

        public override bool SetIsPWA(string applicationKey, bool value)
        {
            return SafeDo(() => ServerApiService.SetIsPWA(LoginInfo, applicationKey, value));
        }

        /// <summary>
        /// Lists commits from the given module and extension start versions and date, returning the
        /// two lists the service gives back.
        /// </summary>
        public override Pair<IEnumerable<ModuleInfo>, IEnumerable<ModuleInfo>> ListCommits(int eSpacesStartVersion, int extensionsStartVersion, DateTime startDate)
        {
            var list = SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.ListCommits(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(),
                    eSpacesStartVersion, extensionsStartVersion, startDate));

            // Each half of the returned pair is exposed as an IEnumerable without copying it.
            return Pair.Create(list.First.AsEnumerable(), list.Second.AsEnumerable());
        }

        public override void ChangeCommitMessage(int eSpaceVersionId, string newCommitMessage)
        {
            SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.ChangeCommitMessage(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceVersionId, newCommitMessage));
        }

        public override IEnumerable<DeveloperOperationInfo> GetDeveloperOperations(DateTime startDate)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.GetDeveloperOperations(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), startDate));
        }

        public override IEnumerable<Pair<string, ObjectKey>> GetUserProviders(ObjectKey eSpaceKey)
        {
            // Each provider record from the service is projected into a name and key pair.
            return SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.GetUserProviders(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceKey.DatabaseValue())).Select(ar => Pair.Create(ar.Name, ar.Key));
        }

        /// <summary>
        /// Runs a query on the server for a tenant, limited to maxRecords rows, and returns the
        /// result text along with the result code, executed SQL, error text and advanced SQL.
        /// </summary>
        public override string TestQuery(ObjectKey eSpaceKey, int tenantId, byte[] oml, CompoundKey queryCompoundKey, int maxRecords, out string resultCode, out string executedSQL, out string errorText, out string advancedSQL)
        {
            string localResultCode = null;
            string localExecutedSQL = null;
            string localErrorText = null;
            string localAdvancedSQL = null;

            string result = SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.TestQuery(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceKey.DatabaseValue(), tenantId, oml, queryCompoundKey, maxRecords, out localResultCode, out localExecutedSQL, out localErrorText, out localAdvancedSQL));

            resultCode = localResultCode;
            executedSQL = localExecutedSQL;
            errorText = localErrorText;
            advancedSQL = localAdvancedSQL;

            return result;
        }

        public override string ConvertToAdvancedQuery(ObjectKey eSpaceKey, byte[] oml, CompoundKey queryCompoundKey, out string resultCode, out string errorText, out IDictionary<string, string> parametersMapping)
        {
            string localResultCode = null;
            string localErrorText = null;
            IDictionary<string, string> localParametersMapping = null;
            string result = SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.ConvertToAdvancedQuery(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceKey.DatabaseValue(), oml, queryCompoundKey, out localResultCode, out localErrorText, out localParametersMapping));
            resultCode = localResultCode;
            errorText = localErrorText;
            parametersMapping = localParametersMapping;
            return result;
        }

        public override string TestAction(string eSpaceName, string action, string[] parameters, out string resultCode, out string errorText)
        {
            string localResultCode = null;
            string localErrorText = null;

            string result = SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.TestAction(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceName, action, parameters, out localResultCode, out localErrorText));

            resultCode = localResultCode;
            errorText = localErrorText;

            return result;
        }


        /// <summary>
        /// Lists a module's tenants, turning two special single-row replies into an empty list and
        /// reporting through eSpaceNotFound whether the module was missing.
        /// </summary>
        public override IEnumerable<TenantInfo> EspaceTenants(ObjectKey eSpaceKey, out bool eSpaceNotFound)
        {
            var list = SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.EspaceTenants(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceKey.DatabaseValue()));

            // FirstIfSingleOrDefault gives the element only when the list has exactly one, so
            // replies with zero or several tenants skip the special cases.
            var resultFirst = list.FirstIfSingleOrDefault();
            // A special reply is a lone tenant with id 0 whose name matches one of two resource
            // strings; any other name falls through to the normal path.
            if (!Equals(resultFirst, default(TenantInfo)) && resultFirst.TenantId == 0)
            {
                // When the name matches the first string, the module is reported as not found and
                // the list comes back empty.
                if (resultFirst.Name == StringResolver.GetString(7942))
                {
                    eSpaceNotFound = true;
                    return Enumerable.Empty<TenantInfo>();
                }
                // When the name matches the second string, the list comes back empty while the
                // module still counts as found.
                if (resultFirst.Name == StringResolver.GetString(7957))
                {
                    eSpaceNotFound = false;
                    return Enumerable.Empty<TenantInfo>();
                }
            }

            // Ordinary replies are returned unchanged, and the module counts as found.
            eSpaceNotFound = false;
            return list;
        }

        /// <summary>
        /// Checks the start page address for a newer version and returns its version and address,
        /// discarding the extra out value.
        /// </summary>
        public override ValueTuple<Version, Uri> CheckForNewerVersion()
        {
            return CallHomeCommunications.CheckForNewerVersion(CallHomeCommunications.BridaNiaStartPageUrl, out _);
        }

        /// <summary>
        /// Uploads a solution file for publishing and returns messages; the publish id, pack id and
        /// configuration flag come back through out parameters.
        /// </summary>
        public override IEnumerable<IMessage> PublishSolution(byte[] fileBytes, string filename, out int solutionPublishId, out string packUID, out bool needsConfiguration)
        {
            var solutionPublishIdInt = 0;
            var needsConfigurationBool = false;
            var packUIDLocal = "";

            var intPublishSolution = SafeDoAuthenticatedOperation(LoginInfo, () =>
            {
                return ServiceCenterAPI.PublishSolution(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), fileBytes, filename, out solutionPublishIdInt, out packUIDLocal, out needsConfigurationBool);
            });

            solutionPublishId = solutionPublishIdInt;
            needsConfiguration = needsConfigurationBool;
            packUID = packUIDLocal;

            return intPublishSolution;
        }

        /// <summary>
        /// Fetches the messages for a solution publish, sending the last message id already seen
        /// and returning the server's last message id through the out parameter.
        /// </summary>
        public override void CheckSolutionPublish(int solutionPublishId, int lastSeenMessageId, out IEnumerable<IMessage> msgs, out int lastMessageId)
        {
            var lastMessageIdInt = 0;
            msgs = SafeDoAuthenticatedOperation(LoginInfo, () =>
            {
                return ServiceCenterAPI.CheckSolutionPublish(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), solutionPublishId, lastSeenMessageId, out lastMessageIdInt);
            });
            lastMessageId = lastMessageIdInt;
        }

        public override string CanOpenOml(string encryptedRequest)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () =>
            {
                return ServiceCenterAPI.CanOpenOml(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), encryptedRequest);
            });
        }

        /// <summary>
        /// Returns null both when any exception is thrown and when the reply has no Key, so callers
        /// cannot tell a failure from an application without an API.
        /// </summary>
        public override ApplicationAPI GetApplicationAPI(ObjectKey appKey)
        {
            try
            {
                var apiInfo = SafeDoAuthenticatedOperation(LoginInfo, () =>
                {
                    return ServiceCenterAPI.GetApplicationAPI(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), appKey.DatabaseValue());
                });
                // For example, a reply object whose Key is null becomes null here, and so does a
                // null reply.
                return apiInfo?.Key == null ? null : apiInfo;
            }
            catch (Exception)
            {
                // All exceptions, including those from the authenticated wrapper, are caught here
                // and turned into null.
                return null;
            }
        }

        /// <summary>
        /// Returns the APIs consumed by an application, or null when any exception is thrown.
        /// </summary>
        public override IList<ApplicationAPI> GetApplicationConsumedAPI(ObjectKey appKey)
        {
            try
            {
                return SafeDoAuthenticatedOperation(LoginInfo, () =>
                {
                    return ServiceCenterAPI.GetApplicationConsumedAPI(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), appKey.DatabaseValue());
                });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Synchronizes an application against two base versions and a content hash, returning
        /// false with the exception message when the call throws.
        /// </summary>
        public override bool SynchronizeApps(ObjectKey appKey, decimal newForgeBaseVersion, decimal currentForgeBaseVersion, string contentHash, out string errorMessage)
        {
            var output = false;
            var outErrorMessage = String.Empty;
            try
            {
                output = SafeDoAuthenticatedOperation(LoginInfo, () =>
                    ServiceCenterAPI.SynchronizeApps(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), appKey.DatabaseValue(), newForgeBaseVersion, currentForgeBaseVersion, contentHash, out outErrorMessage)
                );
            }
            catch (Exception e)
            {
                // On failure the exception message replaces any error text from the service, so
                // errorMessage is always set.
                errorMessage = e.Message;
                return false;
            }
            errorMessage = outErrorMessage;
            return output;
        }

        /// <summary>
        /// Moves a module between two applications, sending the module kind as its enum name, and
        /// returns success plus a message.
        /// </summary>
        public override bool MoveModuleBetweenApps(ObjectKey fromAppKey, ObjectKey toAppKey, ModuleKind moduleKind, ObjectKey moduleKey, out IMessage msg)
        {
            IMessage outMsg = null;

            var success = SafeDoAuthenticatedOperation(LoginInfo, () =>
                ServiceCenterAPI.MoveModuleBetweenApps(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), fromAppKey.DatabaseValue(), toAppKey.DatabaseValue(), moduleKind.ToString(), moduleKey.DatabaseValue(), out outMsg)
            );

            msg = outMsg;
            return success;
        }


        /// <summary>
        /// Deletes an application, or only simulates the delete when simulate is true, returning
        /// messages and the names of affected applications and deleted modules.
        /// </summary>
        public override bool DeleteApplication(ObjectKey appKey, bool simulate, out IEnumerable<IMessage> msgs, out IEnumerable<string> affectedAppNames, out IEnumerable<string> deletedEspaceNames)
        {
            // The empty-array defaults give callers non-null sequences when the service call does
            // not replace them.
            IEnumerable<IMessage> outMsgs = new IMessage[0];
            IEnumerable<string> outAffectedApps = new string[0];
            IEnumerable<string> outDeletedEspaces = new string[0];

            var ret = SafeDoAuthenticatedOperation(LoginInfo, () =>
                ServiceCenterAPI.DeleteApplication(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), appKey.DatabaseValue(), simulate, out outMsgs, out outAffectedApps, out outDeletedEspaces)
            );

            msgs = outMsgs;
            affectedAppNames = outAffectedApps;
            deletedEspaceNames = outDeletedEspaces;

            return ret;
        }

        /// <summary>
        /// Deletes a module by key and kind, returning the service's bool result and a message.
        /// </summary>
        public override bool DeleteModule(ObjectKey moduleKey, ModuleKind moduleKind, out IMessage msg)
        {
            IMessage outMsg = null;

            var simulate = SafeDoAuthenticatedOperation(LoginInfo, () =>
                ServiceCenterAPI.DeleteModule(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), moduleKey.DatabaseValue(), moduleKind.ToString(), out outMsg)
            );

            msg = outMsg;
            return simulate;
        }

        public override PlatformServicesCommunicationsProvider CreatePlatformServicesCommunicationsProvider(HostInfo hostInfo)
        {
            return new WebServicesPlatformServicesCommunicationsProvider(owner, hostInfo);
        }

        /// <summary>
        /// Maps each external entity key to its database provider by parsing the keys and
        /// deserializing the provider values the service returns.
        /// </summary>
        public override IDictionary<ObjectKey, DatabaseProviderKey> GetExternalEntitiesDatabaseProviders(ObjectKey eSpaceKey)
        {
            // ToDictionary throws when two entries parse to equal keys, and a failed key parse or
            // provider deserialize ends the whole call.
            return SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.GetEspaceEntitiesDBProviderKeys(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceKey.DatabaseValue())).ToDictionary(x => ObjectKey.Parse(x.Key), x => DatabaseProviderKey.Deserialize(x.Value));
        }

        /// <summary>
        /// Get all Mobile plugins for a given module/app 
        /// </summary>
        /// <param name="espaceKey">Key of the module</param>
        /// <param name="appKey">Key of the app</param>
        public override IEnumerable<ObjectKey> GetMobilePlugins(ObjectKey espaceKey, ObjectKey appKey)
        {
            IEnumerable<ReferenceInfo> referenceableModules = Enumerable.Empty<ReferenceInfo>();

            // The ListReferenceableMigratedToServerApi server property picks the data source: the
            // server API path when it is on, the older service center call otherwise.
            if (ListReferenceableMigratedToServerApi)
            {
                // The server API reply is wrapped into ReferenceInfo objects so both branches give
                // the same element type for the filter below.
                referenceableModules = SafeDo(() =>
                {
                    var response = ServerApiService.ListReferenceable(LoginInfo, espaceKey.DatabaseValue(), appKey.DatabaseValue());
                    return response.Select(x => new ReferenceInfo(x));
                });
            }
            else
            {
                referenceableModules = SafeDoAuthenticatedOperation(LoginInfo, () =>
                {
                    // The older call needs an out timestamp, which is received and then discarded.
                    String timestamp = "";
                    return ServiceCenterAPI.ListReferenceable(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), CancellationToken.None, out timestamp);
                });
            }

            // Only references marked as mobile plugins are kept, and each key string is parsed
            // into an ObjectKey.
            return referenceableModules.Where(x => x.IsMobilePlugin).Select(x => ObjectKey.Parse(x.Key));
        }

        #region FeatureManagement

        /// <summary>
        /// Reads the given property map instead of ServerProperties, so it can be checked against a
        /// map the caller holds.
        /// </summary>
        public override bool SupportsServerModelFeaturesAPI(IDictionary<string, string> serverProperties)
        {
            return serverProperties.GetValueOrDefault(StringResolver.GetString(7972)) ==
                   StringResolver.GetString(7877);
        }
        /// <summary>
        /// False when CommunicationsApi is not an IServiceCenterCommunications or is null.
        /// </summary>
        public bool SoapWSRestMigrationModuleVersionFeature =>
            (CommunicationsApi as IServiceCenterCommunications)?.SoapWSRestMigrationModuleVersionFeature ??
            false;

        /// <summary>
        /// False when the server property is missing; otherwise a case-insensitive comparison with
        /// the expected resource string.
        /// </summary>
        public override bool ListReferenceableMigratedToServerApi
        {
            get
            {
                var returnValue = ServerProperties.GetValueOrDefault(StringResolver.GetString(7896));
                if (returnValue == null) return false;
                return returnValue.EqualsIgnoreCase(StringResolver.GetString(7923));
            }
        }
     
        public override bool IsNewRuntimePTAEnabled
        {
            get
            {
                var returnValue = ServerProperties.GetValueOrDefault(StringResolver.GetString(7926));
                if (returnValue == null) return false;
                return returnValue.EqualsIgnoreCase(StringResolver.GetString(7808));
            }
        }

        /// <summary>
        /// The PTA versioning and sharing flags return null, not false, when their property is
        /// absent, leaving the answer unknown.
        /// </summary>
        public override bool? IsPTAVersioningEnabled
        {
            get
            {
                var returnValue = ServerProperties.GetValueOrDefault(StringResolver.GetString(7835));
                if (returnValue == null) return null;
                return returnValue.EqualsIgnoreCase(StringResolver.GetString(7829));
            }
        }

        public override bool? IsPTASharingEnabled
        {
            get
            {
                var returnValue = ServerProperties.GetValueOrDefault(StringResolver.GetString(7848));
                if (returnValue == null) return null;
                return returnValue.EqualsIgnoreCase(StringResolver.GetString(7845));
            }
        }

        #endregion

        /// <summary>
        /// Requires a selected publish area before asking the server for the modules in it, then
        /// maps each result to the API module info type.
        /// </summary>
        public override IEnumerable<API.ModuleInfo> GetModulesInPTA()
        {
            // MustBeSet checks the precondition before any remote call, so a missing selection
            // stops here.
            owner.PublishInfoProvider.SelectedPublishArea.MustBeSet();
            return SafeDoAuthenticatedOperation(LoginInfo, GetModulesInPTAInternal).Select(x=>x.ToModuleInfo());
        }

        /// <summary>
        /// Runs inside the authenticated wrapper and sends the selected publish area that
        /// GetModulesInPTA has already checked.
        /// </summary>
        private ModuleInfo[] GetModulesInPTAInternal()
        {
            return ServiceCenterAPI.ListEspacesInPTA(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(),
                owner.PublishInfoProvider.SelectedPublishArea);
        }
        
        /// <summary>
        /// Lists the versions of one module in the owner's personal area; unlike the neighbouring
        /// PTA calls it does not check the selected publish area first.
        /// </summary>
        public override IEnumerable<API.ModuleInfo> GetModuleVersionsInPTA(ObjectKey moduleKey)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () =>
                ServiceCenterAPI.ListVersionsInPTA(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), moduleKey.DatabaseValue(), owner.PublishInfoProvider.PersonalArea)).Select(x=>x.ToModuleInfo());
        }

        /// <summary>
        /// Downloads a module version from targetPTA, returning the file bytes plus upload date,
        /// uploading user, message and success flag.
        /// </summary>
        public override byte[] DownloadModuleFromPTA(int versionToDownload, ObjectKey eSpaceKey, string targetPTA, out DateTime uploadDate, out string uploadUser, out IMessage message, out bool success)
        {
            // A selected publish area must be set even though the download names its area through
            // targetPTA.
            owner.PublishInfoProvider.SelectedPublishArea.MustBeSet();

            DateTime uploadDateToReturn = default(DateTime);
            string uploadUserToReturn = null;
            bool successToReturn = false;
            IMessage messageToReturn = null;

            // Out values keep their defaults, such as default DateTime and false, if the service
            // call does not set them.
            byte[] eSpaceFile = SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.DownloadFromPTA(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), versionToDownload, eSpaceKey.DatabaseValue(), targetPTA, out uploadDateToReturn, out uploadUserToReturn, out messageToReturn, out successToReturn));

            uploadDate = uploadDateToReturn;
            uploadUser = uploadUserToReturn;
            message = messageToReturn;
            success = successToReturn;

            return eSpaceFile;
        }

        /// <summary>
        /// Checks whether the module exists in the selected publish area, requiring that selection
        /// to be set first.
        /// </summary>
        public override bool CheckModuleInPTA(ObjectKey eSpaceKey)
        {
            owner.PublishInfoProvider.SelectedPublishArea.MustBeSet();
            bool isModuleInPTA = SafeDoAuthenticatedOperation(LoginInfo, () => ServiceCenterAPI.ExistsInPTA(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), eSpaceKey.DatabaseValue(), owner.PublishInfoProvider.SelectedPublishArea));
            return isModuleInPTA;
        }

        /// <summary>
        /// Lists the personal areas available to the logged-in user through the authenticated
        /// wrapper.
        /// </summary>
        public override IEnumerable<PersonalAreaInfo> GetPTAs()
        {
            return SafeDoAuthenticatedOperation(LoginInfo, GetPTAsInternal);
        }

        private IEnumerable<PersonalAreaInfo> GetPTAsInternal()
        {
            var retValue = ServiceCenterAPI.ListPersonalAreas(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest());
            return retValue;
        }

        /// <summary>
        /// Does nothing when ServerApiService is null.
        /// </summary>
        public override void InvalidateIdentityServiceClientCache()
        {
            ServerApiService?.InvalidateIdentityServiceClientCache();
        }
        
        /// <summary>
        /// Each mobile build member wraps a private method that passes LoginInfo and Protocol to
        /// the native apps builder client inside the authenticated wrapper.
        /// </summary>
        public override BuildStatusTypesResponse GetMobileBuildStatusTypes()
        {
            return SafeDoAuthenticatedOperation(LoginInfo, GetMobileBuildStatusTypesInternal);
        }

        /// <summary>
        /// LoginInfo and Protocol are read when the wrapper runs the call, not when the delegate is
        /// created.
        /// </summary>
        private BuildStatusTypesResponse GetMobileBuildStatusTypesInternal()
        {
            return nativeAppsBuilderServices.GetBuildStatusTypes(LoginInfo, Protocol);
        }

        public override GetMobilePlatformsResponse GetMobilePlatforms()
        {
            return SafeDoAuthenticatedOperation(LoginInfo, GetMobilePlatformsInternal);
        }

        private GetMobilePlatformsResponse GetMobilePlatformsInternal()
        {
            return nativeAppsBuilderServices.GetPlatforms(LoginInfo, Protocol);
        }

        public override GetBuildTypesResponse GetMobileBuildTypes()
        {
            return SafeDoAuthenticatedOperation(LoginInfo, GetMobileBuildTypesInternal);
        }

        private GetBuildTypesResponse GetMobileBuildTypesInternal()
        {
            return nativeAppsBuilderServices.GetBuildTypes(LoginInfo, Protocol);
        }

        public override GetErrorTypesResponse GetMobileBuildErrorsTypes()
        {
            return SafeDoAuthenticatedOperation(LoginInfo, GetMobileBuildErrorsTypesInternal);
        }

        private GetErrorTypesResponse GetMobileBuildErrorsTypesInternal()
        {
            return nativeAppsBuilderServices.GetErrorsTypes(LoginInfo, Protocol);
        }

        /// <summary>
        /// Gets the latest builds of an application for the given host name.
        /// </summary>
        public override LatestBuildResponse GetLatestMobileBuilds(string appKey, string hostname)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () => GetLatestMobileBuildInternal(appKey, hostname));
        }

        private LatestBuildResponse GetLatestMobileBuildInternal(string appKey, string hostname)
        {
            return nativeAppsBuilderServices.GetLatestBuilds(LoginInfo, Protocol, appKey, hostname);
        }

        /// <summary>
        /// Asks the native apps builder to create a build of the application for one platform with
        /// the given configurations.
        /// </summary>
        public override CreateBuildResponse CreateMobileBuild(string hostName, string appKey, string appName, string platformId,
                                                              BuildConfigurations configurations)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () => CreateMobileBuildInternal(hostName, appKey, appName, platformId, configurations));
        }

        private CreateBuildResponse CreateMobileBuildInternal(string hostName, string appKey, string appName, string platformId,
                                                             BuildConfigurations configurations)
        {
            return nativeAppsBuilderServices.CreateBuild(LoginInfo, Protocol, hostName, appKey, appName, platformId, configurations);
        }

        public override BuildStatusResponse GetMobileBuildsStatus(string hostName, string appKey)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () => GetMobileBuildsStatusInternal(hostName, appKey));
        }

        private BuildStatusResponse GetMobileBuildsStatusInternal(string hostName, string appKey)
        {
            return nativeAppsBuilderServices.GetBuildsStatus(LoginInfo, Protocol, hostName, appKey);
        }

        public override GetConfigurationsResponse GetConfigurations(string hostName, string appKey)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () => GetConfigurationsInternal(hostName, appKey));
        }

        private GetConfigurationsResponse GetConfigurationsInternal(string hostName, string appKey)
        {
            return nativeAppsBuilderServices.GetConfigurations(LoginInfo, Protocol, hostName, appKey);
        }

        public override GetErrorsResponse GetMobileBuildErrors(bool isDismissed)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () => GetMobileBuildErrorsInternal(isDismissed));
        }

        private GetErrorsResponse GetMobileBuildErrorsInternal(bool isDismissed)
        {
            return nativeAppsBuilderServices.GetErrors(LoginInfo, Protocol, isDismissed);
        }

        /// <summary>
        /// Marks an application's build as finished with the given error type id.
        /// </summary>
        public override FinishBuildResponse FinishMobileBuild(string appKey, int errorTypeId)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () => FinishMobileBuildInternal(appKey, errorTypeId));
        }

        private FinishBuildResponse FinishMobileBuildInternal(string appKey, int errorTypeId)
        {
            return nativeAppsBuilderServices.FinishBuild(LoginInfo, Protocol, appKey, errorTypeId);
        }

        public override UpdateConfigurationsResponse UpdateMobileConfigurations(string hostName, string appKey,
                                                                                string appName,
                                                                                BuildConfigurations configurations)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () => UpdateMobileConfigurationsInternal(hostName, appKey, appName, configurations));
        }

        private UpdateConfigurationsResponse UpdateMobileConfigurationsInternal(string hostName, string appKey,
                                                                    string appName,
                                                                    BuildConfigurations configurations)
        {
            return nativeAppsBuilderServices.UpdateConfigurations(LoginInfo, Protocol, hostName, appKey, appName, configurations);
        }

        public override UpdateErrorsResponse UpdateMobileErrors(string appKey, string appName, int buildId,
                                                                int errorTypeId, string message, string code)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () => UpdateMobileErrorsInternal(appKey, appName, buildId, errorTypeId, message, code));
        }

        private UpdateErrorsResponse UpdateMobileErrorsInternal(string appKey, string appName, int buildId,
                                                                int errorTypeId, string message, string code)
        {
            return nativeAppsBuilderServices.UpdateErrors(LoginInfo, Protocol, appKey, appName, buildId, errorTypeId, message, code);
        }

        public override DeleteErrorsResponse DeleteMobileErrors(string appKey, int errorTypeId)
        {
            return SafeDoAuthenticatedOperation(LoginInfo, () => DeleteMobileErrorsInternal(appKey, errorTypeId));
        }

        private DeleteErrorsResponse DeleteMobileErrorsInternal(string appKey, int errorTypeId)
        {
            return nativeAppsBuilderServices.DeleteErrors(LoginInfo, Protocol, appKey, errorTypeId);
        }

        #endregion
    }
}
