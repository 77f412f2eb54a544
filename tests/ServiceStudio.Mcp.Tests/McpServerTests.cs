/*
 * Starts the MCP server as the dialog does and talks to it through a real MCP client over HTTP,
 * checking which tools it lists and that a call without a session token is turned away.
 * StartServerAsync must run before ConnectAsync, because the client's endpoint is built from the
 * port the started host actually bound. A separate test drives ProcessWrapper against small shell
 * scripts named through its sidecar path variable, covering a normal reply, a failing process and
 * a missing file.
 */
using System.Text.Json;
using ModelContextProtocol.Client;
using ServiceStudio.Mcp;
using ServiceStudio.Mcp.Host;
using ServiceStudio.Mcp.Tools;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tests;

/// <summary>
/// The MCP server as the "MCP Server" dialog starts it (McpServerHost.CreateAndAttach, then RequestStartAsync with the
/// configured port), on the headless runtime, answering a real MCP client over HTTP on 127.0.0.1.
/// </summary>
public class McpServerTests
{
    /// <summary>
    /// Starts the headless runtime before creating the host, then waits for the start request to
    /// finish; the assertion makes a server that did not come up fail here rather than later inside
    /// the client.
    /// </summary>
    private static async Task<McpServerHost> StartServerAsync()
    {
        global::ServiceStudio.Plugin.Tests.Host.Start();
        McpServerHost host = McpServerHost.CreateAndAttach(null);
        await host.RequestStartAsync(McpServerHost.ConfiguredPort);
        Assert.True(host.IsRunning);
        return host;
    }

    /// <summary>
    /// Uses BoundPort, the port the running host is listening on, so this is only meaningful after
    /// StartServerAsync has returned.
    /// </summary>
    private static Task<McpClient> ConnectAsync(McpServerHost host) =>
        McpClient.CreateAsync(new HttpClientTransport(new HttpClientTransportOptions
        {
            Endpoint = new Uri(string.Format(McpServerHost.UrlTemplate, host.BoundPort)),
        }));

    [Fact(Skip = "Open fault: ServiceStudio.UserSettings.Settings cannot be created headless (its hidden string table resource is missing), and the server reads its port from it")]
    public async Task StartedServerListsItsToolsToAnMcpClient()
    {
        McpServerHost host = await StartServerAsync();
        await using McpClient client = await ConnectAsync(host);

        var tools = await client.ListToolsAsync();
        var names = tools.Select(tool => tool.Name).ToHashSet();

        Assert.Contains("createSessionToken", names);
        Assert.Contains("listApps", names);
        Assert.Contains("getDataModel", names);
        Assert.Contains("applyModelApiCode", names);
        Assert.Contains("getScreenTraditional", names);
        // Beyond the five named tools, the count floor makes the test fail when fewer than 55
        // tools are registered.
        Assert.True(names.Count >= 55, $"only {names.Count} tools listed");
    }

    [Fact(Skip = "Open fault: ServiceStudio.UserSettings.Settings cannot be created headless (its hidden string table resource is missing), and the server reads its port from it")]
    public async Task ToolCallWithoutSessionTokenIsRejected()
    {
        McpServerHost host = await StartServerAsync();
        await using McpClient client = await ConnectAsync(host);

        // The middleware answers 403 before the tool runs; a hang would surface as a TimeoutException instead.
        Exception rejection = await Assert.ThrowsAnyAsync<Exception>(() =>
            client.CallToolAsync("listApps", new Dictionary<string, object?>()).AsTask().WaitAsync(TimeSpan.FromSeconds(30)));
        // ThrowsAnyAsync would also accept the TimeoutException raised by WaitAsync after 30
        // seconds, so this check is what tells a rejection apart from a call that never returns.
        Assert.IsNotType<TimeoutException>(rejection);
    }

    [Fact]
    public async Task SidecarRoundTripAndItsFailures()
    {
        string directory = Directory.CreateTempSubdirectory("mcp-sidecar").FullName;
        string echo = Path.Combine(directory, "echo.sh");
        // The script reads one line from stdin and echoes it back as the "request" field, so the
        // assertions below see exactly the JSON ProcessWrapper wrote: its op and its args.
        File.WriteAllText(echo, "#!/bin/sh\nread -r line\nprintf '{\"op\":\"getActionNames\",\"request\":%s}' \"$line\"\n");
        string crash = Path.Combine(directory, "crash.sh");
        // Writes to stderr and exits with code 3, which ProcessWrapper must report as
        // OmlToolHostFailure.
        File.WriteAllText(crash, "#!/bin/sh\necho broken >&2\nexit 3\n");
        // The scripts need the execute bit to be started; File.SetUnixFileMode is not supported on
        // Windows, so this test runs only on Unix-like systems.
        File.SetUnixFileMode(echo, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        File.SetUnixFileMode(crash, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        var wrapper = new ProcessWrapper(new ServiceStudio.Common.Observability.Logger("test", null));
        var args = new Dictionary<string, object> { ["omlPath"] = "/tmp/module.oml" };

        try
        {
            // One wrapper serves all three cases, so the test relies on the sidecar path being
            // read from the environment on every InvokeAsync call.
            Environment.SetEnvironmentVariable(ProcessWrapper.SidecarPathVariable, echo);
            JsonElement result = await wrapper.InvokeAsync("getActionNames", args, TimeSpan.FromSeconds(30));
            Assert.Equal("getActionNames", result.GetProperty("request").GetProperty("op").GetString());
            Assert.Equal("/tmp/module.oml", result.GetProperty("request").GetProperty("args").GetProperty("omlPath").GetString());

            Environment.SetEnvironmentVariable(ProcessWrapper.SidecarPathVariable, crash);
            var failure = await Assert.ThrowsAsync<ToolException>(() => wrapper.InvokeAsync("getActionNames", args, TimeSpan.FromSeconds(30)));
            Assert.Equal(ToolErrorCodes.OmlToolHostFailure, failure.Code);

            // A path to no file yields OmlToolUnavailable, a different code from a script that
            // starts and then fails.
            Environment.SetEnvironmentVariable(ProcessWrapper.SidecarPathVariable, Path.Combine(directory, "missing"));
            var missing = await Assert.ThrowsAsync<ToolException>(() => wrapper.InvokeAsync("getActionNames", args, TimeSpan.FromSeconds(30)));
            Assert.Equal(ToolErrorCodes.OmlToolUnavailable, missing.Code);
        }
        finally
        {
            // The variable belongs to the whole test process, so it is cleared even when an
            // assertion fails, keeping it from leaking into other tests.
            Environment.SetEnvironmentVariable(ProcessWrapper.SidecarPathVariable, null);
        }
    }
}
