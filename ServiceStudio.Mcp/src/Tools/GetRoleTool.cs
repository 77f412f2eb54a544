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
/// Returns one role, looked up by name, as the helper's raw text reply without redaction.
/// </summary>
[McpServerToolType]
public class GetRoleTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// Doubles as the MCP tool name and the helper verb, so a rename must happen on both sides.
    /// </summary>
    private const string VerbName = "getRole";

    /// <summary>
    /// Gets a role by name from the current eSpace.
    /// </summary>
    /// <param name="input">Contains the role name and optional eSpace key.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets a role by name from the current eSpace.")]
    public async Task<string> ExecuteAsync(GetModelObjectByNameCodeInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        var args = BuildArgs(input);
        // A client cancelling the request does not stop this call; it ends on reply or on
        // ProcessTimeout.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
