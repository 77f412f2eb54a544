/*
 * Runs the MCP tools against modules built in memory and checks the rules each tool keeps. These
 * cover how open and referenced modules are listed, how an edit session copies a module into a
 * private working file and ends, and how snapshot paths stay inside their directory. They also
 * cover how tool arguments are built and renewed after a module change, timeout clamping,
 * stale-snapshot refusal, the per-module write lock, refusal of code reaching past the model API,
 * input schema checks and masking of secret literals. Each tool reads modules through a
 * ServiceStudioModelSource over a map the test supplies, and fakes answer where a call would reach
 * the sidecar process.
 */
using System.Text.Json;
using BridaNia.Model;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools;
using ServiceStudio.Mcp.Tools.Schemas;
using ServiceStudio.Mcp.Tools.Schemas.ExecuteCode;
using ServiceStudio.Mcp.Tools.Schemas.QueryESpace;
using ServiceStudio.Model;
using TestHost = ServiceStudio.Plugin.Tests.Host;

namespace ServiceStudio.Mcp.Tests;

/// <summary>
/// The MCP tools on modules made in memory on the headless runtime. The IDE's open modules come to the tools through
/// ServiceStudioModelSource over an open-module map; McpServerHost builds that map with OpenModuleResolver from ServiceStudio.Presenter's
/// RuntimeImplementation aggregators, which can't be had here (its static constructor reads ServiceStudio.Presenter's hidden string
/// table), so the map is given as McpServerHost.Initialize(IModelSource) takes it. Tool calls that reach the sidecar
/// stop at ToolBase.ProcessTimeout (ServiceStudio.UserSettings Settings, hidden string table).
/// </summary>
public class ToolRulesTests
{
    /// <summary>
    /// One logger is shared by every ProcessWrapper and tool built here; its second argument is
    /// left null.
    /// </summary>
    private static readonly ServiceStudio.Common.Observability.ILogger Log = new ServiceStudio.Common.Observability.Logger("test", null);

    /// <summary>
    /// Calls TestHost.Start before each module is built, so any test can build modules without
    /// setup of its own.
    /// </summary>
    private static ESpace NewModule(string name)
    {
        TestHost.Start();
        return (ESpace)TestHost.NewModule(name);
    }

    /// <summary>
    /// Keys the map by module name because the tools look modules up by ESpaceName; two modules
    /// with one name would make ToDictionary throw.
    /// </summary>
    private static Dictionary<string, IESpace> OpenMap(params ESpace[] modules) => modules.ToDictionary(m => m.Name, m => (IESpace)m);

    /// <summary>
    /// The map is passed as a factory, and the argument test relies on it being read again after a
    /// module is removed from the map.
    /// </summary>
    private static ServiceStudioModelSource Open(params ESpace[] modules) => new(() => OpenMap(modules));

    /// <summary>
    /// Returns the ToolException's Code, and fails the test if the call throws nothing or throws
    /// another exception type.
    /// </summary>
    private static string Code(Action call) => Assert.Throws<ToolException>(call).Code;

    [Fact]
    public void ListAppsGivesTheOpenModuleFirstThenEachOtherLoadedModuleOnce()
    {
        // Only Shop goes into the open map, so zetaLib and AlphaCore, though loaded on the host,
        // can reach the tool only as references.
        ESpace shop = NewModule("Shop");
        NewModule("zetaLib");
        NewModule("AlphaCore");
        ListAppsTool Tool(ServiceStudioModelSource source) =>
            new(source, new OmlSnapshotSink(), new OpenModuleSerializer(), new InProcessOmlSessionState(), new ProcessWrapper(Log), Log);

        List<AppListResponse.AppEntry> apps = Tool(Open(shop)).Execute("token").Apps;

        AppListResponse.AppEntry open = apps[0];
        // Comparing one tuple checks all five fields at once: the key is the module's InstanceId
        // as text, and the entry is open, not a reference, and of the traditional type.
        Assert.Equal((shop.InstanceId.ToString(), "Shop", true, false, ModuleTypeResolver.Traditional),
            (open.Key, open.Name, open.IsOpen, open.IsReference, open.ModuleType));
        List<AppListResponse.AppEntry> references = apps.Skip(1).ToList();
        Assert.All(references, app => Assert.True(app.IsReference && !app.IsOpen));
        Assert.DoesNotContain(references, app => app.Key == open.Key);
        Assert.Equal(references.Count, references.Select(app => app.Key).Distinct().Count());
        // Sorting the names case-insensitively and comparing them with the list as given checks
        // that references come back in that order, e.g. AlphaCore before zetaLib.
        Assert.Equal(references.Select(app => app.Name).Order(StringComparer.OrdinalIgnoreCase), references.Select(app => app.Name));
        Assert.Contains(references, app => app.Name == "zetaLib");
        Assert.Contains(references, app => app.Name == "AlphaCore");

        // References are only gathered through open modules.
        Assert.Empty(Tool(Open()).Execute("token").Apps);
    }

