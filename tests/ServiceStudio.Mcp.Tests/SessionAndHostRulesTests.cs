/*
 * Joins the server's session token pieces without the host: SessionProvider holds the tokens,
 * CreateSessionTokenTool issues them once ApprovalPromptGate has asked a Prompt, and
 * SessionTokenValidationMiddleware checks requests against the same SessionProvider. Other tests
 * exercise the gate's per-agent and shared rate limits on an injected clock, the schema-based
 * argument filter, and the telemetry filter. Where the outcome is a log line, the tests poll the
 * temp log directory, because entries can reach the file after the call has returned.
 */
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Host;
using ServiceStudio.Mcp.Logging;
using ServiceStudio.Mcp.Session;
using ServiceStudio.Mcp.Tools;

namespace ServiceStudio.Mcp.Tests;

/// <summary>
/// The rules the MCP server's jobs rest on, with the server's own classes joined as McpServerHost.BuildApp joins them
/// (SessionProvider, ApprovalPromptGate, CreateSessionTokenTool, the session-token middleware and the tool-call
/// filters) but without the host itself, which reads its port from the blocked Settings. The connection prompt is a
/// test one: MessageBoxMcpConnectionPrompt needs the desktop runtime's main window and message box.
/// </summary>
public class SessionAndHostRulesTests
{
    /// <summary>
    /// Records each name it is asked about, as the gate passes it on after cleaning, and always
    /// answers the fixed allow value; tests can then check both what a user would see and the
    /// result.
    /// </summary>
    private sealed class Prompt(bool allow) : IMcpConnectionPrompt
    {
        public List<string> Asked { get; } = new();

        public bool AskUserToAllow(string clientName)
        {
            Asked.Add(clientName);
            return allow;
        }
    }

    /// <summary>
    /// Builds a JSON-RPC tools/call body; a null token gives empty arguments, otherwise
    /// sessionToken is the only argument, which is where the middleware looks for the body token.
    /// </summary>
    private static string ToolCall(string tool, string token) =>
        JsonSerializer.Serialize(new
        {
            jsonrpc = "2.0",
            id = 1,
            method = "tools/call",
            @params = new { name = tool, arguments = token == null ? new Dictionary<string, string>() : new Dictionary<string, string> { ["sessionToken"] = token } },
        });

    /// <summary>The input schema of each tool, as McpServerHost captures them from what WithToolsFromAssembly registers.</summary>
    private static Dictionary<string, string> ToolSchemas()
    {
        // Registers the tools exactly as the host does and reads each registered tool's name and
        // raw input schema JSON from the built provider, giving the list of guarded tools and the
        // schemas the validation filter needs.
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddMcpServer().WithToolsFromAssembly(typeof(McpServerHost).Assembly);
        using ServiceProvider provider = services.BuildServiceProvider();
        return provider.GetServices<McpServerTool>().ToDictionary(tool => tool.ProtocolTool.Name, tool => tool.ProtocolTool.InputSchema.GetRawText());
    }

    [Fact]
    public async Task MiddlewareLetsThroughOnlyTokensTheSessionToolIssued()
    {
        // A fresh temp directory, so the log files read at the end hold only this test's entries.
        string logs = Directory.CreateTempSubdirectory("mcp-logs").FullName;
        var logger = new Logger("mcp", null, new ILoggerSource[] { new McpLogFileSource(logs) });
        var sessions = new SessionProvider();
        // The approving prompt makes Execute return a token stored in sessions, the same provider
        // the middleware checks, so this is the one token that may pass.
        string token = new CreateSessionTokenTool(sessions, new ApprovalPromptGate(new Prompt(true), logger)).Execute(null, "agent");
        string seen = null;
        // The next delegate reads the whole body into seen, so a non-null seen after the call
        // means the middleware let the request through.
        var middleware = new SessionTokenValidationMiddleware(async context => seen = await new StreamReader(context.Request.Body).ReadToEndAsync(), sessions, logger);

        // Each post gets a new DefaultHttpContext and resets seen; a rejected request must carry
        // status 403, and its JSON-RPC error code is returned as a string, for example "-32002".
        async Task<(bool Passed, string Rejection)> Post(string body, string header = null, string contentType = "application/json", string origin = null, string path = "/mcp")
        {
            seen = null;
            var context = new DefaultHttpContext();
            context.Request.Method = "POST";
            context.Request.Path = path;
            context.Request.ContentType = contentType;
            context.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(body));
            context.Response.Body = new MemoryStream();
            // The header is set only when given, so the cases without it check tokens carried in
            // the body alone.
            if (header != null) context.Request.Headers[SessionTokenParameter.FullHeaderName] = header;
            if (origin != null) context.Request.Headers.Origin = origin;
            await middleware.InvokeAsync(context);
            if (seen != null)
            {
                // The handler behind the middleware reads the whole body again.
                Assert.Equal(body, seen);
                return (true, null);
            }
            Assert.Equal(StatusCodes.Status403Forbidden, context.Response.StatusCode);
            return (false, JsonDocument.Parse(Encoding.UTF8.GetString(((MemoryStream)context.Response.Body).ToArray())).RootElement.GetProperty("error").GetProperty("code").ToString());
        }

