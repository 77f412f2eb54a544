using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using System.ComponentModel;
using System.Text.Json;

namespace ServiceStudio.Mcp.Tools;

/// <summary>
/// Lists role names through the helper process. It is marked read-only, and the body only queries
/// and relays.
/// </summary>
[McpServerToolType]
public class GetRoleNamesTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// Clients and the helper both see this name, so the two must stay in step if it is renamed.
    /// </summary>
    private const string VerbName = "getRoleNames";

    /// <summary>
    /// Gets role names from the current eSpace.
    /// </summary>
    /// <param name="input">Optional eSpace key to query instead of the currently connected eSpace.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets role names from the current eSpace.")]
    public async Task<string> ExecuteAsync(Schemas.BaseInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        // BuildArgs turns the optional eSpace key into helper arguments; with no key, the
        // currently connected eSpace is queried.
        var args = BuildArgs(input);
        // With CancellationToken.None, this call is cut short only by ProcessTimeout.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