    [Fact]
    public void EditSessionChecksOutTheOpenModuleIntoTheOwnerOnlySandboxAndEndsOnce()
    {
        ESpace cart = NewModule("Cart");
        var source = Open(cart);
        var state = new InProcessOmlSessionState();
        var start = new StartOmlEditSessionTool(source, new OmlSnapshotSink(), new OpenModuleSerializer(), state);
        var end = new EndOmlEditSessionTool(source, state);
        // The tools find the module by ESpaceName, which matches the key that OpenMap gives it.
        var input = new BaseInput { ESpaceName = "Cart" };

        Assert.True(start.Execute(input, "token").Started);

        // The session state is keyed by the module's InstanceId and holds the path of the working
        // copy that the start call wrote.
        string workingCopy = state.GetOrCreate(cart.InstanceId).CurrentOmlPath;
        Assert.NotEmpty(File.ReadAllBytes(workingCopy));
        // The working copy's directory must allow only owner read, write and execute;
        // File.GetUnixFileMode is not supported on Windows, so this check needs a Unix host.
        Assert.Equal(UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute, File.GetUnixFileMode(Path.GetDirectoryName(workingCopy)));
        // A second start for the same module is refused with a code instead of replacing the
        // working copy.
        Assert.Equal("OML_EDIT_SESSION_ALREADY_STARTED", Code(() => start.Execute(input, "token")));

        EndOmlEditSessionResponse ended = end.Execute(input, "token");
        Assert.True(ended.Ended);
        Assert.False(ended.DiscardedChanges);
        // Ending with no discarded changes deletes the working file; a second end then finds no
        // session, and a start for a name outside the map is refused as not loaded.
        Assert.False(File.Exists(workingCopy));
        Assert.Equal("OML_EDIT_SESSION_NOT_STARTED", Code(() => end.Execute(input, "token")));
        Assert.Equal("MODULE_NOT_LOADED", Code(() => start.Execute(new BaseInput { ESpaceName = "Basket" }, "token")));
    }

    [Fact]
    public void SnapshotSandboxRefusesLinksAndPathsThatLeaveIt()
    {
        var sink = new OmlSnapshotSink();
        // Passing true asks for an output path as well: RequireOutputPath gives the input path
        // with -in.oml turned into -out.oml, while false leaves OutputPath null.
        OmlSnapshotPaths paths = sink.AllocatePaths(true);
        string sandbox = Path.GetDirectoryName(paths.InputPath);
        Assert.Equal(paths.InputPath.Replace("-in.oml", "-out.oml"), paths.RequireOutputPath());
        Assert.Null(sink.AllocatePaths(false).OutputPath);
        Assert.True(sink.IsWithinSnapshotDirectory(paths.InputPath));
        // A path that climbs out with .. is judged outside even though it starts with the sandbox
        // path, so sharing that prefix is not enough to pass.
        Assert.False(sink.IsWithinSnapshotDirectory(Path.Combine(sandbox, "..", "elsewhere.oml")));

        string outside = Directory.CreateTempSubdirectory("mcp-outside").FullName;
        string link = Path.Combine(sandbox, Guid.NewGuid().ToString("N") + "-link");
        // The link sits inside the sandbox but points at a temp directory outside it; a path
        // through the link and a sink rooted at it are both refused.
        Directory.CreateSymbolicLink(link, outside);
        try
        {
            Assert.False(sink.IsWithinSnapshotDirectory(Path.Combine(link, "in.oml")));
            Assert.Equal("SANDBOX_INTEGRITY_VIOLATION", Code(() => new OmlSnapshotSink(link).AllocatePaths(false)));
        }
        finally
        {
            // Deleting the link removes the link, not its target, and then the empty outside
            // directory is removed; both steps run even when an assertion fails.
            Directory.Delete(link);
            Directory.Delete(outside);
        }
    }

