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
/// Lists session variables for an eSpace. The reply is redacted, because it may contain server-side
/// code.
/// </summary>
[McpServerToolType]
public class GetSessionVariablesTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// Shared by the tool registration and the helper call, so the two must stay the same.
    /// </summary>
    private const string VerbName = "getSessionVariables";

    /// <summary>
    /// Gets session variables from the current eSpace.
    /// </summary>
    /// <param name="input">Optional eSpace key to query instead of the currently connected eSpace.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets session variables from the current eSpace.")]
    public async Task<string> ExecuteAsync(GetModelObjectCodeInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        var args = BuildArgs(input);
        // CancellationToken.None means client cancellation does not stop this call; ProcessTimeout
        // does.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        // Redaction must wrap the raw result; returning result.ToString() here would skip
        // redaction.
        return ModelApiCodeRedactor.RedactSidecarResponse(result);
    }
}
