/*
 * Maps IDebuggerAdapter calls onto a server debugger client, keyed by a session token obtained
 * when a session starts. Starting a session may first request a scoped auth token from the
 * subclass, then calls the server, retrying once on an unexpected consumer-permission error, and
 * logs troubleshooting telemetry on failure. Breakpoint, stepping and evaluation commands send
 * debugSessionToken through SafeDo, which turns an "ERROR: " reply into a message-ID exception,
 * inside SafeDoAdapter, which shows and logs that exception unless the session has ended. Stop and
 * Close clear subscribers and stop the event client before ending the server session or disposing
 * the client.
 */
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Telemetry.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;

namespace ServiceStudio.ServerCommunications.API {
    public abstract class ServerDebuggerAdapter : IDebuggerAdapter, IDisposable {
        public event Action<DebuggerEvent>? DebuggerEventReceived;
        public event Action<DebugSessionReadyEvent>? DebugSessionReadyEventReceived;
        const string DebuggerLogPrefix = "[Debugger]";
        public static readonly Version MinimumVersionForRestEndpoints = new(12, 0, 0, 0);

        /// <summary>
        /// Static hook shared by every adapter instance; after each server evaluate it is called
        /// with the XML request, the thread ID and the raw response, in that order.
        /// </summary>
        public static Action<string, string, string>? RecordEvaluateRequest;

        /// <summary>
        /// Evaluate requests are one &lt;vars&gt; element holding one self-closing child per
        /// variable, with optional level and detail attributes and a name attribute.
        /// </summary>
        const string TagName = "vars";
        const string StackLevelAttribute = "level";
        const string DetailLevelAttribute = "detail";
        /// <summary>
        /// A server reply starting with this prefix is an error of the form "ERROR: id|arg|arg";
        /// SafeDo strips the prefix and cuts at the first separator to get the message ID.
        /// </summary>
        const string ErrorMessagePrefix = "ERROR: ";
        /// <summary>
        /// JWT claim types: allow_debug claims carry module keys the token may debug, while nbf and
        /// exp carry Unix-second timestamps used only in telemetry.
        /// </summary>
        const string AllowDebugClaim = "allow_debug";
        const string NbfClaim = "nbf";
        const string ExpClaim = "exp";
        const char ErrorMessageArgSeparator = '|';
        readonly string aggregatorId;
        readonly ObjectKey appKey;
        readonly ObjectKey entryESpaceKey;
        readonly string eSpaceName;
        readonly ObjectKey entryAppKey;
        readonly bool supportsIdentityService;
        protected readonly ILogger debuggerCommunicationsLogger;
        public ObjectKey ESpaceKey { get; }
        public string EntryESpaceName { get; }
        public bool InPTA { get; }
        /// <summary>
        /// Set from the server's start result and sent with each session command; it is null until
        /// InnerStartDebugSession succeeds.
        /// </summary>
        protected string debugSessionToken;

        protected readonly IServerCommunications ServerCommunications;
        protected IServiceStudioDebuggerClient Service;
        protected IServerCommonService ServerCommonService;
        /// <summary>
        /// Returns the token for the given scopes and may append lines to extraLogs, which end up
        /// in failure telemetry; called only when SupportsNewAuthenticationDebugger is true.
        /// </summary>
        protected abstract string GetAuthToken(string[] scopes, List<string> extraLogs);