    /// <summary>A tool as the sidecar tools derive from ToolBase; it hands back the arguments the sidecar would get.</summary>
    private sealed class ArgsTool(IModelSource source, IOmlSessionState state)
        : ToolBase(source, new OmlSnapshotSink(), new OpenModuleSerializer(), state, new ProcessWrapper(Log), Log)
    {
        /// <summary>
        /// Exposes ToolBase's BuildArgs: this overload builds arguments from typed input, and the
        /// next lays the tool's keys over an agent's JSON object with a given snapshot.
        /// </summary>
        public IReadOnlyDictionary<string, object> For(BaseInput input) => BuildArgs(input);

        public IReadOnlyDictionary<string, object> For(string agentJson, OmlSnapshotPaths snapshot) =>
            BuildArgs(JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(agentJson), snapshot);
    }

    [Fact]
    public void ToolArgsPointAtASnapshotKeptUntilTheModuleChangesOrCloses()
    {
        ESpace orders = NewModule("Orders");
        ESpace stock = NewModule("Stock");
        var open = OpenMap(orders, stock);
        // The factory copies the map on each call, so a key later removed from open is missing on
        // the next tool call.
        var tool = new ArgsTool(new ServiceStudioModelSource(() => new Dictionary<string, IESpace>(open)), new InProcessOmlSessionState());
        var query = new QueryESpaceInput { ESpaceName = "Orders", Query = "Root { Name }" };

        IReadOnlyDictionary<string, object> args = tool.For(query);
        string snapshot = (string)args["omlPath"];
        // includeJson is forced to Never, and the query is carried as a JsonElement rather than as
        // a string.
        Assert.Equal("Never", args["includeJson"]);
        Assert.Equal("Root { Name }", ((JsonElement)args["query"]).GetString());
        Assert.True(File.Exists(snapshot));
        // Asking again with no module change returns the same snapshot path, so the existing file
        // is reused.
        Assert.Equal(snapshot, tool.For(query)["omlPath"]);

        ((IESpace)orders).CreateServerAction("Ship");
        // Adding a server action changes the module, so the next call writes a new snapshot and
        // deletes the old file.
        string retaken = (string)tool.For(query)["omlPath"];
        Assert.NotEqual(snapshot, retaken);
        Assert.False(File.Exists(snapshot));

        open.Remove("Orders");
        // Once Orders leaves the map, a call for another module is enough to delete the Orders
        // snapshot, and a later call for Orders is refused.
        tool.For(new BaseInput { ESpaceName = "Stock" });
        Assert.False(File.Exists(retaken));
        Assert.Equal("MODULE_NOT_LOADED", Code(() => tool.For(query)));

        // The tool's own keys are written over the agent's.
        IReadOnlyDictionary<string, object> layered = tool.For("""{"omlPath":"/etc/passwd","includeJson":"Always","query":"q"}""", new OmlSnapshotPaths("run", "/sandbox/run-in.oml", null));
        // omlPath comes from the given snapshot and includeJson stays Never whatever the agent
        // sent; only query keeps the agent's value.
        Assert.Equal(("/sandbox/run-in.oml", "Never", "q"), (layered["omlPath"], layered["includeJson"], ((JsonElement)layered["query"]).GetString()));
    }

