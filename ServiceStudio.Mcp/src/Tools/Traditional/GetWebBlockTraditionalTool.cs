/*
 * Exposes a read-only MCP tool that fetches one Traditional Web block by name. The by-name input
 * carries the eSpace name, objectName and includeJson. BuildArgs from ToolBase turns that input
 * into arguments, and the process wrapper runs the verb under the inherited timeout. The reply's
 * string form is returned without further processing.
 */
using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools.Traditional;

[McpServerToolType]
public class GetWebBlockTraditionalTool : ToolBase
{
    private const string VerbName = "getWebBlockTraditional";

    /// <summary>
    /// Only forwards dependencies to ToolBase, which supplies processWrapper, ProcessTimeout and
    /// BuildArgs used below.
    /// </summary>
    public GetWebBlockTraditionalTool(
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
    /// Gets a Traditional Web block by name from the current eSpace.
    /// </summary>
    [McpServerTool(Name = "getWebBlockTraditional", ReadOnly = true)]
    [Description("Gets a Traditional Web block by name from the current eSpace. Use this instead of getWebBlock when listApps.moduleType is 'Traditional' or 'TraditionalLibrary'")]
    public async Task<string> ExecuteAsync(
        GetModelObjectByNameCodeInput input,
        [Description("The session token returned by createSessionToken at the start of this agent session.")]
        [McpHeader("SessionToken")]
        string sessionToken)
    {
        var args = BuildArgs(input);
        // No cancellation token is passed, so the inherited ProcessTimeout is the only bound given
        // to the wrapper for this call.
        var response = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return response.ToString();
    }
}
