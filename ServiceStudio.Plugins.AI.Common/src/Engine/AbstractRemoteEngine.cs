/*
 * Base for engines that fetch suggestions from a remote HTTP service. GetSuggestions first checks
 * the state manager. CallService then serializes the subclass's request data to JSON, optionally
 * gzips it, adds trace and session headers, and posts it to the prediction path. A successful
 * reply is deserialized and passed to ProcessPredictions. Error statuses and exceptions are
 * reported to the state manager, the optional statician, the log callback and telemetry. The
 * constructor builds one HttpClient and hands it to the default state manager, which backs
 * IsAvailable and AvailabilityChanged.
 */
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Utils;
using ServiceStudio.Plugins.AI.Common.Engine.Responses;
using ServiceStudio.Plugins.AI.Common.Engine.StateManager;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Plugins.AI.Common.Telemetry;
using System.Diagnostics;
using System.IO.Compression;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Text;
using ServiceStudio.Plugins.AI.Common.Engine.Statician;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Concurrency;

namespace ServiceStudio.Plugins.AI.Common.Engine;

/// <summary>
/// TRequestType is serialized with Newtonsoft.Json, and TReplyType is read back from a successful
/// response body.
/// </summary>
public abstract class AbstractRemoteEngine<TContextType, TRequestType, TReplyType, TSuggestionReturnType> : IEngine<TContextType, TSuggestionReturnType>
{
    private const string ServiceStudioVersionHeader = "x-ss-version";
    private const string UserHeader = "x-ss-user";

    private const string UserDomainEnvVar = "USERDOMAIN";
    private const string BridaNiaEnvVar = "BRIDANIA";

    private const int DefaultServiceConnectionLimit = 2;
    public const string TraceParentHeaderName = "traceparent";

    public const string SessionIdHeaderName = "ss-session-id";
    public const string InstallerIdHeaderName = "ss-installer-id";

    /// <summary>
    /// GetDefaultSocketHttpHandler uses this both as the maximum age of a pooled connection and as
    /// its idle timeout.
    /// </summary>
    internal readonly TimeSpan DefaultServiceConnectionLifetime = TimeSpan.FromMinutes(9.5);

    protected HttpClient httpClient;
    protected readonly IStateManager stateManager;
    protected readonly ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry;
    protected readonly IStatician statician;

    protected abstract string EventEmitterNameForTelemetry { get; }
    /// <summary>
    /// With the default relative URI this gives "remote:v1/predict".
    /// </summary>
    protected string EngineNameForTelemetry => "remote:" + RemoteServiceRelativeUri;

    protected virtual string RemoteServiceStateRelativeUri { get; } = "v1/liveness";
    protected virtual string RemoteServiceRelativeUri { get; } = "v1/predict";

    protected virtual string HeaderToIgnoreErrors { get; } = "X-ss-ignore-error";
    protected event Action<HttpResponseMessage>? RemoteServiceResponseSuccessful;
    protected virtual bool ShouldCompressRequest => true;
    protected virtual bool ShouldTraceRequest => true;
    protected virtual bool ShouldLogErrorResponses => true;

    /// <summary>
    /// RemoteServiceBaseAddress, ConfigureHttpClient and the other overridable members are called
    /// here, before any subclass constructor body runs. Their overrides must not rely on fields
    /// that a subclass constructor sets.
    /// </summary>
    public AbstractRemoteEngine(ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry, IStatician statician = null, IStateManager stateManager = null, StateManagerConfig stateManagerConfig = null)
    {
        this.telemetry = telemetry;
        this.statician = statician;

        this.httpClient = new HttpClient(GetDefaultSocketHttpHandler())
        {
            BaseAddress = new Uri(RemoteServiceBaseAddress)
        };

        this.ConfigureHttpClient();

        // When no state manager is injected, the default one shares this HttpClient and its
        // default headers and is given the liveness path.
        this.stateManager = stateManager ?? new StateManager.StateManager(this.httpClient, telemetry, stateManagerConfig, RemoteServiceStateRelativeUri, SettingsBagGuidString, EventEmitterNameForTelemetry);
    }

