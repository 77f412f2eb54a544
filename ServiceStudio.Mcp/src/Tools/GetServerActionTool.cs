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
/// Returns a server action by name. Server-side code may be present in the reply, so it goes
/// through redaction instead of being returned raw.
/// </summary>
[McpServerToolType]
public class GetServerActionTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
    : ToolBase(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
{
    /// <summary>
    /// Doubles as the tool name and the helper verb, so renaming it affects both.
    /// </summary>
    private const string VerbName = "getServerAction";

    /// <summary>
    /// Gets a server action by name from the current eSpace.
    /// </summary>
    /// <param name="input">Contains the server action name and optional eSpace key.</param>
    /// <param name="sessionToken">The session token returned by createSessionToken at the start of this agent session.</param>
    [McpServerTool(Name = VerbName, ReadOnly = true)]
    [Description("Gets a server action by name from the current eSpace.")]
    public async Task<string> ExecuteAsync(GetModelObjectByNameCodeInput input, [McpHeader("SessionToken")][Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
    {
        var args = BuildArgs(input);
        // ProcessTimeout is the only bound here, because no cancellation token is passed.
        var result = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        // The redactor replaces result.ToString(); switching back to ToString would return the
        // helper's reply without redaction.
        return ModelApiCodeRedactor.RedactSidecarResponse(result);
    }
}
