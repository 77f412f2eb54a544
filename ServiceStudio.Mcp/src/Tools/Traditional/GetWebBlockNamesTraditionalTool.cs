/*
 * Exposes a read-only MCP tool that lists the Traditional Web block names of one module. It takes
 * only the base input, so the eSpace name is the sole argument. The inherited BuildArgs turns that
 * input into arguments, the process wrapper runs the verb under the inherited timeout, and the
 * reply is returned as its string form.
 */
using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools.Traditional;

[McpServerToolType]
public class GetWebBlockNamesTraditionalTool : ToolBase
{
    /// <summary>
    /// Verb handed to the process wrapper; its text matches the tool name in the attribute.
    /// </summary>
    private const string VerbName = "getWebBlockNamesTraditional";

    public GetWebBlockNamesTraditionalTool(
        IModelSource modelSource,
        IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer,
        IOmlSessionState omlSessionState,
        IProcessWrapper processWrapper,
        ILogger logger)
        : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
    {
    }

    /// <summary>
    /// Gets Traditional Web block names from the current eSpace.
    /// </summary>
    [McpServerTool(Name = "getWebBlockNamesTraditional", ReadOnly = true)]
    [Description("Gets Traditional Web block names from the current eSpace. Use this instead of getWebBlockNames when listApps.moduleType is 'Traditional' or 'TraditionalLibrary'")]
    public async Task<string> ExecuteAsync(
        BaseInput input,
        [Description("The session token returned by createSessionToken at the start of this agent session.")]
        [McpHeader("SessionToken")]
        string sessionToken)
    {
        var args = BuildArgs(input);
        var response = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        // Returned through ToString with no redaction step, unlike the external-site tool.
        return response.ToString();
    }
}
