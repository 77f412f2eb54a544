/*
 * Describes a connection to a server: host, protocol, user, versions, timeouts and edition flags
 * fixed at construction. Server work is delegated to an IServerCommunicationsProvider. Most calls
 * fall back to an empty sequence, false or default when no provider is present.
 * AuthenticatedOperation retries a call after renewing the request secret, and a static event
 * tells listeners which connection a workspace now uses.
 */
namespace ServiceStudio.PluginAPI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using ApplicationCreationWizard.Model;
    using BridaNia.Communication.Rest;
    using BridaNia.RuntimeCommon;
    using TemplatesBundle = ServiceStudio.PluginAPI.Model.Templates.TemplatesBundle;
    using TemplatesBundleKey = ServiceStudio.PluginAPI.Model.Templates.TemplatesBundleKey;

    public class ServerConnection
    {
        public static event Action<IWorkspace, ServerConnection> ConnectionToServerChanged;
        /// <summary>
        /// With no provider this is 0, which makes AuthenticatedOperation rethrow on the first
        /// failure.
        /// </summary>
        public int MaximumRenewSecretAttempts => ServerProvider?.GetMaximumRenewSecretAttempts() ?? 0;
        public string HostName { get; protected set; }
        public string Protocol { get; protected set; }
        public string UserName { get; protected set; }
        /// <summary>
        /// Fetched from the provider on every read rather than stored, so it reflects any renewal;
        /// empty when there is no provider.
        /// </summary>
        public string EncryptedPassword => ServerProvider?.GetSecretForWebServiceRequest() ?? string.Empty;
        public Version Version { get; protected set; }
        public Version FactoryLowestPlatformVersion { get; protected set; }
        public TimeSpan ShortOperationsTimeout { get; protected set; }
        public TimeSpan LongOperationsTimeout { get; protected set; }
        public bool IsPersonalEnvironment { get; protected set; }
        public bool IsForgeSupported { get; protected set; }
        public bool IsFreeEdition { get; set; }
        protected IServerCommunicationsProvider ServerProvider { get; set; }

        internal static void TriggerOnServerConnection(IWorkspace workspace, ServerConnection connection)
        {
            // A static event, so every subscriber is notified for every workspace and must check
            // the workspace argument itself.
            ConnectionToServerChanged?.Invoke(workspace, connection);
        }

        public ServerConnection(IServerCommunicationsProvider server, string hostName, string protocol, string username, Version version, Version factoryLowestPlatformVersion, TimeSpan shortTimeout, TimeSpan longTimeout, bool isPersonalEnvironment, bool isForgeSupported, bool isFreeEdition = false)
        {
            this.ServerProvider = server;
            this.HostName = hostName;
            this.Protocol = protocol;
            this.UserName = username;
            this.Version = version;
            this.FactoryLowestPlatformVersion = factoryLowestPlatformVersion;
            this.ShortOperationsTimeout = shortTimeout;
            this.LongOperationsTimeout = longTimeout;
            this.IsPersonalEnvironment = isPersonalEnvironment;
            this.IsFreeEdition = isFreeEdition;
            this.IsForgeSupported = isForgeSupported;
        }

        public IEnumerable<ApplicationTemplateInfo> GetAppsTemplates()
        {
            return ServerProvider?.GetAppsTemplates() ?? Enumerable.Empty<ApplicationTemplateInfo>();
        }

        public virtual bool HasModelFeatureEnabledInServer(string modelFeatureId)
        {
            return ServerProvider?.CanModelFeatureBeUsedInServer(modelFeatureId) ?? false;
        }

        public IEnumerable<TemplatesBundleKey> GetTemplatesBundlesList(string pluginId = null)
        {
            return ServerProvider?.GetTemplatesBundlesList(pluginId) ?? Enumerable.Empty<TemplatesBundleKey>();
        }

        [Obsolete("Please use async version")]
        public TemplatesBundle GetTemplatesModule(string templateKey, string pluginId = null)
        {
            // A missing provider yields default(TemplatesBundle) instead of throwing.
            return ServerProvider?.GetTemplatesModule(templateKey, pluginId) ?? default;
        }

        public Task<TemplatesBundle> GetTemplatesModuleAsync(string templateKey, string pluginId = null)
        {
            // Without a provider this returns an already completed task holding
            // default(TemplatesBundle), so awaiting it never blocks.
            return ServerProvider?.GetTemplatesModuleAsync(templateKey, pluginId) ?? Task.FromResult<TemplatesBundle>(default);
        }

        /// <summary>
        /// Runs func up to MaximumRenewSecretAttempts + 1 times. With a maximum of 2, the first two
        /// invalid-token failures each renew the secret and retry, and the third failure (attempt 3
        /// &gt; 2) is rethrown. Any other exception is rethrown at once, with its stack trace kept
        /// by throw.
        /// </summary>
        public TResult AuthenticatedOperation<TResult>(Func<TResult> func, Func<Exception, bool> isInvalidTokenException)
        {
            int attempt = 0;
            while (true)
            {
                try
                {
                    return func();
                }
                catch (Exception ex)
                {
                    if (++attempt > MaximumRenewSecretAttempts || !isInvalidTokenException(ex))
                        throw;
                    // Reached only when the maximum is above 0, which requires a provider, so
                    // ServerProvider is non-null here.
                    ServerProvider.RenewSecretForWebServiceRequest();
                }
            }
        }

        /// <summary>
        /// Suitable as the isInvalidTokenException argument. Every exception for which
        /// ContainsExceptionOfType reports an InternalServerErrorException counts as retryable.
        /// </summary>
        public static bool IsInvalidTokenException500(Exception ex)
        {
            return ex.ContainsExceptionOfType<InternalServerErrorException>(out var invalidTokenException);
        }
    }
}
