/*
 * REST client for the debugger API, plus URL helpers for reaching a module. RestDebuggerService
 * maps each IDebuggerClient call to one request: it fills a payload with the fields that call
 * needs, posts it with ExecutePostRequest to BuildEndpointUrl of a DebuggerApiRoutes segment, and
 * returns the response's Result. GetIsRunning is the only GET. StopDebugSession and OnBeforeDeploy
 * discard their boolean response. The base class AbstractRestClient receives the service URL and
 * base route at construction and supplies the request helpers.
 */
using System;
using System.Collections.Generic;
using BridaNia.ModuleServices;

namespace BridaNia.DebuggerClient
{
    public static class DebuggerUtils
    {
        public static string GetModuleUrl(string host, string eSpaceName, string tenantName, string personalAreaName)
        {
            var path = new Uri(eSpaceName + (personalAreaName != null ? "/" + personalAreaName : ""), UriKind.Relative);
            return GetUrl(host, path);
        }

        /// <summary>
        /// Places the host, after RuntimeEnvironment.FixHostIPForIPV6, into an HTTPS UriBuilder on
        /// the scheme's default port. It then resolves debuggerUrlPath against that root and
        /// appends a slash. Because of the trailing slash, a relative path later resolved against
        /// this URL with Uri lands under it instead of replacing its last segment.
        /// </summary>
        public static string GetUrl(string host, Uri debuggerUrlPath)
        {
            var url = new UriBuilder(Uri.UriSchemeHttps, RuntimeCommon.RuntimeEnvironment.FixHostIPForIPV6(host));
            return new Uri(url.Uri, debuggerUrlPath).AbsoluteUri + "/";
        }
    }

    /// <summary>
    /// Each method sends only the fields its route needs. Inherited payload fields left unset keep
    /// their null or false defaults.
    /// </summary>
    public class RestDebuggerService : AbstractRestClient, IDebuggerClient
    {
        /// <summary>
        /// The base route is a literal here, the same text as DebuggerApiRoutes.BaseRoute, so
        /// editing the constant doesn't move this client.
        /// </summary>
        public RestDebuggerService(string url) : base(url, "moduleservices/debugger") { }

        public string AddBreakpoints(string debugSessionToken, string breakpointsIds)
        {
            // breakpointsIds goes into BreakpointId as one unsplit string, the same field
            // RemoveBreakpoint uses for a single id.
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken,
                BreakpointId = breakpointsIds
            };