        // The handshake, the tool list and createSessionToken itself need no token.
        Assert.True((await Post("{\"jsonrpc\":\"2.0\",\"id\":1,\"method\":\"initialize\",\"params\":{}}")).Passed);
        Assert.True((await Post("{\"jsonrpc\":\"2.0\",\"id\":2,\"method\":\"tools/list\"}")).Passed);
        Assert.True((await Post(ToolCall("createSessionToken", null))).Passed);
        // A body that cannot be parsed is passed on unchecked, as is any path other than /mcp on
        // the next line.
        Assert.True((await Post("not json")).Passed);
        Assert.True((await Post(ToolCall("listApps", null), path: "/other")).Passed);

        // A guarded tool: no token, an unknown one, or an unknown header over a valid body token is rejected.
        Assert.Equal((false, "-32002"), await Post(ToolCall("listApps", null)));
        Assert.Equal((false, "-32002"), await Post(ToolCall("getDataModel", "unknown-token-123456")));
        // A header token is checked even when the body holds a valid one; here the unknown header
        // is enough to reject the call.
        Assert.Equal((false, "-32002"), await Post(ToolCall("listApps", token), header: "unknown-token-123456"));
        Assert.True((await Post(ToolCall("listApps", token))).Passed);
        // A valid header alone is enough, with no token in the body.
        Assert.True((await Post(ToolCall("listApps", null), header: token)).Passed);
        // Every registered tool except createSessionToken must be guarded, so a tool added to the
        // assembly is covered without changing this test.
        foreach (string tool in ToolSchemas().Keys.Where(name => name != "createSessionToken"))
        {
            Assert.Equal((false, "-32002"), await Post(ToolCall(tool, null)));
        }

        // Browser requests and non-JSON posts are turned away before any token check.
        Assert.Equal((false, "-32003"), await Post(ToolCall("listApps", token), origin: "http://localhost"));
        Assert.Equal((false, "-32003"), await Post(ToolCall("listApps", token), contentType: "text/plain"));
        // The content type is matched on its media type, so a charset parameter still passes.
        Assert.True((await Post(ToolCall("listApps", token), contentType: "application/json; charset=utf-8")).Passed);

