using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools;

/// <summary>
/// Opens an OML edit session on a module - checks out a working copy (a snapshot of the live module
/// taken now; nothing changes live yet). Must be called before applyModelApiCode can make edits on
/// that module; any number of applyModelApiCode edits can happen once a session is started.
/// </summary>
[McpServerToolType]
public sealed class StartOmlEditSessionTool
{
    private readonly IModelSource modelSource;
    private readonly IOmlSnapshotSink snapshotSink;
    private readonly IOpenModuleSerializer serializer;
    private readonly IOmlSessionState sessionState;

    public StartOmlEditSessionTool(IModelSource modelSource, IOmlSnapshotSink snapshotSink, IOpenModuleSerializer serializer, IOmlSessionState sessionState)
    {
        this.modelSource = modelSource ?? throw new ArgumentNullException(nameof(modelSource));
        this.snapshotSink = snapshotSink ?? throw new ArgumentNullException(nameof(snapshotSink));
        this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        this.sessionState = sessionState ?? throw new ArgumentNullException(nameof(sessionState));
    }

    [McpServerTool(Name="startOmlEditSession", ReadOnly = false)]
    [Description("Start an OML edit session on the module identified by eSpaceName, checking out a working copy. Required before applyModelApiCode can make edits on that module. Once started, you can call applyModelApiCode any number of times and sync progress into the live module with omlMerge at any point without ending the session - only endOmlEditSession discards it and ends it. Fails if a session is already started on this module; call endOmlEditSession first if you need to restart one.")]
    public StartOmlEditSessionResponse Execute(BaseInput input, [Description("The session token returned by createSessionToken at the start of this agent session.")][McpHeader("SessionToken")] string sessionToken)
    {
        BridaNia.Model.IESpace openModule = modelSource.GetOpenModules().GetValueOrDefault(input.ESpaceName)
            ?? throw new ToolException("MODULE_NOT_LOADED", $"Module '{input.ESpaceName}' is not open in Service Studio. Open it before calling startOmlEditSession.");

        Guid moduleInstanceId = CommonUtils.ResolveInstanceId(openModule);
        // GetOrCreate runs before the IsOpen check so a module seen for the first time gets an
        // entry that Open can later mark.
        OmlSessionEntry entry = sessionState.GetOrCreate(moduleInstanceId);
        // This early check avoids serialising the module when a session is plainly already open;
        // the real guard against a race is the Open call below.
        if (entry.IsOpen)
        {
            throw new ToolException("OML_EDIT_SESSION_ALREADY_STARTED", "An OML edit session is already started for this module. Call endOmlEditSession before starting a new one.");
        }

        // Only an input path is needed, because the session's working copy is that snapshot and
        // applyModelApiCode allocates its own output paths.
        OmlSnapshotPaths snapshot = CommonUtils.SnapshotOpenModule(snapshotSink, serializer, openModule, needsOutputPath: false);
        // Modules that aren't the concrete ESpace type record -1, matching GetGlobalGeneration in
        // ToolBase.
        long globalGeneration = (openModule as ServiceStudio.Model.ESpace)?.GlobalGeneration ?? -1;
        // Open is the atomic step: if it fails, another caller opened the session between the
        // IsOpen check and here.
        if (!sessionState.Open(moduleInstanceId, snapshot.InputPath, globalGeneration))
        {
            // Lost a race with a concurrent caller - discard the snapshot we just made, since it wasn't adopted.
            snapshotSink.DeleteInput(snapshot.InputPath);
            throw new ToolException("OML_EDIT_SESSION_ALREADY_STARTED", "An OML edit session is already started for this module. Call endOmlEditSession before starting a new one.");
        }

        return new StartOmlEditSessionResponse { Started = true };
    }
}
