/*
 * Answers debugger questions for the IDE against the server: whether a debug session can start for
 * a module, which entry points and entry modules exist, and the URL of an entry point. It also
 * creates the adapter that represents a server debug session. Server calls go through
 * ServerCommunications.SafeDo or SafeDoAuthenticatedOperation, using LoginInfo credentials.
 * CanStartDebugSession builds on GetAssemblyInfo, which first pings the entry module and then
 * fetches its assembly data. CreateServerDebuggerAdapter resolves application keys when the server
 * enables the new debugger authentication, then InnerCreateServerDebuggerAdapter picks a token
 * manager and builds a ServiceCenterDebuggerAdapter.
 */
using ServiceStudio.UserSettings;
using System.Threading;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Identity.IdentityService;
using BridaNia.Communication.Identity.Identity.ServerIdentity;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Net;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications.API;


namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    public class DebuggerService : ServiceCenterService, IDebuggerService
    {
        /// <summary>
        /// Traces adapter creation, including which authentication path was taken and cancellation.
        /// </summary>
        static readonly TraceSwitch DebuggerTrace = new OSTraceSwitch("DebuggerService", "DebuggerService.cs");
        /// <summary>
        /// When a ping fails with an HTTP protocol error whose status is in this list,
        /// CanStartDebugSession reports an internal server error rather than a missing publish.
        /// </summary>
        private static readonly HttpStatusCode[] ServerErrorStatusCodes =
        {
            HttpStatusCode.BadGateway,
            HttpStatusCode.GatewayTimeout,
            HttpStatusCode.HttpVersionNotSupported,
            HttpStatusCode.InternalServerError,
            HttpStatusCode.NotImplemented,
            HttpStatusCode.ServiceUnavailable
        };

        private readonly IServerCommonService serverCommonService;

        public ConcurrentDictionary<string, bool> DebuggableESpaces { get; } = new ConcurrentDictionary<string, bool>();

        public DebuggerService(IServiceCenterCommunications serviceCenterCommunications, IServerCommonService serverCommonService) : base(serviceCenterCommunications)
        {
            this.serverCommonService = serverCommonService;
        }

        /// <summary>
        /// Returns false, with a message, for the first blocking condition found. It returns true
        /// when the session can start, setting warnUser if the local and server debugger hashes
        /// differ. The message is handed to addServerMessage in the finally block, so early returns
        /// report too and at most one message is added.
        /// </summary>
        public bool CanStartDebugSession(IESpace eSpace, string entryESpaceName, bool inPTA,
            int debuggerVersion, Action<MessageDefinition> addServerMessage, out bool warnUser)
        {
            MessageDefinition? messageDefinition = null;
            warnUser = false;
            try
            {
                AssemblyInfoForDebugger? assemblyInfoForDebugger = null;
                // Holds the innermost exception message of a ping failure and is passed as detail
                // text to the error messages; it stays empty when the ping succeeded.
                var strException = string.Empty;
                try
                {
                    assemblyInfoForDebugger = this.GetAssemblyInfo(eSpace, entryESpaceName, inPTA);
                }
                catch (PingFailedException pingFailedException)
                {
                    // Only the message two levels down is used, and only when both inner
                    // exceptions exist.
                    if (pingFailedException.InnerException != null &&
                        pingFailedException.InnerException.InnerException != null)
                    {
                        strException = pingFailedException.InnerException.InnerException.Message;
                    }

                    // GetBaseException walks to the innermost exception; the pattern below needs
                    // it to be a WebException carrying an HttpWebResponse.
                    var exception = pingFailedException.GetBaseException() as WebException;
                    if (exception is
                        { Status: WebExceptionStatus.ProtocolError, Response: HttpWebResponse serverResponse } &&
                        ServerErrorStatusCodes.Contains(serverResponse.StatusCode))
                    {
                        // This means that the server reported an error
                        messageDefinition =
                            MessageDefinition.GetMessage(DebuggerCommunicationsMessageId.Debugger_InternalServerError,
                                strException);
                        return false;
                    }


                    // The timeout check looks at the direct inner exception, not the innermost
                    // one.
                    if (pingFailedException.InnerException is TimeoutException)
                    {
                        messageDefinition = MessageDefinition.GetMessage(ServerCommunicationsMessageId.ConnectionTimeOut,
                            LoginInfo.HostInfo.HostName);
                        return false;
                    }
                }


                // Also reached after a ping failure that matched neither case above, in which case
                // the ping error text is attached to the publish-required message.
                if (assemblyInfoForDebugger == null)
                {
                    messageDefinition =
                        MessageDefinition.GetMessage(DebuggerCommunicationsMessageId.Debugger_PublishRequired,
                            strException);
                    return false;
                }

                // Compared against the Invalid sentinel, which maps to an upgrade-required
                // message.
                if (assemblyInfoForDebugger == AssemblyInfoForDebugger.Invalid)
                {
                    messageDefinition =
                        MessageDefinition.GetMessage(DebuggerCommunicationsMessageId.Debugger_UpgradeRequired);
                    return false;
                }

                if (assemblyInfoForDebugger.InDebug == false)
                {
                    messageDefinition =
                        MessageDefinition.GetMessage(DebuggerCommunicationsMessageId.Debugger_NotInDebugMode);
                    return false;
                }

                // The server's debugger version must match the caller's exactly; any difference
                // blocks the session.
                if (assemblyInfoForDebugger.DebuggerVersion != debuggerVersion)
                {
                    messageDefinition =
                        MessageDefinition.GetMessage(DebuggerCommunicationsMessageId.Debugger_WrongServerVersion);
                    return false;
                }

                // The hash check only runs when the module is a concrete ESpace; a mismatch does
                // not block but sets warnUser and adds a warning naming the entry module.
                var cachedEspace = eSpace as ESpace;
                if (cachedEspace != null && assemblyInfoForDebugger.Hash != cachedEspace.GetHash(Hashes.HashType.Debugger))
                {
                    messageDefinition = MessageDefinition.GetMessage(
                        inPTA
                            ? DebuggerCommunicationsMessageId.Debugger_ESpaceDifferent_PTA
                            : DebuggerCommunicationsMessageId.Debugger_ESpaceDifferent_PublicArea, entryESpaceName);
                    warnUser = true;
                }

                return true;
            }
            finally
            {
                if (messageDefinition != null)
                {
                    addServerMessage(messageDefinition);
                }
            }
        }


        /// <summary>
        /// Pings the entry module in the area chosen by inPTA, fetches the assembly data with an
        /// authenticated call, and copies Hash, CompiledButNotDeployedHash, DebuggerVersion and
        /// InDebug into a new AssemblyInfoForDebugger. It returns null when the wrapped operation
        /// yields null. The module must be a concrete ESpace because of the cast.
        /// </summary>
        public AssemblyInfoForDebugger GetAssemblyInfo(IESpace eSpace, string entryESpaceName, bool inPTA)
        {
            var result = this.ServerCommunications.SafeDo(() =>
            {
                //------------------------------------------------------------------------------------------------
                // This call will guarantee that the server is physically existent and accessible. Technically speaking, it is not needed to build.
                // But is guarantees that any other exception will be NOT Session related, which otherwise would take the responsibility off our hands, and would
                // prevent the debugger to have such information. Technically speaking, this methods makes this specific call fail faster, but it is very unlikely
                // that any other webservice call fails faster, since this call is made to a webpage on the service studio entry windows! (IE pooling mechanisms)
                //------------------------------------------------------------------------------------------------
                try
                {
                    serverCommonService.PingESpace(entryESpaceName, 
                        inPTA
                        ? PingESpaceMode.OnlyPTA
                        : PingESpaceMode.OnlyPublicArea);
                }
                catch (PingFailedException exception)
                {
                    this.ServerCommunications.LogException(exception);
                    // The failure is logged here and then rethrown so that it leaves this lambda.
                    throw;
                }

                var assemblyInfo = this.ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo,
                    () => this.ServerCommunications.ServiceCenterApi.GetAssemblyInfo(LoginInfo.UserName, 
                        LoginInfo.GetSecretForWebServiceRequest(), ((ESpace)eSpace).Key.DatabaseValue(), entryESpaceName, 
                        inPTA, this.ServerCommunications.DefaultPersonalAreaName));

                // A null answer is logged but still returned, and the caller below turns it into a
                // null result.
                if (assemblyInfo == null)
                {
                    var errorMessage = "GetAssemblyInfo(consumerName: " + entryESpaceName + ", inPTA: " + inPTA.ToString() +
                                    ") returned null";
                    this.ServerCommunications.LogException(new Exception(errorMessage));
                }

                return assemblyInfo;
            });

            if (result == null)
            {
                return null;
            }

            var assemblyInfoForDebugger = new AssemblyInfoForDebugger();
            assemblyInfoForDebugger.Hash = result.Hash;
            assemblyInfoForDebugger.CompiledButNotDeployedHash = result.CompiledButNotDeployedHash;
            assemblyInfoForDebugger.DebuggerVersion = result.DebuggerVersion;
            assemblyInfoForDebugger.InDebug = result.InDebug;
            return assemblyInfoForDebugger;
        }

        /// <summary>
        /// Fetches the hash set fragments for a module, returning the call result and passing out
        /// the status code and fragments. Locals are used because C# out parameters cannot be
        /// assigned inside a lambda; they are copied to the out parameters after the call.
        /// </summary>
        public string GetHashsetFragments(ObjectKey eSpaceKey, out string statusCode, out string fragments)
        {
            string wsStatusCode = null;
            // -1 is sent as the last known version; the version the server returns is discarded.
            int lastVersionId = -1;
            string auxFragments = null;
            var result = this.ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () =>
                this.ServerCommunications.ServiceCenterApi.GetHashsetFragments(LoginInfo.UserName,
                    LoginInfo.GetSecretForWebServiceRequest(),
                    eSpaceKey.DatabaseValue(), lastVersionId, this.ServerCommunications.DefaultPersonalAreaName,
                    out _, out wsStatusCode, out auxFragments));

            statusCode = wsStatusCode;
            fragments = auxFragments;
            return result;
        }

        /// <summary>
        /// Pings the module in the area chosen by inPTA, then returns only the names of its entry
        /// points.
        /// </summary>
        public IEnumerable<string> GetEntryPointsESpaceNames(ObjectKey eSpaceKey, string eSpaceName, bool inPTA)
        {
            return this.ServerCommunications.SafeDo<IEnumerable<string>>(() =>
            {
                serverCommonService.PingESpace(eSpaceName, inPTA
                    ? PingESpaceMode.OnlyPTA
                    : PingESpaceMode.OnlyPublicArea);

                return this.ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo,
                        () => this.ServerCommunications.ServiceCenterApi.GetEntryPoints(LoginInfo.UserName,
                            LoginInfo.GetSecretForWebServiceRequest(), eSpaceKey.DatabaseValue(), inPTA, 
                            this.ServerCommunications.DefaultPersonalAreaName))
                    .Select(e => e.Name);
            });
        }
     
        /// <summary>
        /// Asks the server for modules that can act as debug entry points for this module and maps
        /// each one to its name and key; the cancellation token is passed through to the API call.
        /// </summary>
        public IEnumerable<ESpaceInfoForDebugger> GetPossibleEntryESpaces(ObjectKey eSpaceKey, SegmentationKind kind, CancellationToken cancellationToken = default)
        {
            return this.ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => this.ServerCommunications.ServiceCenterApi
                .GetPossibleEntryESpaces(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), 
                    eSpaceKey.DatabaseValue(), cancellationToken)).Select(e => new ESpaceInfoForDebugger(e.Name, e.Key));          
        }

        /// <summary>
        /// For a non-mobile runtime a non-empty entry point gets ".aspx" appended, so "Home"
        /// becomes "Home.aspx"; mobile or empty entry points are passed unchanged to GetPageUri.
        /// </summary>
        public Uri GetEntryPointUri(string eSpaceName, bool isMobileRuntime, bool inPTA, string entryPoint, 
                                      bool forceRefresh, string extraParam, ObjectKey? applicationKey = null, CancellationToken cancellationToken = default)
        {
            string entryPointPath = entryPoint;
            if (!StringUtils.IsEmpty(entryPoint) && !isMobileRuntime)
            {
                entryPointPath += ".aspx";
            }
            return serverCommonService.GetPageUri(eSpaceName, inPTA, entryPointPath, forceRefresh, extraParam, applicationKey, cancellationToken);
        }

        /// <summary>
        /// Overridable factory step. It picks the server identity token manager, or the
        /// identity-service one when supportsIdentityService is true, and builds the adapter. A
        /// cancellation thrown while building is traced and turned into a null result.
        /// </summary>
        protected virtual ServerDebuggerAdapter InnerCreateServerDebuggerAdapter(
            ObjectKey? eSpaceKey,
            ObjectKey? appKey, 
            string eSpaceName, 
            string entryESpaceName,
            ObjectKey? entryESpaceKey,
            ObjectKey? entryAppKey,
            bool inPTA,
            string aggregatorId,
            bool supportsNewAuthenticationDebugger,
            bool supportsIdentityService,
            CancellationToken cancellationToken = default)
        {
            try
            {
                ITokenManager tokenManager = !supportsIdentityService
                    ? ServerIdentityTokenManager.ForServiceStudio
                    : ServiceCenterIdentityTokenManager.ForServiceStudio;

                return new ServiceCenterDebuggerAdapter(
                    eSpaceKey,
                    appKey,
                    eSpaceName,
                    entryESpaceName,
                    entryESpaceKey,
                    entryAppKey,
                    inPTA,
                    supportsIdentityService,
                    aggregatorId,
                    supportsNewAuthenticationDebugger,
                    this.ServerCommunications,
                    serverCommonService,
                    tokenManager,
                    cancellationToken: cancellationToken);
            }
            catch (OperationCanceledException)
            {
                DebuggerTrace.WriteLine($"CreateServerDebuggerAdapter operation cancelled. CancellationToken.IsCancellationRequested: {cancellationToken.IsCancellationRequested}");
                return null;
            }
        }

        /// <summary>
        /// Returns null if cancellation is seen at any of its checkpoints, or if the new
        /// authentication is on and an application key cannot be resolved; otherwise it delegates
        /// to InnerCreateServerDebuggerAdapter.
        /// </summary>
        public ServerDebuggerAdapter CreateServerDebuggerAdapter(ObjectKey eSpaceKey, ObjectKey appKey,
            string eSpaceName, string entryESpaceName, ObjectKey entryESpaceKey, 
            bool inPTA, string aggregatorId, CancellationToken cancellationToken)
        {
            return this.ServerCommunications.SafeDo(() =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }

                ObjectKey? entryAppKey = null;
                // New authentication applies only when the server property exists and equals
                // "true", ignoring case.
                bool useNewAuthentication = this.ServerCommunications.ServerProperties.GetValueOrDefault("NewDebuggerAuthentication") is {} property && StringUtils.EqualsIgnoreCase(property, "true");
                if (useNewAuthentication)
                {
                    DebuggerTrace.WriteLine($"Create server debugger adapter using new authentication. AppKey: {appKey} eSpaceKey: {eSpaceKey} entryEspaceKey: {entryESpaceName}");
                    
                    // A missing application key is looked up from the module record on the server.
                    if (appKey == null)
                    {
                        appKey = this.ServerCommunications.ServerApiService.GetModuleByModuleKey(LoginInfo, eSpaceKey.DatabaseValue(), true, cancellationToken)?.Application?.Key;
                    }

                    if (cancellationToken.IsCancellationRequested)
                    {
                        return null;
                    }

                    // When the module is its own entry module, its application key is reused
                    // instead of making a second lookup.
                    if (eSpaceKey == entryESpaceKey)
                    {
                        entryAppKey = appKey;
                    }
                    else
                    {
                        entryAppKey = this.ServerCommunications.ServerApiService.GetModuleByModuleKey(LoginInfo, entryESpaceKey.DatabaseValue(), true, cancellationToken)?.Application?.Key;
                    }

                    if (cancellationToken.IsCancellationRequested)
                    {
                        return null;
                    }

                    // The new authentication needs both application keys, so a missing one ends
                    // creation with null.
                    if ((entryAppKey == null) || (appKey == null))
                    {
                        return null;
                    }
                }
                DebuggerTrace.WriteLine($"Create server debugger adapter using old authentication. AppKey: {appKey} eSpaceKey: {eSpaceKey} entryEspaceKey: {entryESpaceName}");

                // Both conditions must hold; because of short-circuit evaluation, the environment
                // is queried only when the feature flag is on.
                var supportsIdentityService = FeaturesProvider.Values.IdentityServiceIntegration_EAP && EnvironmentSupportsIdentityServiceAuthentication();
                // useNewAuthentication is passed on as supportsNewAuthenticationDebugger.
                return InnerCreateServerDebuggerAdapter(eSpaceKey, appKey, eSpaceName, entryESpaceName, entryESpaceKey, entryAppKey, inPTA, aggregatorId, useNewAuthentication, supportsIdentityService, cancellationToken);
            });
        }

        /// <summary>
        /// A blank host name gives false without contacting the server; otherwise the server is
        /// asked about the resolved host info.
        /// </summary>
        private bool EnvironmentSupportsIdentityServiceAuthentication() {
            var hostName = this.ServerCommunications.LoginInfo.HostInfo.HostName;

            if (string.IsNullOrWhiteSpace(hostName)) {
                return false;
            }

            var hostInfo = HostInfo.GetHostInfo(hostName);

            return this.ServerCommunications.ServerApiService.EnvironmentSupportsIdentityServiceAuthentication(
                hostInfo
            );
        }
    }
}
