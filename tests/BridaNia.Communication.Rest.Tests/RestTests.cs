/*
 * Checks two things. First, the generic typed calls on an IRestService deliver the caller's
 * request object unchanged and turn the JSON reply into the requested type. Second, the exception
 * helpers find an HTTP status code or a client timeout in a chain of inner exceptions. A stub
 * service answers every verb with the same fixed body, so any result comes from that body alone.
 */
using System.Net;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;

namespace BridaNia.Communication.Rest.Tests;

public class RestTests
{
    // Replies with a fixed body and records the request it was given.
    private sealed class RecordingRestService(string reply) : IRestService
    {
        /// <summary>
        /// Holds the parameters of the most recent call, so a test can check that the generic call
        /// passed on the very object it was given.
        /// </summary>
        public HttpRequestParameters Last { get; private set; }
        /// <summary>
        /// Every verb and MakeRequest route through here, so each one records its input and builds
        /// a new 200 response around the same body.
        /// </summary>
        private HttpResponseMessage Reply(HttpRequestParameters p)
        {
            Last = p;
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(reply) };
        }
        public HttpResponseMessage Post(HttpRequestParameters p) => Reply(p);
        public HttpResponseMessage Get(HttpRequestParameters p) => Reply(p);
        public HttpResponseMessage Put(HttpRequestParameters p) => Reply(p);
        public HttpResponseMessage Patch(HttpRequestParameters p) => Reply(p);
        public HttpResponseMessage Delete(HttpRequestParameters p) => Reply(p);
        public HttpResponseMessage MakeRequest(HttpRequestParameters p, HttpMethod m) => Reply(p);
    }

    /// <summary>
    /// Record equality compares Name and Version, which lets Assert.Equal compare a deserialized
    /// module with an expected one.
    /// </summary>
    private sealed record Module(string Name, int Version);

    [Fact]
    public async Task TypedCallsSendTheBuiltRequestAndReadTheJsonReply()
    {
        var service = new RecordingRestService("""{"Name":"Orders","Version":3}""");
        var request = new HttpRequestParameters("https://localhost/api/modules/1");
        request.AddAuthenticationHeader("a", "b");

        var module = service.Get<Module>(request);

        Assert.Equal(new Module("Orders", 3), module);
        Assert.Same(request, service.Last);
        // The header holds the Basic scheme followed by the encoded user and password pair given
        // above.
        Assert.Equal("Basic YTpi", request.RequestHeaders["Authorization"]);
        Assert.Equal(TimeSpan.FromMinutes(1), request.Timeout);
        Assert.Equal(new Module("Orders", 3), await service.GetAsync<Module>(request));
        // An empty body gives the type's default: null for the record and 0 for int, with no
        // exception.
        Assert.Null(new RecordingRestService("").Post<Module>(request));
        Assert.Equal(0, new RecordingRestService("").Get<int>(request));

        var anonymous = new HttpRequestParameters("https://localhost/api");
        // An empty user name adds no header at all, even when a password is given.
        anonymous.AddAuthenticationHeader("", "secret");
        Assert.Empty(anonymous.RequestHeaders);
    }

    [Fact]
    public void StatusCodeIsFoundInNestedHttpErrors()
    {
        var http = new HttpRequestException("bad gateway");
        http.Data["StatusCode"] = HttpStatusCode.BadGateway;
        var nested = new InvalidOperationException("outer",
            new AggregateException(new IOException("io"), http));
        var timeout = new Exception("Timeout", new TaskCanceledException());

        Assert.True(nested.IsHttpRequestException());
        Assert.Equal(HttpStatusCode.BadGateway, nested.TryExtractStatusCode());
        Assert.Equal(HttpStatusCode.NotFound, new NotFoundException("missing").TryExtractStatusCode());
        Assert.Null(new IOException("io").TryExtractStatusCode());
        Assert.True(timeout.IsClientTimeoutException());
        Assert.False(new Exception("other", new TaskCanceledException()).IsClientTimeoutException());
    }
}