        // The MCP log file records the rejections with the token masked.
        string log = "";
        // Up to 100 reads 50 ms apart, about five seconds, waiting for the rejection entry to
        // reach the file.
        for (int i = 0; i < 100 && !log.Contains("unknown session token"); i++)
        {
            await Task.Delay(50);
            log = string.Concat(Directory.GetFiles(logs, "mcp-*.log").Select(File.ReadAllText));
        }
        Assert.Contains("unknown session token", log);
        // The token is cut to its first eight characters plus "...": "unknown-token-123456"
        // becomes "unknown-...".
        Assert.Contains("sessionToken=unknown-...", log);
        Assert.DoesNotContain("unknown-token-123456", log);
    }

    [Fact]
    public void CreateSessionTokenStoresATokenOnlyWhenTheUserApproves()
    {
        // A logger with no sources; only the prompt's record and the stored tokens are checked
        // here.
        var logger = new Logger("mcp", null);
        var sessions = new SessionProvider();
        var allow = new Prompt(true);
        var tool = new CreateSessionTokenTool(sessions, new ApprovalPromptGate(allow, logger));

        // The name carries a right-to-left override and a bell control character; the prompt
        // receives "Evilagent", so such characters are removed before the user is asked.
        string first = tool.Execute(null, "Evil\u202Eagent\u0007");
        string second = tool.Execute(null, new string('x', 100));
        string third = tool.Execute(null, "  ");
        // The 100-character name reaches the prompt cut to 80, and a name of only spaces becomes
        // "Unknown agent".
        Assert.Equal(new[] { "Evilagent", new string('x', 80), "Unknown agent" }, allow.Asked);
        Assert.True(sessions.ContainsToken(first) && sessions.ContainsToken(second) && sessions.ContainsToken(third));
        // Each approval stores its own token, so three calls give three distinct ones.
        Assert.Equal(3, new[] { first, second, third }.Distinct().Count());
        // Lookups reject null and empty strings, and an upper-cased copy of a valid token is not
        // accepted either.
        Assert.False(sessions.ContainsToken(null) || sessions.ContainsToken("") || sessions.ContainsToken(first.ToUpperInvariant()));

        // A denial throws a ToolException with code APPROVAL_DENIED instead of returning a token.
        var denied = Assert.Throws<ToolException>(() => new CreateSessionTokenTool(sessions, new ApprovalPromptGate(new Prompt(false), logger)).Execute(null, "agent"));
        Assert.Equal("APPROVAL_DENIED", denied.Code);
    }

    [Fact]
    public void ApprovalGateLimitsPromptsPerAgentAndAcrossAgents()
    {
        // The clock comes in through the delegate and the test moves now itself, so the one-minute
        // windows are tested without waiting.
        DateTime now = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        var prompt = new Prompt(true);
        var gate = new ApprovalPromptGate(prompt, new Logger("mcp", null), () => now);

        // Ten prompts a minute for one agent; the eleventh is refused without a dialog.
        Assert.All(Enumerable.Range(0, 10), _ => Assert.True(gate.RequestApproval("a")));
        Assert.False(gate.RequestApproval("a"));
        Assert.Equal(10, prompt.Asked.Count);

        // Missing names are one agent; names cut at 200 characters that differ beyond it are one agent.
        Assert.True(gate.RequestApproval(null) && gate.RequestApproval("") && gate.RequestApproval(" "));
        // null, "" and " " are one agent with no prompts yet, so all three are approved and all
        // appear as "Unknown agent".
        Assert.Equal(new[] { "Unknown agent", "Unknown agent", "Unknown agent" }, prompt.Asked.Skip(10));
        string longName = new string('n', 200);
        // Both names share one bucket once cut to 200 characters: five rounds of two use its ten
        // prompts, so the next attempt is refused.
        Assert.All(Enumerable.Range(0, 5), _ => Assert.True(gate.RequestApproval(longName + "1") && gate.RequestApproval(longName + "2")));
        Assert.False(gate.RequestApproval(longName + "2"));
        // The prompt shows the name cut to 200 characters, without the suffix that told the two
        // apart.
        Assert.Equal(longName, prompt.Asked.Last());

        // 25 attempts so far: a new agent gets five more, then the budget of 30 for all agents is spent.
        Assert.All(Enumerable.Range(0, 5), _ => Assert.True(gate.RequestApproval("b")));
        // The 25 attempts were 11 for "a" (one refused), 3 unnamed and 11 for the long name (one
        // refused), so refused attempts count toward the shared budget; five for "b" make 30 and
        // this sixth is refused although "b" is still under its own ten.
        Assert.False(gate.RequestApproval("b"));

        // A minute later the budgets start again.
        now = now.AddSeconds(61);
        // Sixty-one seconds later both the per-agent and the shared counts are past their window,
        // so "a", refused earlier, is approved again.
        Assert.True(gate.RequestApproval("a"));
    }

    [Fact]
    public async Task ArgumentValidationRejectsCallsThatDoNotFitTheToolSchema()
    {
        var schemas = ToolSchemas();
        int passed = 0;
        // Create takes the schemas and returns a wrapper around the next handler; that handler
        // counts its calls, so passed counts the calls that got through validation.
        var filter = ToolArgumentValidationFilter.Create(schemas)((_, _) => { passed++; return ValueTask.FromResult(new CallToolResult()); });
        // A server on null streams exists only so RequestContext has a server to refer to; nothing
        // is sent through it.
        var server = McpServer.Create(new StreamServerTransport(Stream.Null, Stream.Null), new McpServerOptions());

        async Task<JsonElement?> Call(string tool, string arguments)
        {
            var request = new RequestContext<CallToolRequestParams>(server, new JsonRpcRequest { Method = "tools/call" })
            {
                Params = new CallToolRequestParams { Name = tool, Arguments = arguments == null ? null : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(arguments) },
            };
            CallToolResult result = await filter(request, CancellationToken.None);
            // Gives the error object of an error result, or null when the call reached the
            // counting handler, whose result is not an error.
            return result.IsError == true ? result.StructuredContent.Value.GetProperty("error") : null;
        }

        string schema = schemas["getServerAction"];
        // A call with no tool name is refused before any schema lookup.
        Assert.Equal("MISSING_TOOL_NAME", (await Call(null, "{}")).Value.GetProperty("code").GetString());

        JsonElement missing = (await Call("getServerAction", "{}")).Value;
        Assert.Equal("INVALID_INPUT", missing.GetProperty("code").GetString());
        // The missing required top-level field is reported by its name, and the message embeds the
        // tool's whole schema text.
        Assert.Equal("input", missing.GetProperty("details")[0].GetProperty("offending_field").GetString());
        Assert.Contains(schema, missing.GetProperty("message").GetString());

        JsonElement nested = (await Call("getServerAction", "{\"input\":{\"eSpaceName\":\"App\",\"includeJson\":\"Never\"},\"sessionToken\":\"t\"}")).Value;
        // Fields inside input are reported by dotted path; the wrong-type case below (a number
        // where objectName is a string) reports the same path as the missing one.
        Assert.Equal("input.objectName", nested.GetProperty("details")[0].GetProperty("offending_field").GetString());
        JsonElement wrongType = (await Call("getServerAction", "{\"input\":{\"eSpaceName\":\"App\",\"includeJson\":\"Never\",\"objectName\":5},\"sessionToken\":\"t\"}")).Value;
        Assert.Equal("input.objectName", wrongType.GetProperty("details")[0].GetProperty("offending_field").GetString());
        // None of the four refused calls reached the tool.
        Assert.Equal(0, passed);

        // Fitting arguments, and tools with no known schema, reach the tool.
        Assert.Null(await Call("getServerAction", "{\"input\":{\"eSpaceName\":\"App\",\"includeJson\":\"Never\",\"objectName\":\"Act\"},\"sessionToken\":\"t\"}"));
        // A tool with no known schema is passed on unchecked.
        Assert.Null(await Call("noSuchTool", "{\"x\":1}"));
        Assert.Equal(2, passed);
    }
    [Fact]
    public async Task ToolCallLogMasksTheTokenAndLetsFailuresThrough()
    {
        // The filter logs through the runtime's silent error handling, which the (headless) runtime sets up.
        global::ServiceStudio.Plugin.Tests.Host.Start();
        string logs = Directory.CreateTempSubdirectory("mcp-logs").FullName;
        // Create takes the logger and returns a wrapper around the next handler, used with two
        // different handlers below.
        var telemetry = ToolCallTelemetryFilter.Create(new Logger("mcp", null, new ILoggerSource[] { new McpLogFileSource(logs) }));
        var request = new RequestContext<CallToolRequestParams>(McpServer.Create(new StreamServerTransport(Stream.Null, Stream.Null), new McpServerOptions()), new JsonRpcRequest { Method = "tools/call" })
        {
            // The arguments hold eSpaceName both inside input and at the top level; the log is
            // expected to show the nested value.
            Params = new CallToolRequestParams
            {
                Name = "getDataModel",
                Arguments = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>("{\"input\":{\"eSpaceName\":\"Nested\"},\"eSpaceName\":\"Flat\",\"sessionToken\":\"secret-token-0001\"}"),
            },
        };

        await telemetry((_, _) => ValueTask.FromResult(new CallToolResult()))(request, CancellationToken.None);
        // When the handler throws, the filter logs the failure and lets the same ToolException
        // type reach the caller instead of turning it into an error result.
        await Assert.ThrowsAsync<ToolException>(() => telemetry((_, _) => throw new ToolException("OML_TOOL_HOST_FAILURE", "boom"))(request, CancellationToken.None).AsTask());

        string log = "";
        for (int i = 0; i < 100 && !log.Contains("Tool call failed"); i++)
        {
            await Task.Delay(50);
            log = string.Concat(Directory.GetFiles(logs, "mcp-*.log").Select(File.ReadAllText));
        }
        Assert.Contains("Tool call failed", log);
        // The successful call is logged with success=True, and the failure line names the
        // exception type and message.
        Assert.Contains("success=True", log);
        Assert.Contains("ToolException: boom", log);
        Assert.Contains("eSpaceName=Nested", log);
        Assert.Contains("sessionToken=secret-t...", log);
        Assert.DoesNotContain("secret-token-0001", log);
    }
}
