/*
 * Tests the ServerCommunications HttpClient against the server fixture that the class shares. A
 * plain GET returns its response, and a missing resource throws NotFoundException. A 500 answer
 * throws InternalServerErrorException only after a delay of between one and two request timeouts.
 * The constructor installs RunningExecutionProvider before any request, and each client gets
 * SilentTracer, so requests run directly and no telemetry is kept.
 */
using System.Diagnostics;
using System.Net;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Tests;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications.API.Tests;

/// <summary>ServiceStudio.ServerCommunications.API's HttpClient, made as ServiceStudio.ServerCommunications's RestFactory makes it (an HttpClientInvoker without proxy), against the platform stand-in.</summary>
public class HttpClientTests : IClassFixture<PlatformServerFixture>
{
    private readonly PlatformServerFixture server;

    public HttpClientTests(PlatformServerFixture server)
    {
        // One fixture instance serves every test of the class and supplies the host the requests
        // go to.
        this.server = server;
        // The host installs its execution provider at start; the client reports its requests through it.
        ExecutionExtensions.SetInstance(new RunningExecutionProvider());
    }

    [Fact]
    public void AnAnswerComesBackAndAMissingResourceBecomesNotFoundException()
    {
        var client = new HttpClient(HttpClientInvoker.CreateWithoutProxy(), new SilentTracer());
        Uri At(string path) => new("http://" + server.Host + path);

        HttpResponseMessage health = client.Get(new HttpRequestParameters(At("/server.api/v1/health")));
        Assert.Equal(HttpStatusCode.OK, health.StatusCode);
        // .Result blocks on the body read, which keeps the test synchronous like the client's Get.
        Assert.Contains("Healthy", health.Content.ReadAsStringAsync().Result);

        // A 404 from the server comes out of Get as NotFoundException instead of a response
        // carrying that status.
        Assert.Throws<NotFoundException>(() => client.Get(new HttpRequestParameters(At("/server.api/v1/nothing-here"))));
    }

    [Fact]
    public void AServerErrorIsRetriedOnceAfterWaitingTheRequestTimeout()
    {
        var client = new HttpClient(HttpClientInvoker.CreateWithoutProxy(), new SilentTracer());
        var timeout = TimeSpan.FromSeconds(2);
        // The stand-in answers an operation it does not serve with a SOAP fault and status 500.
        var call = System.Text.Encoding.UTF8.GetBytes("<Envelope xmlns='http://schemas.xmlsoap.org/soap/envelope/'><Body><Nothing/></Body></Envelope>");
        // Times the whole Post, including any wait and repeated request.
        var watch = Stopwatch.StartNew();

        Assert.Throws<InternalServerErrorException>(() => client.Post(new HttpRequestParameters(new Uri("http://" + server.Host + "/ServiceCenter/ServiceStudio.asmx"), call, timeout: timeout)));
        // With a 2 s timeout the call must take between 2 s and 4 s. One wait of the timeout
        // before a single retry fits that range, and two waits would exceed it.
        Assert.InRange(watch.Elapsed, timeout, 2 * timeout);
    }

    /// <summary>Runs what it is given; an error goes to the fallback, or out when there is none.</summary>
    private sealed class RunningExecutionProvider : IExecutionProvider
    {
        public void Execute(Action action, Action<Exception> onError, string context, CrashExperience crashExperience, IExecutionContext executionContext,
            ExceptionType exceptionType = ExceptionType.None, string telemetryLabel = null, Dictionary<string, string> telemetryParameters = null, Func<Exception, bool> isExpectedError = null) =>
            Execute<bool>(() => { action(); return true; }, onError == null ? null : e => { onError(e); return false; }, context, crashExperience, executionContext);

        public TResult Execute<TResult>(Func<TResult> function, Func<Exception, TResult> onError, string context, CrashExperience crashExperience, IExecutionContext executionContext,
            ExceptionType exceptionType = ExceptionType.None, string telemetryLabel = null, Dictionary<string, string> telemetryParameters = null, Func<Exception, bool> isExpectedError = null)
        {
            try
            {
                // Runs the function on the calling thread and returns its result.
                return function();
            }
            catch (Exception e) when (onError != null)
            {
                // The filter catches only when onError is given. Otherwise the exception leaves
                // Execute unchanged.
                return onError(e);
            }
        }
    }

    /// <summary>The tracer the client reports its requests to; nothing is recorded here.</summary>
    private sealed class SilentTracer : ITracer
    {
        public Activity CurrentActivity => null;
        public Activity MainActivity => null;
        /// <summary>
        /// Returns a new Activity that is not started, so callers that use the result get a
        /// non-null object.
        /// </summary>
        public Activity StartActivity(string activityId, string parentId = "") => new(activityId);
        public void AddEvent(LogLevel logLevel, string eventInfo, Dictionary<string, object> attributes = null) { }
        public void ResumePerformanceMeasurements(Activity activity) { }
        public void StopPerformanceMeasurements(Activity activity) { }
        /// <summary>
        /// Runs the work directly, with no context and no measurement; the overload below does the
        /// same for a function.
        /// </summary>
        public void DoWithContext(string context, Action action, bool capturePerformanceMetrics = false, string parentId = "", Dictionary<string, object> extraParameters = null, Action<TimeSpan?> postAction = null) => action();
        public T DoWithContext<T>(string context, Func<T> func, bool capturePerformanceMetrics = false, string parentId = "", Dictionary<string, object> extraParameters = null, Action<TimeSpan?> postAction = null) => func();
        public void Dispose() { }
    }
}
