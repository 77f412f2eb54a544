namespace ServiceStudio.Mcp.Session
{
    /// <summary>
    /// One-shot "would you like to allow the MCP Server" prompt for a new MCP connection
    /// </summary>
    public interface IMcpConnectionPrompt
    {
        /// <summary>
        /// This is asked once per new connection, and false rejects the connection.
        /// </summary>
        bool AskUserToAllow(string clientName);
    }
}
