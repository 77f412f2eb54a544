/*
 * Serves a browser's DevTools endpoint with HttpListener on 127.0.0.1. Plain HTTP requests get a
 * one-tab JSON list whose webSocketDebuggerUrl points back at the same port, and a websocket
 * request is accepted and handed to Answer, which records each command and replies with its id.
 * Send pushes events on the most recently accepted socket, so a client must have connected first.
 * HttpRestService serves the adapters' REST calls with one shared HttpClient, and FeaturesOff
 * registers an all-false feature provider through reflection.
 */
using System.Net;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using BridaNia.Communication.Rest;
using Newtonsoft.Json.Linq;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.Tests;

/// <summary>
/// A browser's remote-debugging endpoint on 127.0.0.1: "/json" lists one blank tab, and its
/// websocket answers every command (evaluations with the value the test gives) and can push events.
/// </summary>
public sealed class FakeDevToolsBrowser : IDisposable
{
    private readonly HttpListener listener = new();
    /// <summary>
    /// Replaced by each new websocket connection; Send and Answer use it.
    /// </summary>
    private WebSocket socket;
    public readonly List<JObject> Commands = new();
    /// <summary>
    /// Called only for the two evaluate commands; the default answers null until a test sets its
    /// own.
    /// </summary>
    public Func<JObject, object> EvaluationResult = cmd => null;

    public FakeDevToolsBrowser(int port, string tabUrl = "about:blank")
    {
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                if (context.Request.IsWebSocketRequest)
                {
                    socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
                    _ = Task.Run(() => Answer(socket));
                    continue;
                }
                // tabUrl goes into the JSON unescaped, so it must not contain quotes or
                // backslashes.
                var body = Encoding.UTF8.GetBytes($"[{{\"url\":\"{tabUrl}\",\"devtoolsFrontendUrl\":\"/devtools/inspector.html\",\"webSocketDebuggerUrl\":\"ws://localhost:{port}/devtools/page/1\"}}]");
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
    }

    private async Task Answer(WebSocket ws)
    {
        // Each command is parsed from a single receive, so it has to arrive in one frame of at
        // most 64 KiB.
        var buffer = new byte[64 * 1024];
        while (ws.State == WebSocketState.Open)
        {
            var read = await ws.ReceiveAsync(buffer, CancellationToken.None);
            if (read.MessageType == WebSocketMessageType.Close) break;
            var command = JObject.Parse(Encoding.UTF8.GetString(buffer, 0, read.Count));
            lock (Commands) Commands.Add(command);
            var method = (string)command["method"];
            // Only the two evaluate methods get a value, wrapped as a remote object in
            // result.result; every other command gets an empty result so the caller's wait for a
            // reply still ends.
            var result = method is "Runtime.evaluate" or "Debugger.evaluateOnCallFrame"
                ? new JObject { ["result"] = JObject.FromObject(new { type = "object", value = EvaluationResult(command) }) }
                : new JObject();
            // The reply repeats the command's id, which is how the client pairs answers with
            // requests.
            await Send(new JObject { ["id"] = command["id"], ["result"] = result });
        }
    }

    public Task Send(JObject message) =>
        socket.SendAsync(Encoding.UTF8.GetBytes(message.ToString()), WebSocketMessageType.Text, true, CancellationToken.None);

    public void Dispose() => listener.Close();

    public static int FreePort()
    {
        // Binds port 0 so the OS picks a free port, reads it back, then releases it for the
        // caller.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}

/// <summary>
/// The host's REST service, reduced to the GET the adapters use.
/// </summary>
public sealed class HttpRestService : IRestService
{
    /// <summary>
    /// One client shared by every instance and every call.
    /// </summary>
    private static readonly HttpClient Client = new();

    /// <summary>
    /// Blocks on the asynchronous GET; the other verbs use the synchronous Send.
    /// </summary>
    public HttpResponseMessage Get(HttpRequestParameters parameters) => Client.GetAsync(parameters.Uri).Result;
    public HttpResponseMessage MakeRequest(HttpRequestParameters parameters, HttpMethod httpMethod) => Client.Send(new HttpRequestMessage(httpMethod, parameters.Uri));
    public HttpResponseMessage Post(HttpRequestParameters parameters) => MakeRequest(parameters, HttpMethod.Post);
    public HttpResponseMessage Put(HttpRequestParameters parameters) => MakeRequest(parameters, HttpMethod.Put);
    public HttpResponseMessage Patch(HttpRequestParameters parameters) => MakeRequest(parameters, HttpMethod.Patch);
    public HttpResponseMessage Delete(HttpRequestParameters parameters) => MakeRequest(parameters, HttpMethod.Delete);
}

/// <summary>
/// The host's feature toggles, all off, registered the way the host registers its services.
/// </summary>
public class FeaturesOff : System.Reflection.DispatchProxy
{
    public static void Register()
    {
        // The proxy answers false for every bool-returning member and null for everything else.
        var features = Create<ServiceStudio.PluginAPI.Features.IFeaturesProvider, FeaturesOff>();
        // RegisterService is a non-public static generic method, so it is found and called by
        // reflection with the proxy and true as its arguments.
        typeof(ServiceStudio.PluginAPI.WorkspaceProvider).Assembly.GetType("ServiceStudio.PluginAPI.Services.ServicesRegistry")
            .GetMethod("RegisterService", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
            .MakeGenericMethod(typeof(ServiceStudio.PluginAPI.Features.IFeaturesProvider))
            .Invoke(null, new object[] { features, true });
    }

    protected override object Invoke(System.Reflection.MethodInfo method, object[] args) =>
        method.ReturnType == typeof(bool) ? false : null;
}
