/*
 * Ends the OML edit session of a module already open in Service Studio. It finds the module by
 * eSpace name, resolves that module's instance id, and asks the shared IOmlSessionState to close
 * the session for it. What Close reports decides the outcome: a ToolException if no session was
 * active, otherwise a response saying whether unmerged changes were dropped. Both dependencies are
 * required and are checked in the constructor.
 */
using System.ComponentModel;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools;

[McpServerToolType]
public sealed class EndOmlEditSessionTool
{
    private readonly IModelSource modelSource;
    private readonly IOmlSessionState sessionState;

    public EndOmlEditSessionTool(IModelSource modelSource, IOmlSessionState sessionState)
    {
        this.modelSource = modelSource ?? throw new ArgumentNullException(nameof(modelSource));
        this.sessionState = sessionState ?? throw new ArgumentNullException(nameof(sessionState));
    }

    [McpServerTool(Name = "endOmlEditSession", ReadOnly = false)]
    [Description("End the OML edit session on the module identified by eSpaceName, discarding any pending unmerged changes and deleting the working copy. This is the only way to end a session - omlMerge never ends it, no matter how many times it's called. If you still have changes you want kept, call omlMerge first: everything already merged stays in the live module; only unmerged edits are discarded. Fails if no session is started; call startOmlEditSession first.")]
    public EndOmlEditSessionResponse Execute(
        BaseInput input,
        [McpHeader("SessionToken"),
         Description("The session token returned by createSessionToken at the start of this agent session.")]
        string sessionToken)
    {
        var openModules = this.modelSource.GetOpenModules();
        // GetValueOrDefault yields null for a name that is not open, so a missing module fails
        // with MODULE_NOT_LOADED before any session state is touched.
        var module = openModules.GetValueOrDefault(input.ESpaceName)
            ?? throw new ToolException("MODULE_NOT_LOADED", $"Module '{input.ESpaceName}' is not open in Service Studio. Open it before calling endOmlEditSession.");

        var instanceId = CommonUtils.ResolveInstanceId(module);
        // Close both ends the session and reports its earlier state. The not-started error below
        // is decided only from the wasActive flag it returns.
        var (wasActive, hadUnmergedChanges) = this.sessionState.Close(instanceId);
        if (!wasActive)
            throw new ToolException("OML_EDIT_SESSION_NOT_STARTED", "No OML edit session is started. Call startOmlEditSession first.");

        // Ended is always true in a returned response, because every failure path throws first.
        // DiscardedChanges copies the flag from Close.
        return new EndOmlEditSessionResponse
        {
            Ended = true,
            DiscardedChanges = hadUnmergedChanges,
        };
    }
}

public sealed class EndOmlEditSessionResponse
{
    public bool Ended { get; init; }
    public bool DiscardedChanges { get; init; }
}
