using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using System.ComponentModel;
using System.Text.Json;

namespace ServiceStudio.Mcp.Tools;

/// <summary>
/// Lists theme names by relaying the request to the helper process and returning its reply as text.
/// </summary>
[McpServerToolType]
public class GetThemeNamesTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// This value names the tool for clients and selects the verb in the helper, so changing it
    /// affects both.
    /// </summary>
    private const string VerbName = "getThemeNames";

    /// <summary>
    /// Gets theme names from the current eSpace.
    /// </summary>
    /// <param name="input">Optional eSpace key to query instead of the currently connected eSpace.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets theme names from the current eSpace.")]
    public async Task<string> ExecuteAsync(Schemas.BaseInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        // The input's optional eSpace key is the only argument; without it, the connected eSpace
        // is used.
        var args = BuildArgs(input);
        // Passing CancellationToken.None leaves ProcessTimeout as the only limit on this call.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
