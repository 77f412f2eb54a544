namespace ServiceStudio.View
{
    /// <summary>
    /// Whether debugging can start, and why not.
    /// </summary>
    public struct DebuggerStartTabInfo
    {
        public bool canStartDebugging { get; set; }
        public string cannotStartDebuggingReason { get; set; }
    }
}
