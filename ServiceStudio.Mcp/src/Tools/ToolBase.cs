using System.Text.Json;
using System.Text.Json.Serialization;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.UserSettings;
using ToolInput = ServiceStudio.Mcp.Tools.Schemas.BaseInput;

namespace ServiceStudio.Mcp.Tools;

public abstract class ToolBase
{
    // Upper bound for configured timeouts: UInt32.MaxValue - 1 milliseconds.
    private static readonly TimeSpan MaxTimeout = TimeSpan.FromMilliseconds(4294967294L);

    /// <summary>
    /// Null properties are dropped when the input is serialised, so an unset optional field never
    /// reaches the CLI as an explicit null key.
    /// </summary>
    private static readonly JsonSerializerOptions SerializeOptions = new JsonSerializerOptions
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    // Hard floor for configured per-tool timeouts; configured values below it fall back to the default.
    public const int MinTimeoutSeconds = 1;

    protected const int DefaultReadTimeoutSeconds = 120;   // 2 min
    protected const int DefaultWriteTimeoutSeconds = 300;  // 5 min

    protected IModelSource modelSource;
    protected IOmlSnapshotSink snapshotSink;
    private IOpenModuleSerializer serializer;
    protected IOmlSessionState sessionState;
    protected IProcessWrapper processWrapper;
    protected readonly ServiceStudio.Common.Observability.ILogger logger;

    // Whether this tool's CLI verb needs an output OML path of its own, versus only an input path.
    // Drives which kind of snapshot AcquireSnapshot hands back.
    protected virtual bool NeedsOutputPath => false;

    // CLI timeout is read from Settings.Instance.McpOmlToolReadTimeoutInSeconds.
    protected virtual TimeSpan ProcessTimeout
        => ToTimeout(Settings.Instance.McpOmlToolReadTimeoutInSeconds, DefaultReadTimeoutSeconds);

