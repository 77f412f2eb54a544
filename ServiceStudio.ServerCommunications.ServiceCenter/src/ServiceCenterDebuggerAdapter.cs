/*
 * Connects the shared server debugger base to a Service Center server. The constructor asks the
 * server whether the platform is reactive, then builds a SOAP debugger client unless a test or
 * caller supplies one. GetAuthToken gets the access token for a debugging session from one of two
 * token managers, chosen by a feature flag. Server errors are raised as message-id communication
 * exceptions.
 */
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.ObjectKeys;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications.API;
using System.Collections.Generic;
using System.Threading;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    public class ServiceCenterDebuggerAdapter : ServerDebuggerAdapter
    {
        /// <summary>
        /// Consulted only when the identity-service feature flag is on; otherwise GetAuthToken
        /// ignores it.
        /// </summary>
        private readonly ITokenManager tokenManager;

        public ServiceCenterDebuggerAdapter(ObjectKey eSpaceKey, ObjectKey appKey, string eSpaceName,
            string entryESpaceName, ObjectKey entryESpaceKey, ObjectKey entryAppKey, bool inPTA,
            bool supportsIdentityService, string aggregatorId, bool supportsNewAuthenticationDebugger,
            IServiceCenterCommunications serverCommunications, IServerCommonService serverCommonService,
            ITokenManager tokenManager,
            IServiceStudioDebuggerClient debuggerClientOverride = null,
            CancellationToken cancellationToken = new CancellationToken())
            : base(eSpaceKey, appKey, eSpaceName, entryESpaceName, entryESpaceKey, entryAppKey, inPTA,
                supportsIdentityService, aggregatorId, serverCommunications, serverCommonService)
        {
            SupportsNewAuthenticationDebugger = supportsNewAuthenticationDebugger;
            this.tokenManager = tokenManager;
            // Discovery must come first because isReactive is handed to the SOAP client; the
            // cancellation check right after stops construction before Service is ever assigned.
            serverCommonService.DiscoverPlatform(out bool isReactive, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            // Outside a personal area the client gets null rather than the server's personal area
            // name.
            var personalArea = inPTA ? serverCommunications.PersonalAreaName : null;
            // When an override client is given, the discovered isReactive flag and personalArea go
            // unused.
            Service = debuggerClientOverride ?? new SoapDebuggerService(this, isReactive, entryESpaceName,
                serverCommunications, personalArea);
        }

        protected override bool SupportsNewAuthenticationDebugger { get; }

        protected override string GetAuthToken(string[] scopes, List<string> extraLogs)
        {
            var loginInfo = ServerCommunications.LoginInfo;
            // With the identity service feature on, the token comes from the injected token
            // manager; otherwise from the platform's own identity server (the server-identity
            // token manager).
            if (FeaturesProvider.Values.IdentityServiceIntegration_EAP)
            {
                return tokenManager.GetTokenForDebuggingSession(loginInfo, scopes, extraLogs, true)
                    .TokenInfo.AccessToken;
            }

            // A shared static instance, so this path never uses the injected tokenManager.
            return BridaNia.Communication.Identity.Identity.ServerIdentity.ServerIdentityTokenManager.ForServiceStudio
                .GetTokenForDebuggingSession(loginInfo, scopes, extraLogs)
                .TokenInfo.AccessToken;
        }

        protected override void ThrowServerCommunicationExceptionWithMessageId(MessageId msgId, params string[] args)
        {
            // Args is null only if a caller passes null explicitly; calling with just a message id
            // yields an empty array, which reaches the second throw.
            if (args == null)
                throw new CommunicationExceptionWithMessageId(msgId);

            throw new CommunicationExceptionWithMessageId(msgId, args);
        }
    }
}
