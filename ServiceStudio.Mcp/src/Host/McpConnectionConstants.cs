namespace ServiceStudio.Mcp.Host
{
    // Connection-display strings shared by the per-agent connection record and its snapshot.
    internal static class McpConnectionConstants
    {
        /// <summary>
        /// This is the header name a client uses to carry its session id between requests.
        /// </summary>
        internal const string SessionIdHeader = "Mcp-Session-Id";
        internal const string UnknownClientName = "Unknown agent";
        internal const string SessionIdKey = "sessionId";
        internal const string ClientNameKey = "clientName";

        // Falls back to a placeholder when the client sent no name.
        internal static string ResolveClientName(string clientName)
            => string.IsNullOrWhiteSpace(clientName) ? UnknownClientName : clientName;
    }
}
