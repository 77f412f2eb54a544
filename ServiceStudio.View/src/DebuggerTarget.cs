namespace ServiceStudio.View
{
    /// <summary>
    /// A target that the debugger can start on.
    /// </summary>
    public struct DebuggerTarget
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
