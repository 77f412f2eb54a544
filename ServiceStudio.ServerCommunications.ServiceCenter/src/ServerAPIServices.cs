/*
 * Implements the server API by handing each call to one of several REST clients. All of those
 * clients share one HTTP client, chosen when the object is built, while identity calls go to an
 * identity-service object supplied by the caller. The constructor reads the short-timeout setting
 * once and gives it to every REST client. GetEnvironment instead builds its own https request to
 * server.api/v1/environment and reads the setting on each call. Most methods pass through
 * unchanged, but a few add early returns on cancellation, an empty-string fallback or null on
 * failure. Dispose releases only the shared HTTP client.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Identity.IdentityService;
using BridaNia.Communication.Identity.Login;
using Newtonsoft.Json;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.RESTUtils;
using BridaNia.Communication.RESTServices;
using BridaNia.Communication.RESTServices.Activation;
using BridaNia.Communication.RESTServices.Databases;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.RESTServices.EditData;
using BridaNia.Communication.RESTServices.Modules;
using BridaNia.Communication.RESTServices.PWA;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    using UserSettings = ServiceStudio.UserSettings.Settings;
    using IHttpClient = BridaNia.Communication.Identity.Identity.IHttpClient;
    using ServerIdentityHttpClient = BridaNia.Communication.Identity.Identity.ServerIdentity.ServerIdentityHttpClient;

    public class ServerAPIServices : IServerAPI, IDisposable
    {
        /// <summary>
        /// The REST clients below are created once in the constructor and share httpClient and the
        /// same timeout. They are protected, so subclasses can reach or replace them.
        /// </summary>
        protected DatabaseAPIRESTClient databaseService;
        protected PWAAPIRESTClient pwaService;
        protected ModulesAPIRESTClient modulesService;
        protected SourceControlAPIRESTClient sourceControlService;
        protected IReferencesAPI referencesService;
        protected ApplicationsAPIRESTClient applicationsAPIRESTClient;
        protected EditDataAPIRestClient editDataAPIRestClient;
        protected IIdentityServiceAPI identityService;
        protected ActivationAPIRestClient activationService;
        /// <summary>
        /// Owned by this instance: every REST client receives it, PerformGetEnvironmentRequest
        /// calls it directly, and Dispose disposes it. An instance should not be used after
        /// Dispose.
        /// </summary>
        private readonly IHttpClient httpClient;
        private readonly HostInfo hostInfo;

        /// <summary>
        /// Base path joined after the host and before the "environment" segment when GetEnvironment
        /// builds its URL.
        /// </summary>
        private const string ServerAPIBaseUrl = "server.api/v1";

        public ServerAPIServices(HostInfo hostInfo, IIdentityServiceAPI identityService)
        {
            // The setting is read once here. For example, a value of 30 becomes a 30-second
            // TimeSpan copied into each REST client. Later changes to the setting reach only new
            // instances or clones, not these clients.
            var requestTimeout = TimeSpan.FromSeconds(UserSettings.Instance.ServerCommunicationShortTimeoutInSeconds);
            this.hostInfo = hostInfo;
            this.identityService = identityService;
            // Must run before the REST clients are created, since each one is given this client.
            this.httpClient = InstantiateHttpClient(hostInfo);

            databaseService = new DatabaseAPIRESTClient(requestTimeout, this.httpClient);
            pwaService = new PWAAPIRESTClient(requestTimeout, this.httpClient);
            modulesService = new ModulesAPIRESTClient(requestTimeout, this.httpClient);
            sourceControlService = new SourceControlAPIRESTClient(requestTimeout, this.httpClient);
            referencesService = new ReferencesAPIRESTClient(requestTimeout, this.httpClient);
            applicationsAPIRESTClient = new ApplicationsAPIRESTClient(requestTimeout, this.httpClient);
            editDataAPIRestClient = new EditDataAPIRestClient(requestTimeout, this.httpClient);
            activationService = new ActivationAPIRestClient(requestTimeout, this.httpClient);
        }

        /// <summary>
        /// Builds a fresh instance for the same host and identity service. The clone therefore gets
        /// a new HTTP client, new REST clients, the current timeout setting and the current feature
        /// flag. It does not share state with this instance.
        /// </summary>
        public IServerAPI Clone()
        {
            return new ServerAPIServices(this.hostInfo, this.identityService);
        }

        /// <summary>
        /// Called once per instance, so a later change to the feature flag affects only new
        /// instances or clones.
        /// </summary>
        private IHttpClient InstantiateHttpClient(HostInfo hostInfo)
        {
            // Falls back to the server-identity client when features are not yet initialized, because
            // reading the flag then is not possible.
            return !FeaturesProvider.IsInitialized || !FeaturesProvider.Values.IdentityServiceIntegration_EAP ? ServerIdentityHttpClient.ForServiceStudio : IdentityHttpClient.ForServiceStudio(hostInfo.HostName);
        }

        public IEnumerable<DatabaseInfo> ListDatabases(ILoginInfoBase loginInfo, bool withAppsInfo)
        {
            return databaseService.GetDatabases(loginInfo, withAppsInfo);
        }

        public bool AssociateAppWithDatabase(ILoginInfoBase loginInfo, string applicationKey, string databaseId)
        {
            return databaseService.SetApplicationDatabase(loginInfo, applicationKey, databaseId);
        }

        public DatabaseInfo GetDatabaseByApplicationKey(ILoginInfoBase loginInfo, string applicationKey)
        {
            return databaseService.GetDatabaseByApplicationKey(loginInfo, applicationKey);
        }
        
        public bool IsPWA(ILoginInfoBase loginInfo, string moduleName)
        {
            return pwaService.GetIsPWAInRuntime(loginInfo, moduleName);
        }

        public bool SetIsPWA(ILoginInfoBase loginInfo, string applicationKey, bool value)
        {
            return pwaService.SetIsPWAByApplicationKey(loginInfo, applicationKey, value);
        }

        public IEnumerable<RestModuleInfo> ListModules(ILoginInfoBase loginInfo, bool withAppInfo, bool withLastVersionInfo)
        {
            return modulesService.GetModules(loginInfo, withAppInfo, withLastVersionInfo);
        }

        /// <summary>
        /// A token that is already cancelled returns null without any request. Otherwise the token
        /// is passed on, so the REST client handles any cancellation that happens later.
        /// </summary>
        public RestModuleInfo GetModuleByModuleKey(ILoginInfoBase loginInfo, string eSpaceKey, bool withAppInfo, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            return modulesService.GetModuleByModuleKey(loginInfo, eSpaceKey, withAppInfo, cancellationToken);
        }

        public byte[] Download(ILoginInfoBase loginInfo, string eSpaceKey, int versionToDownload)
        {
            return sourceControlService.Download(loginInfo, eSpaceKey, versionToDownload);
        }

        public IEnumerable<RestModuleVersionInfo> ListVersions(ILoginInfoBase loginInfo, string eSpaceKey)
        {
            return sourceControlService.ListVersions(loginInfo, eSpaceKey);
        }

        public IEnumerable<ReferenceableModule> ListReferenceable(ILoginInfoBase loginInfo, string eSpaceKey, string appKey, CancellationToken cancellationToken)
        {
            return referencesService.ListReferenceable(loginInfo, eSpaceKey, appKey, false, cancellationToken);
        }

        public ReferenceableModule GetReferenceDetails(ILoginInfoBase loginInfo, string referencedKey, CancellationToken cancellationToken)
        {
            // Always asks the server for the details with the signature expanded when getting one
            // reference.
            return referencesService.GetReferenceDetails(loginInfo, referencedKey, embedSignature: true, cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Never returns null. An empty string comes back when the token is already cancelled, when
        /// no application is found, or when the application has no URL.
        /// </summary>
        public string GetApplicationUrl(ILoginInfoBase loginInfo, ObjectKey key, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return string.Empty;
            }

            return applicationsAPIRESTClient.GetApplicationByKey(loginInfo, key, cancellationToken)?.GetApplicationUrl() ?? string.Empty;
        }
     
        public IEnumerable<EditDataOperationReport> InsertRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, EntityRecordInfo[] entityRecordsInfo, int? tenantId)
        {
            return editDataAPIRestClient.InsertRecords(loginInfo, useHttps, moduleKey, entityKey, entityRecordsInfo, tenantId);
        }

        public IEnumerable<EntityRecordInfo> GetRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, int? tenantId, string[] recordIds = null, bool forLabelAttribute = false, bool includeBinary = false, int offset = 0)
        {
            return editDataAPIRestClient.GetRecords(loginInfo, useHttps, moduleKey, entityKey, tenantId, recordIds, forLabelAttribute, includeBinary, offset);
        }

        public IEnumerable<EditDataOperationReport> UpdateRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, EntityRecordInfo[] recordIds, int? tenantId)
        {
            return editDataAPIRestClient.UpdateRecords(loginInfo, useHttps, moduleKey, entityKey, recordIds, tenantId);
        }

        public IEnumerable<EditDataOperationReport> DeleteRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, string[] recordIds, int? tenantId)
        {
            return editDataAPIRestClient.DeleteRecords(loginInfo, useHttps, moduleKey, entityKey, recordIds, tenantId);
        }

        public bool InsertBinaryToRecord(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, string recordId, string attributeId, byte[] binary, int? tenantId)
        {
            return editDataAPIRestClient.InsertBinaryToRecord(loginInfo, useHttps, moduleKey, entityKey, recordId, attributeId, binary, tenantId);
        }

        
        public void InvalidateIdentityServiceClientCache()
        {
            identityService.InvalidateCache();
        }

        /// <summary>
        /// The feature flag is checked first, and &amp;&amp; short-circuits, so the identity
        /// service is not contacted when the flag is off.
        /// </summary>
        public bool EnvironmentSupportsIdentityServiceAuthentication(HostInfo hostInfo)
        {
            return FeaturesProvider.Values.IdentityServiceIntegration_EAP && identityService.EnvironmentSupportsIdentityServiceAuthentication(hostInfo);
        }

        public bool CheckPlatformHealth(HostInfo hostInfo)
        {
            return identityService.CheckPlatformHealth(hostInfo);
        }

        public string GetIdentityServiceUrlForEnvironment(HostInfo hostInfo)
        {
            return identityService.GetIdentityServiceUrlForEnvironment(hostInfo);
        }
        
        /// <summary>
        /// Three outcomes: true, false, or null. Any exception from the activation client is
        /// swallowed and becomes null, so callers cannot tell a failed call from a null answer.
        /// </summary>
        public bool? CanActivationFeatureBeUsed(ILoginInfoBase loginInfo, bool useUntrustedCertificate, string featureId)
        {
            try
            {
                return activationService.CanFeatureBeUsed(loginInfo, useUntrustedCertificate, featureId);
            }
            catch
            {
                return default(bool?);
            }
        }

        /// <summary>
        /// Disposes only the shared HTTP client. identityService comes from the caller and is left
        /// untouched.
        /// </summary>
        public void Dispose()
        {
            httpClient.Dispose();
        }

        /// <summary>
        /// With resources "license", parameters becomes {"embed=license"}. With null or empty
        /// resources, no embed pair is added.
        /// </summary>
        public EnvironmentDetailsResponse GetEnvironment(ILoginInfoBase loginInfo, string resources)
        {
            string[] parameters = new string[1];

            if (!string.IsNullOrEmpty(resources))
            {
                parameters = new[] { $"embed={resources}" };
            }

            string uri = GetUriForGetEnvironmentOperation(loginInfo, parameters);
            return PerformGetEnvironmentRequest(loginInfo, uri);
        }

        /// <summary>
        /// Always uses https, whatever protocol the caller uses elsewhere. The host comes from
        /// loginInfo rather than the hostInfo given to the constructor.
        /// </summary>
        private string GetUriForGetEnvironmentOperation(ILoginInfoBase loginInfo, string[] parameters)
        {
            return Utils.BuildUrl(Uri.UriSchemeHttps,
                                  loginInfo.HostInfo.HostName,
                                  ServerAPIBaseUrl, "environment",
                                  parameters);
        }

        /// <summary>
        /// Reads the timeout setting on every call and blocks until the response arrives. A
        /// non-success status returns null instead of throwing; exceptions thrown by the Get itself
        /// are not caught here.
        /// </summary>
        private EnvironmentDetailsResponse PerformGetEnvironmentRequest(ILoginInfoBase loginInfo, string uri)
        {
            var requestTimeout = TimeSpan.FromSeconds(UserSettings.Instance.ServerCommunicationShortTimeoutInSeconds);
            HttpResponseMessage response = httpClient.Get(new AuthenticatedHttpRequestParameters(uri, loginInfo, timeout: requestTimeout)).Sync();

            if (response.IsSuccessStatusCode)
            {
                // The body is read synchronously and mapped onto EnvironmentDetailsResponse by the
                // JSON keys declared on its properties.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<EnvironmentDetailsResponse>(response.Content.ReadAsStringSync(),
                                                                                                 new NestedJsonPathConverter());
            }
            return null;
        }

    }
}
