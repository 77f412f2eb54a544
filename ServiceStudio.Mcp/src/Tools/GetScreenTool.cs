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
/// Fetches one screen by name. The helper's reply is passed on as text without redaction.
/// </summary>
[McpServerToolType]
public class GetScreenTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// Used as both the tool name and the helper verb; a rename breaks whichever side is not
    /// updated.
    /// </summary>
    private const string VerbName = "getScreen";

    /// <summary>
    /// Gets a screen by name from the current eSpace.
    /// </summary>
    /// <param name="input">Contains the screen name and optional eSpace key.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets a screen by name from the current eSpace.")]
    public async Task<string> ExecuteAsync(GetModelObjectByNameCodeInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        var args = BuildArgs(input);
        // Bounded only by ProcessTimeout, because the call is made with CancellationToken.None.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return result.ToString();
    }
}
