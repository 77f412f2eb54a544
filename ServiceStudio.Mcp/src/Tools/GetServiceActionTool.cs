using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Tools.Schemas;
using System.ComponentModel;
using System.Text.Json;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;

namespace ServiceStudio.Mcp.Tools;

/// <summary>
/// Returns a service action by name. Like the server-action tool, server-side code may be present in
/// the reply, so it goes through redaction instead of being returned raw.
/// </summary>
[McpServerToolType]
public class GetServiceActionTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// This constant names the tool for clients and selects the verb in the helper, so both depend
    /// on it.
    /// </summary>
    private const string VerbName = "getServiceAction";

    /// <summary>
    /// Gets a service action by name from the current eSpace.
    /// </summary>
    /// <param name="input">Contains the service action name and optional eSpace key.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets a service action by name from the current eSpace.")]
    public async Task<string> ExecuteAsync(GetModelObjectByNameCodeInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        var args = BuildArgs(input);
        // No cancellation token is passed, so only ProcessTimeout limits this call.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return ModelApiCodeRedactor.RedactSidecarResponse(result);
    }
}
