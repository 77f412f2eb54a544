using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using System.ComponentModel;
using System.Text.Json;

namespace ServiceStudio.Mcp.Tools;

/// <summary>
/// Exposes the helper's resource-name listing as a read-only tool. It adds nothing of its own: the
/// input goes out as arguments and the helper's reply comes back as text.
/// </summary>
[McpServerToolType]
public class GetResourceNamesTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// This one constant is both the tool name clients see and the verb the helper process
    /// receives, so renaming it changes both.
    /// </summary>
    private const string VerbName = "getResourceNames";

    /// <summary>
    /// Gets resource names from the current eSpace.
    /// </summary>
    /// <param name="input">Optional eSpace key to query instead of the currently connected eSpace.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets resource names from the current eSpace.")]
    public async Task<string> ExecuteAsync(Schemas.BaseInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        var args = BuildArgs(input);
        // No cancellation token is passed, so only ProcessTimeout limits how long this call can
        // wait.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