        protected ServerDebuggerAdapter(
            ObjectKey eSpaceKey,
            ObjectKey appKey,
            string eSpaceName,
            string entryESpaceName,
            ObjectKey entryESpaceKey,
            ObjectKey entryAppKey,
            bool inPTA,
            bool supportsIdentityService,
            string aggregatorId,
            IServerCommunications serverCommunications,
            IServerCommonService serverCommonService
        ) {
            ESpaceKey = eSpaceKey;
            this.appKey = appKey;
            this.eSpaceName = eSpaceName;
            EntryESpaceName = entryESpaceName;
            this.entryESpaceKey = entryESpaceKey;
            this.entryAppKey = entryAppKey;
            InPTA = inPTA;
            this.supportsIdentityService = supportsIdentityService;
            this.aggregatorId = aggregatorId;
            ServerCommunications = serverCommunications;
            ServerCommonService = serverCommonService;
            // Logger created from a fixed feature identifier; LogException and the start-failure
            // telemetry write through it.
            debuggerCommunicationsLogger = serverCommunications.CreateLoggerForFeature("16d8e169-a7c1-5bac-a58c-796295c6d36e");
        }

        /// <summary>
        /// Both Fire methods do nothing after UnregisterEventHandlers has nulled the events.
        /// </summary>
        public void FireDebuggerEventReceived(DebuggerEvent evt) {
            DebuggerEventReceived?.Invoke(evt);
        }

        public void FireDebugSessionReadyEventReceived(DebugSessionReadyEvent evt) {
            DebugSessionReadyEventReceived?.Invoke(evt);
        }

        string IDebuggerAdapter.DebugSessionToken {
            get {
                return debugSessionToken;
            }
        }

        IBrowser? IDebuggerAdapter.Browser {
            get {
                return null;
            }
        }

