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
/// Returns one script's content by name. Unlike the server-action tool, this reply is not passed
/// through the redactor.
/// </summary>
[McpServerToolType]
public class GetScriptTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// Acts as both the tool name and the helper verb, so the two must match after any rename.
    /// </summary>
    private const string VerbName = "getScript";

    /// <summary>
    /// Gets a script from the current eSpace.
    /// </summary>
    /// <param name="input">Contains the script name and optional eSpace key.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets a script from the current eSpace.")]
    public async Task<string> ExecuteAsync(GetModelObjectByNameCodeInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        var args = BuildArgs(input);
        // With CancellationToken.None, only ProcessTimeout stops this call.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
