namespace ServiceStudio.Mcp.Session
{
    /// <summary>
    /// Session token tool argument and its header transport. The token can be supplied either in the
    /// <c>Mcp-Param-{name}</c> header or as the tool argument in the call body
    /// </summary>
    public static class SessionTokenParameter
    {
        /// <summary>
        /// FullHeaderName is derived from this value, so renaming it changes the header on the
        /// wire.
        /// </summary>
        public const string HeaderName          = "SessionToken";
        /// Full header name as seen by the MCP Server SDK
        public const string FullHeaderName = $"Mcp-Param-{HeaderName}";
        /// <summary>
        /// Clients send the camelCase argument name.
        /// </summary>
        public const string ArgumentName        = "sessionToken";

        public const string Description =
            "The session token returned by createSessionToken at the start of this agent session.";
    }
}