    public bool IsAvailable => stateManager.IsAvailable;

    /// <summary>
    /// Registers to when the engine availability state changes.
    /// </summary>
    public event System.Action AvailabilityChanged
    {
        // Handlers are stored on the state manager, so subscribing here is the same as subscribing
        // to its StateChanged.
        add
        {
            stateManager.StateChanged += value;
        }

        remove
        {
            stateManager.StateChanged -= value;
        }
    }

    /// <summary>
    /// Remote service URI.
    /// </summary>
    protected abstract string RemoteServiceBaseAddress { get; }
    protected abstract string SettingsBagGuidString { get; }
    protected abstract IEnumerable<TSuggestionReturnType> ProcessPredictions(TContextType context, Action<string> logOperation, TReplyType serverResponse);

    protected abstract bool ContextIsValid(TContextType context);

    public void ReportEnginePresented()
    {
        this.stateManager.ReportUISuggestionSuccess();
    }

    public void ReportEngineDiscardedDueToTimeout()
    {
        this.stateManager.ReportUISuggestionTimeout();
    }

    public virtual async Task<Results<TSuggestionReturnType>> GetSuggestions(TContextType context, Action<string> logOperation, IWorkspace workspace)
    {
        // A disabled service yields null rather than a failure result, so callers must tell the
        // two apart.
        if (!this.stateManager.ServiceEnabled)
        {
            return null;
        }

        ServerResponse<TReplyType> response = await this.CallService(context, workspace, logOperation);
        // CallService returns null for an invalid context or a caught exception; both become a
        // failure with a null message.
        if ((response == null) || response.IsError)
        {
            return Results.Failure<TSuggestionReturnType>(response?.ErrorMessage);
        }

        return Results.AsPluginResults<TSuggestionReturnType>(ProcessPredictions(context, logOperation, response.Content));
    }

    protected virtual IMessageObject GetServerErrorMessage(HttpResponseMessage serverResponse)
    {
        return null;
    }

    protected virtual void ConfigureHttpClient()
    {
        string productVersion = "unknown";
        // If reading the version throws, the error is swallowed and the headers carry "unknown".
        Safe.Action(() => productVersion = RemoteEngineUtils.GetProductVersion())
            .ExecuteWithSilentErrorHandling(EventEmitterNameForTelemetry + " failed getting Service Studio version.");

        // Clearing first keeps a second call from adding x-ss-version twice.
        httpClient.DefaultRequestHeaders.Clear();
        // Keeps connections open between requests and sends the body without waiting for a
        // 100-Continue reply.
        httpClient.DefaultRequestHeaders.ConnectionClose = false;
        httpClient.DefaultRequestHeaders.ExpectContinue = false;

        httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("ServiceStudio", productVersion));

