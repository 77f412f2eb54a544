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
/// Fetches a single resource by name through the helper process. The reply is returned as text
/// without any redaction.
/// </summary>
[McpServerToolType]
public class GetResourceTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// Serves as both the advertised tool name and the helper verb, so both sides must agree on it.
    /// </summary>
    private const string VerbName = "getResource";

    /// <summary>
    /// Gets a resource from the current eSpace.
    /// </summary>
    /// <param name="input">Contains the resource name and optional eSpace key.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets a resource from the current eSpace.")]
    public async Task<string> ExecuteAsync(GetModelObjectByNameCodeInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        var args = BuildArgs(input);
        // Without a cancellation token, a disconnecting client does not stop the call;
        // ProcessTimeout is the only limit.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
