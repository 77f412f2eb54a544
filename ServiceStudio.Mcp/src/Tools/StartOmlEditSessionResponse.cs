/*
 * Reply of startOmlEditSession, reporting whether a session was started.
 */
namespace ServiceStudio.Mcp.Tools;

public sealed class StartOmlEditSessionResponse
{
    public bool Started { get; init; }
}
