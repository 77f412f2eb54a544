namespace ServiceStudio.Mcp.Host
{
    /// <summary>
    /// Re-read on every publish call so a settings toggle takes effect without RestartMCP. Implementations
    /// should default to disallowed when the underlying user-settings store is unavailable or has never
    /// recorded a value for the key (fail-closed default)
    /// </summary>
    public interface IMcpWritePermissions
    {
        /// <summary>
        /// This is read per call rather than cached. Treat false as the safe default.
        /// </summary>
        bool IsAutoMergeAndPublishAllowed { get; }
    }
}
