namespace ServiceStudio.View
{
    /// <summary>
    /// An error shown by the debugger start tab.
    /// </summary>
    public struct DebuggerErrorMessage
    {
        public string errorDescription { get; set; }
        public string errorDetails { get; set; }
    }
}
