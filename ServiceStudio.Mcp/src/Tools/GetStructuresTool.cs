using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;
using System.ComponentModel;
using System.Text.Json;

namespace ServiceStudio.Mcp.Tools;

/// <summary>
/// Lists the eSpace's structures. It takes the same input as the settings and timers tools, but its
/// reply is returned without redaction.
/// </summary>
[McpServerToolType]
public class GetStructuresTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// Serves as both the tool name and the helper verb, so the two must match.
    /// </summary>
    private const string VerbName = "getStructures";

    /// <summary>
    /// Gets the structures of the current eSpace.
    /// </summary>
    /// <param name="input">Optional eSpace key to query instead of the currently connected eSpace.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets the structures of the current eSpace.")]
    public async Task<string> ExecuteAsync(GetModelObjectCodeInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        // An omitted eSpace key makes the helper use the currently connected eSpace.
        var args = BuildArgs(input);
        // Only ProcessTimeout bounds this call, because client cancellation is not passed through.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