    [Fact]
    public void ToolTimeoutFallsBackBelowOneSecondAndIsCapped()
    {
        // ToTimeout takes requested seconds and fallback seconds: requests such as 0 and -5 take
        // the fallback, giving 120 and 300 seconds, the minimum gives one second, and int.MaxValue
        // is capped at uint.MaxValue - 1 milliseconds.
        Assert.Equal(TimeSpan.FromSeconds(120), ToolBase.ToTimeout(0, 120));
        Assert.Equal(TimeSpan.FromSeconds(300), ToolBase.ToTimeout(-5, 300));
        Assert.Equal(TimeSpan.FromSeconds(1), ToolBase.ToTimeout(ToolBase.MinTimeoutSeconds, 120));
        Assert.Equal(TimeSpan.FromMilliseconds(uint.MaxValue - 1L), ToolBase.ToTimeout(int.MaxValue, 120));
    }

    [Fact]
    public void AStaleLiveSnapshotIsRefusedAndKeepsTheNewerFile()
    {
        var state = new InProcessOmlSessionState();
        Guid module = Guid.NewGuid();
        // The module's state is created before a live snapshot is set on it.
        state.GetOrCreate(module);
        string newer = Path.GetTempFileName();
        string older = Path.GetTempFileName();

        // Each live snapshot carries a version: after version 6 is taken, version 5 is refused and
        // the state keeps the version-6 file, which is not deleted.
        Assert.True(state.SetLiveSnapshot(module, newer, 6));
        Assert.False(state.SetLiveSnapshot(module, older, 5));

        Assert.Equal(newer, state.GetOrCreate(module).CurrentOmlPath);
        Assert.True(File.Exists(newer));
        // The test created both temp files, so it removes them itself.
        File.Delete(newer);
        File.Delete(older);
    }

    [Fact]
    public async Task WriteLockAdmitsOneCallPerModuleAtATime()
    {
        var writeLock = new InProcessOmlWriteLock();
        Guid module = Guid.NewGuid();

        // The lock is held per module: a second acquire on the same id waits, while a different id
        // is granted within the ten-second limit.
        IDisposable held = await writeLock.AcquireAsync(module);
        Task<IDisposable> second = writeLock.AcquireAsync(module);
        (await writeLock.AcquireAsync(Guid.NewGuid()).WaitAsync(TimeSpan.FromSeconds(10))).Dispose();
        Assert.False(second.IsCompleted);

        // A second Dispose must not release again; otherwise both the waiting acquire and the
        // fresh one below would get in, and the 200 ms wait would succeed.
        held.Dispose();
        held.Dispose();
        IDisposable next = await second.WaitAsync(TimeSpan.FromSeconds(10));
        // Task.Wait returns false on timeout, which shows the lock is still held by next.
        Assert.False(writeLock.AcquireAsync(module).Wait(TimeSpan.FromMilliseconds(200)));
        next.Dispose();
    }