            // Reads the reply as DebuggerApiStringResponse and returns its Result string, the
            // pattern the following string-returning calls repeat.
            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.AddBreakpoints), 
                payload
            );
            return response.Result;
        }

        public string ClearBreakpoints(string debugSessionToken)
        {
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken
            };

            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.ClearBreakpoints), 
                payload
            );
            return response.Result;
        }

        public string ContinueThread(string debugSessionToken, string threadId)
        {
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken,
                ThreadId = threadId
            };

            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.ContinueThread), 
                payload
            );
            return response.Result;
        }

        public string Evaluate(string debugSessionToken, string threadId, string vars)
        {
            // Evaluate is the one call using EvaluateRequest. It adds the vars string under "vars"
            // next to the token and thread.
            var payload = new DebuggerApiPayload.EvaluateRequest()
            {
                SessionToken = debugSessionToken,
                ThreadId = threadId,
                Variables = vars
            };

            var response = ExecutePostRequest<DebuggerApiPayload.EvaluateRequest, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.Evaluate), 
                payload
            );
            return response.Result;
        }

        public string RemoveBreakpoint(string debugSessionToken, string breakpointId)
        {
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken,
                BreakpointId = breakpointId
            };

            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.RemoveBreakpoint), 
                payload
            );
            return response.Result;
        }

        public string RunTo(string debugSessionToken, string threadId, string breakpointId)
        {
            // RunTo is the only call that fills both ThreadId and BreakpointId.
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken,
                ThreadId = threadId,
                BreakpointId = breakpointId
            };

            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.RunTo), 
                payload
            );
            return response.Result;
        }

        public string SetHandleExceptionMode(string debugSessionToken, bool breakOnAllErrors)
        {
            // The mode is carried by BreakOnAllErrors in the shared payload.
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken,
                BreakOnAllErrors = breakOnAllErrors
            };

            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.SetHandleExceptionMode), 
                payload
            );
            return response.Result;
        }

        public string StartDebugSession(string authToken, string eSpaceUID, string username, string password, bool breakOnAllErrors, string breakpointsIds)
        {
            // No SessionToken is set here, unlike every other call that sends a payload. The
            // credentials, breakOnAllErrors and the initial breakpoints travel in the body.
            var payload = new DebuggerApiPayload.StartDebugSessionRequest()
            {
                EspaceUid = eSpaceUID,
                Username = username,
                Password = password,
                BreakOnAllErrors = breakOnAllErrors,
                BreakpointId = breakpointsIds
            };

            // The header dictionary stays null when authToken is null or empty, and
            // ExecutePostRequest receives that null.
            IDictionary<string, string> requestHeaders = null;

            if (!string.IsNullOrEmpty(authToken))
            {
                // A non-empty token is sent as a bearer Authorization header, so "abc" becomes
                // "Bearer abc".
                requestHeaders = new Dictionary<string, string>()
                {
                    { "Authorization", "Bearer " + authToken }
                };
            }
            
            var response = ExecutePostRequest<DebuggerApiPayload.StartDebugSessionRequest, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.StartSession), 
                payload,
                requestHeaders
            );
            return response.Result;
        }

        public string StepInto(string debugSessionToken, string threadId)
        {
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken,
                ThreadId = threadId
            };

            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.StepInto), 
                payload
            );
            return response.Result;
        }

        public string StepOut(string debugSessionToken, string threadId)
        {
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken,
                ThreadId = threadId
            };

            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.StepOut), 
                payload
            );
            return response.Result;
        }

        public string StepOver(string debugSessionToken, string threadId)
        {
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken,
                ThreadId = threadId
            };

            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.StepOver), 
                payload
            );
            return response.Result;
        }

        /// <summary>
        /// Targets one thread by ThreadId, whereas SuspendAllThreads sends only the token.
        /// </summary>
        public string Stop(string debugSessionToken, string threadId)
        {
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken,
                ThreadId = threadId
            };

            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.Stop), 
                payload
            );
            return response.Result;
        }

        /// <summary>
        /// Returns nothing: the reply is read as DebuggerApiBooleanResponse and then discarded.
        /// </summary>
        public void StopDebugSession(string debugSessionToken, bool willReconnect)
        {
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken,
                WillReconnect = willReconnect
            };

            ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiBooleanResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.StopSession), 
                payload
            );
        }

        public string SuspendAllThreads(string debugSessionToken)
        {
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken
            };

            var response = ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiStringResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.SuspendAllThreads), 
                payload
            );
            return response.Result;
        }

        /// <summary>
        /// Like StopDebugSession, posts only the token and ignores the boolean result.
        /// </summary>
        public void OnBeforeDeploy(string debugSessionToken)
        {
            var payload = new DebuggerApiPayload.DebugSessionInfo()
            {
                SessionToken = debugSessionToken
            };

            ExecutePostRequest<DebuggerApiPayload.DebugSessionInfo, DebuggerApiPayload.DebuggerApiBooleanResponse>(
                BuildEndpointUrl(DebuggerApiRoutes.OnBeforeDeploy), 
                payload
            );
        }

        public bool GetIsRunning()
        {
            // A GET with no body or session token. The literal "running" is the same text as
            // DebuggerApiRoutes.Running.
            var response = ExecuteGetRequest<DebuggerApiPayload.DebuggerApiBooleanResponse>(BuildEndpointUrl("running"));
            return response.Result;
        }

        #region (I)Disposable pattern

        /// <summary>
        /// Standard dispose pattern: calls Dispose(true) and then suppresses finalization, with
        /// cleanup routed through the virtual overload.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases nothing here. A subclass can override it to free its own resources when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
