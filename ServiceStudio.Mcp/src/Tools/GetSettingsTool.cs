using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;
using System.ComponentModel;
using System.Text.Json;

namespace ServiceStudio.Mcp.Tools;

/// <summary>
/// Returns the eSpace's site properties. The reply goes through the redactor, as it may contain
/// server-side code.
/// </summary>
[McpServerToolType]
public class GetSettingsTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// This name is both the MCP tool name and the helper verb, so a rename must cover both.
    /// </summary>
    private const string VerbName = "getSettings";

    /// <summary>
    /// Gets the site properties of the current eSpace.
    /// </summary>
    /// <param name="input">Optional eSpace key to query instead of the currently connected eSpace.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets the site properties of the current eSpace.")]
    public async Task<string> ExecuteAsync(GetModelObjectCodeInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        var args = BuildArgs(input);
        // With no cancellation token, this call waits until a reply arrives or ProcessTimeout
        // expires.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        // Keep the redactor in place rather than result.ToString(), or the unredacted reply is
        // returned.
        return ModelApiCodeRedactor.RedactSidecarResponse(result);
    }
}