        httpClient.DefaultRequestHeaders.Add(ServiceStudioVersionHeader, productVersion);
    }

    protected abstract TRequestType GetRequestData(TContextType context);
    private string GetRequestJson(TContextType context)
    {
        return JsonConvert.SerializeObject(GetRequestData(context));
    }

    protected virtual async Task<ServerResponse<TReplyType>> CallService(TContextType context, IWorkspace workspace, Action<string> logOperation = null)
    {
        var dataGenerationStopwatch = new Stopwatch();
        var requestStopwatch = new Stopwatch();

        // An invalid context returns before the try block, so nothing is sent, timed or reported.
        if (!ContextIsValid(context))
        {
            return null;
        }

        // Declared outside the try so the catch can pass it to telemetry. It stays null if
        // serialization or compression throws.
        HttpRequestMessage requestMessage = null;
        try
        {
            dataGenerationStopwatch.Start();

            string requestJson = GetRequestJson(context);
            byte[] requestBytes = Encoding.UTF8.GetBytes(requestJson);

            dataGenerationStopwatch.Stop();
            // Records serialization plus UTF-8 encoding time in whole milliseconds; the cast drops
            // the fraction.
            this.statician?.RegisterNewModelGetLatencyValue((int)dataGenerationStopwatch.Elapsed.TotalMilliseconds);

            using (var ms = await GetRequestContentStream(requestBytes))
            using (var content = new StreamContent(ms))
            {
                content.Headers.ContentType = new MediaTypeHeaderValue(RequestContentType);

                requestMessage = new HttpRequestMessage(HttpMethod.Post, RemoteServiceRelativeUri);
                requestMessage.Content = content;
                CustomizeRequestHeaders(requestMessage.Headers, context, workspace);

                requestStopwatch.Start();

                using (var response = await httpClient.SendAsync(requestMessage))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        // Success is reported before the RemoteServiceResponseSuccessful
                        // subscribers run and before the body is parsed. A body that then fails to
                        // deserialize lands in the catch after success was already reported.
                        this.stateManager.ReportSuccessfulResponse();
                        RemoteServiceResponseSuccessful?.Invoke(response);
                        var result = await response.Content.ReadAsAsync<TReplyType>();
                        return new ServerResponse<TReplyType>(result);
                    }

                    // A response carrying this header, whatever its value, is not reported to the
                    // state manager. The statician, the log and telemetry still record it.
                    if (!response.Headers.TryGetValues(HeaderToIgnoreErrors, out IEnumerable<string> headerValues))
                    {
                        this.stateManager.ReportErrorResponse(response.StatusCode);
                    }

                    this.statician?.RegisterNewRemoteRequestFail();

                    if (this.ShouldLogErrorResponses)
                    {
                        string responseContent = await response.Content.ReadAsStringAsync().WithSilentErrorHandling();
                        if (!string.IsNullOrWhiteSpace(responseContent))
                        {
                            // Puts the body on its own line after the status, e.g. "Request failed
                            // with: 503 Service Unavailable" followed by the body text.
                            responseContent = "\r\n" + responseContent;
                        }

                        logOperation?.Invoke($"Request failed with: {(int)response.StatusCode} {response.ReasonPhrase}{responseContent}");
                    }

                    SendServerErrorTelemetry(response, context);
                    // The error payload comes from GetServerErrorMessage, which returns null
                    // unless overridden.
                    return new ServerResponse<TReplyType>(default(TReplyType), GetServerErrorMessage(response));
                }
            }
        }
        catch (Exception ex)
        {
            // Network, serialization and deserialization exceptions all end here. The state
            // manager gets a request failure instead of a status code, and the method falls
            // through to return null.
            this.stateManager.ReportRequestFailure();
            this.statician?.RegisterNewRemoteRequestFail();

            SendServerConnectionExceptionErrorTelemetry(ex, requestMessage, context);
            logOperation?.Invoke(ex.ToString());
        }
        finally
        {
            // Runs on success, on an error status and on an exception. If the exception came
            // before the send, the stopwatch never started and 0 is recorded.
            requestStopwatch.Stop();
            this.statician?.RegisterNewRequestLatencyValue((int)requestStopwatch.Elapsed.TotalMilliseconds);
        }

        return null;
    }

    protected async Task<Stream> GetRequestContentStream(byte[] requestBytes)
    {
        var ms = new MemoryStream();
        if (ShouldCompressRequest)
        {
            // leaveOpen keeps ms usable after the GZip stream is disposed. That disposal writes
            // the final compressed block, so the data is complete only once this using ends.
            using (var gzip = new GZipStream(ms, CompressionMode.Compress, true))
            {
                await gzip.WriteAsync(requestBytes, 0, requestBytes.Length);
            }
        }
        else
        {
            await ms.WriteAsync(requestBytes, 0, requestBytes.Length);
        }

        // Rewinds so StreamContent reads from the start. The caller owns and disposes the returned
        // stream.
        ms.Position = 0;
        return ms;
    }

    /// <summary>
    /// Gzipped bodies are labeled as raw bytes rather than JSON.
    /// </summary>
    protected string RequestContentType => this.ShouldCompressRequest ? "application/octet-stream" : "application/json";

    protected virtual void CustomizeRequestHeaders(HttpRequestHeaders headers, TContextType context, IWorkspace workspace)
    {
        if (this.ShouldTraceRequest)
        {
            // Builds a W3C traceparent of the form version-traceid-parentid-flags. 16 random bytes
            // give a 32-character trace id and 8 give a 16-character parent id, as in 00-<32
            // hex>-<16 hex>-00.
            string version = "00";
            string traceId = GetRequestTraceId(context);
            string parentId = RemoteEngineUtils.GenerateHexIdentifier(8);
            string traceFlags = "00";

            headers.Add(TraceParentHeaderName, string.Join("-", version, traceId, parentId, traceFlags));
        }

        // Session and installer headers are added only when a workspace is given.
        if (workspace != null)
        {
            headers.Add(SessionIdHeaderName, workspace.ComponentInfo.SessionId);
            headers.Add(InstallerIdHeaderName, workspace.ComponentInfo.InstallerId);
        }
    }

    /// <summary>
    /// Overridable so the trace id can come from the context; by default it is random for each
    /// request.
    /// </summary>
    protected virtual string GetRequestTraceId(TContextType context)
    {
        return RemoteEngineUtils.GenerateHexIdentifier(16);
    }

    private void SendServerConnectionExceptionErrorTelemetry(Exception exception, HttpRequestMessage requestMessage, TContextType context)
    {
        string exceptionMessage = exception.GetFlattenedErrorMessage();
        var exceptionParameter = new TelemetryParameters()
        {
            { "stackTrace", exception.GetExceptionStack() },
            { "endpoint", GetEndpointForTelemetry(requestMessage) },
        };

        SendErrorFetchingPredictionsTelemetry(exceptionMessage, context, exceptionParameter);
    }

    private void SendServerErrorTelemetry(HttpResponseMessage response, TContextType context)
    {
        // For example "404 Not Found".
        string serverErrorResponseMessage = $"{(int)response.StatusCode} {response.ReasonPhrase}";
        var parameters = new TelemetryParameters()
        {
            { "endpoint", GetEndpointForTelemetry(response.RequestMessage) },
        };

        SendErrorFetchingPredictionsTelemetry(serverErrorResponseMessage, context, parameters);
    }

    private SocketsHttpHandler GetDefaultSocketHttpHandler()
    {
        // Proxy credentials are read once, when the engine is built.
        System.Net.ICredentials proxyCredentials = WorkspaceProvider.Settings.ProxyCredentials;

        // At most two connections to the service at a time; further requests wait for a free one.
        return new SocketsHttpHandler
        {
            PooledConnectionLifetime = DefaultServiceConnectionLifetime,
            PooledConnectionIdleTimeout = DefaultServiceConnectionLifetime,
            MaxConnectionsPerServer = DefaultServiceConnectionLimit,
            DefaultProxyCredentials = proxyCredentials,
            UseProxy = true
        };
    }

    protected void SendErrorFetchingPredictionsTelemetry(string message, TContextType context, TelemetryParameters extraErrorInfo = null)
    {
        var exceptionParameter = new TelemetryParameters
        {
            { "message", message }
        };

        TelemetryParameters contextParameters = GetFeatureContextForTroubleshooting(context);

        telemetry.Event(Events.ErrorFetchingPredictions.ToString(), EventEmitterNameForTelemetry, exceptionParameter.Merge(extraErrorInfo).Merge(contextParameters));
    }

    private string GetEndpointForTelemetry(HttpRequestMessage requestMessage)
    {
        // Null when the exception happened before the request message was built.
        return requestMessage?.RequestUri.ToString();
    }

    public virtual TelemetryParameters GetFeatureContextForTroubleshooting(TContextType context)
    {
        return new TelemetryParameters();
    }
}
