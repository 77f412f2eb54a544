/*
 * Exposes a read-only MCP tool that fetches one Traditional Web external site by name. The
 * inherited BuildArgs turns the by-name input into arguments. The process wrapper runs the verb
 * under the inherited timeout. The response then goes through ModelApiCodeRedactor before it is
 * returned, whereas the other Traditional tools here return the response text directly.
 */
using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools.Traditional;

[McpServerToolType]
public class GetExternalSiteTraditionalTool : ToolBase
{
    /// <summary>
    /// Verb handed to the process wrapper as its first argument. Its text matches the tool name in
    /// the attribute.
    /// </summary>
    private const string VerbName = "getExternalSiteTraditional";

    /// <summary>
    /// Only forwards dependencies to ToolBase, which supplies the processWrapper, ProcessTimeout
    /// and BuildArgs members used below.
    /// </summary>
    public GetExternalSiteTraditionalTool(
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
    /// Gets a Traditional Web external site by name from the current eSpace.
    /// </summary>
    [McpServerTool(Name = "getExternalSiteTraditional", ReadOnly = true)]
    [Description("Gets a Traditional Web external site by name from the current eSpace. Use this instead of getExternalSite when listApps.moduleType is 'Traditional' or 'TraditionalLibrary'")]
    public async Task<string> ExecuteAsync(
        GetModelObjectByNameCodeInput input,
        [Description("The session token returned by createSessionToken at the start of this agent session.")]
        [McpHeader("SessionToken")]
        string sessionToken)
    {
        var args = BuildArgs(input);
        // No caller cancellation is passed, so the inherited ProcessTimeout is the only bound
        // given to the wrapper.
        var response = await processWrapper.InvokeAsync(VerbName, args, ProcessTimeout, CancellationToken.None, false);
        return ModelApiCodeRedactor.RedactSidecarResponse(response);
    }
}