    public ToolBase(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink, IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ServiceStudio.Common.Observability.ILogger logger)
    {
        this.modelSource = modelSource ?? throw new ArgumentNullException(nameof(modelSource));
        this.snapshotSink = omlSnapshotSink ?? throw new ArgumentNullException(nameof(omlSnapshotSink));
        this.serializer = openModuleSerializer ?? throw new ArgumentNullException(nameof(openModuleSerializer));
        this.sessionState = omlSessionState ?? throw new ArgumentNullException(nameof(omlSessionState));
        this.processWrapper = processWrapper ?? throw new ArgumentNullException(nameof(processWrapper));
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// The snapshot is acquired before the agent args are parsed, so an unknown module fails with
    /// MODULE_NOT_LOADED before any payload is built.
    /// </summary>
    protected IReadOnlyDictionary<string, object> BuildArgs(ToolInput input)
    {
        OmlSnapshotPaths omlPath = AcquireSnapshot(input.ESpaceName);
        return BuildArgs(ParseAgentArgs(input), omlPath);
    }

    // Builds the full command payload (agent-supplied args + tool-controlled fields) by layering the tool's own
    // keys (includeJson, omlPath) over the raw agent-args dictionary.
    protected virtual IReadOnlyDictionary<string, object> BuildArgs(IReadOnlyDictionary<string, JsonElement> agentArgs, OmlSnapshotPaths snapshot)
    {
        // The tool's own keys are written after the agent args, so an agent-supplied "omlPath" or
        // "includeJson" is always overwritten.
        Dictionary<string, object> payload = CloneAgentArgs(agentArgs);
        payload["includeJson"] = "Never";
        payload["omlPath"] = snapshot.InputPath;
        return payload;
    }

    // Converts the configured timeout to a TimeSpan, falling back to the supplied default when the
    // configured value is below the MinTimeoutSeconds floor and capping it at MaxTimeout.
    internal static TimeSpan ToTimeout(int configuredSeconds, int defaultSeconds)
    {
        // Zero or negative settings fall back to the default, for example 0 gives 120 s for reads;
        // 600 stays 600 s.
        TimeSpan configured = TimeSpan.FromSeconds(configuredSeconds >= MinTimeoutSeconds
            ? configuredSeconds
            : defaultSeconds);
        return (configured < MaxTimeout) ? configured : MaxTimeout;
    }

    /// <summary>
    /// Copies an agent-supplied arg dictionary (from ParseAgentArgs) into a mutable payload Dictionary, cloning each
    /// JsonElement value so it outlives the input object's serialization scope. Tools call this first, then layer
    /// their own keys on top.
    /// </summary>
    protected static Dictionary<string, object> CloneAgentArgs(IReadOnlyDictionary<string, JsonElement> agentArgs)
    {
        var payload = new Dictionary<string, object>(StringComparer.Ordinal);
        if (agentArgs == null)
        {
            return payload;
        }

        foreach (KeyValuePair<string, JsonElement> kvp in agentArgs)
        {
            // The key comparer is Ordinal, so keys differing only in case stay separate entries.
            payload[kvp.Key] = kvp.Value.Clone();
        }

        return payload;
    }

    // Resolves the open module by name, tracks it in the session state (evicting closed modules first)
    // and picks the right snapshot for it.
    protected OmlSnapshotPaths AcquireSnapshot(string eSpaceName)
    {
        Dictionary<string, BridaNia.Model.IESpace> openModules = modelSource.GetOpenModules();
        BridaNia.Model.IESpace openModule = openModules.GetValueOrDefault(eSpaceName)
            ?? throw new ToolException("MODULE_NOT_LOADED", "No module is currently open in Service Studio.");

        OmlSessionEntry entry = TrackModule(openModules, CommonUtils.ResolveInstanceId(openModule));

        (OmlSnapshotPaths paths, _) = AcquireSnapshot(openModule, entry);
        return paths;
    }

    // Evicts entries for modules closed since the open-module list was taken, then returns the (possibly
    // newly created) entry for moduleInstanceId - in that order, so a module closed moments ago can't be
    // revived via GetOrCreate off stale "it was open a moment ago" knowledge.
    protected OmlSessionEntry TrackModule(IReadOnlyDictionary<string, BridaNia.Model.IESpace> openModules, Guid moduleInstanceId)
    {
        // The closed-module set is built from the same snapshot of open modules that the caller
        // resolved from, so both steps see one consistent view.
        sessionState.EvictClosedModules(openModules.Values.Select(CommonUtils.ResolveInstanceId).ToHashSet());
        return sessionState.GetOrCreate(moduleInstanceId);
    }

    // Picks the right snapshot for the module the caller already has in hand:
    // (1) unmerged changes are pending on an existing OML file: reuse it, so changes keep accumulating on it.
    // (2) no unmerged changes and the existing OML file is still current - an edit session is open, or the
    //     live module's GlobalGeneration hasn't changed since it was captured: reuse it instead of re-exporting.
    // (3) otherwise: take a fresh snapshot of the live module and record it as the entry's live snapshot.
    // Reused files get freshly allocated run paths.
    protected (OmlSnapshotPaths paths, bool hadToSnapshot) AcquireSnapshot(BridaNia.Model.IESpace openModule, OmlSessionEntry entry)
    {
        long liveGeneration = GetGlobalGeneration(openModule);

        // Pending changes take priority over generation checks: the live module may have moved on,
        // but the agent's edits exist only in this file.
        if (entry.HasUnmergedChanges && !string.IsNullOrEmpty(entry.CurrentOmlPath) && snapshotSink.Exists(entry.CurrentOmlPath))
        {
            OmlSnapshotPaths fresh = snapshotSink.AllocatePaths(NeedsOutputPath);
            logger.Log(ServiceStudio.Common.Observability.LogLevel.Debug, "OML snapshot reused (unmerged changes)");
            // The input is the accumulated OML, while the run id and output path are new, so one
            // run's output never overwrites the chain's input.
            return (new OmlSnapshotPaths(fresh.RunId, entry.CurrentOmlPath, fresh.OutputPath), false);
        }

        if (!entry.HasUnmergedChanges && !string.IsNullOrEmpty(entry.CurrentOmlPath)
            && snapshotSink.Exists(entry.CurrentOmlPath)
            && (entry.IsOpen || entry.CapturedModelGenVersion == liveGeneration))
        {
            OmlSnapshotPaths fresh = snapshotSink.AllocatePaths(NeedsOutputPath);
            logger.Log(ServiceStudio.Common.Observability.LogLevel.Debug, "OML snapshot reused (unchanged)");
            return (new OmlSnapshotPaths(fresh.RunId, entry.CurrentOmlPath, fresh.OutputPath), false);
        }

        OmlSnapshotPaths snapshotPaths = SnapshotOpenModule(openModule);
        // The new file is recorded with the generation it was taken at, so the next call can reuse
        // it through the second branch.
        sessionState.SetLiveSnapshot(entry.ModuleInstanceId, snapshotPaths.InputPath, liveGeneration);
        logger.Log(ServiceStudio.Common.Observability.LogLevel.Debug, "OML snapshot created");
        return (snapshotPaths, true);
    }

    private static long GetGlobalGeneration(BridaNia.Model.IESpace openModule)
        => (openModule as ServiceStudio.Model.ESpace)?.GlobalGeneration ?? -1;

    private OmlSnapshotPaths SnapshotOpenModule(BridaNia.Model.IESpace openModule)
        => CommonUtils.SnapshotOpenModule(snapshotSink, serializer, openModule, NeedsOutputPath);

    // Parses an agent-supplied arg object into a string-keyed dictionary, one JsonElement per property. If the input doesn't serialize to an object, an empty dictionary is returned.
    protected static IReadOnlyDictionary<string, JsonElement> ParseAgentArgs(object input)
    {
        JsonElement inputJson = JsonSerializer.SerializeToElement(input, SerializeOptions);
        var result = new Dictionary<string, JsonElement>(StringComparer.Ordinal);
        // A null input serialises to a JSON null and so yields an empty dictionary rather than
        // throwing.
        if (inputJson.ValueKind != JsonValueKind.Object)
        {
            return result;
        }
        foreach (JsonProperty prop in inputJson.EnumerateObject())
        {
            // Clone detaches the value from the serialized document.
            result[prop.Name] = prop.Value.Clone();
        }
        return result;
    }
}