    [Fact]
    public async Task ApplyModelApiCodeRefusesCodeReachingPastTheModelApiBeforeItRuns()
    {
        ESpace module = NewModule("Codes");
        var source = Open(module);
        var sink = new OmlSnapshotSink();
        var state = new InProcessOmlSessionState();
        var tool = new ApplyModelApiCodeTool(source, sink, new OpenModuleSerializer(), state, new ProcessWrapper(Log), new InProcessOmlWriteLock(), Log);
        // Runs the tool with the given code and imports and returns the refusal code; a call that
        // does not throw ToolException fails the test.
        async Task<string> Refusal(string code, params string[] imports) =>
            (await Assert.ThrowsAsync<ToolException>(() => tool.ExecuteAsync(new ExecuteCodeInput { ESpaceName = "Codes", Code = code, Imports = imports }, "token"))).Code;

        // Each snippet must be refused as INVALID_ARGUMENT while no edit session exists: file and
        // process calls, reflection through GetType, LastModifiedBy, CreatedBy and LastMergedDate
        // set by assignment, initializer or tuple, and code that does not parse.
        foreach (string code in new[]
                 {
                     "eSpace => { System.IO.File.Delete(\"x\"); }",
                     "eSpace => { Environment.Exit(0); }",
                     "eSpace => { var a = eSpace.GetType().Assembly; }",
                     "eSpace => { eSpace?.GetType()?.GetMethod(\"Save\")?.Invoke(eSpace, null); }",
                     "eSpace => { eSpace.LastModifiedBy = \"someone\"; }",
                     "eSpace => { var o = new Stamp { CreatedBy = \"someone\" }; }",
                     "eSpace => { (eSpace.Name, eSpace.LastMergedDate) = (\"n\", default); }",
                     "eSpace => {",
                 })
        {
            // The snippet is passed as the assertion message, so a failure shows which code was
            // let through.
            Assert.True("INVALID_ARGUMENT" == await Refusal(code), code);
        }

        // Model API code passes the check ('.Type' is a member, not the reflection root) and then needs an edit session.
        Assert.Equal("OML_EDIT_SESSION_NOT_STARTED", await Refusal("eSpace => { eSpace.Description = eSpace.Type.ToString(); }"));

        new StartOmlEditSessionTool(source, sink, new OpenModuleSerializer(), state).Execute(new BaseInput { ESpaceName = "Codes" }, "token");
        // With a session started, the call is still refused for an import outside the model
        // namespaces, for a namespace that only begins with BridaNia.Model, and for an
        // expression-bodied lambda.
        Assert.Equal("INVALID_ARGUMENT", await Refusal("eSpace => { }", "BridaNia.Model.UI", "System.IO"));
        Assert.Equal("INVALID_ARGUMENT", await Refusal("eSpace => { }", "BridaNia.ModelX"));
        Assert.Equal("INVALID_ARGUMENT", await Refusal("eSpace => eSpace.Name"));
    }

