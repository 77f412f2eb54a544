using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools.Traditional;

/// <summary>
/// Traditional Web counterpart of getEmailTemplate.
/// Retrieves a single Traditional Web email template by name. Email templates are only available
/// in Traditional Web eSpaces. READ ONLY - doesn't modify the model.
/// </summary>
[McpServerToolType]
public class GetEmailTemplateTraditionalTool : ToolBase
{
    private const string VerbName = "getEmailTemplateTraditional";

    public GetEmailTemplateTraditionalTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink, IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ServiceStudio.Common.Observability.ILogger logger)
        : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
    {
    }

    [McpServerTool(Name="getEmailTemplateTraditional", ReadOnly=true)]
    [Description("Gets a Traditional Web email template by name from the current eSpace. Use this instead of getEmailTemplate when listApps.moduleType is 'Traditional' or 'TraditionalLibrary'")]
    public async Task<string> ExecuteAsync(GetModelObjectByNameCodeInput input, [Description("The session token returned by createSessionToken at the start of this agent session.")][McpHeaderAttribute("SessionToken")] string sessionToken)
    {
        // The template name from GetModelObjectByNameCodeInput reaches the CLI through the generic
        // agent-args layer; the payload keys come from the serialised property names.
        IReadOnlyDictionary<string, object> args = BuildArgs(input);
        // The reply is passed through as raw JSON text, so a missing template is reported however
        // the CLI words it, not as a ToolException raised here.
        return (await processWrapper.InvokeAsync(VerbName, args, this.ProcessTimeout)).ToString();
    }
}
