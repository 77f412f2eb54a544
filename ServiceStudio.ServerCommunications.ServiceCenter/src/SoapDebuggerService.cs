/*
 * Lets the debugger drive a running application through its SOAP debugger endpoint, turning each
 * asynchronous proxy operation into a blocking call. Each public operation passes MakeCall or
 * MakeCallAction an operation name, a lambda that calls the proxy, and a selector that pulls the
 * result out of the response body. The base class builds the endpoint from GetAddressTemplate and
 * the proxy from CreateClient. StartDebugSession goes through Wrapper so a bearer token can travel
 * as an HTTP header. Debugger events are handled apart from these calls, by a DebuggerEventsThread
 * that StartEventHandlerClient creates and that StopEventHandlerClient, Close or Dispose aborts.
 */
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.ServiceCenter.Debugger;
using BridaNia.Communication.WebServices;
using System;
using System.IdentityModel.Selectors;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Threading.Tasks;
using BridaNia.RuntimeCommon;
using BridaNia.Communication;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    internal class SoapDebuggerService : WebServiceBase<DebuggerSoapEndpointSoapClient, DebuggerSoapEndpointSoap>, IServiceStudioDebuggerClient
    {
        /// <summary>
        /// Handed to the events thread so incoming debugger events reach the adapter.
        /// </summary>
        private readonly ServerDebuggerAdapter serverDebuggerAdapter;
        private readonly IServiceCenterCommunications serviceCenterCommunications;
        private readonly string eSpaceName;
        private readonly string areaName;
        /// <summary>
        /// Stays null until StartEventHandlerClient runs, which is why StopEventHandlerClient uses
        /// a null-conditional call.
        /// </summary>
        private DebuggerEventsThread eventsThread;

        /// <summary>
        /// The behaviours and host come from the shared communications object, so this client talks
        /// to the same server as the current login. When areaName is left null, the URL has no area
        /// segment.
        /// </summary>
        public SoapDebuggerService(ServerDebuggerAdapter serverDebuggerAdapter, bool useHttps, string eSpaceName, IServiceCenterCommunications serviceCenterCommunications, string areaName = null) :
            base(serviceCenterCommunications.DefaultBehaviours, serviceCenterCommunications.LoginInfo.HostInfo, useHttps, true)
        {
            this.serverDebuggerAdapter = serverDebuggerAdapter;
            this.serviceCenterCommunications = serviceCenterCommunications;
            this.eSpaceName = eSpaceName;
            this.areaName = areaName;
        }

        /// <summary>
        /// The doubled braces survive this formatting as {0} and {1}, which are left for the scheme
        /// and host. For example, eSpaceName "Shop" with areaName "Admin" gives
        /// "{0}://{1}/Shop/Admin/_debugger.asmx", and an empty area gives
        /// "{0}://{1}/Shop/_debugger.asmx".
        /// </summary>
        protected override string GetAddressTemplate()
        {
            if (StringUtils.IsEmpty(areaName))
                return StringUtils.F("{{0}}://{{1}}/{0}/_debugger.asmx", eSpaceName);
            else
                return StringUtils.F("{{0}}://{{1}}/{0}/{1}/_debugger.asmx", eSpaceName, areaName);
        }

        /// <summary>
        /// The server certificate is checked by SelfSignedCertificatesValidator rather than the
        /// default chain validation, and the validator is given the base class's
        /// AllowUntrustedCertificates setting.
        /// </summary>
        protected override DebuggerSoapEndpointSoapClient CreateClient()
        {
            return new DebuggerSoapEndpointSoapClient(
                GetDefaultHttpBinding("Debugger"),
                GetDefaultEndpointAddress()
            )
            {
                ClientCredentials = {
                        ServiceCertificate =
                        {
                            SslCertificateAuthentication = new X509ServiceCertificateAuthentication
                            {
                                CertificateValidationMode = X509CertificateValidationMode.Custom,
                                CustomCertificateValidator = new SelfSignedCertificatesValidator(AllowUntrustedCertificates)
                            }
                        }
                    }
            };
        }

        /// <summary>
        /// The timeout is read from user settings each time the property is read, so a changed
        /// setting applies to clients created after the change.
        /// </summary>
        protected override int DefaultReceiveAndSendTimeout => UserSettings.Settings.Instance.ServerCommunicationShortTimeoutInSeconds;

        public string AddBreakpoints(string debugSessionToken, string breakpointsIds)
        {
            // MakeCall runs the asynchronous proxy call, waits for the response and returns what
            // the selector extracts, here the AddBreakpointsResult string.
            return MakeCall(
                "AddBreakpoints",
                ws => ws.AddBreakpointsAsync(debugSessionToken, breakpointsIds),
                result => result.Body.AddBreakpointsResult
            );
        }

        public string ClearBreakpoints(string debugSessionToken)
        {
            return MakeCall(
                "ClearBreakpoints",
                ws => ws.ClearBreakpointsAsync(debugSessionToken),
                result => result.Body.ClearBreakpointsResult
            );
        }

        public string ContinueThread(string debugSessionToken, string threadId)
        {
            return MakeCall(
                "ContinueThread",
                ws => ws.ContinueThreadAsync(debugSessionToken, threadId),
                result => result.Body.ContinueThreadResult
            );
        }

        public string Evaluate(string debugSessionToken, string threadId, string vars)
        {
            return MakeCall(
                "Evaluate",
                ws => ws.EvaluateAsync(debugSessionToken, threadId, vars),
                result => result.Body.EvaluateResult
            );
        }

        public string RemoveBreakpoint(string debugSessionToken, string breakpointId)
        {
            return MakeCall(
                "RemoveBreakpoint",
                ws => ws.RemoveBreakpointAsync(debugSessionToken, breakpointId),
                result => result.Body.RemoveBreakpointResult
            );
        }

        public string RunTo(string debugSessionToken, string threadId, string breakpointId)
        {
            return MakeCall(
                "RunTo",
                ws => ws.RunToAsync(debugSessionToken, threadId, breakpointId),
                result => result.Body.RunToResult
            );
        }

        /// <summary>
        /// Unlike the other operations, this one takes an authentication token, so it calls Wrapper
        /// instead of calling the proxy directly.
        /// </summary>
        public string StartDebugSession(string authToken, string eSpaceUID, string username, string password, bool breakOnAllErrors, string breakpointsIds)
        {
            return MakeCall(
                "StartDebugSession",
                ws => Wrapper(authToken, eSpaceUID, username, password, breakOnAllErrors, breakpointsIds, ws),
                result => result.Body.StartDebugSessionResult
            );
        }

        /// <summary>
        /// Sets up a temporary OperationContext on the proxy's channel so that HTTP headers can be
        /// attached to the outgoing StartDebugSession message.
        /// </summary>
        private static async Task<StartDebugSessionResponse> Wrapper(string authToken, string eSpaceUID, string username, string password, bool breakOnAllErrors, string breakpointsIds, DebuggerSoapEndpointSoapClient ws)
        {
            var operationContext = new OperationContext(ws.InnerChannel);
            // The current context is saved and restored in the finally block, so code that runs
            // afterwards on this thread sees the context it had before, even if the call throws.
            var previousOperationContext = OperationContext.Current;
            OperationContext.Current = operationContext;
            try
            {
                // With a null or empty token, the request is sent without an Authorization header.
                if (!string.IsNullOrEmpty(authToken))
                {
                    object requestProperty;
                    // An existing HTTP request property is reused so its other headers are kept,
                    // and a new one is registered only when none is present.
                    if (!OperationContext.Current.OutgoingMessageProperties.TryGetValue(HttpRequestMessageProperty.Name, out requestProperty))
                    {
                        requestProperty = new HttpRequestMessageProperty();
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = requestProperty;
                    }
                    ((HttpRequestMessageProperty)requestProperty).Headers["Authorization"] = "Bearer " + authToken;
                }
                // The header has to be in place before this call, because the outgoing message
                // properties are taken from the context that is current here.
                return await ws.StartDebugSessionAsync(eSpaceUID, username, password, breakOnAllErrors, breakpointsIds);
            }
            finally
            {
                OperationContext.Current = previousOperationContext;
            }
        }

        public string SetHandleExceptionMode(string debugSessionToken, bool breakOnAllErrors)
        {
            return MakeCall(
                "SetHandleExceptionMode",
                ws => ws.SetHandleExceptionModeAsync(debugSessionToken, breakOnAllErrors),
                result => result.Body.SetHandleExceptionModeResult
            );
        }

        public string StepInto(string debugSessionToken, string threadId)
        {
            return MakeCall(
                "StepInto",
                ws => ws.StepIntoAsync(debugSessionToken, threadId),
                result => result.Body.StepIntoResult
            );
        }

        public string StepOut(string debugSessionToken, string threadId)
        {
            return MakeCall(
                "StepOut",
                ws => ws.StepOutAsync(debugSessionToken, threadId),
                result => result.Body.StepOutResult
            );
        }

        public string StepOver(string debugSessionToken, string threadId)
        {
            return MakeCall(
                "StepOver",
                ws => ws.StepOverAsync(debugSessionToken, threadId),
                result => result.Body.StepOverResult
            );
        }

        public string Stop(string debugSessionToken, string threadId)
        {
            return MakeCall(
                "Stop",
                ws => ws.StopAsync(debugSessionToken, threadId),
                result => result.Body.StopResult
            );
        }

        public void StopDebugSession(string debugSessionToken, bool willReconnect)
        {
            // MakeCallAction is used for operations that return nothing, and the empty handler
            // discards the response.
            MakeCallAction(
                "StopDebugSession",
                ws => ws.StopDebugSessionAsync(debugSessionToken, willReconnect),
                result => { }
            );
        }

        public void OnBeforeDeploy(string debugSessionToken)
        {
            MakeCallAction(
                "OnBeforeDeploy",
                ws => ws.OnBeforeDeployAsync(debugSessionToken),
                result => { }
            );
        }

        public bool GetIsRunning()
        {
            // The selector returns the response unchanged, because this operation's result is the
            // bool itself rather than a body field.
            return MakeCall(
                "GetIsRunning",
                ws => ws.GetIsRunningAsync(),
                result => result
            );
        }

        public string SuspendAllThreads(string debugSessionToken)
        {
            return MakeCall(
                "SuspendAllThreads",
                ws => ws.SuspendAllThreadsAsync(debugSessionToken),
                result => result.Body.SuspendAllThreadsResult
            );
        }

        /// <summary>
        /// The aggregator id tells the new events thread which event source to follow. What the
        /// thread does with it is handled inside DebuggerEventsThread.
        /// </summary>
        public void StartEventHandlerClient(string aggregatorId)
        {
            eventsThread = new DebuggerEventsThread(aggregatorId, serverDebuggerAdapter, serviceCenterCommunications);
        }

        /// <summary>
        /// Does nothing when no events thread has been started.
        /// </summary>
        public void StopEventHandlerClient()
        {
            eventsThread?.Abort();
        }

        /// <summary>
        /// Disposing goes through Close, so both paths stop the events thread.
        /// </summary>
        void IDisposable.Dispose()
        {
            Close();
        }

        /// <summary>
        /// Virtual so that derived clients can add their own shutdown work. Here it only stops the
        /// events thread and does not close the SOAP proxy.
        /// </summary>
        public virtual void Close()
        {
            StopEventHandlerClient();
        }
    }
}
