namespace ServiceStudio.Mcp.Tools.Schemas
{
    /// <summary>
    /// includeJson policy values, kept as plain strings so the MCP host needs no reference to the model's own enum
    /// </summary>
    public static class IncludeJsonOptions
    {
        /// <summary>
        /// The values must match the model enum's member names exactly.
        /// </summary>
        public const string Always = "Always";
        public const string Never = "Never";
        public const string IfReferenced = "IfReferenced";
    }
}
