/*
 * Checks that the client factory chooses the REST client only when REST is enabled and the module
 * at the URL answers a ping, and otherwise chooses the fallback. StartModuleServer runs a small
 * HTTP server on a free loopback port with ping and echo routes under "moduleservices/debugger".
 * The test creates clients while the server runs, then stops it. It then checks that the same URL
 * still gets a REST client and that an unused port gets the fallback.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using BridaNia.ModuleServices;

namespace BridaNia.ModuleServices.Tests;

public class ClientFactoryTests
{
    public interface IModuleClient { string Kind { get; } }

    /// <summary>
    /// The base path "moduleservices/debugger" passed here is what makes BuildEndpointUrl("echo")
    /// reach the server's "/moduleservices/debugger/echo" route.
    /// </summary>
    private sealed class RestClient(string url) : AbstractRestClient(url, "moduleservices/debugger"), IModuleClient
    {
        public string Kind => "rest";
        public Dictionary<string, string> Echo(string value) =>
            ExecutePostRequest<string, Dictionary<string, string>>(BuildEndpointUrl("echo"), value);
    }

    private sealed class SoapClient : IModuleClient { public string Kind => "soap"; }

    private sealed class ClientFactory(string url, bool restEnabled) : AbstractCommunicationClientFactory<IModuleClient, RestClient>(url)
    {
        protected override bool IsRestEndpointEnabled() => restEnabled;
        protected override RestClient CreateRestClient() => new RestClient(ModuleUrl);
        protected override IModuleClient CreateFallbackClient() => new SoapClient();
    }

    private static int FreePort()
    {
        // Port 0 makes the system choose a free port, which is read back and released for the HTTP
        // listener to use.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // A module server on this machine: answers ping, and rejects "echo" bodies other than "ok".
    private static HttpListener StartModuleServer(string url)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // The request loop runs in the background. GetContextAsync throws once the listener is
        // stopped, and the catch then ends the task.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // Routes on the path only; the echo body is compared as JSON text, so a string
                // argument "ok" arrives as "\"ok\"".
                var path = context.Request.Url!.AbsolutePath;
                (int status, string reply) = path switch
                {
                    "/moduleservices/debugger/ping" => (200, ""),
                    "/moduleservices/debugger/echo" when body == "\"ok\"" => (200, """{"echo":"ok"}"""),
                    "/moduleservices/debugger/echo" => (400, """{"errors":["bad input"],"statusCode":400}"""),
                    _ => (404, ""),
                };
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        });
        return listener;
    }

    [Fact]
    public void RestClientIsUsedOnlyWhereTheModuleAnswersPing()
    {
        var url = $"http://127.0.0.1:{FreePort()}/";
        var server = StartModuleServer(url);
        try
        {
            var client = new ClientFactory(url, restEnabled: true).CreateClient();
            Assert.Equal("rest", client.Kind);
            Assert.Equal("ok", ((RestClient)client).Echo("ok")["echo"]);
            // The message of the 400 reply's "errors" array becomes the WebException message.
            Assert.Equal("bad input", Assert.Throws<WebException>(() => ((RestClient)client).Echo("nonsense")).Message);
            // With REST disabled, the fallback client is chosen even though the server is
            // answering.
            Assert.Equal("soap", new ClientFactory(url, restEnabled: false).CreateClient().Kind);
        }
        finally
        {
            // Stopping the server here lets the last two checks run with nothing listening on the
            // first URL.
            server.Stop();
        }

        // A module that answered once keeps its REST client without another ping.
        Assert.Equal("rest", new ClientFactory(url, restEnabled: true).CreateClient().Kind);
        // A fresh port with no server gives the fallback client.
        Assert.Equal("soap", new ClientFactory($"http://127.0.0.1:{FreePort()}/", restEnabled: true).CreateClient().Kind);
    }
}
