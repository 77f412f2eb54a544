/*
 * Holds one server connection's APIs, login info and server properties, and forwards message
 * display, logging, session expiry and the safe or authenticated operation wrappers to the
 * provider proxy it was built with. Login info is read from that proxy once at construction, and a
 * REST services object is created over the same proxy. The protocol is chosen on each read from
 * the user's recently used server cache. The SOAP-to-REST migration flags are parsed from a
 * pipe-separated server property. Clone builds a copy bound to a different proxy while reusing the
 * other constructor inputs.
 */
using Newtonsoft.Json;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.ServiceCenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.PluginAPI;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Web;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    public class ServiceCenterCommunications : IServiceCenterCommunications, IServerCommunications
    {
        protected readonly IServerCommunicationsProviderProxy ServerCommunicationsProviderProxy;

        public ServiceCenterCommunications(IServerCommunicationsProviderProxy serverCommunicationsProviderProxy, IServiceCenter serviceCenterApi,
                                           IServerAPI serverApiService, IDictionary<string, string> serverProperties, Uri baseHostUri,
                                           string personalAreaName, string defaultPersonalAreaName, ServerCommunicationsDefaultBehaviours defaultBehaviours, bool? isTraditionalWebSupported)
        {
            this.ServerCommunicationsProviderProxy = serverCommunicationsProviderProxy;
            // Read once here, so if the proxy later exposes a different login object, this
            // property still holds the one from construction.
            this.LoginInfo = serverCommunicationsProviderProxy.LoginInfo;
            this.ServerApiService = serverApiService;
            this.ServiceCenterApi = serviceCenterApi;
            this.ServerProperties = serverProperties;
            // The REST services are built over the same proxy rather than passed in, so they go
            // through the same proxy as the forwarding members below.
            this.ServiceCenterRest = new ServiceCenterRESTServices(serverCommunicationsProviderProxy);

            this.IsTraditionalWebSupported = isTraditionalWebSupported;

            this.BaseHostUri = baseHostUri;
            this.PersonalAreaName = personalAreaName;
            this.DefaultPersonalAreaName = defaultPersonalAreaName;
            this.DefaultBehaviours = defaultBehaviours;
        }

        public IExtendedLoginInfo LoginInfo { get; }

        public IServiceCenter ServiceCenterApi { get; }
        public IServerAPI ServerApiService { get; }
        public virtual IServiceCenterREST ServiceCenterRest { get; }
        public string Protocol
        {
            get
            {
                // Takes HasSSL from the first cache entry matching the current host;
                // FirstOrDefault yields false when nothing matches, so a host absent from the
                // cache gets http and only a matching entry with HasSSL true gets https.
                if (!UserSettings.Settings.Instance.MruServerTypeCache
                    .Where(c => c.IsMatchFor(LoginInfo.HostInfo))
                    .Select(cacheItem => cacheItem.HasSSL)
                    .FirstOrDefault())
                {
                    return Uri.UriSchemeHttp;
                }
                else
                {
                    return Uri.UriSchemeHttps;
                }
            }
        }
        
        /// <summary>
        /// Null when the server sent no such property. Otherwise each '|'-separated name is parsed
        /// by Enum.Parse on every enumeration, so "Modules|Download" yields two values, and a name
        /// that is not a member throws only when the sequence is enumerated.
        /// </summary>
        public IEnumerable<SoapWSRestMigration> SoapMigratedMethods => ServerProperties.GetValueOrDefault("SoapWSRestMigration")?.Split('|').Select(feature => (SoapWSRestMigration)Enum.Parse(typeof(SoapWSRestMigration), feature));

        public bool SoapWSRestMigrationModuleFeature => SoapMigratedMethods?.Contains(SoapWSRestMigration.Modules) ?? false;
        /// <summary>
        /// Download and ModulesVersion count only when Modules is also listed, so a property of
        /// just "Download" makes this false.
        /// </summary>
        public bool SoapWSRestMigrationDownloadFeature => (SoapMigratedMethods?.Contains(SoapWSRestMigration.Download) ?? false) && SoapWSRestMigrationModuleFeature;
        public bool SoapWSRestMigrationModuleVersionFeature => (SoapMigratedMethods?.Contains(SoapWSRestMigration.ModulesVersion) ?? false) && SoapWSRestMigrationModuleFeature;

        public bool? IsTraditionalWebSupported { get; }

        public virtual IDictionary<string, string> ServerProperties { get; }

        public Uri BaseHostUri { get; }

        public string PersonalAreaName { get; }
        public string DefaultPersonalAreaName { get; }
        public ServerCommunicationsDefaultBehaviours DefaultBehaviours { get; }

        /// <summary>
        /// These members add no logic of their own; behaviour and error handling for messages,
        /// logging, expiry and the wrappers below come entirely from the proxy.
        /// </summary>
        public bool ShowPlatformServerMessage(MessageDefinition messageDefinition) => this.ServerCommunicationsProviderProxy.ShowPlatformServerMessage(messageDefinition);
        public void ShowPlatformServerMessage(MessageId messageId, string[] msgParams) => this.ServerCommunicationsProviderProxy.ShowPlatformServerMessage(messageId, msgParams);
        public void ShowPlatformServerMessage(MessageId messageId, string hostname, string message) => this.ServerCommunicationsProviderProxy.ShowPlatformServerMessage(messageId, hostname, message);
        public void LogException(Exception exception) => this.ServerCommunicationsProviderProxy.LogException(exception);
        public void ExpireSession(IdentityServiceException identityServiceException) => this.ServerCommunicationsProviderProxy.ExpireSession(identityServiceException);

        public ILogger CreateLoggerForFeature(string feature) => this.ServerCommunicationsProviderProxy.CreateLoggerForFeature(feature);

        /// <summary>
        /// The copy takes its LoginInfo and REST services from the new proxy and gets a cloned
        /// ServerApiService, but passes the same ServiceCenterApi and ServerProperties references.
        /// </summary>
        public IServerCommunications Clone(IServerCommunicationsProviderProxy serverCommunicationsProviderProxy) => new ServiceCenterCommunications(serverCommunicationsProviderProxy, this.ServiceCenterApi, this.ServerApiService.Clone(), this.ServerProperties, this.BaseHostUri, this.PersonalAreaName, this.DefaultPersonalAreaName, this.DefaultBehaviours, this.IsTraditionalWebSupported);

        public MessageId GetMessageId(CommunicationsMessage communicationsMessage) => this.ServerCommunicationsProviderProxy.GetMessageId(communicationsMessage);

        public void SafeDoAuthenticatedOperation(ILoginInfoBase loginInfo, Action operation) => this.ServerCommunicationsProviderProxy.SafeDoAuthenticatedOperation(loginInfo, operation);

        public ResultType SafeDo<ResultType>(Func<ResultType> operation) => this.ServerCommunicationsProviderProxy.SafeDo(operation);

        public ResultType SafeDoAuthenticatedOperation<ResultType>(ILoginInfoBase loginInfo, Func<ResultType> operation) => this.ServerCommunicationsProviderProxy.SafeDoAuthenticatedOperation(loginInfo, operation);

        /// <summary>
        /// The async wrapper takes a factory rather than a started task, so the proxy controls when
        /// the operation begins.
        /// </summary>
        public Task<ResultType> SafeDoAuthenticatedOperationAsync<ResultType>(ILoginInfoBase loginInfo, Func<Task<ResultType>> operation) => this.ServerCommunicationsProviderProxy.SafeDoAuthenticatedOperationAsync(loginInfo, operation);

        public void ShowIdentityError(IdentityServiceException ex) => this.ServerCommunicationsProviderProxy.ShowIdentityServiceError(ex);
    }
}
