using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;

namespace ServiceStudio.Mcp.Tools.Traditional;

/// <summary>
/// Traditional Web counterpart of getExternalSiteNames.
/// Retrieves only the names of the Traditional Web external sites in the current eSpace.
/// External sites are only available in Traditional Web eSpaces. READ ONLY - doesn't modify
/// the model.
/// </summary>
[McpServerToolType]
public class GetExternalSiteNamesTraditionalTool : ToolBase
{
    private const string VerbName = "getExternalSiteNamesTraditional";

    public GetExternalSiteNamesTraditionalTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink, IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ServiceStudio.Common.Observability.ILogger logger)
        : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
    {
    }

    [McpServerTool(Name="getExternalSiteNamesTraditional", ReadOnly=true)]
    [Description("Gets Traditional Web external site names from the current eSpace. Use this instead of getExternalSiteNames when listApps.moduleType is 'Traditional' or 'TraditionalLibrary'")]
    public async Task<string> ExecuteAsync(Schemas.BaseInput input, [Description("The session token returned by createSessionToken at the start of this agent session.")][McpHeaderAttribute("SessionToken")] string sessionToken)
    {
        // This uses the same path as the other Traditional tools: a missing module is reported as
        // MODULE_NOT_LOADED before the CLI is started.
        IReadOnlyDictionary<string, object> args = BuildArgs(input);
        // The timeout is the read timeout from ProcessTimeout, because this tool doesn't override
        // it.
        return (await processWrapper.InvokeAsync(VerbName, args, this.ProcessTimeout)).ToString();
    }
}