        /// <summary>
        /// Sends the breakpoint in its ToString(false) form; an "ERROR: " reply becomes a
        /// message-ID exception in SafeDo, which SafeDoAdapter shows and logs instead of throwing,
        /// unless the ID is session-ended.
        /// </summary>
        void IDebuggerAdapter.AddBreakpoint(BreakpointId breakpoint) {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.AddBreakpoints(debugSessionToken, breakpoint.ToString(false)));
            });
        }

        /// <summary>
        /// All breakpoints go in one AddBreakpoints call as a comma-joined string; e.g. two
        /// breakpoints whose ToString(false) forms are b1 and b2 are sent as "b1,b2".
        /// </summary>
        void IDebuggerAdapter.AddBreakpoints(IEnumerable<BreakpointId> breakpoints) {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.AddBreakpoints(debugSessionToken, breakpoints.Select(b => b.ToString(false)).StrCat(",")));
            });
        }

        void IDebuggerAdapter.ClearBreakpoints() {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.ClearBreakpoints(debugSessionToken));
            });
        }

        void IDebuggerAdapter.ContinueThread(string threadId) {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.ContinueThread(debugSessionToken, threadId));
            });
        }

        void IDebuggerAdapter.ContinueThreadToBreakpoint(string threadId, BreakpointId breakpoint) {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.RunTo(debugSessionToken, threadId, breakpoint.ToString(false)));
            });
        }

        void IDebuggerAdapter.RemoveBreakpoint(BreakpointId breakpoint) {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.RemoveBreakpoint(debugSessionToken, breakpoint.ToString(false)));
            });
        }

        void IDebuggerAdapter.EnableBreakOnAllErrors(bool breakOnAllErrors) {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.SetHandleExceptionMode(debugSessionToken, breakOnAllErrors));
            });
        }

        void IDebuggerAdapter.StepInto(string threadId) {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.StepInto(debugSessionToken, threadId));
            });
        }

        void IDebuggerAdapter.StepOut(string threadId) {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.StepOut(debugSessionToken, threadId));
            });
        }

        void IDebuggerAdapter.StepOver(string threadId) {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.StepOver(debugSessionToken, threadId));
            });
        }

        void IDebuggerAdapter.StopThread(string threadId) {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.Stop(debugSessionToken, threadId));
            });
        }

        /// <summary>
        /// Runs through TaskRunnerProvider and returns its Task; SafeDoAdapter handles message-ID
        /// exceptions, while other exceptions from InnerStartDebugSession, such as token failures,
        /// leave the delegate.
        /// </summary>
        Task IDebuggerAdapter.StartDebugSession(DebugSessionParameters debugSessionParams) {
            return TaskRunnerProvider.Instance.Run(delegate {
                SafeDoAdapter(delegate {
                    InnerStartDebugSession(debugSessionParams.BreakOnAllErrors, debugSessionParams.Breakpoints);
                });
            });
        }

        /// <summary>
        /// Handlers are cleared and the event client stopped before the server session ends, so
        /// events arriving during shutdown reach no subscriber; these two steps are outside
        /// SafeDoAdapter, so their exceptions reach the caller.
        /// </summary>
        void IDebuggerAdapter.StopDebugSession(bool willReconnect) {
            UnregisterEventHandlers();
            Service.StopEventHandlerClient();
            SafeDoAdapter(() => {
                InnerStopDebugSession(willReconnect);
            });
        }

        void IDebuggerAdapter.SuspendAllThreads() {
            SafeDoAdapter(delegate {
                SafeDo(() => Service.SuspendAllThreads(debugSessionToken));
            });
        }

        void IDebuggerAdapter.Evaluate(string threadId, int stackLevel, int detailLevel, IEnumerable<IVariableContainer> vars, ObjectKey functionObjectKey) {
            SafeDoAdapter(() => Evaluate(threadId, stackLevel, detailLevel, vars));
        }

        /// <summary>
        /// A server adapter has no client-side stack, so this always returns an empty name and no
        /// elements.
        /// </summary>
        IEnumerable<StackElement> IDebuggerAdapter.GetClientSideStack(int callContextId, out string threadName) {
            threadName = string.Empty;
            return Enumerable.Empty<StackElement>();
        }

        /// <summary>
        /// When starting debugging on a PTA application being debugged by someone else, the Identity Service will be called and we need to propagate the eventually thrown exceptions to the UI
        /// </summary>
        void InnerStartDebugSession(bool breakOnAllErrors, IEnumerable<BreakpointId> breakpoints, DeviceEmulationParameters? deviceEmulationParams = null) {
            var loginInfo = ServerCommunications.LoginInfo;
            // Stays empty when the new authentication path is off; the server start call then
            // receives an empty token and no scopes are requested.
            string authToken = string.Empty;
            var scopes = Array.Empty<string>();
            var extraLogs = new List<string>();

            if (SupportsNewAuthenticationDebugger) {
                // Scope is "runtime_debugger_" plus the eSpace and app key database values; e.g.
                // keys E1 and A1 give runtime_debugger_E1_A1.
                var scopeList = new List<string> { "runtime_debugger_" + ESpaceKey.DatabaseValue() + "_" + appKey.DatabaseValue() };
                // A second scope is added only when the entry module or app differs, so debugging
                // through another entry module asks for both; otherwise there is one scope.
                if (!entryESpaceKey.Equals(ESpaceKey) || !entryAppKey.Equals(appKey)) {
                    scopeList.Add("runtime_debugger_" + entryESpaceKey.DatabaseValue() + "_" + entryAppKey.DatabaseValue());
                }
                scopes = scopeList.ToArray();
                // Every catch below rethrows, so a failed token request ends the start before the
                // server is called; only IdentityServiceException also expires the login session.
                try {
                    authToken = GetAuthToken(scopes, extraLogs);
                } catch (IdentityServiceException ex) {
                    // Signalize that our session is expired to Login Dialog
                    ServerCommunications.ExpireSession(ex);
                    throw;
                } catch (BadRequestException ex) {
                    LogException(ex, LogLevel.Error, "StartDebugSession - GetTokenForDebuggingSession BadRequestException");
                    throw;
                } catch (Exception ex) {
                    LogException(ex, LogLevel.Error, $"StartDebugSession - GetTokenForDebuggingSession Exception - {ex.Message}");
                    throw;
                }
            }
            // Kept as a delegate so SafeDoAuthenticatedOperation can run it; each run rebuilds the
            // start call, and the retry helper may invoke operation twice.
            Func<string> startDebugSession = () => {
                string currentModuleKey = ESpaceKey.DatabaseValue();
                Func<string> operation = () => Service.StartDebugSession(authToken, currentModuleKey, loginInfo.UserName,
                                            loginInfo.GetSecretForWebServiceRequest(), breakOnAllErrors, breakpoints.Select(b => b.ToString(false)).StrCat(","));
                var result = StartDebugSessionWithCustomRetry(operation, authToken, currentModuleKey, entryESpaceKey?.DatabaseValue(), out bool startDebugWasRetried);
                // Any result containing "ERROR" anywhere, case-sensitive, is a failure: telemetry
                // is logged first, then a CommunicationException carries either a generic
                // authentication message for token validation failures or the raw result.
                if (result.Contains("ERROR")) {
                    LogTroubleshootingTelemetry(result, scopes, supportsIdentityService, authToken, extraLogs, startDebugWasRetried);
                    if (result.Contains("Token validation failed")) {
                        throw new CommunicationException("Authentication failed");
                    }
                    throw new CommunicationException(result);
                }
                return result;
            };
            // The returned string becomes the token for all later commands; the event client
            // starts only after it is obtained, so a thrown failure leaves the event client
            // unstarted.
            debugSessionToken = ServerCommunications.SafeDoAuthenticatedOperation(loginInfo, startDebugSession);
            Service.StartEventHandlerClient(aggregatorId);
        }

        /// <summary>
        /// At most two attempts: if the first result is an unexpected consumer no-debug-permission
        /// error, the entry eSpace is pinged as producer when InPTA, else as consumer, and the
        /// start is repeated once; the second result is returned as is.
        /// </summary>
        private string StartDebugSessionWithCustomRetry(Func<string> startDebugSession, string authToken, string currentModuleKey, string? entryModuleKey, out bool startDebugWasRetried) {
            var result = startDebugSession();
            startDebugWasRetried = false;
            if (IsUnexpectedConsumerNoDebugPermissionsError(result, authToken, currentModuleKey, entryModuleKey)) {
                ServerCommonService.PingESpace(EntryESpaceName, InPTA ? PingESpaceMode.Producer : PingESpaceMode.Consumer);
                result = startDebugSession();
                startDebugWasRetried = true;
            }
            return result;
        }

        /// <summary>
        /// True only when the result mentions the consumer no-debug-permission ID,
        /// case-insensitive, and the token decodes with allow_debug claims for both module keys; an
        /// empty result, an empty or undecodable token, or a missing claim gives false, so there is
        /// no retry.
        /// </summary>
        private bool IsUnexpectedConsumerNoDebugPermissionsError(string result, string authToken, string currentModuleKey, string? entryModuleKey) {
            entryModuleKey.MustBeSet("Unexpected null entryModuleKey");
            // Retry Debugging if received DebuggerMessage.Debugger_ConsumerNoDebugPermission but with valid permissions for both modules on the debug thickets
            if (result.IsNullOrEmpty() || !result.ContainsIgnoreCase(DebuggerCommunicationsMessageId.Debugger_ConsumerNoDebugPermission.Id)) {
                return false;
            }
            var jwt = SafeDecodeAuthToken(authToken, out string decodeError);
            if (jwt != null && !jwt.Claims.IsNullOrEmpty()) {
                var (hasClaimToDebugCurrentModule, hasClaimToDebugEntryModule) = CheckRequiredDebugClaims(jwt.Claims, currentModuleKey, entryModuleKey);
                return hasClaimToDebugCurrentModule && hasClaimToDebugEntryModule;
            }
            return false;
        }

        /// <summary>
        /// Flags come from exact allow_debug values; e.g. claims E1 and E2 with current E1 and
        /// entry E2 give (true, true), and with entry E3 give (true, false).
        /// </summary>
        private (bool, bool) CheckRequiredDebugClaims(IEnumerable<Claim> claims, string currentModuleKey, string entryModuleKey) {
            var allowDebugClaims = claims.Where(c => c.Type == AllowDebugClaim);
            bool hasClaimToDebugCurrentModule = allowDebugClaims.Any(c => c.Value == currentModuleKey);
            bool hasClaimToDebugEntryModule = allowDebugClaims.Any(c => c.Value == entryModuleKey);
            return (hasClaimToDebugCurrentModule, hasClaimToDebugEntryModule);
        }

        /// <summary>
        /// Only parses the JWT, without validating signature or lifetime; a parse exception gives
        /// null and a "type - message" text in decodeError, which is empty on success.
        /// </summary>
        private static JwtSecurityToken? SafeDecodeAuthToken(string authToken, out string decodeError) {
            try {
                decodeError = string.Empty;
                return new JwtSecurityTokenHandler().ReadJwtToken(authToken);
            } catch (Exception ex) {
                decodeError = $"{ex.GetType()} - {ex.Message}";
                return null;
            }
        }

        /// <summary>
        /// Called only on an error start result, just before the CommunicationException is thrown;
        /// the work runs through Safe.Action with silent error handling.
        /// </summary>
        private void LogTroubleshootingTelemetry(string errorResult, string[] scopes, bool supportsIdentityService, string authToken, List<string> extraLogs, bool startDebugWasRetried) {
            Safe.Action(() => InnerLogTroubleshootingTelemetry(errorResult, scopes, supportsIdentityService, authToken, extraLogs, startDebugWasRetried))
                .ExecuteWithSilentErrorHandling(nameof(LogTroubleshootingTelemetry));
        }

        /// <summary>
        /// When the token is empty, fails to decode or has no claims, the claim flags stay false,
        /// the dates stay DateTime.MinValue and AllClaims is null; DecodeFailureError is set only
        /// on a decode failure.
        /// </summary>
        private void InnerLogTroubleshootingTelemetry(string errorResult, string[] scopes, bool supportsIdentityService, string authToken, List<string> extraLogs, bool startDebugWasRetried) {
            string currentModuleKey = ESpaceKey.DatabaseValue();
            string? entryModuleKey = entryESpaceKey.DatabaseValue();
            bool hasClaimToDebugCurrentModule = false;
            bool hasClaimToDebugEntryModule = false;
            string decodeError = string.Empty;
            DateTime notValidBeforeDateTime = DateTime.MinValue;
            DateTime expirationDateTime = DateTime.MinValue;
            bool tokenIsEmptyOrWhitespace = false;
            IEnumerable<Claim>? allClaims = null;
            if (authToken.IsNullOrEmpty()) {
                tokenIsEmptyOrWhitespace = true;
            } else {
                var jwt = SafeDecodeAuthToken(authToken, out decodeError);
                if (jwt != null && !jwt.Claims.IsNullOrEmpty()) {
                    allClaims = jwt.Claims;
                    (hasClaimToDebugCurrentModule, hasClaimToDebugEntryModule) = CheckRequiredDebugClaims(jwt.Claims, currentModuleKey, entryModuleKey);
                    notValidBeforeDateTime = UnixTimeStampToDateTime(jwt.Claims.FirstOrDefault(c => c.Type == NbfClaim)?.Value ?? string.Empty);
                    expirationDateTime = UnixTimeStampToDateTime(jwt.Claims.FirstOrDefault(c => c.Type == ExpClaim)?.Value ?? string.Empty);
                }
            }

            TelemetryParameters parameters = new() {
                {"ESpaceKey", currentModuleKey },
                {"AppKey", appKey.DatabaseValue()},
                {"ESpaceName", eSpaceName},
                {"EntryESpaceKey", entryModuleKey},
                {"EntryAppKey", entryAppKey.DatabaseValue()},
                {"EntryESpaceName", EntryESpaceName},
                {"HasDifferentEntryModule", currentModuleKey != entryModuleKey },
                {"SupportsNewAuthenticationDebugger", SupportsNewAuthenticationDebugger },
                {"ErrorResult", errorResult},
                {"ScopesRequested", scopes },
                {"SupportsIdentityService", supportsIdentityService },
                {"AuthTokenIsEmpty", tokenIsEmptyOrWhitespace},
                {"DecodeFailureError", decodeError},
                {"AllClaims", allClaims != null ? allClaims.Select(c => c.Type + " - " + c.Value) : null },
                {"StartDebugWasRetried", startDebugWasRetried },
                {"HasClaimToDebugCurrentModule", hasClaimToDebugCurrentModule },
                {"HasClaimToDebugEntryModule", hasClaimToDebugEntryModule },
                {"NotValidBeforeDateTime", notValidBeforeDateTime },
                {"ExpirationDateTime", expirationDateTime },
                {"ExtraLogs", extraLogs }
            };
            debuggerCommunicationsLogger.Log(LogLevel.Error, $"{DebuggerLogPrefix} ServerDebuggerAdapter.InnerStartDebugSession {errorResult}", () => parameters);
        }

        /// <summary>
        /// Reads whole seconds since the Unix epoch and returns UTC; an empty or non-numeric string
        /// gives DateTime.MinValue.
        /// </summary>
        private DateTime UnixTimeStampToDateTime(string unixTimeStamp) {
            if (!unixTimeStamp.IsNullOrEmpty() && long.TryParse(unixTimeStamp, out var unixTimeAsLong)) {
                return DateTimeOffset.FromUnixTimeSeconds(unixTimeAsLong).UtcDateTime;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Copies the exception's Data entries into telemetry, keeping only entries with string
        /// keys; the exception message isn't added, so callers put it in message when needed.
        /// </summary>
        private void LogException(Exception e, LogLevel logLevel, string message) {
            debuggerCommunicationsLogger.Log(logLevel, message, () => new TelemetryParameters(e.Data.Cast<DictionaryEntry>()
                    .Where(entry => entry.Key is string)
                    .ToDictionary(entry => (string)entry.Key, entry => entry.Value)));
        }

        /// <summary>
        /// No request is made when no server-side containers remain. The callback builds one
        /// request for the containers it receives, sends it with the session token and thread,
        /// reports it to RecordEvaluateRequest and returns the raw response.
        /// </summary>
        void Evaluate(string threadId, int stackLevel, int detailLevel, IEnumerable<IVariableContainer> vars) {

            var serverVarsToEvaluate = vars.OfType<IServerVariableContainer>();

            if (serverVarsToEvaluate.IsEmpty()) {
                return;
            }

            ServerVariableContainerUtils.Evaluate(
                serverVarsToEvaluate,
                varsToEvaluate => SafeDo(() => {
                    var request = CreateEvaluateRequest(stackLevel, detailLevel, varsToEvaluate);
                    var response = Service.Evaluate(debugSessionToken, threadId, request);
                    RecordEvaluateRequest?.Invoke(request, threadId, response);
                    return response;
                })
            );
        }

        /// <summary>
        /// e.g. one local Var1 at stack level 2, detail 1 and no children to evaluate gives
        /// &lt;vars&gt;&lt;local level="2" name="Var1"/&gt;&lt;/vars&gt;.
        /// </summary>
        string CreateEvaluateRequest(int stackLevel, int detailLevel, IEnumerable<IServerVariableContainer> vars) {
            var request = new StringBuilder();
            request.Append("<" + TagName + ">");
            vars.Apply(v => {
                AppendEvaluateRequest(v, stackLevel, detailLevel, request);
            });
            request.Append("</" + TagName + ">");

            return request.ToString();
        }

        static void AppendEvaluateRequest(IServerVariableContainer variable, int stackLevel, int detailLevel, StringBuilder request) {
            request.Append("<" + variable.TagName);

            // Only local variables carry the stack level attribute
            if (variable.TagName == "local") {
                request.Append(" " + StackLevelAttribute + "=" + "\"" + stackLevel.ToString() + "\"");
            }

            // The detail level is only sent when children must be evaluated or more detail is requested
            if (variable.ShouldEvaluateChildren || detailLevel > 1) {
                request.Append(" " + DetailLevelAttribute + "=" + "\"" + detailLevel.ToString() + "\"");
            }
            request.Append(" " + "name" + "=" + "\"" + variable.Path + "\"");
            request.Append("/>");
        }

        /// <summary>
        /// Catches only CommunicationExceptionWithMessageId: a session-ended ID is rethrown, while
        /// any other ID is shown as a platform server message and logged, and execution continues.
        /// Other exception types pass through.
        /// </summary>
        void SafeDoAdapter(Action operation) {
            try {
                operation();
            } catch (CommunicationExceptionWithMessageId communicationEx) {
                if (communicationEx.MessageId == DebuggerCommunicationsMessageId.Debugger_SessionEnded) {
                    throw;
                }
                ServerCommunications.ShowPlatformServerMessage(communicationEx.MessageId, communicationEx.MsgParams);
                ServerCommunications.LogException(communicationEx);
            }
        }

        /// <summary>
        /// Runs the operation through ServerCommunications.SafeDo and checks the result's text. A
        /// reply like "ERROR: X|a|b" is cut after the prefix and before the first '|', giving
        /// message ID X, which is parsed and thrown through
        /// ThrowServerCommunicationExceptionWithMessageId; other replies are returned unchanged.
        /// </summary>
        ResultType? SafeDo<ResultType>(Func<ResultType> operation) {
            var response = ServerCommunications.SafeDo(operation);

            var responseString = response?.ToString();
            if (!responseString.IsEmpty() && responseString.StartsWith(ErrorMessagePrefix)) {
                string idAndArgs = responseString.Substring(ErrorMessagePrefix.Length);
                int separatorIndex = idAndArgs.IndexOf(ErrorMessageArgSeparator);
                if (separatorIndex != -1) {
                    // Parameters received but currently no use for it
                    _ = idAndArgs.Substring(separatorIndex + 1).Split(ErrorMessageArgSeparator);
                    idAndArgs = idAndArgs.Substring(0, separatorIndex);
                }

                var msgId = DebuggerCommunicationsMessageId.Parse(idAndArgs);
                ThrowServerCommunicationExceptionWithMessageId(msgId);
            }

            return response;
        }

        /// <summary>
        /// Queues the server stop on the task runner and logs any exception instead of throwing;
        /// the returned task is not awaited, so the caller doesn't wait for the server.
        /// </summary>
        protected virtual void InnerStopDebugSession(bool willReconnect) {
            TaskRunnerProvider.Instance.Run(() => {
                try {
                    Service.StopDebugSession(debugSessionToken, willReconnect);
                } catch (Exception ex) {
                    ServerCommunications.LogException(ex);
                }
            });
        }

        void UnregisterEventHandlers() {
            DebuggerEventReceived = null;
            DebugSessionReadyEventReceived = null;
        }

        void IDisposable.Dispose() {
            Close();
        }

        /// <summary>
        /// Clears subscribers, stops the event client and then disposes Service;
        /// IDisposable.Dispose calls this too.
        /// </summary>
        public void Close() {
            UnregisterEventHandlers();
            Service.StopEventHandlerClient();
            Service.Dispose();
        }

        protected abstract bool SupportsNewAuthenticationDebugger { get; }

        /// <summary>
        /// Throws by default and SafeDoAdapter catches the exception; an override that returns
        /// without throwing lets SafeDo return the error reply as a normal result.
        /// </summary>
        protected virtual void ThrowServerCommunicationExceptionWithMessageId(MessageId msgId, params string[] args) {
            throw new CommunicationExceptionWithMessageId(msgId, args);
        }
    }
}
