/*
 * Requests approval for a named client and returns the answer as a bool.
 */
namespace ServiceStudio.Mcp.Session
{
    public interface IApprovalPromptGate
    {
        bool RequestApproval(string clientName);
    }
}
