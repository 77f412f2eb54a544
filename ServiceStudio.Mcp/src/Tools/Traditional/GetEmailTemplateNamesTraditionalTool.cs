using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;

namespace ServiceStudio.Mcp.Tools.Traditional;

/// <summary>
/// Traditional Web counterpart of getEmailTemplateNames.
/// Retrieves only the names of the Traditional Web email templates in the current eSpace. Email
/// templates are only available in Traditional Web eSpaces. READ ONLY - doesn't modify the model.
/// </summary>
[McpServerToolType]
public class GetEmailTemplateNamesTraditionalTool : ToolBase
{
    private const string VerbName = "getEmailTemplateNamesTraditional";

    public GetEmailTemplateNamesTraditionalTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink, IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ServiceStudio.Common.Observability.ILogger logger)
        : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
    {
    }

    [McpServerTool(Name="getEmailTemplateNamesTraditional", ReadOnly=true)]
    [Description("Gets Traditional Web email template names from the current eSpace. Use this instead of getEmailTemplateNames when listApps.moduleType is 'Traditional' or 'TraditionalLibrary'")]
    public async Task<string> ExecuteAsync(Schemas.BaseInput input, [Description("The session token returned by createSessionToken at the start of this agent session.")][McpHeaderAttribute("SessionToken")] string sessionToken)
    {
        // The snapshot and args come from ToolBase, so the CLI always receives the tool-controlled
        // omlPath and includeJson.
        IReadOnlyDictionary<string, object> args = BuildArgs(input);
        // The CLI's JSON is returned as raw text without parsing, so nothing here checks its shape
        // and any error shape it returns reaches the agent unchanged.
        return (await processWrapper.InvokeAsync(VerbName, args, this.ProcessTimeout)).ToString();
    }
}
