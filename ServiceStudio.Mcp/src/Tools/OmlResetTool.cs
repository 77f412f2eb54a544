using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools;

/// <summary>
/// Discards the in-flight OML change chain for a module, so the next read or applyModelApiCode call
/// re-snapshots the live module. The discarded OML is never deleted - the last applyModelApiCode
/// result's 'mutatedOmlPath' can be passed to omlMerge to bring those changes back.
/// </summary>
[McpServerToolType]
public sealed class OmlResetTool
{
    private readonly IModelSource modelSource;
    private readonly IOmlSessionState sessionState;

    public OmlResetTool(IModelSource modelSource, IOmlSessionState sessionState)
    {
        this.modelSource = modelSource ?? throw new ArgumentNullException(nameof(modelSource));
        this.sessionState = sessionState ?? throw new ArgumentNullException(nameof(sessionState));
    }

    [McpServerTool(Name="omlReset", ReadOnly=false)]
    [Description("Discard the in-flight OML change chain for the module identified by eSpaceName, so the next read or applyModelApiCode call re-snapshots the live module. The discarded OML is not deleted: pass the last applyModelApiCode's 'mutatedOmlPath' to omlMerge to bring those changes back.")]
    public OmlResetResponse Execute(BaseInput input, [Description("The session token returned by createSessionToken at the start of this agent session.")][McpHeader("SessionToken")] string sessionToken)
    {
        // A module that isn't open is reported as MODULE_NOT_LOADED rather than treated as
        // "nothing to discard", so DiscardedChanges=false always means the module was open and
        // simply had no pending changes.
        BridaNia.Model.IESpace openModule = modelSource.GetOpenModules().GetValueOrDefault(input.ESpaceName)
            ?? throw new ToolException("MODULE_NOT_LOADED", $"Module '{input.ESpaceName}' is not open in Service Studio. Open it before calling omlReset.");
        // Session state is keyed by the module's instance id, not by eSpaceName, so the reset
        // reaches the same entry that applyModelApiCode and the snapshot logic use.
        Guid moduleInstanceId = CommonUtils.ResolveInstanceId(openModule);
        // Reset reports whether anything was pending; the result is passed through unchanged so a
        // no-op reset is not turned into an error.
        return new OmlResetResponse
        {
            DiscardedChanges = sessionState.Reset(moduleInstanceId),
            ESpaceName = input.ESpaceName
        };
    }
}
