/*
 * Talks to a remote guidance service over REST. A background loop polls the liveness endpoint and
 * records availability, while search and suggestion calls build request objects and post them to
 * the predict endpoint on the task runner. Search and suggestion calls share one cancellation slot
 * guarded by syncRoot, so starting either one cancels whichever request is still pending; a
 * canceled request still completes but returns a response flagged IsCanceled. Failures are logged
 * and reported as telemetry rather than thrown, and callers get null instead. Every post also
 * records its duration, and availability is refreshed only after Start is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BridaNia.Communication.Rest;
using ServiceStudio.Framework.Concurrency;

namespace ServiceStudio.Presenter.GuidanceSmartAssistant;

public class GuidanceService : IGuidanceService
{
    private const string GuidanceApiUrl = "https://api.guidance.example/ai/smartguidance/v1/";
    private const string LivenessEndpoint = "liveness";
    private const string SearchEndpoint = "predict";
    private const string SuggestionsEndpoint = "predict";
    private const string PredictEndpoint = "predict";

    /// <summary>
    /// Pause between liveness checks; subclasses can change it through StatusCheckDelay.
    /// </summary>
    private static readonly TimeSpan DefaultStatusCheckDelay = TimeSpan.FromMinutes(5.0);
    private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(30.0);

    /// <summary>
    /// Because the base path ends with a slash, new Uri(base, "predict") appends the segment rather
    /// than replacing the last path segment.
    /// </summary>
    private static readonly UriBuilder BaseUriBuilder = new(GuidanceApiUrl);

    /// <summary>
    /// Lazy, so the getter passed to the constructor runs only when the first request or status
    /// check needs it, and then only once.
    /// </summary>
    private readonly Lazy<ServiceStudio.ServerCommunications.IServerCommunicationsServicesProvider> servicesProvider;

    /// <summary>
    /// Source of the newest search or suggestion request still running, or null; it is read and
    /// written only under syncRoot.
    /// </summary>
    private CancellationTokenSource? activeSearchCancellation;

    public GuidanceService(Func<ServiceStudio.ServerCommunications.IServerCommunicationsServicesProvider> serverCommunicationsServicesProviderGetter) =>
        this.servicesProvider = new(serverCommunicationsServicesProviderGetter);

    private const string ServiceName = "SearchService";
    private const string GetServiceStatusOperation = "GetServiceStatus";
    private const string GetSearchResultsOperation = "GetSearchResults";
    private const string GetSuggestionsOperation = "GetSuggestions";

    private readonly object syncRoot = new();
    /// <summary>
    /// 1 means available and 0 unavailable. It starts at 1, so IsAvailable is true until a liveness
    /// check says otherwise, and it is a long so Interlocked can read and swap it atomically.
    /// </summary>
    private long isAvailable = 1L;

    /// <summary>
    /// Schedules the status loop on the task runner and returns at once; the loop stops when
    /// cancellationToken is canceled.
    /// </summary>
    public Task Start(CancellationToken cancellationToken = default) =>
        ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(async () => await this.MonitorServiceStatusAsync(cancellationToken), cancellationToken).WithSilentErrorHandling();

    private GuidanceResponse? PostRequest(string endpoint, object request, string operationName)
    {
        // The timer wraps the whole call, so the reported duration covers failed requests as well
        // as successful ones.
        var stopwatch = Stopwatch.StartNew();
        try
        {
            var parameters = new BridaNia.Communication.Rest.HttpRequestParameters(new Uri(BaseUriBuilder.Uri, endpoint), request, null, RequestTimeout);
            return this.servicesProvider.Value.RestService.Post<GuidanceResponse>(parameters);
        }
        catch (Exception exception)
        {
            // Any failure is logged and reported under operationName, and the method then returns
            // null.
            ReportError(operationName, exception);
        }
        finally
        {
            stopwatch.Stop();
            ReportDuration(operationName, stopwatch.Elapsed);
        }

        return null;
    }

    private CancellationTokenSource CreateSearchCancellation()
    {
        // Cancels the previous search or suggestion first, so a superseded request finishes but
        // comes back flagged IsCanceled.
        this.CancelActiveSearch();
        CancellationTokenSource? cancellationSource = new();
        lock (syncRoot)
        {
            this.activeSearchCancellation = cancellationSource;
        }

        return cancellationSource;
    }

    public void CancelActiveSearch()
    {
        lock (this.syncRoot)
        {
            // Skips a source that is already canceled, so Cancel is not called twice on it.
            if (this.activeSearchCancellation is not null && !this.activeSearchCancellation.IsCancellationRequested)
            {
                this.activeSearchCancellation.Cancel();
            }
        }
    }

    protected virtual TimeSpan StatusCheckDelay => DefaultStatusCheckDelay;

    public bool IsAvailable
    {
        get => Interlocked.Read(in this.isAvailable) == 1L;
        // Convert.ToInt64 maps true to 1 and false to 0, which matches the encoding the getter
        // reads.
        set => Interlocked.Exchange(ref this.isAvailable, Convert.ToInt64(value));
    }

    private async Task MonitorServiceStatusAsync(CancellationToken cancellationToken)
    {
        try
        {
            // With the default delay, the service is checked once at start and then every five
            // minutes until cancellation.
            while (!cancellationToken.IsCancellationRequested)
            {
                // Any status other than OK, including the ServiceUnavailable fallback, marks the
                // service unavailable.
                this.IsAvailable = this.GetServiceStatus() == System.Net.HttpStatusCode.OK;
                // If this wait throws TaskCanceledException or ObjectDisposedException, the
                // catches below end the loop without error.
                await ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Delay(this.StatusCheckDelay, cancellationToken);
            }
        }
        catch (ObjectDisposedException) {}
        catch (TaskCanceledException) {}
    }

    protected virtual System.Net.HttpStatusCode GetServiceStatus()
    {
        try
        {
            var parameters = new BridaNia.Communication.Rest.HttpRequestParameters(new Uri(BaseUriBuilder.Uri, LivenessEndpoint), null, null, RequestTimeout);
            // Any call that does not throw counts as OK; the response content is ignored.
            servicesProvider.Value.RestService.Get(parameters);
            return System.Net.HttpStatusCode.OK;
        }
        catch (Exception exception)
        {
            ReportError("liveness", exception);
            // Uses the status code carried by the exception when one can be extracted and
            // otherwise ServiceUnavailable; for example, an extracted NotFound makes IsAvailable
            // false.
            return BridaNia.Communication.Rest.Exceptions.ExceptionExtensions.TryExtractStatusCode(exception) ?? System.Net.HttpStatusCode.ServiceUnavailable;
        }
    }

    public interface ISuggestionsRequest : IGuidanceRequest
    {
        string SubArea { get; set; }
        string SsObjectLabel { get; set; }
        string SsObjectKind { get; set; }
        string HelpId { get; set; }
        string OperatingSystem { get; set; }
    }

    public interface ISearchRequest : IGuidanceRequest
    {
        Guid SearchId { get; set; }
        string Query { get; set; }
    }

    /// <summary>
    /// AppType is null when eSpace is null, because of the null-conditional access; session and
    /// version come from the runtime.
    /// </summary>
    private ISuggestionsRequest CreateSuggestionsRequest(
        ServiceStudio.Model.ESpace eSpace,
        Guid guidanceRequestId,
        string targetArea,
        string targetObjectKind,
        string targetObjectName,
        string helpId) => new SuggestionsRequest
        {
            GuidanceRequestId = guidanceRequestId,
            SessionId = RuntimeImplementation.TelemetryProvider.GetSessionId(),
            SsVersion = RuntimeImplementation.GetVersionStamp(),
            AppType = eSpace?.ESpaceType.ToString(),
            SubArea = targetArea,
            SsObjectKind = targetObjectKind,
            SsObjectLabel = targetObjectName,
            HelpId = helpId,
            OperatingSystem = ServiceStudio.Common.SystemInformation.GetOSName(),
        };

    private ISearchRequest CreateSearchRequest(
        ServiceStudio.Model.ESpace eSpace,
        Guid guidanceRequestId,
        Guid searchId,
        string searchQuery,
        bool isFirstSearch) => new SearchRequest
        {
            GuidanceRequestId = guidanceRequestId,
            SearchId = searchId,
            Query = searchQuery,
            SessionId = RuntimeImplementation.TelemetryProvider.GetSessionId(),
            SsVersion = RuntimeImplementation.GetVersionStamp(),
            AppType = eSpace?.ESpaceType.ToString(),
        };

    public Task<IGuidanceSearchResponse?> GetSearchResults(
        ServiceStudio.Model.ESpace eSpace,
        Guid guidanceRequestId,
        Guid searchId,
        string searchQuery,
        bool isFirstSearch)
    {
        // Created on the caller's thread before the work is scheduled, so newer calls cancel older
        // ones in call order, not in the order their tasks start.
        CancellationTokenSource? cancellationSource = this.CreateSearchCancellation();
        // Scheduled with CancellationToken.None, so cancellation is seen only through the checks
        // on cancellationSource inside the body.
        return ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run<IGuidanceSearchResponse?>(() =>
        {
            try
            {
                ISearchRequest request = this.CreateSearchRequest(
                    eSpace,
                    guidanceRequestId,
                    searchId,
                    searchQuery,
                    isFirstSearch);
                // Returns without contacting the service if a newer request canceled this one
                // while it waited to run.
                if (cancellationSource is null || cancellationSource.IsCancellationRequested)
                {
                    return new GuidanceResponse
                    {
                        IsCanceled = true
                    };
                }

                // Cancellation does not interrupt the post itself; its outcome is flagged after it
                // completes.
                GuidanceResponse? response = this.PostRequest("predict", request, "GetSearchResults");
                // For example, if a search for "a" is superseded by one for "ab" while posting,
                // the "a" response still arrives but is marked IsCanceled.
                if (cancellationSource.IsCancellationRequested)
                {
                    if (response is null)
                    {
                        // A failed post on a canceled request still reports cancellation rather
                        // than null.
                        return new GuidanceResponse
                        {
                            IsCanceled = true
                        };
                    }

                    response.IsCanceled = true;
                }

                // Null here means the post failed for a request that was not canceled.
                return response;
            }
            catch (Exception ex)
            {
                ReportError("GetSearchResults", ex);
            }
            finally
            {
                // Clears the current source only when it is still this request's own source.
                lock (this.syncRoot)
                {
                    // A newer request may already own the slot; clearing it regardless would drop
                    // that source and leave CancelActiveSearch unable to reach it.
                    if (ReferenceEquals(this.activeSearchCancellation, cancellationSource))
                    {
                        this.activeSearchCancellation = null;
                    }

                    // The source is disposed whether or not it still owned the slot.
                    cancellationSource?.Dispose();
                }
            }

            // Reached only after an exception in the body, which was reported above.
            return null;
        }, CancellationToken.None);
    }

    /// <summary>
    /// Uses the same cancellation flow and the same slot as GetSearchResults, so a suggestions call
    /// cancels a pending search and the reverse.
    /// </summary>
    public Task<IGuidanceSuggestionsResponse?> GetSuggestions(
        ServiceStudio.Model.ESpace eSpace,
        Guid guidanceRequestId,
        string targetArea,
        string targetObjectKind,
        string targetObjectName,
        string helpId)
    {
        CancellationTokenSource? cancellationSource = this.CreateSearchCancellation();
        return ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run<IGuidanceSuggestionsResponse?>(() =>
        {
            try
            {
                ISuggestionsRequest request = this.CreateSuggestionsRequest(
                    eSpace,
                    guidanceRequestId,
                    targetArea,
                    targetObjectKind,
                    targetObjectName,
                    helpId);
                if (cancellationSource is null || cancellationSource.IsCancellationRequested)
                {
                    return new GuidanceResponse
                    {
                        IsCanceled = true
                    };
                }

                // Posts to the same predict endpoint as searches; only the request fields and the
                // telemetry operation name differ.
                GuidanceResponse? response = this.PostRequest("predict", request, "GetSuggestions");
                if (cancellationSource.IsCancellationRequested)
                {
                    if (response is null)
                    {
                        return new GuidanceResponse
                        {
                            IsCanceled = true
                        };
                    }

                    response.IsCanceled = true;
                }

                return response;
            }
            catch (Exception ex)
            {
                ReportError("GetSuggestions", ex);
            }
            finally
            {
                lock (this.syncRoot)
                {
                    if (ReferenceEquals(this.activeSearchCancellation, cancellationSource))
                    {
                        this.activeSearchCancellation = null;
                    }

                    cancellationSource?.Dispose();
                }
            }

            return null;
        }, CancellationToken.None);
    }

    /// <summary>
    /// One type serves as the response for search and suggestion calls. IsCanceled is set locally
    /// and marked JsonIgnore, so it is not read from the service's reply.
    /// </summary>
    public class GuidanceResponse : IGuidanceSearchResponse, IGuidanceResponse, IGuidanceSuggestionsResponse
    {
        [JsonProperty("results")] public IList<Result>? Results { get; set; }

        [JsonIgnore] public bool IsCanceled { get; set; }
    }

    /// <summary>
    /// JSON names differ from property names: title maps to Header, snippet to PreviewSnippet and
    /// url to Link.
    /// </summary>
    public class Result
    {
        [JsonProperty("title")] public string? Header { get; set; }

        [JsonProperty("snippet")] public string? PreviewSnippet { get; set; }

        [JsonProperty("url")] public string? Link { get; set; }

        [JsonProperty("category")] public string? Category { get; set; }

        [JsonProperty("isAnswered")] public bool? IsAnswered { get; set; }
    }

    /// <summary>
    /// PlatformToolName is a default interface member with a fixed value; the request classes also
    /// expose their own serialized property with the same value.
    /// </summary>
    public interface IGuidanceRequest
    {
        Guid GuidanceRequestId { get; set; }

        string SessionId { get; set; }

        string SsVersion { get; set; }

        string PlatformToolName => "2";

        string AppType { get; set; }
    }

    /// <summary>
    /// Fields shared by both request kinds; the getter-only PlatformToolName is still written out
    /// because it is public and carries JsonProperty.
    /// </summary>
    private abstract class GuidanceRequestBase
    {
        [JsonProperty("guidanceRequestId")] public Guid GuidanceRequestId { get; set; }

        [JsonProperty("sessionId")] public string SessionId { get; set; }

        [JsonProperty("ssVersion")] public string SsVersion { get; set; }

        [JsonProperty("platformToolName")] public string PlatformToolName { get; } = "2";

        [JsonProperty("appType")] public string? AppType { get; set; }
    }

    private class SearchRequest : GuidanceRequestBase, ISearchRequest
    {
        [JsonProperty("searchId")] public Guid SearchId { get; set; }

        [JsonProperty("query")] public string? Query { get; set; }
    }

    private class SuggestionsRequest : GuidanceRequestBase, ISuggestionsRequest
    {
        [JsonProperty("subArea")] public string? SubArea { get; set; }

        [JsonProperty("ssObjectLabel")] public string? SsObjectLabel { get; set; }

        [JsonProperty("ssObjectKind")] public string? SsObjectKind { get; set; }

        [JsonProperty("helpId")] public string? HelpId { get; set; }

        [JsonProperty("operatingSystem")] public string? OperatingSystem { get; set; }
    }

    /// <summary>Logs the exception and fires a SafeTelemetryError:MessageNotSent telemetry event.</summary>
    private static void ReportError(
        string messageType,
        Exception exception)
    {
        ((BridaNia.Model.DependenciesProviders.IExceptionLogger)BridaNia.Model.DependenciesProviders.ProviderExtension.GetGeneralLogger(BridaNia.Model.DependenciesProviders.Providers.Instance)).LogException(exception);
        ReportMessageNotSent(messageType, exception);
    }

    /// <summary>
    ///     Fire and forget telemetry event about the telemetry error for an unsent message.
    /// </summary>
    private static void ReportMessageNotSent(
        string messageType,
        Exception exception)
    {
        // Every failure uses the same event name and is told apart by MessageType, such as
        // GetSearchResults or liveness.
        var eventName = "SafeTelemetryError:MessageNotSent";
        // ExceptionMessage holds exception.ToString(), so it includes the exception type and stack
        // trace along with the message.
        ServiceStudio.Telemetry.Data.ITelemetryParameters parameters = new global::GuidedAssistanceProvider2.TelemetryParameterBag
        {
            { "MessageType", messageType },
            { "ExceptionMessage", exception.ToString() }
        };
        ServiceStudio.Telemetry.SSTelemetry.SystemEvent.Generic(eventName, null, null, null, parameters, false);
    }

    private static void ReportDuration(
        string operationName,
        TimeSpan duration)
    {
        // For example, a GetSuggestions post taking 1.5 seconds is recorded as
        // Async:GetSuggestions:Length with Length 1.5.
        var statisticName = $"Async:{operationName}:Length";
        ServiceStudio.Telemetry.Data.ITelemetryParameters parameters = new global::GuidedAssistanceProvider2.TelemetryParameterBag
        {
            { "Length", duration.TotalSeconds }
        };
        ServiceStudio.Telemetry.SSTelemetry.Statistics.Generic(statisticName, parameters);
    }
}