    [Fact(Skip = "ToolBase.ProcessTimeout reads ServiceStudio.UserSettings' Settings.Instance, whose hidden string table has no resource in the tree: a tool's call to the OML sidecar stops there")]
    public async Task RunQueryAnswersFromTheSidecarOnTheOpenModulesSnapshot()
    {
        ESpace module = NewModule("Queried");
        var tool = new RunQueryTool(Open(module), new OmlSnapshotSink(), new OpenModuleSerializer(), new InProcessOmlSessionState(), new ProcessWrapper(Log), Log);
        string sidecar = Path.Combine(Directory.CreateTempSubdirectory("mcp-query").FullName, "query.sh");
        // The script reads one line of arguments and replies with a queryResponse holding the
        // omlPath it was sent, so the assertion checks that the snapshot file exists.
        File.WriteAllText(sidecar, "#!/bin/sh\nread -r line\nprintf '{\"queryResponse\":\"%s\"}' \"$(echo \"$line\" | sed 's/.*\"omlPath\":\"\\([^\"]*\\)\".*/\\1/')\"\n");
        File.SetUnixFileMode(sidecar, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        // The sidecar path is set through the variable ProcessWrapper reads and is cleared in
        // finally, so later tests do not pick it up.
        Environment.SetEnvironmentVariable(ProcessWrapper.SidecarPathVariable, sidecar);
        try
        {
            QueryESpaceOutput output = await tool.ExecuteAsync(new QueryESpaceInput { ESpaceName = "Queried", Query = "Root { Name }" }, "token");
            Assert.True(File.Exists(output.QueryResponse));
        }
        finally
        {
            Environment.SetEnvironmentVariable(ProcessWrapper.SidecarPathVariable, null);
        }
    }

    [Fact]
    public async Task RunQueryTakesOnlyItsOwnFieldsAndAnOpenModule()
    {
        // Deserialization throws on an unknown member such as omlPath and on a missing query, so
        // only eSpaceName and query are accepted.
        static QueryESpaceInput Read(string json) => JsonSerializer.Deserialize<QueryESpaceInput>(json);
        Assert.Throws<JsonException>(() => Read("""{"eSpaceName":"Shelf","query":"Root { Name }","omlPath":"/etc/passwd"}"""));
        Assert.Throws<JsonException>(() => Read("""{"eSpaceName":"Shelf"}"""));

        var tool = new RunQueryTool(Open(NewModule("Shelf")), new OmlSnapshotSink(), new OpenModuleSerializer(), new InProcessOmlSessionState(), new ProcessWrapper(Log), Log);
        QueryESpaceInput elsewhere = Read("""{"eSpaceName":"Warehouse","query":"Root { Name }"}""");
        Assert.Equal("MODULE_NOT_LOADED", (await Assert.ThrowsAsync<ToolException>(() => tool.ExecuteAsync(elsewhere, "token"))).Code);
        // The module check also holds when query is set to null through a with expression: a
        // module outside the map is still refused as not loaded.
        Assert.Equal("MODULE_NOT_LOADED", (await Assert.ThrowsAsync<ToolException>(() => tool.ExecuteAsync(elsewhere with { Query = null }, "token"))).Code);
    }

    [Fact]
    public void ModelApiCodeSentToTheAgentHasItsSecretLiteralsMasked()
    {
        // The snippet assigns literals to a DefaultValue, a Password, a connection-like Value and
        // a label, and passes one to SetDefaultValue. All except the label are masked; the
        // concatenation becomes one mask and the verbatim string a plain literal.
        string code = string.Join("\n",
            "var key = input.CreateInputParameter(\"Client_Secret\");",
            "key.DefaultValue = \"s3cr3t\";",
            "site.Password = \"hunter\" + \"2\";",
            "conn.Value = @\"Server=db;Pwd=abc\";",
            "label.Text = \"Hello\";",
            "key.SetDefaultValue(\"x\");");
        string masked = string.Join("\n",
            "var key = input.CreateInputParameter(\"Client_Secret\");",
            "key.DefaultValue = \"***REDACTED***\";",
            "site.Password = \"***REDACTED***\";",
            "conn.Value = \"***REDACTED***\";",
            "label.Text = \"Hello\";",
            "key.SetDefaultValue(\"***REDACTED***\");");

        // RedactSidecarResponse takes either an object whose result holds the code or a bare JSON
        // string and returns the masked code; an object with no result comes back as its JSON
        // text.
        Assert.Equal(masked, ModelApiCodeRedactor.RedactSidecarResponse(JsonSerializer.SerializeToElement(new { @object = "getModelApiCode", result = code })));
        Assert.Equal(masked, ModelApiCodeRedactor.RedactSidecarResponse(JsonSerializer.SerializeToElement(code)));
        Assert.Equal("""{"op":"getModelApiCode","success":false}""", ModelApiCodeRedactor.RedactSidecarResponse(JsonSerializer.SerializeToElement(new { op = "getModelApiCode", success = false })));
    }

    /// <summary>A sidecar that answers every verb with one reply.</summary>
    private sealed class Reply(JsonElement reply) : IProcessWrapper
    {
        /// <summary>
        /// Ignores the verb, the arguments, the timeout and the token, and returns the one reply.
        /// </summary>
        public Task<JsonElement> InvokeAsync(string verb, IReadOnlyDictionary<string, object> args, TimeSpan timeout, CancellationToken cancellationToken = default, bool enableCodeExec = false) => Task.FromResult(reply);
    }

    /// <summary>The service-action tool with a fixed timeout, since ToolBase.ProcessTimeout reads Settings, which can't be had here.</summary>
    private sealed class ServiceActionTool(IModelSource source, IProcessWrapper sidecar)
        : GetServiceActionTool(source, new OmlSnapshotSink(), new OpenModuleSerializer(), new InProcessOmlSessionState(), sidecar, Log)
    {
        /// <summary>
        /// One second is enough because the Reply sidecar answers at once.
        /// </summary>
        protected override TimeSpan ProcessTimeout => TimeSpan.FromSeconds(1);
    }

    [Fact]
    public async Task ServiceActionSentToTheAgentHasItsSecretLiteralsMasked()
    {
        var tool = new ServiceActionTool(Open(NewModule("Services")), new Reply(JsonSerializer.SerializeToElement(new { result = "site.Password = \"hunter2\";" })));
        var input = new GetModelObjectByNameCodeInput { ESpaceName = "Services", IncludeJson = "Never", ObjectName = "Login" };

        // The tool returns the sidecar's result text with the password literal masked, the same as
        // the redactor does when called directly.
        Assert.Equal("site.Password = \"***REDACTED***\";", await tool.ExecuteAsync(input, "token"));
    }
}
